/*
 * Reply with result code, message and the explore leaderboard's list wrapper in data.
 */
using System;

[Serializable]
public class GetExploreLeaderboardResponse {
    public string resultCode;
    public string resultMessage;
    public WildExploreLeaderboardNodeObjListWrapper data;
}
