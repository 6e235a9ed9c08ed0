/*
 * Battle start response whose data holds only the new battle session.
 */
using System;

[Serializable]
public class InitiateBattleResponse {
    public string resultCode;
    public string resultMessage;
    public InitiateBattleResponseData data;
}

[Serializable]
public class InitiateBattleResponseData {
    public BattleSessionObj battleSession;
}
