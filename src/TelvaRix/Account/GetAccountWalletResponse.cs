using System;

[Serializable]
public class GetAccountWalletResponse {
    public GetAccountWalletResponseData data;
}

[Serializable]
public class GetAccountWalletResponseData {
    public AccountWalletObj getAccountWallet;
}
