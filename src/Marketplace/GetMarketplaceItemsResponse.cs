/*
 * Reply whose data is a list of marketplace items, with code and message.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GetMarketplaceItemsResponse {
    public string resultCode;
    public string resultMessage;
    public List<MarketplaceItemObj> data;
}
