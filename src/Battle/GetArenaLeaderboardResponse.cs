/*
 * Arena leaderboard response whose data is a wrapped list of leaderboard nodes.
 */
using System;

[Serializable]
public class GetArenaLeaderboardResponse {
    public string resultCode;
    public string resultMessage;
    public ArenaLeaderboardNodeObjListWrapper data;
}
