/*
 * Serializable account wallet record with the same scalar fields as AccountWalletMiniObj, plus
 * nested quest claim, stats, offers, arena profile, items, axies, teams, mails, profile icons and
 * blessing status. AccountWalletObjList holds an array of wallets. AccountWalletObjListWrapper
 * nests that list under the field name listAccountWallets, so a payload with that shape maps
 * directly onto these types.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AccountWalletObj {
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

	public AccountQuestClaimObj AccountQuestClaim;
	public AccountStatObj AccountStat;
	public AccountOfferObjList AccountOffers;
	public ArenaProfileObj ArenaProfile;
	public Axie profileCachedAxie;
	public List<AccountItemObj> accountItems;
	public List<Axie> accountAxies;
	public List<TeamSetupObj> accountTeams;
	public List<AccountMailObj> accountMails;
	public List<AccountProfileIconObj> accountProfileIcons;
	public AtiaBlessingStatusObj blessingStatus;
}

[Serializable]
public class AccountWalletObjList {
	public AccountWalletObj[] items;
}

[Serializable]
public class AccountWalletObjListWrapper {
	public AccountWalletObjList listAccountWallets;
}
