/*
 * Runs the shop screen. InitializeShop destroys any existing offer tiles, creates one
 * ShopNodeController per offer from the database, and then shows only the valid tiles of the
 * selected category. A tile click calls SelectOffer, which stores the offer, item and quantity cap
 * in fields and fills the purchase popup. The quantity buttons and RefreshQuantityAndPrice then
 * work on that shared state until PurchaseOffer sends it to the server. The response callback
 * updates the session wallet and opens the obtained panel, and it can chain into consuming a
 * bought energy pack through UsePurchasedItem and UseItem.
 */
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.Events;
using TMPro;
using UnityEngine.UI;

public class ShopController : MonoBehaviour
{
    public GameObject shopPanel;
    public InfoPanelController infoPanelController;
    public AxieLobbyController lobbyController;
    public ObtainedController obtainedController;
    public ConfirmationController confirmationController;

    /// <summary>
    /// Parallel to the offer list returned by AxieDatabaseHelper.GetOfferList; index i holds the
    /// tile built from offer i. It is null after RemoveAllNodes.
    /// </summary>
    public ShopNodeController[] shopNodeControllers;
    public List<OfferBaseObj> offerList = null;
    /// <summary>
    /// The offer and item chosen through SelectOffer. RefreshQuantityAndPrice, PurchaseOffer and
    /// the purchase callback all read them, so they must be set before any of those run.
    /// </summary>
    public OfferBaseObj selectedOfferRef = null;
    public ItemBaseObj selectedItemRef = null;

    public GameObject popupPurchasePanel;

    public GameObject offerListContentRoot;
    public ScrollRect scrollRect;

    public Image itemBorder;
    public Image itemImage;
    public TextMeshProUGUI itemRankNameText;
    public TextMeshProUGUI itemNameText;
    public TextMeshProUGUI itemDescText;
    public TextMeshProUGUI itemQuantityText;
    public TextMeshProUGUI itemPriceText;
    public TextMeshProUGUI itemOfferQuantityText;
    public CanvasGroup addQuantityButtonGroup;
    public CanvasGroup minusQuantityButtonGroup;
    public CanvasGroup purchaseButtonGroup;

    public GameObject[] statRoots;
    public TextMeshProUGUI[] statNameTexts;
    public TextMeshProUGUI[] statValueTexts;
    public Image[] statImages;

    public LayoutGroup layoutGroup;
    public ContentSizeFitter contentSizeFitter;

    public GameObject shardIconRoot;
    public GameObject gemIconRoot;
    public GameObject infoButtonRoot;
    /// <summary>
    /// The quantity in the popup, kept between 1 and maxPurchaseableQuantity by AddQuantity and
    /// MinusQuantity. SelectOffer resets it to 1 and replaces the cap with the value passed by the
    /// tile.
    /// </summary>
    public int quantityMultiplier = 1;
    public int maxPurchaseableQuantity = 100;
    public Sprite gemSprite;
    public Sprite shardSprite;

    public int selectedFilterIndex = 0;
    /// <summary>
    /// The energy pack item taken from a purchase response, held so UseItem can send its id after
    /// the player confirms.
    /// </summary>
    public AccountItemObj purchasedItem = null;
    public GameObject[] filterCategoryFocusedObjects = null;
    public GameObject[] filterCategoryUnfocusedObjects = null;

    /// <summary>
    /// Stores the category index, refilters the tiles, then highlights tab index and shows the
    /// unfocused look for every other tab. The unfocused array must be at least as long as the
    /// focused one.
    /// </summary>
    public void SelectFilterIndex(int index)
    {
        selectedFilterIndex = index;
        FilterListBasedOnIndex();

        for (int j = 0; j < filterCategoryFocusedObjects.Length; j++)
        {
            if (index == j)
            {
                filterCategoryFocusedObjects[j].SetActive(true);
                filterCategoryUnfocusedObjects[j].SetActive(false);
            }
            else
            {
                filterCategoryFocusedObjects[j].SetActive(false);
                filterCategoryUnfocusedObjects[j].SetActive(true);
            }
        }
    }

