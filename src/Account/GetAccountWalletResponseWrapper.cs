/*
 * A serializable envelope holding a result code and message around the wallet answer.
 */
using System;

[Serializable]
public class GetAccountWalletResponseWrapper {
    public string resultCode;
    public string resultMessage;
    public GetAccountWalletResponse response;
}
