/*
 * Request body starting scouting: the wallet and the axie's id, both strings, nested under data.
 */
using System;

[Serializable]
public class InitiateScoutingRequest {
    public InitiateScoutingRequestData data;
}

[Serializable]
public class InitiateScoutingRequestData {
    public string accountWalletId;
    public string axieId;

    public InitiateScoutingRequestData(string accountWalletId, string axieId) {
        this.accountWalletId = accountWalletId;
        this.axieId = axieId;
    }
}