    /// <summary>
    /// For each tile, the category name is turned into an index. The tile stays visible only if
    /// that index matches the selected filter and OfferHelper reports the offer valid at the
    /// current Unix time. All tiles share one timestamp, so they are judged against the same
    /// instant.
    /// </summary>
    public void FilterListBasedOnIndex()
    {
        if (shopNodeControllers != null)
        {
            long currentUnixTimestamp = DateUtil.GetCurrentUnixTimestamp();

            for (int i = 0; i < shopNodeControllers.Length; i++)
            {
                ShopNodeController shopNodeController = shopNodeControllers[i];
                string shopCategoryString = shopNodeController.offerRef.category;
                int shopCategoryIndex = AxieDatabaseHelper.GetShopCategoryIndexByName(shopCategoryString);

                if (shopCategoryIndex == selectedFilterIndex)
                {
                    bool isActive = OfferHelper.IsValidOffer(shopNodeController.offerRef, currentUnixTimestamp);

                    if (isActive)
                    {
                        shopNodeController.gameObject.SetActive(true);
                    }
                    else
                    {
                        shopNodeController.gameObject.SetActive(false);
                    }
                }
                else
                {
                    shopNodeController.gameObject.SetActive(false);
                }
            }
        }
    }

    public void SetCategoryAndDisplayShopPanel(string category)
    {
        // Filtering happens before the panel is activated, so the panel opens already showing the
        // requested category.
        int shopCategoryIndex = AxieDatabaseHelper.GetShopCategoryIndexByName(category);
        SelectFilterIndex(shopCategoryIndex);
        DisplayShopPanel();
    }

