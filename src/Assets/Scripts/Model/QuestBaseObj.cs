/*
 * Quest definition: type, category, text, ordering by index and sequence, the amount required, and
 * rewards in shards, gems, season points, valor, an item and a profile icon.
 */
using System;

[Serializable]
public class QuestBaseObj {
	public string id;
	public string type;
	public string category;
	public string title;
	public string description;
	public int index;
	public int sequence;
	public int required;
	public int rewardShard;
	public int rewardGem;
	public int rewardSeasonPoint;
	public int rewardValor;
	public string rewardItemName;
	public int rewardItemQuantity;
	public string rewardProfileIconId;
}
