/*
 * A serializable envelope holding its own result code and message around an items answer.
 */
using System;

[Serializable]
public class GetAccountItemsResponseWrapper {
    public string resultCode;
    public string resultMessage;
    public GetAccountItemsResponse response;
}
