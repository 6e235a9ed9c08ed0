/*
 * Gym base record: challenge and shard costs, exp rewards, a challenge lock and level caps.
 */
using System;

[Serializable]
public class GymBaseObj {
	public string name;
	public int challengeCost;
	public int shardCost;
	public int expReward;
	public int bonusExpReward;
	public int challengeLock;
	public int maxBaseLevel;
	public int maxPartLevel;
}

