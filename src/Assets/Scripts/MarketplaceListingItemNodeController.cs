/*
 * Binds one of the seller's marketplace listings to a UI row and forwards its buttons to
 * MarketplaceSellController. SetItem takes the rank border, image and name from the listing's
 * account item and item base. Whether a latest bid exists decides the price and the bid or relist
 * button. Whether status is 1 and the end time has passed decides the collect button and the
 * status text or countdown. The three button handlers play the click sound and pass the stored
 * listing to the controller when one is set.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DarkTonic.MasterAudio;

public class MarketplaceListingItemNodeController : MonoBehaviour
{
    public MarketplaceSellController marketplaceSellController;

    //UI
    public Image itemRankBorder;
    public Image itemImage;

    public TextMeshProUGUI itemNameText;
    public TextMeshProUGUI priceText;

    public GameObject timerRoot;
    public TextMeshProUGUI timerText;

    public GameObject statusRoot;
    public TextMeshProUGUI statusText;

    //Bids
    public TextMeshProUGUI viewBidsText;

    public CanvasGroup viewBidsButtonGroup;
    public CanvasGroup collectButtonGroup;
    public CanvasGroup relistButtonGroup;

    public GameObject viewBidsButton;
    public GameObject relistButton;

    //Data
    public MarketplaceItemObj marketplaceItemRef;
    public AccountItemObj accountItemRef;
    public ItemBaseObj itemBaseRef;

    public void SetItem(MarketplaceSellController marketplaceSellController, MarketplaceItemObj marketplaceItemRef)
    {
        this.marketplaceSellController = marketplaceSellController;
        this.marketplaceItemRef = marketplaceItemRef;
        this.accountItemRef = marketplaceItemRef.AccountItem;
        this.itemBaseRef = accountItemRef.ItemBase;

        itemRankBorder.sprite = AxieDatabaseHelper.GetItemRankSprite(itemBaseRef.rank);
        itemImage.sprite = ResourceHelper.LoadItemSprite(itemBaseRef.imageUrl);
        itemNameText.text = MarketplaceHelper.GetMarketplaceItemName(accountItemRef);

        // A bid counts only when latestBid exists and has a non-empty id.
        bool hasBid = (marketplaceItemRef.latestBid != null && marketplaceItemRef.latestBid.id != null && !marketplaceItemRef.latestBid.id.Equals(""));
        long currentTime = DateUtil.GetCurrentUnixTimestamp();
        long endTime = marketplaceItemRef.endDate;

        // With a bid, the row shows the latest bid's price, the bid count and an enabled bids
        // button, and relist is hidden.
        if (hasBid)
        {
            viewBidsText.text = "BIDS (" + marketplaceItemRef.bidCount.ToString() + ")";
            priceText.text = marketplaceItemRef.latestBid.price.ToString();

            viewBidsButtonGroup.alpha = 1f;
            viewBidsButtonGroup.interactable = true;

            viewBidsButton.SetActive(true);
            relistButton.SetActive(false);
        }
        else
        {
            priceText.text = marketplaceItemRef.price.ToString();

            // Without a bid, a status 1 listing whose end time has passed shows relist in place of
            // the bids button. Otherwise the bids button stays visible but is dimmed and disabled.
            if (marketplaceItemRef.status == 1 && currentTime >= endTime)
            {
                viewBidsButton.SetActive(false);
                relistButton.SetActive(true);
            }
            else
            {
                viewBidsText.text = "NO BIDS";

                viewBidsButtonGroup.alpha = 0.8f; //Inactive for sale items
                viewBidsButtonGroup.interactable = false;

                viewBidsButton.SetActive(true);
            }
        }

        // Same finished test as above. Collect is enabled, and the status reads Sold if a bid
        // exists or Expired if none does.
        if (marketplaceItemRef.status == 1 && currentTime >= endTime)
        {
            collectButtonGroup.alpha = 1f;
            collectButtonGroup.interactable = true;

            if (hasBid)
            {
                statusText.text = "Sold";
            }
            else
            {
                statusText.text = "Expired";
            }

            timerRoot.SetActive(false);
            statusRoot.SetActive(true);
        }
        else
        {
            collectButtonGroup.alpha = 0.8f; //Inactive if not claimablem
            collectButtonGroup.interactable = false;

            // An unfinished listing shows a countdown from the local current time to the end
            // timestamp, formatted by DateUtil.GetDurationShort.
            System.DateTime endTimeDate = DateUtil.UnixTimeStampToDateTime(endTime);
            System.DateTime now = System.DateTime.Now;

            string duration = DateUtil.GetDurationShort(endTimeDate - now);
            timerText.text = duration;

            timerRoot.SetActive(true);
            statusRoot.SetActive(false);
        }
    }

    public void RelistItem()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        if (marketplaceSellController != null)
        {
            marketplaceSellController.RelistMarketplaceItem(marketplaceItemRef);
        }
    }

    public void CollectItem()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        if (marketplaceSellController != null)
        {
            marketplaceSellController.CollectMarketplaceItem(marketplaceItemRef);
        }
    }

    public void ViewBids()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        if (marketplaceSellController != null)
        {
            marketplaceSellController.InitializeViewBids(marketplaceItemRef);
        }
    }
}
