/*
 * Request body naming a wallet and one bid by its id, both nested under data; the constructor
 * takes the wallet first, then the bid.
 */
using System;

[Serializable]
public class GenericMarketplaceItemBidRequest {
    public GenericMarketplaceItemBidRequestData data;
}

[Serializable]
public class GenericMarketplaceItemBidRequestData {
    public string accountWalletId;
    public string marketplaceItemBidId;

    public GenericMarketplaceItemBidRequestData(string accountWalletId, string marketplaceItemBidId) {
        this.accountWalletId = accountWalletId;
        this.marketplaceItemBidId = marketplaceItemBidId;
    }
}
