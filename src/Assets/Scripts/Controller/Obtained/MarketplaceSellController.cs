/*
 * Drives a two-tab marketplace screen. The sell tab builds a grid of nodes from the account's
 * listable items. The listing tab fetches the account's marketplace items from the server and
 * builds one node per item. Selecting a sell node fills a details panel, resets the price to the
 * item's base price, and lets RefreshButton decide whether listing is allowed. Every server action
 * (list, relist, collect, unequip, view bids) goes through a confirmation or a node call, shows
 * the connecting overlay, and sends a request whose callback reads the result from a response
 * field on APIHelper.instance. The selected item, selected price and listing counts are shared
 * between these steps, so the selection must be made before a list or unequip request is sent.
 */
using DarkTonic.MasterAudio;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

public class MarketplaceSellController : MonoBehaviour
{
    /// <summary>
    /// Number of empty sell nodes added after the real items in InitializeListableItemList; SetItem
    /// is never called on them.
    /// </summary>
    public static int EXTRA_QUANTITY = 30;

    public GameObject marketplaceSellMainPanel;
    public GameObject marketplaceSellPanel;
    public GameObject marketplaceListingPanel;

    public AxieLobbyController lobbyController;
    public ObtainedController obtainedController;
    public ConfirmationController confirmationController;
    public MarketplaceBidHistoryController marketplaceBidHistoryController;

    /// <summary>
    /// Set to null by RemoveAllListingNodes and rebuilt by InitializeMarketplaceItemList, so null
    /// means no listing nodes exist.
    /// </summary>
    public List<MarketplaceListingItemNodeController> marketplaceListingItemNodeControllers;
    /// <summary>
    /// Holds real item nodes first, then the EXTRA_QUANTITY empty ones; null after RemoveAllNodes.
    /// </summary>
    public List<MarketplaceSellItemNodeController> marketplaceSellItemNodeControllers;

    public List<AccountItemObj> listableItemList;
    public List<MarketplaceItemObj> marketplaceItemList;

    /// <summary>
    /// Set by SelectItem and cleared by RemoveAllNodes and FilterListBasedOnIndex; ListItem and
    /// RemoveEquip read its id.
    /// </summary>
    public AccountItemObj selectedAccountItemRef;
    public ItemBaseObj selectedItemBaseRef;
    /// <summary>
    /// Set by RelistMarketplaceItem and InitializeViewBids so the later relist request or bid
    /// callback knows which item it is for.
    /// </summary>
    public MarketplaceItemObj selectedMarketplaceItemRef;

    public int selectedModeIndex;
    /// <summary>
    /// Filter tab index; 0 shows every node, any other value is compared with the listable type
    /// index of each node's item.
    /// </summary>
    public int selectedIndex;
    /// <summary>
    /// Reset to the item's basePrice on every SelectItem, then moved in steps by AddPrice and
    /// MinusPrice.
    /// </summary>
    public int selectedPrice;
    /// <summary>
    /// Items currently on sale, compared with maxListing in RefreshButton; refreshed by
    /// UpdateMaxListing.
    /// </summary>
    public int listingCount;
    /// <summary>
    /// Listing limit from the account wallet; a value of 0 or less means the account cannot list at
    /// all.
    /// </summary>
    public int maxListing;

    public GameObject detailsPanel;
    public GameObject marketplaceSellItemContentRoot;
    public ScrollRect scrollRect;

    public Image itemBorder;
    public Image itemImage;
    public TextMeshProUGUI itemRankNameText;
    public TextMeshProUGUI itemNameText;
    public TextMeshProUGUI itemQuantityText;

    public GameObject statGroupRoot;
    public GameObject[] statRoots;
    public TextMeshProUGUI[] statNameTexts;
    public TextMeshProUGUI[] statValueTexts;
    public Image[] statImages;

    public GameObject metaStatGroupRoot;

    public List<GameObject> traitRoots;
    public List<Image> traitBorderImages;
    public List<TextMeshProUGUI> traitTypeTexts;
    public List<TextMeshProUGUI> traitValueTexts;

    public List<GameObject> specialRoots;
    public List<Image> specialBorderImages;
    public List<TextMeshProUGUI> specialTypeTexts;
    public List<TextMeshProUGUI> specialValueTexts;

    public LayoutGroup layoutGroup;
    public ContentSizeFitter contentSizeFitter;

    public CanvasGroup sellButtonGroup;
    public GameObject sellButton;
    public GameObject unequipButton;
    public GameObject priceGroup;
    public TextMeshProUGUI sellButtonText;
    public TextMeshProUGUI priceText;
    public GameObject minusPriceButton;
    public GameObject addPriceButton;
    public TextMeshProUGUI maxListingText;

    public Color baseColor;
    public Color specialColor;
    public Sprite baseBorder;
    public Sprite specialBorder;

    public GameObject sellFocusedObject;
    public GameObject listingFocusedObject;
    public GameObject sellUnfocusedObject;
    public GameObject listingUnfocusedObject;
    public GameObject[] filterCategoryFocusedObjects;
    public GameObject[] filterCategoryUnfocusedObjects;

