/*
 * Request whose data, set in one constructor call, pairs a wallet id with a team setup id.
 */
using System;

[Serializable]
public class SetTeamRequest {
    public SetTeamRequestData data;
}

[Serializable]
public class SetTeamRequestData {
    
    public string accountWalletId;
    public string teamSetupId;

    public SetTeamRequestData(string accountWalletId, string teamSetupId) {

        this.accountWalletId = accountWalletId;
        this.teamSetupId = teamSetupId;
    }
}
