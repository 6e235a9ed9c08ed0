/*
 * Reply listing an item's bids in data, with the item itself alongside.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GetMarketplaceItemBidsResponse {
    public string resultCode;
    public string resultMessage;
    public List<MarketplaceItemBidObj> data;
    public MarketplaceItemObj marketplaceItem;
}
