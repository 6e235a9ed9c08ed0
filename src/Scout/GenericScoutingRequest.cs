/*
 * Request body naming a wallet and a single scout session by id, nested under data; the list form
 * is the mass scouting request.
 */
using System;

[Serializable]
public class GenericScoutingRequest {
    public GenericScoutingRequestData data;
}

[Serializable]
public class GenericScoutingRequestData {
    public string accountWalletId;
    public string scoutSessionId;

    public GenericScoutingRequestData(string accountWalletId, string scoutSessionId) {
        this.accountWalletId = accountWalletId;
        this.scoutSessionId = scoutSessionId;
    }
}
