/*
 * Reply with result code, message and a valor leaderboard node list wrapper in data.
 */
using System;

[Serializable]
public class GetValorLeaderboardResponse {
    public string resultCode;
    public string resultMessage;
    public ValorLeaderboardNodeObjListWrapper data;
}
