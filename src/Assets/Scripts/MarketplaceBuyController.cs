/*
 * Drives the marketplace buy screen, which has two modes: an auction list of marketplace items and
 * a list of the current account's bids. Each load clears the old nodes, shows the lobby's
 * connecting indicator and calls an APIHelper method with a callback. The callback reads the
 * matching response field on APIHelper.instance and treats resultCode "0" as success. It then
 * builds one prefab node per non-null entry and switches the visible panel. Opening an item
 * fetches its bid history before the bid popup appears, and after a bid the item's id is kept so
 * the next auction reload can reopen its popup.
 */
using DarkTonic.MasterAudio;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MarketplaceBuyController : MonoBehaviour
{
    //Gameobject
    public GameObject marketplaceBuyMainPanel;
    public GameObject marketplaceAuctionPanel;
    public GameObject marketplaceBidsPanel;

    //SC
    public AxieLobbyController lobbyController;
    public ObtainedController obtainedController;

    public MarketplaceAuctionItemBidController bidPlacerController;

    //List
    public List<MarketplaceAuctionItemNodeController> marketplaceAuctionItemNodeControllers;
    public List<MarketplaceBidNodeController> marketplaceBidNodeControllers;

    //Data
    public List<MarketplaceItemObj> marketplaceItemList;
    public List<MarketplaceItemBidObj> marketplaceItemBidList;
    public List<MarketplaceItemBidObj> bidHistoryList;

    //Misc
    public int selectedModeIndex; //0 - Auction, 1 - Bids
    /// <summary>
    /// Auction filter category. 0 loads items by list type, and any other value is mapped to an
    /// item type name by AxieDatabaseHelper; SelectFilterIndex also uses it as an index into the
    /// filter object arrays.
    /// </summary>
    public int selectedIndex;
    /// <summary>
    /// Item that the bid popup and the bid callbacks act on. It is set when a bid popup is opened
    /// or a bid is placed, and read again when the response returns.
    /// </summary>
    public MarketplaceItemObj selectedMarketplaceItemRef;
    /// <summary>
    /// Id of the item whose bid popup should reopen after the next auction reload; null or empty
    /// means none. CheckBidItemResponseAndRefresh sets it, and any auction response clears it,
    /// success or failure, so it is used at most once.
    /// </summary>
    public string stickyPlaceBidMarketplaceItemId;

    //GameObject
    public GameObject auctionFocusedObject;
    public GameObject bidsFocusedObject;

    public GameObject auctionUnfocusedObject;
    public GameObject bidsUnfocusedObject;

    /// <summary>
    /// Parallel arrays indexed by filter category. SelectFilterIndex loops over the focused array's
    /// length and indexes the unfocused array with the same i, so the unfocused array needs at
    /// least as many entries.
    /// </summary>
    public GameObject[] filterCategoryFocusedObjects;
    public GameObject[] filterCategoryUnfocusedObjects;

    //Misc
    public GameObject auctionContentRoot;
    public GameObject bidContentRoot;

    public ScrollRect auctionScrollRect;
    public ScrollRect bidScrollRect;

    //Prefabs
    public GameObject marketplaceAuctionItemNodePrefab;
    public GameObject marketplaceItemBidNodePrefab;

    public void DisplayMarketplaceBuyMainPanel()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        marketplaceBuyMainPanel.SetActive(true);
    }

    public void CloseMarketplaceBuyMainPanel()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        HideMarketplaceBuyMainPanel();
    }

    /// <summary>
    /// Hides without the click sound, so code can call it as well as the close button.
    /// </summary>
    public void HideMarketplaceBuyMainPanel()
    {
        marketplaceBuyMainPanel.SetActive(false);
    }

    /// <summary>
    /// Resets to auction mode and the first filter, drops any pending sticky item, and starts the
    /// auction load; the panel is shown before the response arrives.
    /// </summary>
    public void InitializeMarketplaceBuy()
    {
        stickyPlaceBidMarketplaceItemId = null;
        selectedModeIndex = 0;
        DisplayMarketplaceBuyMainPanel();
        selectedIndex = 0;
        InitializeAuctionList();
    }

    /// <summary>
    /// Reloads the current mode only while the panel is open. In auction mode it reloads only when
    /// a sticky item is pending, so that item's bid popup can be reopened; bids mode always
    /// reloads.
    /// </summary>
    public void RefreshStickyItem()
    {
        if (marketplaceBuyMainPanel.activeSelf)
        {
            if(selectedModeIndex == 0)
            {
                if (stickyPlaceBidMarketplaceItemId != null && !stickyPlaceBidMarketplaceItemId.Equals(""))
                {
                    InitializeAuctionList();
                }
            }
            else if (selectedModeIndex == 1)
            {
                InitializeBidsList();
            }
        }
    }

    /// <summary>
    /// Clears the current nodes before the request so old entries are not shown while waiting.
    /// Filter 0 requests items by list type with the argument "1", and other filters request items
    /// of the type name for selectedIndex. Both routes use the same callback.
    /// </summary>
    public void InitializeAuctionList()
    {
        RemoveAllAuctionNodes();
        lobbyController.DisplayConnecting();

        if (selectedIndex == 0)
        {
            APIHelper.GetItemsByListType(CheckGetItemsResponseAndInitializeAuctionItemList, "1");
        }
        else
        {
            string itemType = AxieDatabaseHelper.GetListableItemTypeNameByIndex(selectedIndex);
            APIHelper.GetItemsByType(CheckGetItemsResponseAndInitializeAuctionItemList, itemType);
        }
    }

    public void CheckGetItemsResponseAndInitializeAuctionItemList()
    {
        // Success needs a non-null response with resultCode "0"; the connecting indicator is
        // hidden on both branches.
        if (APIHelper.instance.getMarketplaceItemsResponse != null && APIHelper.instance.getMarketplaceItemsResponse.resultCode.Equals("0"))
        {
            lobbyController.HideConnecting();
            marketplaceItemList = APIHelper.instance.getMarketplaceItemsResponse.data;

            InitializeAuctionItemList();
            DisplayAuctionPanel();

            // Reopens the bid popup for the sticky item only if the freshly loaded list holds an
            // item with that id; the first match wins.
            if (stickyPlaceBidMarketplaceItemId != null && !stickyPlaceBidMarketplaceItemId.Equals(""))
            {
                foreach (MarketplaceItemObj marketplaceItem in marketplaceItemList)
                {
                    if (marketplaceItem.id.Equals(stickyPlaceBidMarketplaceItemId))
                    {
                        selectedMarketplaceItemRef = marketplaceItem;
                        InitiateDisplayPlaceBid(selectedMarketplaceItemRef);

                        break;
                    }
                }

                // Cleared whether or not a match was found, so a later reload does not reopen the
                // popup.
                stickyPlaceBidMarketplaceItemId = null;
            }
        }
        else
        {
            lobbyController.HideConnecting();
            lobbyController.DisplayErrorPanel(APIHelper.instance.getMarketplaceItemsResponse.resultMessage, false);
            stickyPlaceBidMarketplaceItemId = null;
        }
    }

    /// <summary>
    /// Destroys each node's GameObject and then nulls the list; a null list means no auction nodes
    /// exist, and UpdateAuctionNode checks for that.
    /// </summary>
    public void RemoveAllAuctionNodes()
    {
        if (marketplaceAuctionItemNodeControllers != null)
        {
            foreach (MarketplaceAuctionItemNodeController marketplaceAuctionItemNodeController in marketplaceAuctionItemNodeControllers)
            {
                Destroy(marketplaceAuctionItemNodeController.gameObject);
            }
            marketplaceAuctionItemNodeControllers = null;
        }
    }

    /// <summary>
    /// Also sets the mode to auction, so RefreshStickyItem reloads this list. Null entries are
    /// skipped, so the node count can be lower than marketplaceItemList.Count. Each node receives
    /// this controller through SetItem.
    /// </summary>
    public void InitializeAuctionItemList()
    {
        selectedModeIndex = 0;

        marketplaceAuctionItemNodeControllers = new List<MarketplaceAuctionItemNodeController>();

        for (int i = 0; i < marketplaceItemList.Count; i++)
        {
            MarketplaceItemObj marketplaceItem = marketplaceItemList[i];

            if (marketplaceItem != null)
            {
                // Spawned as a child of auctionContentRoot, at its position and rotation.
                GameObject obj = Instantiate(marketplaceAuctionItemNodePrefab, auctionContentRoot.transform.position,
                    auctionContentRoot.transform.rotation, auctionContentRoot.transform) as GameObject;

                MarketplaceAuctionItemNodeController marketplaceAuctionItemNodeController = obj.GetComponent<MarketplaceAuctionItemNodeController>();
                marketplaceAuctionItemNodeController.SetItem(this, marketplaceItem);
                marketplaceAuctionItemNodeControllers.Add(marketplaceAuctionItemNodeController);
            }
        }
    }

    /// <summary>
    /// Shows the auction panel, hides the bids panel and swaps the tab highlights; DisplayBidsPanel
    /// does the mirror image.
    /// </summary>
    public void DisplayAuctionPanel()
    {
        marketplaceAuctionPanel.SetActive(true);
        HideBidsPanel();

        auctionFocusedObject.SetActive(true);
        auctionUnfocusedObject.SetActive(false);

        bidsFocusedObject.SetActive(false);
        bidsUnfocusedObject.SetActive(true);
    }

    public void HideAuctionPanel()
    {
        marketplaceAuctionPanel.SetActive(false);
    }

    /// <summary>
    /// Bids are requested for the session's account wallet id; the selected filter plays no part.
    /// </summary>
    public void InitializeBidsList()
    {
        RemoveAllBidsNodes();
        lobbyController.DisplayConnecting();

        APIHelper.GetBidsByAccount(CheckGetBidsResponseAndInitializeAuctionBidsList, AxieSessionHelper.GetAccountWallet().id);
    }

    public void CheckGetBidsResponseAndInitializeAuctionBidsList()
    {
        if (APIHelper.instance.getMarketplaceItemBidsResponse != null && APIHelper.instance.getMarketplaceItemBidsResponse.resultCode.Equals("0"))
        {
            lobbyController.HideConnecting();
            marketplaceItemBidList = APIHelper.instance.getMarketplaceItemBidsResponse.data;
            InitializeBidsItemList();
            DisplayBidsPanel();
        }
        else
        {
            lobbyController.HideConnecting();
            // When the bids response is null, the message is taken from the items response
            // instead.
            lobbyController.DisplayErrorPanel(APIHelper.instance.getMarketplaceItemBidsResponse != null
                ? APIHelper.instance.getMarketplaceItemBidsResponse.resultMessage
                : APIHelper.instance.getMarketplaceItemsResponse.resultMessage, false);
        }
    }

    /// <summary>
    /// Sets the mode to bids so RefreshStickyItem reloads this list; null bid entries are skipped.
    /// </summary>
    public void InitializeBidsItemList()
    {
        selectedModeIndex = 1;

        marketplaceBidNodeControllers = new List<MarketplaceBidNodeController>();

        for (int i = 0; i < marketplaceItemBidList.Count; i++)
        {
            MarketplaceItemBidObj marketplaceItemBid = marketplaceItemBidList[i];

            if (marketplaceItemBid != null)
            {
                GameObject obj = Instantiate(marketplaceItemBidNodePrefab, bidContentRoot.transform.position,
                    bidContentRoot.transform.rotation, bidContentRoot.transform) as GameObject;

                MarketplaceBidNodeController marketplaceBidNodeController = obj.GetComponent<MarketplaceBidNodeController>();
                marketplaceBidNodeController.SetItem(this, marketplaceItemBid);
                marketplaceBidNodeControllers.Add(marketplaceBidNodeController);
            }
        }
    }

    public void RemoveAllBidsNodes()
    {
        if (marketplaceBidNodeControllers != null)
        {
            foreach (MarketplaceBidNodeController marketplaceBidNodeController in marketplaceBidNodeControllers)
            {
                Destroy(marketplaceBidNodeController.gameObject);
            }
            marketplaceBidNodeControllers = null;
        }
    }

    public void DisplayBidsPanel()
    {
        marketplaceBidsPanel.SetActive(true);
        HideAuctionPanel();

        auctionFocusedObject.SetActive(false);
        auctionUnfocusedObject.SetActive(true);

        bidsFocusedObject.SetActive(true);
        bidsUnfocusedObject.SetActive(false);
    }

    public void HideBidsPanel()
    {
        marketplaceBidsPanel.SetActive(false);
    }

    /// <summary>
    /// Rebinds the first auction node whose item id equals the updated item's id. Nothing happens
    /// when no auction list is loaded or no id matches.
    /// </summary>
    public void UpdateAuctionNode(MarketplaceItemObj updatedMarketplaceItem)
    {
        if (marketplaceAuctionItemNodeControllers != null)
        {
            foreach (MarketplaceAuctionItemNodeController marketplaceAuctionItemNodeController in marketplaceAuctionItemNodeControllers)
            {
                if (marketplaceAuctionItemNodeController.marketplaceItemRef.id.Equals(updatedMarketplaceItem.id))
                {
                    marketplaceAuctionItemNodeController.SetItem(this, updatedMarketplaceItem);

                    break;
                }
            }
        }
    }

    /// <summary>
    /// Opening the bid popup takes a round trip: the item's bid history is fetched first, and only
    /// the callback shows the popup.
    /// </summary>
    public void InitiateDisplayPlaceBid(MarketplaceItemObj marketplaceItemRef)
    {
        selectedMarketplaceItemRef = marketplaceItemRef;
        lobbyController.DisplayConnecting();

        APIHelper.GetBidsByItem(CheckGetBidsResponseAndDisplayPlaceBid, selectedMarketplaceItemRef.id);
    }

    public void CheckGetBidsResponseAndDisplayPlaceBid()
    {
        if (APIHelper.instance.getMarketplaceItemBidsResponse != null && APIHelper.instance.getMarketplaceItemBidsResponse.resultCode.Equals("0"))
        {
            lobbyController.HideConnecting();
            // Stored for DisplayPlaceBid, which passes it to the popup together with the selected
            // item.
            bidHistoryList = APIHelper.instance.getMarketplaceItemBidsResponse.data;

            // When the response carries an item with a non-empty id, its data is merged into the
            // selected item and the matching auction node is rebound, so the list row and the
            // popup show the same state.
            if(APIHelper.instance.getMarketplaceItemBidsResponse.marketplaceItem != null && APIHelper.instance.getMarketplaceItemBidsResponse.marketplaceItem.id != null
                && !APIHelper.instance.getMarketplaceItemBidsResponse.marketplaceItem.id.Equals(""))
            {
                selectedMarketplaceItemRef.mergeNew(APIHelper.instance.getMarketplaceItemBidsResponse.marketplaceItem);

                UpdateAuctionNode(selectedMarketplaceItemRef);
            }

            DisplayPlaceBid();
        }
        else
        {
            lobbyController.HideConnecting();
            lobbyController.DisplayErrorPanel(APIHelper.instance.getMarketplaceItemBidsResponse != null
                ? APIHelper.instance.getMarketplaceItemBidsResponse.resultMessage
                : APIHelper.instance.getMarketplaceItemsResponse.resultMessage, false);
        }
    }

    public void DisplayPlaceBid()
    {
        bidPlacerController.SetItem(this, selectedMarketplaceItemRef, bidHistoryList);
        bidPlacerController.DisplayPopup();
    }

    /// <summary>
    /// Builds the request from the item id, the session wallet id and the price.
    /// selectedMarketplaceItemRef is set first because the callback reads it.
    /// </summary>
    public void BidItem(MarketplaceItemObj marketplaceItemRef, int price)
    {
        selectedMarketplaceItemRef = marketplaceItemRef;
        MasterAudio.PlaySoundAndForget("ButtonClick");

        lobbyController.DisplayConnecting();

        BidItemRequest bidItemRequest = new BidItemRequest();
        BidItemRequestData data = new BidItemRequestData(marketplaceItemRef.id, AxieSessionHelper.GetAccountWallet().id, price);
        bidItemRequest.data = data;

        APIHelper.BidItem(bidItemRequest, CheckBidItemResponseAndRefresh);
    }

    public void CheckBidItemResponseAndRefresh()
    {
        // Set before the result is checked, so the item is remembered for the next reload after
        // both success and failure.
        stickyPlaceBidMarketplaceItemId = selectedMarketplaceItemRef.id; //StickyItem

        // The account and lobby are reloaded whatever the outcome.
        lobbyController.RefreshAccountAndReloadLobby();

        if (APIHelper.instance.bidItemResponse != null && APIHelper.instance.bidItemResponse.resultCode.Equals("0"))
        {
            // On success the obtained panel receives the price of the bid in the response, not the
            // price that was sent.
            obtainedController.SetMarketplaceItemBid(selectedMarketplaceItemRef, APIHelper.instance.bidItemResponse.data.marketplaceItemBid.price);
            obtainedController.DisplayObtainedPanel();
        }
        else
        {
            lobbyController.DisplayErrorPanel(APIHelper.instance.bidItemResponse.resultMessage, false);
        }
        // Runs on both branches, after the result has been shown.
        bidPlacerController.DisableBid();
    }

    /// <summary>
    /// Chooses the collect call from time and status. Once endDate has passed, status 1 collects
    /// sales and any other status collects a return. Before endDate only status 2 collects a
    /// return, and other statuses do nothing: no sound and no request.
    /// </summary>
    public void CollectBid(MarketplaceItemBidObj marketplaceItemBidRef)
    {
        long currentTime = DateUtil.GetCurrentUnixTimestamp();
        long endTime = marketplaceItemBidRef.MarketplaceItem.endDate;

        if (currentTime >= endTime)
        {
            if(marketplaceItemBidRef.status == 1)
            {
                CollectMarketplaceItemBidSales(marketplaceItemBidRef);
            }
            else
            {
                CollectMarketplaceItemBidReturn(marketplaceItemBidRef);
            }
        }
        else
        {
            if (marketplaceItemBidRef.status == 2)
            {
                CollectMarketplaceItemBidReturn(marketplaceItemBidRef);
            }
        }
    }

    /// <summary>
    /// Sends the wallet id and the bid id; the result is handled by
    /// CheckCollectMarketplaceItemBidSalesResponseAndRefresh.
    /// </summary>
    public void CollectMarketplaceItemBidSales(MarketplaceItemBidObj marketplaceItemBidRef)
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        lobbyController.DisplayConnecting();

        GenericMarketplaceItemBidRequest marketplaceItemBidRequest = new GenericMarketplaceItemBidRequest();
        GenericMarketplaceItemBidRequestData data = new GenericMarketplaceItemBidRequestData(AxieSessionHelper.GetAccountWallet().id, marketplaceItemBidRef.id);
        marketplaceItemBidRequest.data = data;

        APIHelper.CollectMarketplaceItemBidSales(marketplaceItemBidRequest, CheckCollectMarketplaceItemBidSalesResponseAndRefresh);
    }

    public void CheckCollectMarketplaceItemBidSalesResponseAndRefresh()
    {
        // The account and lobby reload starts before the result is checked; this method hides the
        // connecting indicator only on the failure branch.
        lobbyController.RefreshAccountAndReloadLobby();

        if (APIHelper.instance.collectMarketplaceItemBidSalesResponse != null && APIHelper.instance.collectMarketplaceItemBidSalesResponse.resultCode.Equals("0"))
        {
            // On success the response data is handed to the obtained panel as a list and the panel
            // is shown.
            obtainedController.SetObtainedList(APIHelper.instance.collectMarketplaceItemBidSalesResponse.data);
            obtainedController.DisplayObtainedPanel();
        }
        else
        {
            lobbyController.HideConnecting();
            lobbyController.DisplayErrorPanel(APIHelper.instance.collectMarketplaceItemBidSalesResponse.resultMessage, false);
        }
    }

    /// <summary>
    /// Builds the same request as the sales collect, but sends it to the return call with its own
    /// callback.
    /// </summary>
    public void CollectMarketplaceItemBidReturn(MarketplaceItemBidObj marketplaceItemBidRef)
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        lobbyController.DisplayConnecting();

        GenericMarketplaceItemBidRequest marketplaceItemBidRequest = new GenericMarketplaceItemBidRequest();
        GenericMarketplaceItemBidRequestData data 
            = new GenericMarketplaceItemBidRequestData(AxieSessionHelper.GetAccountWallet().id, marketplaceItemBidRef.id);
        marketplaceItemBidRequest.data = data;

        APIHelper.CollectMarketplaceItemBidReturn(marketplaceItemBidRequest, CheckCollectMarketplaceItemBidReturnResponseAndRefresh);
    }

    public void CheckCollectMarketplaceItemBidReturnResponseAndRefresh()
    {
        // Same sequence as the sales callback, but it reads the return response field.
        lobbyController.RefreshAccountAndReloadLobby();

        if (APIHelper.instance.collectMarketplaceItemBidReturnResponse != null && APIHelper.instance.collectMarketplaceItemBidReturnResponse.resultCode.Equals("0"))
        {
            obtainedController.SetObtainedList(APIHelper.instance.collectMarketplaceItemBidReturnResponse.data);
            obtainedController.DisplayObtainedPanel();
        }
        else
        {
            lobbyController.HideConnecting();
            lobbyController.DisplayErrorPanel(APIHelper.instance.collectMarketplaceItemBidReturnResponse.resultMessage, false);
        }
    }

    /// <summary>
    /// Stores the filter, reloads the auction list, then highlights the chosen category and
    /// unhighlights the rest. Example: index 2 with three categories turns on focused[2] plus
    /// unfocused[0] and unfocused[1].
    /// </summary>
    public void SelectFilterIndex(int index)
    {
        selectedIndex = index;

        InitializeAuctionList();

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
}
