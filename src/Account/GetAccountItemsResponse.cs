/*
 * A serializable server answer that carries only a result code and its message.
 */
using System;

[Serializable]
public class GetAccountItemsResponse {
    public string resultCode;
    public string resultMessage;
}
