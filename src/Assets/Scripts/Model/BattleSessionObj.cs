/*
 * Serializable battle session with its result, expiry, rewards and arena point data for both
 * teams.
 */
using System;

[Serializable]
public class BattleSessionObj {
	public string id;
	public int result;
	public long expiryDate;
	public int expReward;
	public int shardReward;
	public int hasEnergy;

	public ArenaPointAuditMiniObj offTeamArenaInit;
	public ArenaPointAuditMiniObj defTeamArenaInit;
}
