/*
 * Battle end response whose data holds the battle session and the axies' updated extended data.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class EndBattleResponse {
    public string resultCode;
    public string resultMessage;
    public EndBattleResponseData data;
}

[Serializable]
public class EndBattleResponseData {
    public BattleSessionObj battleSession;
    public List<AxieExtDataObj> axieExtDataList;
}
