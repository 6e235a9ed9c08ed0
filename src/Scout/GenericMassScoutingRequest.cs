/*
 * Request body naming a wallet and a list of scout session ids, nested under data, so several
 * sessions go in one request; the list is kept as passed.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GenericMassScoutingRequest {
    public GenericMassScoutingRequestData data;
}

[Serializable]
public class GenericMassScoutingRequestData {
    public string accountWalletId;
    public List<string> scoutSessionIds;

    public GenericMassScoutingRequestData(string accountWalletId, List<string> scoutSessionIds) {
        this.accountWalletId = accountWalletId;
        this.scoutSessionIds = scoutSessionIds;
    }
}
