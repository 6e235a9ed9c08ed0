/*
 * Request body creating a team: the wallet plus axie ids, primal core ids, meta ids, configs and
 * skills, each sent as a single string rather than a list, all nested under data for the
 * serialized body.
 */
using System;

[Serializable]
public class CreateTeamRequest {
    public CreateTeamRequestData data;
}

[Serializable]
public class CreateTeamRequestData {
    public string accountWalletId;
    public string axieIds;
    public string primalCoreIds;
    public string metaIds;
    public string configs;
    public string skills;

    public CreateTeamRequestData(string accountWalletId, string axieIds, string primalCoreIds, string metaIds, string configs, string skills) {
        this.accountWalletId = accountWalletId;
        this.axieIds = axieIds;
        this.primalCoreIds = primalCoreIds;
        this.metaIds = metaIds;
        this.configs = configs;
        this.skills = skills;
    }
}
