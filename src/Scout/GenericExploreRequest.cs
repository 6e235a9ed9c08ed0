/*
 * Request body naming a wallet and one explore session by id, both nested under data; the
 * constructor takes the wallet first.
 */
using System;

[Serializable]
public class GenericExploreRequest {
    public GenericExploreRequestData data;
}

[Serializable]
public class GenericExploreRequestData {
    public string accountWalletId;
    public string exploreSessionId;

    public GenericExploreRequestData(string accountWalletId, string exploreSessionId) {
        this.accountWalletId = accountWalletId;
        this.exploreSessionId = exploreSessionId;
    }
}
