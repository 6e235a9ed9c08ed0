using System;

[Serializable]
public class AccountItemObj {
	public string id;
	public string accountItemItemBaseId;
	public int quantity;
	public int onSaleQuantity;

	public ItemBaseObj ItemBase;
	public AccountItemMetadataObjList ItemMetadatas;

	public bool IsOnSale() {
		return onSaleQuantity > 0;
	}

	// What is not already listed on the marketplace.
	public int GetAvailableQuantity() {
		// Example: quantity 5 with onSaleQuantity 2 gives 3.
		return quantity - onSaleQuantity;
	}
}
