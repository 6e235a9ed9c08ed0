/*
 * Serializable account mail with its subject, body, expiry and shard, gem and item rewards.
 */
using System;

[Serializable]
public class AccountMailObj {
	public string id;
	public string subject;
	public string body;
	public int active;
	public int collected;
	public long expiryDate;
	public int rewardShard;
	public int rewardGem;
	public string rewardItemName;
	public int rewardItemQuantity;
}
