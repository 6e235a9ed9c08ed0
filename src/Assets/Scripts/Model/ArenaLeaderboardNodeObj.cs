/*
 * Serializable leaderboard row with rank, nickname, arena points, tier, profile choices and an
 * Axie slot, plus array and wrapper classes; the wrapper nests the list under the field name
 * listAccountWallets.
 */
using System;
using UnityEngine;

[Serializable]
public class ArenaLeaderboardNodeObj {
	public string id;
	public int rank;
	public string nickname;
	public int arenaPoints;
	public int tier;
	public string profileAxieId;
	public string profileIconId;

	public Axie profileCachedAxie;
}

[Serializable]
public class ArenaLeaderboardNodeObjList {
	public ArenaLeaderboardNodeObj[] items;
}

[Serializable]
public class ArenaLeaderboardNodeObjListWrapper {
	public ArenaLeaderboardNodeObjList listAccountWallets;
}
