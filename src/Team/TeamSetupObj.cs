/*
 * Team setup with a name, three axie states, string-encoded ids, configs and skills, an active
 * value and a validity flag.
 */
using System;

[Serializable]
public class TeamSetupObj {
    public string id;
    public string teamName;

    public Axie axie1State;
    public Axie axie2State;
    public Axie axie3State;

    public string axieIds;
    public string primalCoreIds;
    public string metaIds;
    public string configs;
    public string skills;

    public int active;
    public bool isValid;
}
