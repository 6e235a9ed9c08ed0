/*
 * Purchase record of one offer base, and its list; the lookup returns the first record with that
 * offerBaseId, or null, also when items is null.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class AccountOfferObj {
	public string offerBaseId;
	public int purchasedQuantity;
	public long lastPurchasedDate;
}

[Serializable]
public class AccountOfferObjList {
	public List<AccountOfferObj> items;

	public AccountOfferObj GetAccountOfferByOfferBaseId(string offerBaseId) {
		if (items != null) {
			foreach (AccountOfferObj accountOffer in items) {
				if (accountOffer.offerBaseId == offerBaseId)
					return accountOffer;
			}
		}
		return null;
	}
}
