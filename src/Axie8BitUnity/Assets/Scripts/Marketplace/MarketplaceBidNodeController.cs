/*
 * Shows one of the player's own bids with the listing it belongs to, and offers a collect action.
 * SetItem looks up the item base by id in the item database and takes the name from the listing's
 * account item. It then shows the seller, the bid amount, and either the remaining time or nothing
 * once endDate has passed. The bid's status decides the label and whether collecting is allowed.
 * CollectBid hands the stored bid to the buy controller.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DarkTonic.MasterAudio;
using Axie8BitUnity.AxieUnity;

public class MarketplaceBidNodeController : MonoBehaviour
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
    
    public CanvasGroup collectButtonGroup;

    public MarketplaceItemBidObj marketplaceItemBidRef;
    public MarketplaceItemMiniObj marketplaceItemRef;
    public ItemBaseObj itemBaseRef;
    public void SetItem(MarketplaceBuyController marketplaceBuyController, MarketplaceItemBidObj marketplaceItemBidRef) {
        this.marketplaceBuyController = marketplaceBuyController;
        this.marketplaceItemBidRef = marketplaceItemBidRef;
        this.marketplaceItemRef = marketplaceItemBidRef.MarketplaceItem;
        // The listing's ItemBase supplies only the id. Rank, image and rank sprite come from the
        // database entry.
        this.itemBaseRef = AxieDatabaseHelper.GetItemBaseById(marketplaceItemRef.ItemBase.id);
        
        itemRankBorder.sprite = AxieDatabaseHelper.GetItemRankSprite(itemBaseRef.rank);
        itemImage.sprite = ResourceHelper.LoadItemSprite(itemBaseRef.imageUrl);
        AccountItemObj tempAccountItemObj = marketplaceItemRef.AccountItem;
        itemNameText.text = MarketplaceHelper.GetMarketplaceItemName(tempAccountItemObj);

        sellerText.text = marketplaceItemRef.AccountWallet.nickname + "'s";
        priceText.text = marketplaceItemBidRef.price.ToString();
        
        long currentUnixTime = DateUtil.GetCurrentUnixTimestamp();
        long endDateUnixTime = marketplaceItemRef.endDate;
        
        // The end is judged only by endDate against the current time, not by the listing status.
        if (currentUnixTime >= endDateUnixTime) {
            timerRoot.SetActive(false);
            // After the end, status 3 shows "Collected" with the button dimmed. Status 2 shows
            // "Bid Lost" and any other status shows "Bid Won", and both leave collect enabled.
            if (marketplaceItemBidRef.status == 3) {
                bidStatusText.text = "Collected";
                collectButtonGroup.alpha = 0.8f;
                collectButtonGroup.interactable = false;
            } else if (marketplaceItemBidRef.status == 2) {
                bidStatusText.text = "Bid Lost";
                collectButtonGroup.alpha = 1.0f;
                collectButtonGroup.interactable = true;
            } else {
                bidStatusText.text = "Bid Won";
                collectButtonGroup.alpha = 1.0f;
                collectButtonGroup.interactable = true;
            }
        } else {
            System.DateTime convertedEndTime = DateUtil.UnixTimeStampToDateTime(endDateUnixTime);
            System.DateTime currentTime = System.DateTime.Now;
            string timerStr = DateUtil.GetDurationShort(convertedEndTime - currentTime);
            timerText.text = timerStr;
            this.timerRoot.SetActive(true);
            // Before the end, statuses 3 and 2 behave as after the end, but any other status shows
            // "Bid Leading" with collect dimmed and disabled.
            if (marketplaceItemBidRef.status == 3) {
                bidStatusText.text = "Collected";
                collectButtonGroup.alpha = 0.8f;
                collectButtonGroup.interactable = false;
            } else if (marketplaceItemBidRef.status == 2) {
                bidStatusText.text = "Bid Lost";
                collectButtonGroup.alpha = 1.0f;
                collectButtonGroup.interactable = true;
            } else {
                bidStatusText.text = "Bid Leading";
                collectButtonGroup.alpha = 0.8f;
                collectButtonGroup.interactable = false;
            }
        }
    }

    public void CollectBid() {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        if (marketplaceBuyController != null) {
            marketplaceBuyController.CollectBid(marketplaceItemBidRef);
        }
    }
}
