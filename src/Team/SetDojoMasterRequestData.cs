/*
 * Request whose data, filled in one constructor call, carries a wallet id, a battle session id and
 * an axie id in that order.
 */
using System;

[Serializable]
public class SetDojoMasterRequest {

    public SetDojoMasterRequestData data;

}

[Serializable]
public class SetDojoMasterRequestData {
    
    public string accountWalletId;
    public string battleSessionId;
    public string axieId;

    public SetDojoMasterRequestData(string accountWalletId, string battleSessionId, string axieId) {

        this.accountWalletId = accountWalletId;
        this.battleSessionId = battleSessionId;
        this.axieId = axieId;
    }
}
