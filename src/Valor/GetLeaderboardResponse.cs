/*
 * Reply with result code, message and a leaderboard node list wrapper in data.
 */
using System;

[Serializable]
public class GetLeaderboardResponse {
    public string resultCode;
    public string resultMessage;
    public LeaderboardNodeObjListWrapper data;
}
