/*
 * A serializable wallet answer: a result code plus data holding the account wallet under
 * getAccountWallet.
 */
using System;

[Serializable]
public class GetAccountWalletResponse {
    public string resultCode;
    public GetAccountWalletResponseData data;
}

[Serializable]
public class GetAccountWalletResponseData {
    public AccountWalletObj getAccountWallet;
}