    public GameObject marketplaceSellItemNodePrefab;

    public GameObject marketplaceListingItemContentRoot;
    public ScrollRect listingScrollRect;

    public GameObject marketplaceListingItemNodePrefab;

    // Marketplace //

    public void DisplayMarketplaceSellMainPanel()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        marketplaceSellMainPanel.SetActive(true);
    }

    public void CloseMarketplaceSellMainPanel()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        HideMarketplaceSellMainPanel();
    }

    public void HideMarketplaceSellMainPanel()
    {
        marketplaceSellMainPanel.SetActive(false);
    }

    /// <summary>
    /// Builds the sell grid before reading the listing counts. Both values are set before any node
    /// can be selected, so RefreshButton sees them when the user picks an item.
    /// </summary>
    public void InitializeMarketplaceSell()
    {
        selectedModeIndex = 0;
        InitializeSellInventory();
        UpdateMaxListing();
    }

    public void InitializeListing()
    {
        // Old listing nodes are destroyed before the request so a reload never shows stale and new
        // nodes together.
        RemoveAllListingNodes();

        lobbyController.DisplayConnecting();
        // The callback reads getMarketplaceItemsResponse from APIHelper.instance rather than
        // taking an argument.
        APIHelper.GetItemsByAccount(CheckGetItemsByAccountResponseAndInitializeMarketplaceItemList, AxieSessionHelper.GetAccountWallet().id);
    }

    public void CheckGetItemsByAccountResponseAndInitializeMarketplaceItemList()
    {
        // A resultCode of "0" is treated as success; any other code, or a null response, goes to
        // the error branch.
        if (APIHelper.instance.getMarketplaceItemsResponse != null && APIHelper.instance.getMarketplaceItemsResponse.resultCode.Equals("0"))
        {
            lobbyController.HideConnecting();
            // The server list replaces marketplaceItemList and is built into nodes before the
            // listing tab is shown.
            marketplaceItemList = APIHelper.instance.getMarketplaceItemsResponse.data;
            InitializeMarketplaceItemList();
            DisplayListingPanel();
        }
        else
        {
            lobbyController.HideConnecting();
            lobbyController.DisplayErrorPanel(APIHelper.instance.getMarketplaceItemsResponse.resultMessage);
        }
    }

    /// <summary>
    /// The two tabs are mutually exclusive: showing one hides the other panel and swaps both pairs
    /// of focused and unfocused tab markers.
    /// </summary>
    public void DisplayListingPanel()
    {
        marketplaceListingPanel.SetActive(true);
        HideSellPanel();
        sellFocusedObject.SetActive(false);
        sellUnfocusedObject.SetActive(true);
        listingFocusedObject.SetActive(true);
        listingUnfocusedObject.SetActive(false);
    }

    public void HideListingPanel()
    {
        marketplaceListingPanel.SetActive(false);
    }

    public void DisplaySellPanel()
    {
        marketplaceSellPanel.SetActive(true);
        HideListingPanel();
        sellFocusedObject.SetActive(true);
        sellUnfocusedObject.SetActive(false);
        listingFocusedObject.SetActive(false);
        listingUnfocusedObject.SetActive(true);
    }

    public void HideSellPanel()
    {
        marketplaceSellPanel.SetActive(false);
    }

    /// <summary>
    /// Clears the old grid and selection, rebuilds the nodes, then switches to the sell tab.
    /// </summary>
    public void InitializeSellInventory()
    {
        RemoveAllNodes();
        InitializeListableItemList();
        DisplaySellPanel();
    }

    public void UpdateMaxListing()
    {
        // For example, 3 items on sale with a listLimit of 5 shows "3/5"; a listLimit of 0 shows
        // "N/A".
        listingCount = AxieSessionHelper.GetOnSaleItemList().Count;
        maxListing = AxieSessionHelper.GetAccountWallet().listLimit;

        if (maxListing > 0)
        {
            maxListingText.text = listingCount.ToString() + "/" + maxListing.ToString();
        }
        else
        {
            maxListingText.text = "N/A";
        }
    }

    /// <summary>
    /// Does nothing when no listing nodes exist. Nulling the list afterwards lets
    /// InitializeMarketplaceItemList start a fresh one.
    /// </summary>
    public void RemoveAllListingNodes()
    {
        if (marketplaceListingItemNodeControllers != null)
        {
            foreach (MarketplaceListingItemNodeController itr in marketplaceListingItemNodeControllers)
            {
                Destroy(itr.gameObject);
            }
            marketplaceListingItemNodeControllers = null;
        }
    }

    /// <summary>
    /// Clears the selection and hides details only when a grid existed; with a null list, nothing
    /// changes.
    /// </summary>
    public void RemoveAllNodes()
    {
        if (marketplaceSellItemNodeControllers != null)
        {
            foreach (MarketplaceSellItemNodeController itr in marketplaceSellItemNodeControllers)
            {
                Destroy(itr.gameObject);
            }
            selectedAccountItemRef = null;
            selectedItemBaseRef = null;
            listableItemList = null;
            marketplaceSellItemNodeControllers = null;
            detailsPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Null entries and entries with quantity 0 or less get no node. Each remaining entry gets a
    /// node bound to this controller through SetItem. For example, 4 listable items with one at
    /// quantity 0 give 3 real nodes plus 30 empty ones.
    /// </summary>
    public void InitializeListableItemList()
    {
        listableItemList = AxieSessionHelper.GetListableItemList();
        marketplaceSellItemNodeControllers = new List<MarketplaceSellItemNodeController>();

        for (int i = 0; i < listableItemList.Count; i++)
        {
            AccountItemObj tempAccountItemObj = listableItemList[i];

            if (tempAccountItemObj != null && tempAccountItemObj.quantity > 0)
            {
                GameObject itemNodeObj = Instantiate(marketplaceSellItemNodePrefab, marketplaceSellItemContentRoot.transform.position, marketplaceSellItemContentRoot.transform.rotation, marketplaceSellItemContentRoot.transform);
                MarketplaceSellItemNodeController itemNodeController = itemNodeObj.GetComponent<MarketplaceSellItemNodeController>();
                itemNodeController.SetItem(this, tempAccountItemObj);
                marketplaceSellItemNodeControllers.Add(itemNodeController);
            }   
        }

        // These nodes have no item bound, and FilterListBasedOnIndex keeps any node with an
        // inactive itemSlot visible whatever the filter.
        for (int i = 0; i < EXTRA_QUANTITY; i++)
        {
            GameObject itemNodeObj = Instantiate(marketplaceSellItemNodePrefab, marketplaceSellItemContentRoot.transform.position, marketplaceSellItemContentRoot.transform.rotation, marketplaceSellItemContentRoot.transform);
            MarketplaceSellItemNodeController itemNodeController = itemNodeObj.GetComponent<MarketplaceSellItemNodeController>();
            marketplaceSellItemNodeControllers.Add(itemNodeController);
        }

        // Reapplies the last chosen filter tab to the new nodes, which also deselects all nodes
        // and clears the selection.
        SelectFilterIndex(selectedIndex);
    }

    /// <summary>
    /// Assumes marketplaceItemList is already set. Null entries are skipped, so the node count can
    /// be smaller than the list count.
    /// </summary>
    public void InitializeMarketplaceItemList()
    {
        marketplaceListingItemNodeControllers = new List<MarketplaceListingItemNodeController>();
        
        for (int i = 0; i < marketplaceItemList.Count; i++)
        {
            MarketplaceItemObj tempMarketplaceItemObj = marketplaceItemList[i];

            if (tempMarketplaceItemObj != null)
            {
                GameObject itemNodeObj = Instantiate(marketplaceListingItemNodePrefab, marketplaceListingItemContentRoot.transform.position, marketplaceListingItemContentRoot.transform.rotation, marketplaceListingItemContentRoot.transform);
                MarketplaceListingItemNodeController itemNodeController = itemNodeObj.GetComponent<MarketplaceListingItemNodeController>();
                itemNodeController.SetItem(this, tempMarketplaceItemObj);
                marketplaceListingItemNodeControllers.Add(itemNodeController);
            }
        }
    }

    /// <summary>
    /// Also hides the details panel, so every new selection starts with the panel closed until
    /// SelectItem reopens it.
    /// </summary>
    public void DeselectAllNodes()
    {
        if (marketplaceSellItemNodeControllers != null)
        {
            foreach (MarketplaceSellItemNodeController itr in marketplaceSellItemNodeControllers)
            {
                itr.SetSelected(false);
            }
        }
        HideDetails();
    }

    /// <summary>
    /// Forces the grid and size fitter to recalculate with the new node count, then sets the
    /// horizontal scroll position to 0, the left end.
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
    /// The checks run in a fixed order and the first match wins. No listing allowance comes first,
    /// then a full listing count, then an item already on sale, then rules by item type. Because of
    /// this order, an on-sale item shows "MAXED LISTING" whenever the account is at its limit.
    /// </summary>
    public void RefreshButton(AccountItemObj accountItem)
    {
        // Hidden by default; only the "IN USE" branches turn it back on.
        unequipButton.SetActive(false);

        if (maxListing <= 0)
        {
            priceGroup.SetActive(false);
            sellButtonText.text = "NO LISTING";
            sellButtonGroup.alpha = 0.8f;
            sellButtonGroup.interactable = false;
            sellButton.SetActive(true);
            return;
        }
        else if (listingCount >= maxListing)
        {
            priceGroup.SetActive(false);
            sellButtonText.text = "MAXED LISTING";
            sellButtonGroup.alpha = 0.8f;
            sellButtonGroup.interactable = false;
            sellButton.SetActive(true);
            return;
        }

        string itemType = accountItem.ItemBase.type;
        string itemCategory = accountItem.ItemBase.category;

        if (accountItem.IsOnSale())
        {
            priceGroup.SetActive(false);
            sellButtonText.text = "ON SALE";
            sellButtonGroup.alpha = 0.8f;
            sellButtonGroup.interactable = false;
            sellButton.SetActive(true);
            return;
        }

        // Primal cores are matched with Contains, so any type string that includes the PrimalCore
        // name takes this branch. The other types below need an exact match.
        if (itemType.Contains(ItemBaseType.PrimalCore.ToString()))
        {
            if (AxieSessionHelper.IsPrimalCoreBeingUsed(accountItem.id))
            {
                priceGroup.SetActive(false);
                sellButtonText.text = "IN USE";
                sellButtonGroup.alpha = 0.8f;
                sellButtonGroup.interactable = false;
                sellButton.SetActive(true);
                unequipButton.SetActive(true);
                return;
            }
            else if (accountItem.ItemMetadatas.GetMetadataByName(ItemMetadataName.Grade.ToString()).factor > 0)
            {
                priceGroup.SetActive(false);
                sellButtonText.text = "NEEDS RESET";
                sellButtonGroup.alpha = 0.8f;
                sellButtonGroup.interactable = false;
                sellButton.SetActive(true);
                return;
            }
            else
            {
                // The price shown is selectedPrice, which SelectItem has just reset to the item's
                // base price.
                priceText.text = selectedPrice.ToString();
                priceGroup.SetActive(true);
                sellButtonText.text = "LIST";
                sellButtonGroup.alpha = 1;
                sellButtonGroup.interactable = true;
                sellButton.SetActive(true);
            }
        }
        else if (itemType.Equals(ItemBaseType.MetaCrystal.ToString()))
        {
            if (AxieSessionHelper.IsMetaCrystalBeingUsed(accountItem.id))
            {
                priceGroup.SetActive(false);
                sellButtonText.text = "IN USE";
                sellButtonGroup.alpha = 0.8f;
                sellButtonGroup.interactable = false;
                sellButton.SetActive(true);
                unequipButton.SetActive(true);
                return;
            }
            else
            {
                priceText.text = selectedPrice.ToString();
                priceGroup.SetActive(true);
                sellButtonText.text = "LIST";
                sellButtonGroup.alpha = 1;
                sellButtonGroup.interactable = true;
                sellButton.SetActive(true);
            }  
        }
        else if (itemType.Equals(ItemBaseType.MorphScroll.ToString()))
        {
            priceText.text = selectedPrice.ToString();
            priceGroup.SetActive(true);
            sellButtonText.text = "LIST";
            sellButtonGroup.alpha = 1;
            sellButtonGroup.interactable = true;
            sellButton.SetActive(true);
        }
        else
        {
            priceGroup.SetActive(false);
            sellButton.SetActive(false);
        }
    }

    public void AttemptRelistItem()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        // RelistItem runs only if the user confirms.
        confirmationController.GetConfirmation("Relist item for sale?", RelistItem);
    }

    public void RelistItem()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        lobbyController.DisplayConnecting();

        GenericMarketplaceItemRequest genericRequest = new GenericMarketplaceItemRequest();

        // Uses selectedMarketplaceItemRef, so RelistMarketplaceItem must set it before the
        // confirmation is accepted.
        GenericMarketplaceItemRequestData requestData = new GenericMarketplaceItemRequestData(AxieSessionHelper.GetAccountWallet().id, selectedMarketplaceItemRef.id);

        genericRequest.data = requestData;

        APIHelper.RelistItem(genericRequest, CheckRelistItemResponseAndRefresh);
    }

    public void AttemptListItem()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        // The confirmation text uses the current selectedPrice. ListItem reads selectedPrice again
        // when it runs, so the request matches what the user confirmed.
        confirmationController.GetConfirmation("List item for " + selectedPrice + " Rainbow Gems?", ListItem);
    }

    public void ListItem()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        lobbyController.DisplayConnecting();

        ListItemRequest listItemRequest = new ListItemRequest();

        // Sends the wallet id, the selected account item id, the chosen price, and the quantity
        // from GetAvailableQuantity rather than the raw quantity field.
        ListItemRequestData requestData = new ListItemRequestData(AxieSessionHelper.GetAccountWallet().id, selectedAccountItemRef.id, selectedPrice, selectedAccountItemRef.GetAvailableQuantity());

        listItemRequest.data = requestData;

        APIHelper.ListItem(listItemRequest, CheckListItemResponseAndRefresh);
    }

    /// <summary>
    /// The listing tab is reloaded before the relist response is checked, so the node list is
    /// requested again on both success and failure.
    /// </summary>
    public void CheckRelistItemResponseAndRefresh()
    {
        InitializeListing();
        if (APIHelper.instance.relistItemResponse != null && APIHelper.instance.relistItemResponse.resultCode.Equals("0"))
        {
            // On success, the relisted marketplace item is handed to the obtained panel, which is
            // then shown.
            obtainedController.SetMarketplaceItemSale(APIHelper.instance.relistItemResponse.data.marketplaceItem);
            obtainedController.DisplayObtainedPanel();
        }
        else
        {
            lobbyController.HideConnecting();
            lobbyController.DisplayErrorPanel(APIHelper.instance.relistItemResponse.resultMessage);
        }
    }

    public void CheckListItemResponseAndRefresh()
    {
        // The account and lobby are refreshed before the response is checked, whether listing
        // succeeded or not.
        lobbyController.RefreshAccountAndReloadLobby();

        if (APIHelper.instance.listItemResponse != null && APIHelper.instance.listItemResponse.resultCode.Equals("0"))
        {
            obtainedController.SetMarketplaceItemSale(APIHelper.instance.listItemResponse.data.marketplaceItem);
            obtainedController.DisplayObtainedPanel();
        }
        else
        {
            lobbyController.HideConnecting();
            lobbyController.DisplayErrorPanel(APIHelper.instance.listItemResponse.resultMessage);
        }
    }

    public void RelistMarketplaceItem(MarketplaceItemObj marketplaceItemRef)
    {
        selectedMarketplaceItemRef = marketplaceItemRef;
        AttemptRelistItem();
    }

    /// <summary>
    /// Acts only when the item is still Active and the current Unix timestamp has reached its
    /// endDate. Otherwise nothing happens and no sound plays.
    /// </summary>
    public void CollectMarketplaceItem(MarketplaceItemObj marketplaceItemRef)
    {
        long currentTime = DateUtil.GetCurrentUnixTimestamp();
        long endTime = marketplaceItemRef.endDate;

        if (marketplaceItemRef.status == (int) MarketplaceStatus.Active && currentTime >= endTime)
        {
            // A latest bid with a non-empty id means there is a buyer, so the sale proceeds are
            // collected. A missing bid, null id or empty id means the item comes back unsold.
            if ((marketplaceItemRef.latestBid != null) && (marketplaceItemRef.latestBid.id != null) && (!marketplaceItemRef.latestBid.id.Equals("")))
            {
                CollectMarketplaceItemSales(marketplaceItemRef);
            }
            else
            {
                CollectMarketplaceItemReturn(marketplaceItemRef);
            }
        }
    }

    public void CollectMarketplaceItemSales(MarketplaceItemObj marketplaceItemRef)
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        lobbyController.DisplayConnecting();

        GenericMarketplaceItemRequest genericRequest = new GenericMarketplaceItemRequest();

        // The request carries the wallet id and the marketplace item id;
        // CollectMarketplaceItemReturn builds the same request.
        GenericMarketplaceItemRequestData requestData = new GenericMarketplaceItemRequestData(AxieSessionHelper.GetAccountWallet().id, marketplaceItemRef.id);

        genericRequest.data = requestData;
        APIHelper.CollectMarketplaceItemSales(genericRequest, CheckCollectMarketplaceItemSalesResponseAndRefresh);
    }

    public void CheckCollectMarketplaceItemSalesResponseAndRefresh()
    {
        // The account is refreshed first so balances and inventory reflect the collection. Then
        // the collected results are shown in the obtained panel.
        lobbyController.RefreshAccountAndReloadLobby();

        if (APIHelper.instance.collectMarketplaceItemSalesResponse != null && APIHelper.instance.collectMarketplaceItemSalesResponse.resultCode.Equals("0"))
        {
            obtainedController.SetObtainedList(APIHelper.instance.collectMarketplaceItemSalesResponse.data);
            obtainedController.DisplayObtainedPanel();
        }
        else
        {
            lobbyController.HideConnecting();
            lobbyController.DisplayErrorPanel(APIHelper.instance.collectMarketplaceItemSalesResponse.resultMessage);
        }
    }

    public void CollectMarketplaceItemReturn(MarketplaceItemObj marketplaceItemRef)
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        lobbyController.DisplayConnecting();

        GenericMarketplaceItemRequest genericRequest = new GenericMarketplaceItemRequest();

        // Same request shape as the sales path; only the API call and the callback differ.
        GenericMarketplaceItemRequestData requestData = new GenericMarketplaceItemRequestData(AxieSessionHelper.GetAccountWallet().id, marketplaceItemRef.id);

        genericRequest.data = requestData;

        APIHelper.CollectMarketplaceItemReturn(genericRequest, CheckCollectMarketplaceItemReturnResponseAndRefresh);
    }

    public void CheckCollectMarketplaceItemReturnResponseAndRefresh()
    {
        // Mirrors the sales callback but reads collectMarketplaceItemReturnResponse.
        lobbyController.RefreshAccountAndReloadLobby();

        if (APIHelper.instance.collectMarketplaceItemReturnResponse != null && APIHelper.instance.collectMarketplaceItemReturnResponse.resultCode.Equals("0"))
        {
            obtainedController.SetObtainedList(APIHelper.instance.collectMarketplaceItemReturnResponse.data);
            obtainedController.DisplayObtainedPanel();
        }
        else
        {
            lobbyController.HideConnecting();
            lobbyController.DisplayErrorPanel(APIHelper.instance.collectMarketplaceItemReturnResponse.resultMessage);
        }
    }

    /// <summary>
    /// Fills the details panel for one item, then sets the button state. A null accountItem or
    /// itemBase leaves the panel hidden, because DeselectAllNodes has already closed it.
    /// selectedPrice restarts at basePrice on every selection.
    /// </summary>
    public void SelectItem(AccountItemObj accountItem, ItemBaseObj itemBase)
    {
        DeselectAllNodes();

        if (accountItem != null && itemBase != null)
        {
            selectedAccountItemRef = accountItem;
            selectedItemBaseRef = itemBase;
            selectedPrice = itemBase.basePrice;

            itemBorder.sprite = AxieDatabaseHelper.GetItemRankSprite(itemBase.rank);

            // For a primal core with a Grade factor above 0, the quantity field shows the grade
            // value instead of a count; with a factor of 0 or less, it is left blank.
            if (itemBase.type.Equals(ItemBaseType.PrimalCore.ToString()))
            {
                AccountItemMetadataObj gradeMetadata = accountItem.ItemMetadatas.GetMetadataByName(ItemMetadataName.Grade.ToString());
                if (gradeMetadata.factor > 0)
                {
                    itemQuantityText.text = gradeMetadata.value;
                }
                else
                {
                    itemQuantityText.text = "";
                }
            }
            else
            {
                itemQuantityText.text = accountItem.quantity.ToString();
            }

            itemRankNameText.text = AxieDatabaseHelper.GetItemRankName(itemBase.rank);
            itemImage.sprite = ResourceHelper.LoadItemSprite(selectedItemBaseRef.imageUrl);
            itemNameText.text = selectedItemBaseRef.name;

            // Every stat slot is hidden first so slots left over from the previous item do not
            // stay visible.
            for (int i = 0; i < statRoots.Length; i++)
            {
                statRoots[i].SetActive(false);
            }

            // Counts how many stat slots the primal effects used, so the enchant goes into the
            // next free slot. For example, 2 effects fill slots 0 and 1 and put the enchant in
            // slot 2.
            int statOffset = 0;

            if (itemBase.type.Equals(ItemBaseType.PrimalCore.ToString()))
            {
                PrimalCoreObj primalCore = new PrimalCoreObj();
                primalCore.ConvertFromAccountItem(accountItem);
                List<PrimalEffectBaseObj> primalEffectBases = primalCore.GetPrimalEffectBases();

                for (int i = 0; i < primalEffectBases.Count; i++)
                {
                    statOffset++;

                    PrimalEffectBaseObj tempPrimalEffectBaseObj = primalEffectBases[i];
                    PrimalEffectType effectType = tempPrimalEffectBaseObj.GetEffectType();
                    double factor = tempPrimalEffectBaseObj.factor;

                    statNameTexts[i].text = PrimalCoreDescHelper.GetPrimalCoreDesc(tempPrimalEffectBaseObj.GetEffectType());
                    statImages[i].sprite = ResourceHelper.LoadEffectSprite(effectType.ToString());
                    // The number of decimals and the layout of the factor come from a format
                    // string chosen by effect type.
                    statValueTexts[i].text = string.Format(PrimalCoreDescHelper.GetPrimalEffectFactorFormat(effectType), tempPrimalEffectBaseObj.factor);
                    statRoots[i].SetActive(true);
                }

                // The enchant row appears only when an enchant base exists and its id is not
                // blank. Its type string must parse to a PrimalEnchantType name, or Enum.Parse
                // throws.
                if (primalCore.primalEnchantBase != null && StringUtil.IsNotBlank(primalCore.primalEnchantBase.id))
                {
                    PrimalEnchantBaseObj primalEnchantBase = primalCore.primalEnchantBase;
                    PrimalEnchantType primalEnchantType = (PrimalEnchantType)System.Enum.Parse(typeof(PrimalEnchantType), primalEnchantBase.type);
                    statNameTexts[statOffset].text = SkillDescHelper.GetEnchantTypeName(primalEnchantType);
                    statImages[statOffset].sprite = ResourceHelper.LoadEnchantSprite(primalEnchantBase.type.ToString());
                    statValueTexts[statOffset].text = string.Format("{0}", primalEnchantBase.factor);
                    statRoots[statOffset].SetActive(true);
                }

                statGroupRoot.SetActive(true);
                metaStatGroupRoot.SetActive(false);
            }
            else if (itemBase.type.Equals(ItemBaseType.MorphScroll.ToString()))
            {
                // Each base metadata entry uses the stat slot with the same index, so the stat
                // arrays need at least as many slots as the item has metadata entries.
                ItemBaseMetadataObj[] itemBaseMetadata = itemBase.metadatas.items;

                for (int i = 0; i < itemBaseMetadata.Length; i++)
                {
                    ItemBaseMetadataObj tempItemBaseMetadataObj = itemBaseMetadata[i];

                    if (tempItemBaseMetadataObj.name.Equals(ItemMetadataName.Part.ToString()))
                    {
                        AccountItemMetadataObj accountItemMetadataRef = accountItem.ItemMetadatas.GetMetadataByName(ItemMetadataName.Part.ToString());
                        // Shows the base value first, then replaces it with the part name and
                        // image when the account item has its own Part metadata.
                        statValueTexts[i].text = tempItemBaseMetadataObj.value;

                        if (accountItemMetadataRef != null)
                        {
                            PartBase partBase = AxieDatabaseHelper.GetPartBase(accountItemMetadataRef.value);
                            statValueTexts[i].text = partBase.partName;
                            statImages[i].sprite = partBase.image;
                        }
                    }
                    else
                    {
                        statImages[i].sprite = ResourceHelper.LoadStatSprite(tempItemBaseMetadataObj.imageUrl);
                        statNameTexts[i].text = tempItemBaseMetadataObj.name;
                        statValueTexts[i].text = tempItemBaseMetadataObj.value;
                    }
                    statRoots[i].SetActive(true);
                }

                statGroupRoot.SetActive(true);
                metaStatGroupRoot.SetActive(false);
            }
            else if (itemBase.type.Equals(ItemBaseType.MetaCrystal.ToString()))
            {
                // Meta crystals use a separate trait and special layout instead of the stat rows.
                statGroupRoot.SetActive(false);
                metaStatGroupRoot.SetActive(true);

                MetaObj metaObj = new MetaObj(accountItem);

                if (metaObj != null)
                {
                    MetaBaseObj metaBaseObj = metaObj.metaBaseObj;

                    // All trait and special rows are hidden before filling, so rows left over from
                    // a crystal with more traits disappear.
                    for (int i = 0; i < traitRoots.Count; i++)
                    {
                        traitRoots[i].SetActive(false);
                    }

                    for (int i = 0; i < specialRoots.Count; i++)
                    {
                        specialRoots[i].SetActive(false);
                    }

                    if (metaObj.traits != null && metaObj.traits.Count > 0)
                    {
                        for (int i = 0; i < metaObj.traits.Count; i++)
                        {
                            MetaTraitObj tempMetaTraitObj = metaObj.traits[i];
                            MetaTraitType metaTraitType = tempMetaTraitObj.GetMetaTraitType();
                            MetaTraitBaseObj tempMetaTraitBaseObj = metaBaseObj.FindMetaTraitBase(metaTraitType);

                            traitTypeTexts[i].text = MetaDescHelper.GetMetaTraitName(metaTraitType);
                            traitTypeTexts[i].color = baseColor;
                            // The description format takes three arguments in order: the rolled
                            // factor, then the base minimum and maximum for that trait type.
                            traitValueTexts[i].text = string.Format(MetaDescHelper.GetMetaTraitDesc(metaTraitType), tempMetaTraitObj.factor, tempMetaTraitBaseObj.minFactor, tempMetaTraitBaseObj.maxFactor);
                            traitValueTexts[i].color = baseColor;
                            traitBorderImages[i].sprite = baseBorder;
                            traitRoots[i].SetActive(true);
                        }
                    }

                    if (metaObj.specials != null && metaObj.specials.Count > 0)
                    {
                        // Specials reuse the trait format but use specialColor and specialBorder
                        // so they stand apart from normal traits.
                        for (int i = 0; i < metaObj.specials.Count; i++)
                        {
                            MetaTraitObj tempMetaTraitObj = metaObj.specials[i];
                            MetaTraitType metaTraitType = tempMetaTraitObj.GetMetaTraitType();
                            MetaTraitBaseObj tempMetaTraitBaseObj = metaBaseObj.FindMetaTraitBase(metaTraitType);

                            specialTypeTexts[i].text = MetaDescHelper.GetMetaTraitName(metaTraitType);
                            specialTypeTexts[i].color = specialColor;
                            specialValueTexts[i].text = string.Format(MetaDescHelper.GetMetaTraitDesc(metaTraitType), tempMetaTraitObj.factor, tempMetaTraitBaseObj.minFactor, tempMetaTraitBaseObj.maxFactor);
                            specialValueTexts[i].color = specialColor;
                            specialBorderImages[i].sprite = specialBorder;
                            specialRoots[i].SetActive(true);
                        }
                    }
                }
                else
                {
                    HideDetails();
                }
            }

            // The button state is set before the panel is shown, and the layout is recalculated
            // after it is shown so it sizes to the new text.
            RefreshButton(accountItem);
            detailsPanel.SetActive(true);
            ForceContentCalculate();
        }
        else
        {
            HideDetails();
        }
    }

    public void HideDetails()
    {
        detailsPanel.SetActive(false);
    }

    /// <summary>
    /// The layout group is disabled while the canvas updates and the fitter recalculates, then laid
    /// out again and re-enabled so it settles at the new content size.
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
    /// Stores the tab before filtering, because FilterListBasedOnIndex reads selectedIndex. Focused
    /// and unfocused markers are paired by index, so the unfocused array must be at least as long
    /// as the focused one. An index outside the array leaves every tab unfocused.
    /// </summary>
    public void SelectFilterIndex(int index)
    {
        selectedIndex = index;
        DeselectAllNodes();
        FilterListBasedOnIndex();

        for (int i = 0; i < filterCategoryFocusedObjects.Length; i++)
        {
            if (index == i)
            {
                filterCategoryFocusedObjects[i].SetActive(true);
                filterCategoryUnfocusedObjects[i].SetActive(false);
            }
            else
            {
                filterCategoryFocusedObjects[i].SetActive(false);
                filterCategoryUnfocusedObjects[i].SetActive(true);
            }
        }
    }

    public void FilterListBasedOnIndex()
    {
        if (marketplaceSellItemNodeControllers != null)
        {
            foreach (MarketplaceSellItemNodeController itr in marketplaceSellItemNodeControllers)
            {
                // Index 0 keeps every node. Nodes with an inactive itemSlot always stay visible.
                // The rest stay visible only when their item's listable type index equals the tab.
                if ((selectedIndex == 0) || (!itr.itemSlot.activeSelf) || (AxieDatabaseHelper.GetListableItemTypeIndexByName(itr.itemBaseRef.type) == selectedIndex))
                {
                    itr.gameObject.SetActive(true);
                }
                else
                {
                    itr.gameObject.SetActive(false);
                }
            }

            // The selection is dropped because the selected node may now be hidden; the details
            // panel was already closed by DeselectAllNodes.
            selectedAccountItemRef = null;
            selectedItemBaseRef = null;
        }
    }

    /// <summary>
    /// There is no upper limit; each call adds GetMinPriceDelta to the price.
    /// </summary>
    public void AddPrice()
    {
        int minPriceDelta = AxieDatabaseHelper.GetMinPriceDelta();
        int newPrice = selectedPrice + minPriceDelta;
        selectedPrice = newPrice;
        priceText.text = selectedPrice.ToString();
    }

    /// <summary>
    /// The price never drops below the item's base price. For example, with basePrice 100, a delta
    /// of 10 and price 105, the result 95 is rejected and the price stays 105. From 110, it goes to
    /// 100.
    /// </summary>
    public void MinusPrice()
    {
        int basePrice = selectedItemBaseRef.basePrice;
        int minPriceDelta = AxieDatabaseHelper.GetMinPriceDelta();
        int newPrice = selectedPrice - minPriceDelta;

        if (newPrice >= basePrice)
        {
            selectedPrice = newPrice;
        }

        priceText.text = selectedPrice.ToString();
    }

    public void InitializeViewBids(MarketplaceItemObj marketplaceItem)
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        // Kept so the bid callback can pass the same item to the bid history popup along with the
        // fetched bids.
        selectedMarketplaceItemRef = marketplaceItem;

        lobbyController.DisplayConnecting();
        APIHelper.GetBidsByItem(CheckGetBidsByAccountResponseAndInitializeBidHistory, marketplaceItem.id);
    }

    public void CheckGetBidsByAccountResponseAndInitializeBidHistory()
    {
        if (APIHelper.instance.getMarketplaceItemBidsResponse != null && APIHelper.instance.getMarketplaceItemBidsResponse.resultCode.Equals("0"))
        {
            lobbyController.HideConnecting();
            marketplaceBidHistoryController.DisplayPopup(APIHelper.instance.getMarketplaceItemBidsResponse.data, selectedMarketplaceItemRef);
        }
        else
        {
            lobbyController.HideConnecting();
            lobbyController.DisplayErrorPanel(APIHelper.instance.getMarketplaceItemBidsResponse.resultMessage);
        }
    }

    /// <summary>
    /// RemoveEquip runs only after the user confirms. The button is shown only for a primal core or
    /// meta crystal that is in use.
    /// </summary>
    public void AttemptRemoveEquip()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        confirmationController.GetConfirmation("Unequip this from all Teams?", RemoveEquip);
    }

    public void RemoveEquip()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        lobbyController.DisplayConnecting();

        GenericItemRequest genericRequest = new GenericItemRequest();

        // Uses the selected account item's id, so an item must be selected when the confirmation
        // is accepted.
        GenericItemRequestData requestData = new GenericItemRequestData(AxieSessionHelper.GetAccountWallet().id, selectedAccountItemRef.id);

        genericRequest.data = requestData;

        APIHelper.RemoveEquip(genericRequest, CheckRemoveEquipResponseAndRefresh);
    }

    public void CheckRemoveEquipResponseAndRefresh()
    {
        // The account and lobby are reloaded first. On success, the returned items are shown in
        // the obtained panel under a custom title.
        lobbyController.RefreshAccountAndReloadLobby();

        if (APIHelper.instance.removeEquipResponse != null && APIHelper.instance.removeEquipResponse.resultCode.Equals("0"))
        {
            obtainedController.SetObtainedList(APIHelper.instance.removeEquipResponse.data);
            obtainedController.SetTitle("REMOVED FROM TEAMS");
            obtainedController.DisplayObtainedPanel();
        }
        else
        {
            lobbyController.HideConnecting();
            lobbyController.DisplayErrorPanel(APIHelper.instance.removeEquipResponse.resultMessage);
        }
    }
}
