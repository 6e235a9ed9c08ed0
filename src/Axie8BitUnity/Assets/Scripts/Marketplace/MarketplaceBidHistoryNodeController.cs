/*
 * Fills one bid history row with either the auction start, showing the seller and starting price,
 * or a placed bid, showing the bidder and bid amount. Only one of the two references is set on a
 * row.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DarkTonic.MasterAudio;
using Axie8BitUnity.AxieUnity;

public class MarketplaceBidHistoryNodeController : MonoBehaviour
{
    public TextMeshProUGUI descText;
    public TextMeshProUGUI priceText;

    public MarketplaceItemObj marketplaceItemRef;
    public MarketplaceItemBidObj marketplaceItemBidRef;

    public void SetMarketplaceItem(MarketplaceItemObj marketplaceItemRef) {
        this.marketplaceItemRef = marketplaceItemRef;
        descText.text = marketplaceItemRef.AccountWallet.nickname + " started auction";
        priceText.text = marketplaceItemRef.price.ToString();
    }
    public void SetMarketplaceItemBid(MarketplaceItemBidObj marketplaceItemBidRef) {
        this.marketplaceItemBidRef = marketplaceItemBidRef;
        descText.text = marketplaceItemBidRef.AccountWallet.nickname + " placed a bid";
        priceText.text = marketplaceItemBidRef.price.ToString();
    }
}
