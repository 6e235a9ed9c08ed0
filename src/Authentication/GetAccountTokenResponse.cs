/*
 * Account token response whose data holds the access token, the session and the account wallet.
 */
using System;

[Serializable]
public class GetAccountTokenResponse {
    public string resultCode;
    public string resultMessage;
    public GetAccountTokenResponseData data;
}

[Serializable]
public class GetAccountTokenResponseData {
    public string accessToken;
    public Session session;
    public AccountWalletObj accountWallet;
}
