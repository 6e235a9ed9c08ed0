/*
 * Serializable arena profile holding points and tiers for several modes, the owning wallet in mini
 * form, and the offense and defense teams, each as an object and as an id.
 */
using System;
using UnityEngine;

[Serializable]
public class ArenaProfileObj {
	public string id;
	public int arenaPoints;
	public int tier;
	public int dojoPoints;
	public int dojoTier;
	public int valorPoints;
	public int valorTier;
	public int wildHuntStage;
	public int wildHuntTier;
	public int explorePoints;
	public int exploreTier;
	public AccountWalletMiniObj AccountWallet;
	public TeamSetupObj offTeam;
	public TeamSetupObj defTeam;
	public string arenaProfileOffTeamId;
	public string arenaProfileDefTeamId;
}
