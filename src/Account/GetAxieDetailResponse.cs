/*
 * A serializable answer that carries only a result code and its message.
 */
using System;

[Serializable]
public class GetAxieDetailResponse {
    public string resultCode;
    public string resultMessage;
}
