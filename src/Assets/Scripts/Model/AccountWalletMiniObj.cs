/*
 * Flat serializable record of an account wallet's identity, currency amounts, profile choices and
 * per-account limits, without the nested data that AccountWalletObj adds.
 */
using System;
using UnityEngine;

[Serializable]
public class AccountWalletMiniObj {
	public string id;
	public string userId;
	public string nickname;
	public string username;
	public string roninAddress;
	public int shardAmount;
	public int gemAmount;
	public string profileIconId;
	public string profileAxieId;
	public int enlistLimit;
	public int teamLimit;
	public int energyLimit;
	public int scoutingLimit;
	public int listLimit;
	public string accountWalletDefaultTeamId;
}
