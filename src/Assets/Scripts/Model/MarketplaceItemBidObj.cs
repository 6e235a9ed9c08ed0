/*
 * Serializable bid on a marketplace item, with its price, status, wallet and item.
 */
using System;

// status: 1 leading/won, 2 lost, 3 collected.
[Serializable]
public class MarketplaceItemBidObj {
	public string id;
	public int price;
	public int status;
	public string accountWalletId;
	public AccountWalletMiniObj AccountWallet;
	public MarketplaceItemMiniObj MarketplaceItem;
}
