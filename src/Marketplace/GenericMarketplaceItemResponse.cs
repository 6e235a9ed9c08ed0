/*
 * Reply with a result code and message and, under data, the one marketplace item concerned.
 */
using System;

[Serializable]
public class GenericMarketplaceItemResponse {
    public string resultCode;
    public string resultMessage;
    public GenericMarketplaceItemResponseData data;
}

[Serializable]
public class GenericMarketplaceItemResponseData {
    public MarketplaceItemObj marketplaceItem;
}
