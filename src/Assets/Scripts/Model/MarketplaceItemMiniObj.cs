/*
 * Serializable short view of a marketplace listing: end date, wallet and items.
 */
using System;

[Serializable]
public class MarketplaceItemMiniObj {
	public long endDate;
	public AccountWalletMiniObj AccountWallet;
	public AccountItemObj AccountItem;
	public ItemBaseObj ItemBase;
}
