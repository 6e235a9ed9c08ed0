/*
 * Body of a bid on a marketplace item: the item, the bidding wallet and the offered price, all
 * nested under a data field.
 */
using System;

[Serializable]
public class BidItemRequest {
    public BidItemRequestData data;
}

[Serializable]
public class BidItemRequestData {
    public string marketplaceItemId;
    public string accountWalletId;
    public int price;

    public BidItemRequestData(string marketplaceItemId, string accountWalletId, int price) {
        this.marketplaceItemId = marketplaceItemId;
        this.accountWalletId = accountWalletId;
        this.price = price;
    }
}
