/*
 * One leaderboard row with rank, nickname, latest stage cleared and profile picture data, and the
 * two wrappers that nest the rows.
 */
using System;

[Serializable]
public class LeaderboardNodeObj {
	public string id;
	public int rank;
	public string nickname;
	public int latestStageCleared;
	public string profileIconId;
	public string profileAxieId;
	public Axie profileCachedAxie;
}

[Serializable]
public class LeaderboardNodeObjList {
	public LeaderboardNodeObj[] items;
}

[Serializable]
public class LeaderboardNodeObjListWrapper {
	public LeaderboardNodeObjList listAccountWallets;
}
