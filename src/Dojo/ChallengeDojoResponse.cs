/*
 * Dojo challenge response whose data holds a transaction id, battle session, gym, offense team
 * setup and active modes.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ChallengeDojoResponse {
    public string resultCode;
    public string resultMessage;
    public ChallengeDojoResponseData data;
}

[Serializable]
public class ChallengeDojoResponseData {
    public string transactionId;
    public BattleSessionObj battleSession;
    public GymObj gym;
    public TeamSetupObj offTeam;
    public List<ModeBaseObj> modes;
}
