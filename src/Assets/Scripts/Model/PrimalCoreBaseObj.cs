/*
 * Primal core base record with its name and salvage yields of dust and an item.
 */
using System;

[Serializable]
public class PrimalCoreBaseObj {
	public string id;
	public string name;
	public int salvageDustQuantity;
	public string salvageItemName;
	public int salvageItemQuantity;
}
