/*
 * Request whose single data field carries one wallet id and a list of axie ids, both set in one
 * call to the data constructor.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class UpdateEnlistAxieRequest {
    public UpdateEnlistAxieRequestData data;
}

[Serializable]
public class UpdateEnlistAxieRequestData {
    
    public string accountWalletId;
    public List<string> axieIds;

    public UpdateEnlistAxieRequestData(string accountWalletId, List<string> axieIds) {
        this.accountWalletId = accountWalletId;
        this.axieIds = axieIds;
    }
}
