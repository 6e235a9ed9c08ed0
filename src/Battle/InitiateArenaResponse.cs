/*
 * Arena start response whose data holds the new battle session, both players' arena profiles and
 * the active modes.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class InitiateArenaResponse {
    public string resultCode;
    public string resultMessage;
    public InitiateArenaResponseData data;
}

[Serializable]
public class InitiateArenaResponseData {
    public BattleSessionObj battleSession;
    public ArenaProfileObj offTeamPlayer;
    public ArenaProfileObj defTeamPlayer;
    public List<ModeBaseObj> modes;
}
