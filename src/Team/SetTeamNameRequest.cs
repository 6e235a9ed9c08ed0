/*
 * Request whose data, set in one constructor call, names a wallet, a team setup and a team name,
 * in that order.
 */
using System;

[Serializable]
public class SetTeamNameRequest {
    public SetTeamNameRequestData data;
}

[Serializable]
public class SetTeamNameRequestData {
    
    public string accountWalletId;
    public string teamSetupId;
    public string teamName;

    public SetTeamNameRequestData(string accountWalletId, string teamSetupId, string teamName) {

        this.accountWalletId = accountWalletId;
        this.teamSetupId = teamSetupId;
        this.teamName = teamName;
    }
}
