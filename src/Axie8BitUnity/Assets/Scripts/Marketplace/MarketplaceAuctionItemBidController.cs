/*
 * Shows the bid popup for one auction listing and keeps the bid amount the player is about to
 * send. SetItem fills the popup from the listing and opens the bid history list beside it. It then
 * fills the stat rows or trait rows for the item type, seeds selectedPrice and decides whether
 * bidding is allowed. AddPrice and MinusPrice step selectedPrice by the minimum price delta.
 * AttemptBidItem asks for confirmation, and then BidItem passes the listing and selectedPrice to
 * the buy controller. The refresh button stays locked for a while after each opening, and
 * RefreshPlaceBid reopens the same listing through the buy controller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DarkTonic.MasterAudio;
using Axie8BitUnity.AxieUnity;

public class MarketplaceAuctionItemBidController : MonoBehaviour
{

    //Page nodes
    public MarketplaceBuyController marketplaceBuyController;
    public MarketplaceBidHistoryController marketplaceBidHistoryController;
    public ConfirmationController confirmationController;

    //UI
    public GameObject mainPopup;
    public GameObject subPopup;

    public Image itemRankBorder;
    public Image itemImage;
    public TextMeshProUGUI itemNameText;
    public TextMeshProUGUI itemQuantityText;
    public TextMeshProUGUI priceText;
    public TextMeshProUGUI sellerText;
    public TextMeshProUGUI bidStatusText;
    public GameObject timerRoot;
    public TextMeshProUGUI timerText;

    //Single Item
    public GameObject statGroupRoot;
    public GameObject[] statRoots;
    public TextMeshProUGUI[] statNameTexts;
    public TextMeshProUGUI[] statValueTexts;
    public Image[] statImages;

    //Meta Item
    public GameObject metaStatGroupRoot;
    public List<GameObject> traitRoots;
    public List<Image> traitBorderImages;
    public List<TextMeshProUGUI> traitTypeTexts;
    public List<TextMeshProUGUI> traitValueTexts;
    public List<GameObject> specialRoots;
    public List<Image> specialBorderImages;
    public List<TextMeshProUGUI> specialTypeTexts;
    public List<TextMeshProUGUI> specialValueTexts;

    public UnityEngine.UI.LayoutGroup layoutGroup;
    public UnityEngine.UI.ContentSizeFitter contentSizeFitter;

    public CanvasGroup bidButtonGroup;

    public Color baseColor;
    public Color specialColor;
    public Sprite baseBorder;
    public Sprite specialBorder;

    public CanvasGroup refreshButtonGroup;

    /// <summary>
    /// SetItem sets these three together: accountItemRef comes from marketplaceItemRef and
    /// itemBaseRef comes from accountItemRef, so they always describe the same listing.
    /// </summary>
    public MarketplaceItemObj marketplaceItemRef;
    public AccountItemObj accountItemRef;
    public ItemBaseObj itemBaseRef;

    /// <summary>
    /// The amount BidItem sends. SetItem seeds it, AddPrice and MinusPrice change it, and the
    /// confirmation text and priceText show it.
    /// </summary>
    public int selectedPrice = 0;

    /// <summary>
    /// Turns on both popup layers and locks the refresh button for 30 real-time seconds.
    /// </summary>
    public void DisplayPopup()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        mainPopup.SetActive(true);
        subPopup.SetActive(true);
        DelayRefreshButton(30.0f);
    }

    public void ClosePopup()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        HidePopup();
    }

    /// <summary>
    /// Turns off only mainPopup and leaves subPopup as it is. DisplayPopup turns both on again.
    /// </summary>
    public void HidePopup()
    {
        mainPopup.SetActive(false);
    }

    public void DisableBid()
    {
        this.bidButtonGroup.alpha = 0.8f;
        this.bidButtonGroup.interactable = false;
    }

    /// <summary>
    /// The button is dimmed to alpha 0.8 and made non-interactive at once, then a coroutine
    /// restores it. Calling this again before the wait ends starts a second coroutine, and each one
    /// restores the button when its own wait ends.
    /// </summary>
    public void DelayRefreshButton(float seconds)
    {
        this.refreshButtonGroup.alpha = 0.8f;
        this.refreshButtonGroup.interactable = false;
        StartCoroutineDelayRefreshButton(seconds);
    }

    public void StartCoroutineDelayRefreshButton(float seconds)
    {
        StartCoroutine(CallDelayRefreshButton(seconds));
    }

    IEnumerator CallDelayRefreshButton(float seconds)
    {
        // WaitForSecondsRealtime ignores Time.timeScale, so the lock lasts the same time even when
        // game time is paused or scaled.
        yield return new WaitForSecondsRealtime(seconds);
        this.refreshButtonGroup.alpha = 1.0f;
        this.refreshButtonGroup.interactable = true;
    }

    /// <summary>
    /// Fills the popup for one listing. It expects the listing to carry an AccountItem with an
    /// ItemBase and a seller AccountWallet, and it expects bidHistoryList to be non-null for the
    /// history popup.
    /// </summary>
    public void SetItem(MarketplaceBuyController marketplaceBuyController, MarketplaceItemObj marketplaceItemRef, List<MarketplaceItemBidObj> bidHistoryList)
    {
        // The history popup is rebuilt and shown first, so it opens with the bid popup each time a
        // listing is set.
        marketplaceBidHistoryController.DisplayPopup(bidHistoryList, marketplaceItemRef);
        this.marketplaceBuyController = marketplaceBuyController;
        this.marketplaceItemRef = marketplaceItemRef;
        this.accountItemRef = marketplaceItemRef.AccountItem;
        this.itemBaseRef = accountItemRef.ItemBase;
        
        itemRankBorder.sprite = AxieDatabaseHelper.GetItemRankSprite(itemBaseRef.rank);
        itemImage.sprite = ResourceHelper.LoadItemSprite(itemBaseRef.imageUrl);
        itemNameText.text = MarketplaceHelper.GetMarketplaceItemName(accountItemRef);

        sellerText.text = "Seller: " + marketplaceItemRef.AccountWallet.nickname;
        // A bid counts only when latestBid exists and has a non-empty id. Otherwise the starting
        // price applies.
        if (marketplaceItemRef.latestBid != null && marketplaceItemRef.latestBid.id != null && !marketplaceItemRef.latestBid.id.Equals(""))
        {
            bidStatusText.text = "[Latest Bid: " + marketplaceItemRef.latestBid.price.ToString() + " Gem by " +
            marketplaceItemRef.latestBid.AccountWallet.nickname + "]";
            // The first offer must beat the latest bid by one step. For example, with a latest bid
            // of 100 and a delta of 10, selectedPrice starts at 110.
            this.selectedPrice = marketplaceItemRef.latestBid.price + AxieDatabaseHelper.GetMinPriceDelta();
            priceText.text = this.selectedPrice.ToString();
        }
        else {
            bidStatusText.text = "[No Bids Yet]";
            this.selectedPrice = marketplaceItemRef.price;
            priceText.text = this.selectedPrice.ToString();
        }
        

        // A primal core shows its Grade metadata value in the quantity slot, or nothing when the
        // grade factor is not positive. Other items show their stack quantity. The Grade metadata
        // is read without a null check, so a primal core is expected to have it.
        if (itemBaseRef.type.Equals(ItemBaseType.PrimalCore.ToString()))
        {
            AccountItemMetadataObj metaGrade = accountItemRef.ItemMetadatas.GetMetadataByName(ItemMetadataName.Grade.ToString());
            if (metaGrade.factor > 0)
            {
                this.itemQuantityText.text = metaGrade.value;
            }
            else
            {
                this.itemQuantityText.text = "";
            }
        }
        else
        {
            this.itemQuantityText.text = accountItemRef.quantity.ToString();
        }
        
        itemImage.sprite = ResourceHelper.LoadItemSprite(itemBaseRef.imageUrl);
        itemNameText.text = itemBaseRef.name;
        // Primal cores and morph scrolls use the single-item stat rows. Meta crystals use the
        // trait and special rows. Other types leave both groups as they were.
        if ((itemBaseRef.type.Equals(ItemBaseType.PrimalCore.ToString())) || (itemBaseRef.type.Equals(ItemBaseType.MorphScroll.ToString()))) {
            // All stat rows are hidden first, so rows left over from a previous item stay hidden
            // unless this item's metadata turns them on again.
            for (int i = 0; i < (this.statRoots.Length); i++)
            {
                statRoots[i].SetActive(false);
            }
            // Row i shows metadata entry i, so the item base must have no more metadata entries
            // than there are stat rows, images and texts.
            ItemBaseMetadataObj[] itemMetas = itemBaseRef.metadatas.items;
            for (int i = 0; i < (itemMetas.Length); i++)
            {
                ItemBaseMetadataObj itemMeta = itemMetas[i];
                statImages[i].sprite = ResourceHelper.LoadStatSprite(itemMeta.imageUrl);
                statNameTexts[i].text = itemMeta.name;
                // For the Primal entry, the matching primal effect is the one whose
                // primalEffectType equals the metadata imageUrl.
                if (itemBaseRef.type.Equals(ItemBaseType.PrimalCore.ToString()) && itemMeta.name.Equals(ItemMetadataName.Primal.ToString()))
                {
                    PrimalCoreObj primalCore = new PrimalCoreObj();
                    primalCore.ConvertFromAccountItem(accountItemRef);
                    List<PrimalEffectBaseObj> primalEffectBases = primalCore.GetPrimalEffectBases();
                    foreach (PrimalEffectBaseObj primalEffectBaseObj in primalEffectBases)
                    {
                        string itemMetaImageUrl = itemMeta.imageUrl;
                        if (primalEffectBaseObj.primalEffectType.Equals(itemMetaImageUrl))
                        {
                            PrimalEffectType primalEffectType = primalEffectBaseObj.GetEffectType();
                            float itemMetaFactor = itemMeta.factor;
                            // The bonus is how far the rolled effect factor is above the base
                            // factor. For example, with a base of 0.10 and a rolled 0.15, the row
                            // shows the description, the formatted 0.10 and "(+" plus the
                            // formatted 0.05 "). A zero or negative difference shows the plain
                            // metadata value.
                            float primalFactorDiff = primalEffectBaseObj.factor - itemMetaFactor;
                            string primalEffectDesc = PrimalCoreDescHelper.GetPrimalCoreDesc(primalEffectBaseObj.GetEffectType());
                            string formattedFactor = (System.String.Format(PrimalCoreDescHelper.GetPrimalEffectFactorFormat(primalEffectType), itemMetaFactor));
                            string formattedPrimalDiffFactor = (System.String.Format(PrimalCoreDescHelper.GetPrimalEffectFactorFormat(primalEffectType), primalFactorDiff));
                            if (primalFactorDiff > 0)
                            {
                                statValueTexts[i].text = primalEffectDesc + " " + formattedFactor + " (+" + formattedPrimalDiffFactor + ")";
                            }
                            else
                            {
                                statValueTexts[i].text = itemMeta.value;
                            }
                            // Only the first matching effect is used. If none matches, the row
                            // keeps its text from an earlier fill.
                            break;
                        }
                    }
                }
                else if (itemBaseRef.type.Equals(ItemBaseType.MorphScroll.ToString()) && itemMeta.name.Equals(ItemMetadataName.Part.ToString()))
                {
                    // The base metadata value is the fallback. When the account item has Part
                    // metadata, the part's name and image replace the value and the stat icon.
                    AccountItemMetadataObj morphPartMetaData = accountItemRef.ItemMetadatas.GetMetadataByName(ItemMetadataName.Part.ToString());
                    statValueTexts[i].text = itemMeta.value;
                    if (morphPartMetaData != null)
                    {
                        PartBase morphPartBase = AxieDatabaseHelper.GetPartBase(morphPartMetaData.value);
                        statValueTexts[i].text = morphPartBase.partName;
                        statImages[i].sprite = morphPartBase.image;
                    }
                }
                else
                {
                    statValueTexts[i].text = itemMeta.value;
                }
                // Feature entries are filled but kept hidden. Every other entry's row is shown.
                if (itemMeta.name.Equals(ItemMetadataName.Feature.ToString()))
                {
                    statRoots[i].SetActive(false);
                } else {
                    statRoots[i].SetActive(true);
                }
            }
            statGroupRoot.SetActive(true);
            metaStatGroupRoot.SetActive(false);
        }
        else if (itemBaseRef.type.Equals(ItemBaseType.MetaCrystal.ToString()))
        {
            statGroupRoot.SetActive(false);
            metaStatGroupRoot.SetActive(true);
            MetaObj metaObj = new MetaObj(accountItemRef);
            if (metaObj != null)
            {
                MetaBaseObj metaBase = metaObj.metaBaseObj;
                // All trait and special rows are hidden first, so a crystal with fewer traits than
                // the previous one leaves no stale rows visible.
                for (int i = 0; i < traitRoots.Count; i++)
                {
                    traitRoots[i].SetActive(false);
                }
                for (int i = 0; i < specialRoots.Count; i++)
                {
                    specialRoots[i].SetActive(false);
                }
                if ((metaObj.traits != null) && (metaObj.traits.Count > 0))
                {
                    // Trait i uses row i, so a crystal must not have more traits than there are
                    // trait rows and texts.
                    for (int i = 0; i < metaObj.traits.Count; i++)
                    {
                        MetaTraitObj metaTraitObj = metaObj.traits[i];
                        MetaTraitType metaTraitType = metaTraitObj.GetMetaTraitType();
                        MetaTraitBaseObj metaTraitBase = metaBase.FindMetaTraitBase(metaTraitType);
                        traitTypeTexts[i].text = MetaDescHelper.GetMetaTraitName(metaTraitType);
                        traitTypeTexts[i].color = baseColor;
                        // The description format receives the rolled factor, the trait base
                        // minimum and the trait base maximum as arguments 0, 1 and 2.
                        traitValueTexts[i].text = System.String.Format(MetaDescHelper.GetMetaTraitDesc(metaTraitType), metaTraitObj.factor, metaTraitBase.minFactor, metaTraitBase.maxFactor);
                        traitValueTexts[i].color = baseColor;
                        traitBorderImages[i].sprite = baseBorder;
                        traitRoots[i].SetActive(true);
                    }
                }
                // Specials fill their own rows in the same way as traits, but with the special
                // colour and border.
                if ((metaObj.specials != null) && (metaObj.specials.Count > 0))
                {
                    for (int i = 0; i < metaObj.specials.Count; i++)
                    {
                        MetaTraitObj metaTraitObj = metaObj.specials[i];
                        MetaTraitType metaTraitType = metaTraitObj.GetMetaTraitType();
                        MetaTraitBaseObj metaTraitBase = metaBase.FindMetaTraitBase(metaTraitType);
                        specialTypeTexts[i].text = MetaDescHelper.GetMetaTraitName(metaTraitType);
                        specialTypeTexts[i].color = specialColor;
                        specialValueTexts[i].text = System.String.Format(MetaDescHelper.GetMetaTraitDesc(metaTraitType), metaTraitObj.factor, metaTraitBase.minFactor, metaTraitBase.maxFactor);
                        specialValueTexts[i].color = specialColor;
                        specialBorderImages[i].sprite = specialBorder;
                        specialRoots[i].SetActive(true);
                    }
                }
            }
        }

        
        long currentUnixTime = DateUtil.GetCurrentUnixTimestamp();
        long endDateUnixTime = marketplaceItemRef.endDate;
        
        // The timer is hidden and bidding is blocked only when status equals 1 and the end time
        // has passed. Any other status goes to the timer branch, even after endDate.
        if (marketplaceItemRef.status == 1 && (currentUnixTime >= endDateUnixTime)) {
            this.timerRoot.SetActive(false);
            bidButtonGroup.alpha = 0.8f;
            bidButtonGroup.interactable = false;
        } else {
            System.DateTime convertedEndTime = DateUtil.UnixTimeStampToDateTime(endDateUnixTime);
            System.DateTime currentTime = System.DateTime.Now;
            string timerStr = DateUtil.GetDurationShort(convertedEndTime - currentTime);
            this.timerText.text = timerStr;
            this.timerRoot.SetActive(true);
            // Bidding is blocked when the current wallet already holds the latest bid or is the
            // seller. Otherwise the bid button is enabled.
            if (marketplaceItemRef.latestBid != null && marketplaceItemRef.latestBid.accountWalletId != null && 
            marketplaceItemRef.latestBid.accountWalletId.Equals(AxieSessionHelper.GetAccountWallet().id))
            {
                bidButtonGroup.alpha = 0.8f;
                bidButtonGroup.interactable = false;
            } else if (marketplaceItemRef.AccountWallet.id.Equals(AxieSessionHelper.GetAccountWallet().id)) {
                bidButtonGroup.alpha = 0.8f;
                bidButtonGroup.interactable = false;
            } else {
                bidButtonGroup.alpha = 1.0f;
                bidButtonGroup.interactable = true;
            }
        }
        // Runs last so the layout is measured after every text and row change above.
        ForceContentCalculate();
    }

    /// <summary>
    /// Rebuilds the layout in the same frame. The layout group is turned off while canvases update
    /// and horizontal sizes are set from the new content, and then it is turned back on.
    /// </summary>
    public void ForceContentCalculate() {
        this.layoutGroup.enabled = false;
        Canvas.ForceUpdateCanvases();
        this.contentSizeFitter.SetLayoutHorizontal();
        this.layoutGroup.SetLayoutHorizontal();
        this.layoutGroup.enabled = true;
    }

    /// <summary>
    /// BidItem is the confirm callback, so it reads selectedPrice when the player confirms, not
    /// when this method is called.
    /// </summary>
    public void AttemptBidItem() {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        confirmationController.GetConfirmation("Place bid with " + this.selectedPrice.ToString() + " Rainbow Gems?", BidItem, null);
    }
    /// <summary>
    /// Closes this popup and hands the same listing back to the buy controller to open the bid
    /// screen again.
    /// </summary>
    public void RefreshPlaceBid() {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        ClosePopup();
        if (marketplaceBuyController != null) {
            marketplaceBuyController.InitiateDisplayPlaceBid(this.marketplaceItemRef);
        }
    }
    public void BidItem() {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        if (marketplaceBuyController != null) {
            marketplaceBuyController.BidItem(this.marketplaceItemRef, this.selectedPrice);
        }
    }
    /// <summary>
    /// Raises the price by one step only when the result does not exceed the wallet's gem amount.
    /// For example, with 115 gems, a price of 110 and a delta of 10, the 120 is refused and 110
    /// stays.
    /// </summary>
    public void AddPrice() {
        int maxGem = AxieSessionHelper.GetAccountWallet().gemAmount;
        int proposedPrice = selectedPrice + AxieDatabaseHelper.GetMinPriceDelta();
        if (proposedPrice <= maxGem) {
            this.selectedPrice = proposedPrice;
        }
        priceText.text = this.selectedPrice.ToString();
    }
    /// <summary>
    /// Lowers the price by one step without going below the minimum. With a bid, the price must
    /// stay strictly above the latest bid: from 110 with a delta of 10, 100 is refused when the
    /// latest bid is 100. With no bid, the starting price itself is allowed, so 60 can drop to a
    /// starting price of 50.
    /// </summary>
    public void MinusPrice() {
        if (marketplaceItemRef.latestBid != null && marketplaceItemRef.latestBid.id != null && !marketplaceItemRef.latestBid.id.Equals(""))
        {
            int currentBid = marketplaceItemRef.latestBid.price;
            int proposedPrice = selectedPrice - AxieDatabaseHelper.GetMinPriceDelta();
            if (proposedPrice > currentBid) {
                this.selectedPrice = proposedPrice;
            }
            priceText.text = this.selectedPrice.ToString();
        } else {
            int currentBid = marketplaceItemRef.price;
            int proposedPrice = selectedPrice - AxieDatabaseHelper.GetMinPriceDelta();
            if (proposedPrice >= currentBid) {
                this.selectedPrice = proposedPrice;
            }
            priceText.text = this.selectedPrice.ToString();
        }
    }
}
