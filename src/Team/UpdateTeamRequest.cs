/*
 * Request that carries a full team setup update, with every team field held as a single string
 * rather than as a list or object.
 */
using System;

[Serializable]
public class UpdateTeamRequest {
    public UpdateTeamRequestData data;
}

[Serializable]
public class UpdateTeamRequestData {
    
    public string accountWalletId;
    public string teamSetupId;
    public string axieIds;
    public string primalCoreIds;
    public string metaIds;
    public string configs;
    public string skills;

    /// <summary>
    /// All seven parameters are strings taken by position: wallet id, team setup id, axie ids,
    /// primal core ids, meta ids, configs, skills. Swapping two of them still compiles, so call
    /// sites must keep this order.
    /// </summary>
    public UpdateTeamRequestData(string accountWalletId, string teamSetupId, string axieIds, string primalCoreIds, string metaIds, string configs, string skills) {

        this.accountWalletId = accountWalletId;
        this.teamSetupId = teamSetupId;
        this.axieIds = axieIds;
        this.primalCoreIds = primalCoreIds;
        this.metaIds = metaIds;
        this.configs = configs;
        this.skills = skills;
    }
}
