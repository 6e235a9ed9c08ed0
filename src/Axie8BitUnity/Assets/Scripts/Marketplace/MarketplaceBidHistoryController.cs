/*
 * Builds the scrollable bid history for one listing and shows it as a popup. SetBidHistoryList
 * destroys the previous rows and creates a first row for the auction start, with the seller and
 * starting price. It then adds one row per non-null bid in list order. An empty list leaves only
 * the start row. DisplayPopup rebuilds the list and then shows the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DarkTonic.MasterAudio;
using Axie8BitUnity.AxieUnity;

public class MarketplaceBidHistoryController : MonoBehaviour
{
    public GameObject popupPanel;
    public GameObject contentRoot;
    /// <summary>
    /// Holds every row made by the last build, including the start row, so RemoveAllNodes can
    /// destroy them. It is null after removal.
    /// </summary>
    public List<MarketplaceBidHistoryNodeController> controllers;

    public List<MarketplaceItemBidObj> bidHistoryListRef;
    public MarketplaceItemObj marketplaceItemRef;

    public GameObject bidHistoryNodePrefab;
    
    public void SetBidHistoryList(List<MarketplaceItemBidObj> bidHistoryList, MarketplaceItemObj marketplaceItem) {
        RemoveAllNodes();
        this.bidHistoryListRef = bidHistoryList;
        this.marketplaceItemRef = marketplaceItem;
        controllers = new List<MarketplaceBidHistoryNodeController>();
        MarketplaceBidHistoryNodeController firstController = Instantiate(bidHistoryNodePrefab, contentRoot.transform.position, contentRoot.transform.rotation, contentRoot.transform).GetComponent<MarketplaceBidHistoryNodeController>();
        firstController.SetMarketplaceItem(marketplaceItem);
        controllers.Add(firstController);
        // Expects a non-null list; null entries are skipped and get no row.
        for (int i = 0; i < (bidHistoryList.Count); i++) {
            MarketplaceItemBidObj marketplaceItemBidObj = bidHistoryList[i];
            if (marketplaceItemBidObj != null) {
                MarketplaceBidHistoryNodeController marketplaceBidHistoryNodeController = Instantiate(bidHistoryNodePrefab, contentRoot.transform.position, contentRoot.transform.rotation, contentRoot.transform).GetComponent<MarketplaceBidHistoryNodeController>();
                marketplaceBidHistoryNodeController.SetMarketplaceItemBid(marketplaceItemBidObj);
                controllers.Add(marketplaceBidHistoryNodeController);
            }
        }
    }

    public void RemoveAllNodes() {
        if (controllers != null) {
            foreach (MarketplaceBidHistoryNodeController o in controllers) {
                // Destroy removes the objects at the end of the frame, and the list is dropped at
                // once so a new build starts empty.
                Destroy(o.gameObject);
            }
            controllers = null;
        }
    }

    public void DisplayPopup(List<MarketplaceItemBidObj> bidHistoryList, MarketplaceItemObj marketplaceItem) {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        SetBidHistoryList(bidHistoryList, marketplaceItem);
        popupPanel.SetActive(true);
    }
    public void ClosePopup() {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        popupPanel.SetActive(false);
    }
}
