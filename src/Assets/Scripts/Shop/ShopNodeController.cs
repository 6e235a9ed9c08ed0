/*
 * Displays one shop offer as a clickable tile. SetOffer fills the name, image, price and currency
 * icon by offer type, shows a countdown for offers with an expiry, and works out how many units
 * remain under a daily limit. SelectOffer forwards the offer, item and that remaining count to
 * ShopController.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DarkTonic.MasterAudio;

public class ShopNodeController : MonoBehaviour
{
    public ShopController shopController;
    public Button rootButton;
    public Image itemImage;
    public TextMeshProUGUI itemNameText;
    public TextMeshProUGUI itemPriceText;
    public TextMeshProUGUI itemQuantityText;
    public TextMeshProUGUI dailyLimitText;
    public GameObject shardPriceImage;
    public GameObject gemPriceImage;
    public GameObject energyPriceImage;
    public GameObject timerRoot;
    public TextMeshProUGUI timerText;

    public OfferBaseObj offerRef;
    public ItemBaseObj itemBaseRef;
    public AccountOfferObj accountOfferRef;

    public int maxQuantity = 100;

    /// <summary>
    /// Only the ordinary item branch assigns itemBaseRef. Shard and icon offers leave it at its
    /// previous value, which is null on a newly created tile.
    /// </summary>
    public void SetOffer(ShopController shopController, OfferBaseObj offerRef, AccountOfferObj accountOfferRef)
    {
        this.shopController = shopController;
        this.accountOfferRef = accountOfferRef;
        this.offerRef = offerRef;
        
        PriceType priceType = (PriceType)System.Enum.Parse(typeof(PriceType), offerRef.priceType);

        if (priceType.Equals(PriceType.Shard))
        {
            shardPriceImage.SetActive(true);
            gemPriceImage.SetActive(false);
        }
        else
        {
            shardPriceImage.SetActive(false);
            gemPriceImage.SetActive(true);
        }

        if (offerRef.type.Equals(ItemBaseType.Shard.ToString()))
        {
            itemImage.sprite = ResourceHelper.LoadItemSprite(ItemBaseType.Shard.ToString());

            itemNameText.text = offerRef.shardQuantity.ToString() + " Shards";
            itemPriceText.text = offerRef.price.ToString();
            itemQuantityText.text = "";
        } else if (offerRef.type.Equals(ItemBaseType.Icon.ToString()))
        {
            ProfileIconBaseObj profileIconBase = AxieDatabaseHelper.GetProfileIconById(offerRef.profileIconId);
            itemImage.sprite = ResourceHelper.LoadProfileIconSprite(offerRef.profileIconId);

            itemNameText.text = profileIconBase.name;

            // Icons the profile already owns show "Owned" instead of a price, and both currency
            // icons are hidden.
            if (AxieSessionHelper.HasProfileIcon(offerRef.profileIconId))
            {
                itemPriceText.text = "Owned";

                shardPriceImage.SetActive(false);
                gemPriceImage.SetActive(false);
            }
            else
            {
                itemPriceText.text = offerRef.price.ToString();
            }

            itemQuantityText.text = "";
        }
        else
        {
            itemBaseRef = AxieDatabaseHelper.GetItemBaseById(offerRef.offerBaseItemBaseId);

            itemImage.sprite = ResourceHelper.LoadItemSprite(itemBaseRef.imageUrl);

            itemNameText.text = itemBaseRef.name;
            itemPriceText.text = offerRef.price.ToString();
            itemQuantityText.text = "x" + offerRef.quantity.ToString();
        }

        // Process offer time limit.
        if (OfferHelper.HasExpiry(offerRef, DateUtil.GetCurrentUnixTimestamp()))
        {
            System.DateTime endTime = DateUtil.UnixTimeStampToDateTime(offerRef.endDate);
            System.DateTime currentNowTime = System.DateTime.Now;

            // The countdown shows only while the end time is still ahead. Otherwise the timer is
            // hidden.
            if (endTime > currentNowTime)
            {
                string durationString = DateUtil.GetDurationShort(endTime - currentNowTime);
                timerText.text = durationString;
                timerRoot.SetActive(true);
            }
            else
            {
                timerRoot.SetActive(false);
            }
        }

        // Process offer limit.
        if (offerRef.dailyLimit > 0)
        {
            // Get today's start UTC
            System.DateTime todayStartDateTimeUtc = DateUtil.GetStartOfDayUTCWithDayOffSet(0);
            int purchasedQuantity = 0;

            // A stored purchase count is used only if the last purchase happened at or after
            // today's UTC midnight, so counts from earlier days reset to 0.
            if (accountOfferRef != null)
            {
                // If DB purchase time is >= today start UTC, then the purchased quantity is valid.
                if (DateUtil.UnixTimeStampToDateTimeUtc(accountOfferRef.lastPurchasedDate) >= todayStartDateTimeUtc)
                {
                    purchasedQuantity = accountOfferRef.purchasedQuantity;
                }
            }

            dailyLimitText.text = "Daily " + purchasedQuantity.ToString() + "/" + offerRef.dailyLimit.ToString();

            // For example, a limit of 5 with 3 bought today shows "Daily 3/5" and allows 2 more.
            // With 5 or more bought, the tile's button is disabled.
            int currentPurchasableQuantity = offerRef.dailyLimit - purchasedQuantity;
            maxQuantity = currentPurchasableQuantity;

            // If reach daily limit, disable the button click for this node.
            if (currentPurchasableQuantity <= 0)
            {
                rootButton.interactable = false;
            }
            else
            {
                rootButton.interactable = true;
            }
        }
        else
        {
            rootButton.interactable = true;
            // Offers without a daily limit use the same default cap of 100 as the shop.
            maxQuantity = 100;
            dailyLimitText.text = "";
        }
    }

    public void SelectOffer()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        if (shopController != null)
        {
            shopController.SelectOffer(offerRef, itemBaseRef, maxQuantity);
        }
    }
}
