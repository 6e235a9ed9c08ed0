using System;

// status: 1 active.
[Serializable]
public class MarketplaceItemObj {
	public string id;
	public int price;
	public int status;
	public long endDate;
	public int bidCount;
	public AccountWalletMiniObj AccountWallet;
	public AccountItemObj AccountItem;
	public MarketplaceItemBidObj latestBid;

	// Takes the state of the same item freshly read from the server.
	public void mergeNew(MarketplaceItemObj newItem) {
		// id is kept; every other field is replaced, with null too when the new copy has null, and
		// holders of this object see the new state.
		price = newItem.price;
		status = newItem.status;
		endDate = newItem.endDate;
		bidCount = newItem.bidCount;
		AccountWallet = newItem.AccountWallet;
		AccountItem = newItem.AccountItem;
		latestBid = newItem.latestBid;
	}
}
