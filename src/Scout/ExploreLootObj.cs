/*
 * One loot entry of an exploration: an item name and its quantity.
 */
using System;

[Serializable]
public class ExploreLootObj {
	public string itemName;
	public int quantity;
}
