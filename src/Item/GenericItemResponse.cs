/*
 * Item call response wrapping result code, message and GenericItemResponseData.
 */
using System;

[Serializable]
public class GenericItemResponse {
    public string resultCode;
    public string resultMessage;
    public GenericItemResponseData data;
}
