/*
 * Reply carrying a result code and message, plus the single bid the call returned, nested under
 * data.
 */
using System;

[Serializable]
public class GenericMarketplaceItemBidResponse {
    public string resultCode;
    public string resultMessage;
    public GenericMarketplaceItemBidResponseData data;
}

[Serializable]
public class GenericMarketplaceItemBidResponseData {
    public MarketplaceItemBidObj marketplaceItemBid;
}
