/*
 * Request body naming a wallet and one marketplace item by id, nested under data; the constructor
 * takes the wallet first, unlike the bid request's.
 */
using System;

[Serializable]
public class GenericMarketplaceItemRequest {
    public GenericMarketplaceItemRequestData data;
}

[Serializable]
public class GenericMarketplaceItemRequestData {
    public string accountWalletId;
    public string marketplaceItemId;

    public GenericMarketplaceItemRequestData(string accountWalletId, string marketplaceItemId) {
        this.accountWalletId = accountWalletId;
        this.marketplaceItemId = marketplaceItemId;
    }
}