    public void DisplayShopPanel()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        shopPanel.SetActive(true);
    }

    public void CloseShopPanel()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        HideShopPanel();
    }

    public void HideShopPanel()
    {
        shopPanel.SetActive(false);
    }

    /// <summary>
    /// Order matters: the old tiles must be destroyed before new ones are built, and filtering
    /// needs the new array, otherwise every new tile would stay active.
    /// </summary>
    public void InitializeShop()
    {
        RemoveAllNodes();
        InitializeOfferList();
        FilterListBasedOnIndex();
    }

    public void RemoveAllNodes()
    {
        // Each tile's GameObject is destroyed. The selection, list and array are then cleared so
        // that no reference points at a destroyed tile.
        if (shopNodeControllers != null)
        {
            for (int y = 0; y < shopNodeControllers.Length; y++)
            {
                Destroy(shopNodeControllers[y].gameObject);
            }

            selectedOfferRef = null;
            offerList = null;
            shopNodeControllers = null;
        }
    }

    public void InitializeOfferList()
    {
        // The player's account offer record for each offer id is looked up here and passed to the
        // tile, which uses it to count today's purchases against the daily limit.
        AccountWalletObj accountWalletObj = AxieSessionHelper.GetAccountWallet();
        List<OfferBaseObj> offerBaseList = AxieDatabaseHelper.GetOfferList();
        shopNodeControllers = new ShopNodeController[offerBaseList.Count];

        for (int offerIndex = 0; offerIndex < offerBaseList.Count; offerIndex++)
        {
            OfferBaseObj offerBaseObj = offerBaseList[offerIndex];

            if (offerBaseObj != null)
            {
                AccountOfferObj accountOfferObj = accountWalletObj.AccountOffers.GetAccountOfferByOfferBaseId(offerBaseObj.id);
                // Each tile is created as a child of the scroll content root at that root's
                // position and rotation, so the content's layout components place it.
                GameObject prefabInstance = Instantiate(shopNodePrefab, offerListContentRoot.transform.position, offerListContentRoot.transform.rotation, offerListContentRoot.transform);

                ShopNodeController shopNodeController = prefabInstance.GetComponent<ShopNodeController>();
                shopNodeController.SetOffer(this, offerBaseObj, accountOfferObj);
                shopNodeControllers[offerIndex] = shopNodeController;
            }
        }
    }

    /// <summary>
    /// Forces a canvas update and recalculates the grid and size fitter. It then sets the
    /// horizontal scroll to 0, the left end in Unity's normalized scroll position.
    /// </summary>
    public void ForceScrollRectMax()
    {
        Canvas.ForceUpdateCanvases();
        scrollRect.content.GetComponent<GridLayoutGroup>().CalculateLayoutInputHorizontal();
        scrollRect.content.GetComponent<GridLayoutGroup>().CalculateLayoutInputVertical();
        scrollRect.content.GetComponent<ContentSizeFitter>().SetLayoutHorizontal();
        scrollRect.horizontalNormalizedPosition = 0f;
    }

    /// <summary>
    /// Only the cap is checked here. The per-item limit of 1 for artifacts and icons is enforced by
    /// RefreshQuantityAndPrice disabling this button.
    /// </summary>
    public void AddQuantity()
    {
        if (quantityMultiplier < maxPurchaseableQuantity)
        {
            quantityMultiplier++;
        }

        RefreshQuantityAndPrice();
    }

    public void MinusQuantity()
    {
        if (quantityMultiplier > 1)
        {
            quantityMultiplier--;
        }

        RefreshQuantityAndPrice();
    }

    public void DisplayOfferInfo()
    {
        infoPanelController.DisplayInfoPanel(selectedItemRef.infoUrl);
    }

    /// <summary>
    /// Recomputes the total as price times quantity, for example 50 per unit and quantity 3 gives
    /// 150. It then switches the currency icon, shows the info button only when the item has an
    /// info URL, and sets the add, minus and purchase buttons. Enum.Parse throws if the offer's
    /// priceType string is not a PriceType name.
    /// </summary>
    public void RefreshQuantityAndPrice()
    {
        int pricePerUnit = selectedOfferRef.price;
        int totalPrice = pricePerUnit * quantityMultiplier;
        itemQuantityText.text = quantityMultiplier.ToString();
        itemPriceText.text = totalPrice.ToString();
        string infoUrl = selectedItemRef.infoUrl;

        PriceType priceType = (PriceType)System.Enum.Parse(typeof(PriceType), selectedOfferRef.priceType);

        if (priceType.Equals(PriceType.Shard))
        {
            shardIconRoot.SetActive(true);
            gemIconRoot.SetActive(false);
        }
        else
        {
            shardIconRoot.SetActive(false);
            gemIconRoot.SetActive(true);
        }

        if (string.IsNullOrEmpty(infoUrl))
        {
            infoButtonRoot.SetActive(false);
        }
        else
        {
            infoButtonRoot.SetActive(true);
        }

        // Limit max quantity for these items.
        int quantityLimit = maxPurchaseableQuantity;

        // Artifacts and profile icons can be bought only one at a time, whatever cap the tile
        // passed in.
        if (selectedItemRef.category.Equals(ItemCategory.Artifact.ToString()) || selectedOfferRef.type.Equals(ItemBaseType.Icon.ToString()))
        {
            quantityLimit = 1;
        }

        // A button is disabled by dimming its CanvasGroup to 0.5 alpha and turning off
        // interactable. For example, with a limit of 1 and a quantity of 1, both add and minus are
        // disabled.
        if (quantityMultiplier >= quantityLimit)
        {
            addQuantityButtonGroup.alpha = 0.5f;
            addQuantityButtonGroup.interactable = false;

            if (quantityMultiplier <= 1)
            {
                minusQuantityButtonGroup.alpha = 0.5f;
                minusQuantityButtonGroup.interactable = false;
            }
            else
            {
                minusQuantityButtonGroup.alpha = 1f;
                minusQuantityButtonGroup.interactable = true;
            }
        }
        else
        {
            if (quantityMultiplier <= 1)
            {
                addQuantityButtonGroup.alpha = 1f;
                addQuantityButtonGroup.interactable = true;
                minusQuantityButtonGroup.alpha = 0.5f;
                minusQuantityButtonGroup.interactable = false;
            }
            else
            {
                addQuantityButtonGroup.alpha = 1f;
                addQuantityButtonGroup.interactable = true;
                minusQuantityButtonGroup.alpha = 1f;
                minusQuantityButtonGroup.interactable = true;
            }
        }

        // The balance is read fresh from the session wallet for the offer's currency, shards or
        // gems.
        int currencyAmount = 0;

        if (priceType.Equals(PriceType.Shard))
        {
            currencyAmount = AxieSessionHelper.GetAccountWallet().shardAmount;
        }
        else
        {
            currencyAmount = AxieSessionHelper.GetAccountWallet().gemAmount;
        }

        // Purchase is blocked when the total exceeds the balance. It is also blocked when the item
        // is an artifact the account already holds, or an icon the profile already has.
        if (totalPrice > currencyAmount)
        {
            purchaseButtonGroup.alpha = 0.5f;
            purchaseButtonGroup.interactable = false;
        }
        else
        {
            if (selectedItemRef.category.Equals(ItemCategory.Artifact.ToString()) && AxieSessionHelper.GetAccountItemQuantityByItemBaseId(selectedItemRef.id) > 0)
            {
                purchaseButtonGroup.alpha = 0.5f;
                purchaseButtonGroup.interactable = false;
            }
            else if (selectedOfferRef.type.Equals(ItemBaseType.Icon.ToString()) && AxieSessionHelper.HasProfileIcon(selectedOfferRef.profileIconId))
            {
                purchaseButtonGroup.alpha = 0.5f;
                purchaseButtonGroup.interactable = false;
            }
            else
            {
                purchaseButtonGroup.alpha = 1f;
                purchaseButtonGroup.interactable = true;
                itemPriceText.text = totalPrice.ToString();
            }
        }
    }

    /// <summary>
    /// Opens the purchase popup directly for an item type, using that item's single offer, without
    /// going through a tile.
    /// </summary>
    public void DirectShowOfferByType(string type, int maxQuantity)
    {
        ItemBaseObj itemBaseObj = AxieDatabaseHelper.GetItemBaseByType(type);
        OfferBaseObj offerBaseObj = AxieDatabaseHelper.GetSingleOfferBaseByItemBaseId(itemBaseObj.id);

        SelectOffer(offerBaseObj, itemBaseObj, maxQuantity);
    }

    /// <summary>
    /// Both references must be non-null or the popup is hidden instead. Shard and icon offers get
    /// their picture, rank and text from shard or profile icon data rather than from the item, and
    /// only ordinary items show an offer quantity such as "x5".
    /// </summary>
    public void SelectOffer(OfferBaseObj offerBase, ItemBaseObj itemBase, int maxQuantity)
    {
        if (offerBase != null && itemBase != null)
        {
            selectedOfferRef = offerBase;
            selectedItemRef = itemBase;
            quantityMultiplier = 1;
            maxPurchaseableQuantity = maxQuantity;
            // The chosen offer is also recorded in the session here, separately from this
            // controller's own fields.
            AxieSessionHelper.SetPurchaseOffer(selectedOfferRef);

            if (offerBase.type.Equals(ItemBaseType.Shard.ToString()))
            {
                itemBorder.sprite = AxieDatabaseHelper.GetItemRankSprite(1);
                itemRankNameText.text = AxieDatabaseHelper.GetItemRankName(1);
                itemImage.sprite = ResourceHelper.LoadItemSprite(ItemBaseType.Shard.ToString());
                itemOfferQuantityText.text = "";

                itemNameText.text = offerBase.shardQuantity.ToString() + " Shards";
                itemDescText.text = offerBase.shardQuantity.ToString() + " Shards";
            } else if (offerBase.type.Equals(ItemBaseType.Icon.ToString()))
            {
                ProfileIconBaseObj profileIconBase = AxieDatabaseHelper.GetProfileIconById(offerBase.profileIconId);
                itemBorder.sprite = AxieDatabaseHelper.GetItemRankSprite(profileIconBase.rank);
                itemRankNameText.text = AxieDatabaseHelper.GetItemRankName(profileIconBase.rank);
                itemImage.sprite = ResourceHelper.LoadProfileIconSprite(offerBase.profileIconId);
                itemOfferQuantityText.text = "";

                itemNameText.text = profileIconBase.name;
                itemDescText.text = "Unlock icon [" + profileIconBase.name + "]";
            }
            else
            {
                itemBorder.sprite = AxieDatabaseHelper.GetItemRankSprite(itemBase.rank);
                itemRankNameText.text = AxieDatabaseHelper.GetItemRankName(itemBase.rank);
                itemImage.sprite = ResourceHelper.LoadItemSprite(selectedItemRef.imageUrl);
                itemOfferQuantityText.text = "x" + offerBase.quantity.ToString();

                itemNameText.text = selectedItemRef.name;
                itemDescText.text = selectedItemRef.desc;
            }

            // All stat rows are hidden first and then one row is filled per item metadata entry.
            // The entry count must not exceed the stat arrays' length.
            for (int i = 0; i < statRoots.Length; i++)
            {
                statRoots[i].SetActive(false);
            }

            ItemBaseMetadataObj[] itemMetadatas = itemBase.metadatas.items;

            for (int i = 0; i < itemMetadatas.Length; i++)
            {
                ItemBaseMetadataObj itemBaseMetadataObj = itemMetadatas[i];

                statNameTexts[i].text = itemBaseMetadataObj.name;
                statValueTexts[i].text = itemBaseMetadataObj.value;
                statImages[i].sprite = ResourceHelper.LoadStatSprite(itemBaseMetadataObj.imageUrl);

                statRoots[i].SetActive(true);
            }

            // The popup is activated before ForceContentCalculate because the layout can only be
            // rebuilt while the panel is active.
            RefreshQuantityAndPrice();
            popupPurchasePanel.SetActive(true);

            ForceContentCalculate();
        }
        else
        {
            HidePopup();
        }
    }

    public void ClosePopup()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        HidePopup();
    }

    public void HidePopup()
    {
        popupPurchasePanel.SetActive(false);
    }

    /// <summary>
    /// Sends the wallet id, selected offer id and chosen quantity. The connecting overlay stays up
    /// until the callback hides it or a lobby reload replaces it.
    /// </summary>
    public void PurchaseOffer()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        lobbyController.DisplayConnecting();

        PurchaseOfferRequest purchaseOfferRequest = new PurchaseOfferRequest();
        PurchaseOfferRequestData data = new PurchaseOfferRequestData(AxieSessionHelper.GetAccountWallet().id, selectedOfferRef.id, quantityMultiplier);
        purchaseOfferRequest.data = data;

        APIHelper.PurchaseOffer(purchaseOfferRequest, CheckPurchaseOfferResponseAndDisplayObtainedResult);
    }

    /// <summary>
    /// Only energy packs are handled. If the daily energy count is below the pack's energy factor,
    /// the prompt warns about the energy cap. Either way, confirming calls UseItem.
    /// </summary>
    public void UsePurchasedItem()
    {
        ItemBaseObj itemBaseObj = purchasedItem.ItemBase;

        if (itemBaseObj.type.Equals(ItemBaseType.EnergyPack.ToString()))
        {
            int accountEnergyCount = AxieSessionHelper.GetAccountWallet().AccountStat.dailyEnergyCount;
            ItemBaseMetadataObj energyCountMetadata = itemBaseObj.metadatas.GetItemBaseMetadataByName(ItemMetadataName.Energy);
            int energyCount = (int)energyCountMetadata.factor;

            if (accountEnergyCount < energyCount)
            {
                confirmationController.GetConfirmation("Cannot go beyond Energy Cap.<br>Consume one now?", UseItem, null);
            }
            else
            {
                confirmationController.GetConfirmation("Consume one now?", UseItem, null);
            }
        }
    }

    public void UseItem()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        lobbyController.DisplayConnecting();

        // Consumes exactly one unit of the purchased item.
        APIHelper.UseItem(AxieSessionHelper.GetAccountWallet().id, purchasedItem.id, 1, CheckUseItemResponseAndRefresh);
    }

    public void CheckUseItemResponseAndRefresh()
    {
        // The account is reloaded before the result is checked, so lobby data updates whether or
        // not the use succeeded.
        lobbyController.RefreshAccountAndReloadLobby();

        if (APIHelper.instance.useItemResponse != null && APIHelper.instance.useItemResponse.resultCode.Equals("0"))
        {
            obtainedController.SetObtainedList(APIHelper.instance.useItemResponse.data);
            obtainedController.DisplayObtainedPanel();
        }
        else
        {
            lobbyController.HideConnecting();
            lobbyController.DisplayErrorPanel(APIHelper.instance.useItemResponse.resultMessage, false);
        }
    }

    /// <summary>
    /// A result code of "0" means success. Artifacts trigger a full account reload. For other
    /// items, the session is updated locally: the spent shards or gems, the received items and, for
    /// daily-limited offers, the purchase count. The lobby is then synced. The charge is recomputed
    /// from the current quantity, for example price 20 and quantity 4 subtracts 80.
    /// </summary>
    public void CheckPurchaseOfferResponseAndDisplayObtainedResult()
    {
        HidePopup();

        if (APIHelper.instance.purchaseOfferResponse != null && APIHelper.instance.purchaseOfferResponse.resultCode.Equals("0"))
        {
            GenericItemResponseData genericItemResponseData = APIHelper.instance.purchaseOfferResponse.data;

            if (selectedItemRef.category.Equals(ItemCategory.Artifact.ToString()))
            {
                lobbyController.RefreshAccountAndReloadLobby();
            }
            else
            {
                PriceType priceType = (PriceType)System.Enum.Parse(typeof(PriceType), selectedOfferRef.priceType);
                int totalPrice = selectedOfferRef.price * quantityMultiplier;

                if (priceType.Equals(PriceType.Shard))
                {
                    AxieSessionHelper.UpdateShardSpent(totalPrice);
                }
                else
                {
                    AxieSessionHelper.UpdateGemSpent(totalPrice);
                }

                AxieSessionHelper.UpdateGenericItemResponse(genericItemResponseData);

                if (selectedOfferRef.dailyLimit > 0)
                {
                    AxieSessionHelper.UpdateOfferPurchaseCount(selectedOfferRef.id, quantityMultiplier);
                }

                lobbyController.SyncLobbyUI();
                lobbyController.HideConnecting();
            }

            obtainedController.SetObtainedList(genericItemResponseData);
            obtainedController.DisplayObtainedPanel();

            // If the first obtained item is an energy pack, offer to use it.
            if (genericItemResponseData.obtainedItems.Count > 0)
            {
                AccountItemObj accountItemObj = genericItemResponseData.obtainedItems[0];

                if (accountItemObj.ItemBase.type.Equals(ItemBaseType.EnergyPack.ToString()) && accountItemObj.quantity > 0)
                {
                    purchasedItem = accountItemObj;
                    UsePurchasedItem();
                }
            }
        }
        else
        {
            lobbyController.DisplayErrorPanel(APIHelper.instance.purchaseOfferResponse.resultMessage, false);
        }
    }

    /// <summary>
    /// The layout group is disabled while the canvas updates and the size fitter runs, then laid
    /// out horizontally and re-enabled, so the popup's width matches its new text at once.
    /// </summary>
    public void ForceContentCalculate()
    {
        layoutGroup.enabled = false;

        Canvas.ForceUpdateCanvases();

        contentSizeFitter.SetLayoutHorizontal();
        layoutGroup.SetLayoutHorizontal();

        layoutGroup.enabled = true;
    }

    /// <summary>
    /// Template for each offer tile instantiated by InitializeOfferList. It must carry a
    /// ShopNodeController component.
    /// </summary>
    public GameObject shopNodePrefab;
}
