/*
 * Challenge end response whose data holds the battle session and the axp info list.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class EndChallengeResponse {
    public string resultCode;
    public string resultMessage;
    public EndChallengeResponseData data;
}

[Serializable]
public class EndChallengeResponseData {
    public BattleSessionObj battleSession;
    public List<AxpInfoObj> axpInfo;
}
