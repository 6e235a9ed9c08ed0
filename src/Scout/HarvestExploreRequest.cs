/*
 * Request body naming a wallet and the explore session to harvest, nested under data; it has the
 * same fields as the generic explore request.
 */
using System;

[Serializable]
public class HarvestExploreRequest {
    public HarvestExploreRequestData data;
}

[Serializable]
public class HarvestExploreRequestData {
    public string accountWalletId;
    public string exploreSessionId;

    public HarvestExploreRequestData(string accountWalletId, string exploreSessionId) {
        this.accountWalletId = accountWalletId;
        this.exploreSessionId = exploreSessionId;
    }
}
