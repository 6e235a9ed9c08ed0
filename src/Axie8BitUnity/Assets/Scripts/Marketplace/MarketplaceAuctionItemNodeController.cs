/*
 * Fills one auction row in the marketplace list and opens the bid screen for it. SetItem shows the
 * seller, the latest bid or "No Bids", and the lowest acceptable bid, which is the latest bid plus
 * the minimum delta or the starting price. SetItem also shows the remaining time or, once the
 * auction has ended with status 1, hides the timer and dims the place-bid button. DisplayBidScreen
 * passes the stored listing to the buy controller. This row does not check whether the player is
 * the seller or the current leader; the bid popup handles that.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DarkTonic.MasterAudio;
using Axie8BitUnity.AxieUnity;

public class MarketplaceAuctionItemNodeController : MonoBehaviour
{
    public MarketplaceBuyController marketplaceBuyController;
    public Image itemRankBorder;
    public Image itemImage;
    public TextMeshProUGUI itemNameText;
    public TextMeshProUGUI priceText;
    public TextMeshProUGUI sellerText;
    public TextMeshProUGUI bidStatusText;
    public GameObject timerRoot;
    public TextMeshProUGUI timerText;

    public CanvasGroup placeBidButtonGroup;

    public MarketplaceItemObj marketplaceItemRef;
    public AccountItemObj accountItemRef;
    public ItemBaseObj itemBaseRef;
    public void SetItem(MarketplaceBuyController marketplaceBuyController, MarketplaceItemObj marketplaceItemRef) {
        this.marketplaceBuyController = marketplaceBuyController;
        this.marketplaceItemRef = marketplaceItemRef;
        this.accountItemRef = marketplaceItemRef.AccountItem;
        this.itemBaseRef = accountItemRef.ItemBase;
        
        itemRankBorder.sprite = AxieDatabaseHelper.GetItemRankSprite(itemBaseRef.rank);
        itemImage.sprite = ResourceHelper.LoadItemSprite(itemBaseRef.imageUrl);
        itemNameText.text = MarketplaceHelper.GetMarketplaceItemName(accountItemRef);

        sellerText.text = "Seller: " + marketplaceItemRef.AccountWallet.nickname;
        if (marketplaceItemRef.latestBid != null && marketplaceItemRef.latestBid.id != null && !marketplaceItemRef.latestBid.id.Equals(""))
        {
            bidStatusText.text = "[Latest Bid: " + marketplaceItemRef.latestBid.price.ToString() + " Gem by " +
            marketplaceItemRef.latestBid.AccountWallet.nickname + "]";
            // Shown but not stored. For example, a latest bid of 100 and a delta of 10 shows 110.
            int onTopOfLatestBid = marketplaceItemRef.latestBid.price + AxieDatabaseHelper.GetMinPriceDelta();
            priceText.text = onTopOfLatestBid.ToString();
        }
        else {
            bidStatusText.text = "[No Bids]";
            priceText.text = marketplaceItemRef.price.ToString();
        }
        
        
        long currentUnixTime = DateUtil.GetCurrentUnixTimestamp();
        long endDateUnixTime = marketplaceItemRef.endDate;
        
        // As in the bid popup, the row counts as ended only when status is 1 and endDate has
        // passed. Otherwise the timer shows and the button stays enabled.
        if (marketplaceItemRef.status == 1 && (currentUnixTime >= endDateUnixTime)) {
            timerRoot.SetActive(false);
            placeBidButtonGroup.alpha = 0.8f;
            placeBidButtonGroup.interactable = false;
        } else {
            System.DateTime convertedEndTime = DateUtil.UnixTimeStampToDateTime(endDateUnixTime);
            System.DateTime currentTime = System.DateTime.Now;
            string timerStr = DateUtil.GetDurationShort(convertedEndTime - currentTime);
            timerText.text = timerStr;
            timerRoot.SetActive(true);
            placeBidButtonGroup.alpha = 1.0f;
            placeBidButtonGroup.interactable = true;
        }
    }

    public void DisplayBidScreen() {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        if (marketplaceBuyController != null) {
            marketplaceBuyController.InitiateDisplayPlaceBid(this.marketplaceItemRef);
        }
    }
}
