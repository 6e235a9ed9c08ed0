/*
 * Arena end response whose data holds the updated battle session, the arena point results of the
 * offense and defense teams, and the axp info list.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class EndArenaResponse {
    public string resultCode;
    public string resultMessage;
    public EndArenaResponseData data;
}

[Serializable]
public class EndArenaResponseData {
    public BattleSessionObj battleSession;
    public ArenaPointAuditObj offTeamArenaResult;
    public ArenaPointAuditObj defTeamArenaResult;
    public List<AxpInfoObj> axpInfo;
}
