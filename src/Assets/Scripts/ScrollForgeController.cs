/*
 * Drives a scroll forge screen with two modes: an inventory mode (selectedType 0) lists owned
 * scrolls, which can be filtered by part class and type and salvaged, and a craft mode lists
 * craftable scroll kinds with their part drop rates, which can be merged. ReloadAllScrollList
 * rebuilds every list node from the item database and the session inventory.
 * FilterDisplayScrollList then shows or hides nodes for the current mode. Selecting a node fills
 * the shared details panel through the Refresh methods, which read the selection, level and
 * base-index fields. Merge and salvage each go through a confirmation, a server call and a
 * callback that updates the session copy of the inventory and shows what was obtained.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Spine.Unity;
using Spine;
using System;
using DarkTonic.MasterAudio;

public class ScrollForgeController : MonoBehaviour
{
    /// <summary>
    /// Number of blank nodes appended after the owned scrolls on every reload; they get no
    /// SetScroll or SetCraftScroll call. Being static, it is shared by every instance of the
    /// controller.
    /// </summary>
    public static int EXTRA_QUANTITY = 40;
    public GameObject forgePanel;
    public AxieLobbyController lobbyController;
    public ObtainedController obtainedController;
    public ConfirmationController confirmationController;
    public InfoPanelController infoPanelController;
    public MarketplaceSellController marketplaceSellController;
    /// <summary>
    /// Every node currently under the list root, in the order craft nodes, owned scrolls, blank
    /// nodes; it is null after RemoveAllNodes, which is why the node helpers test it for null.
    /// </summary>
    public List<ScrollForgeNodeController> scrollForgeNodeControllers;
    public List<ItemBaseObj> scrollItemBaseList;
    public List<AccountItemObj> scrollList;
    /// <summary>
    /// Owned scrolls that pass the class and type filters; rebuilt from the session inventory by
    /// FilterScrollInventoryList on each filtering pass.
    /// </summary>
    public List<AccountItemObj> filteredScrollList;
    /// <summary>
    /// Owned scroll shown in the details panel; set by SelectScroll(AccountItemObj) and read by
    /// SalvageScroll and its callback.
    /// </summary>
    public AccountItemObj selectedScrollAccountItemRef;
    /// <summary>
    /// Scroll returned by the last successful merge; ReloadAllScrollList selects the node holding
    /// the same id and then clears this.
    /// </summary>
    public AccountItemObj craftedAccountItemRef;
    /// <summary>
    /// Craftable scroll kind shown in the details panel; MergeScroll sends its id and
    /// SelectScrollBase looks up its bases by its name.
    /// </summary>
    public ItemBaseObj selectedCraftItemBaseRef;
    public PartBase selectedAxiePartBaseRef;
    public AxieSkillBase selectedAxieSkillBaseRef;

    /// <summary>
    /// 0 selects inventory mode and any other value selects craft mode in FilterDisplayScrollList;
    /// it also picks the focused tab in RefreshModeTab.
    /// </summary>
    public int selectedType = 0;
    /// <summary>
    /// Index into the scroll base list of selectedCraftItemBaseRef and into
    /// scrollBaseSelectedRoots.
    /// </summary>
    public int selectedScrollBaseIndex = 0;
    public int filterClassIndex = 0;
    public int filterTypeIndex = 0;

    /// <summary>
    /// Parallel to filterModeUnfocusedObjects, with one entry per mode tab, indexed by
    /// selectedType.
    /// </summary>
    public GameObject[] filterModeFocusedObjects;
    public GameObject[] filterModeUnfocusedObjects;
    public TextMeshProUGUI classFilterText;
    public TextMeshProUGUI typeFilterText;
    public GameObject filterPanel;

    public GameObject scrollInventoryPanel;
    public GameObject scrollDetailsPanel;

    public GameObject forgeScrollListContentRoot;
    public ScrollRect scrollRect;

    public LayoutGroup layoutGroup;
    public ContentSizeFitter contentSizeFitter;
    public LayoutGroup skillLayoutGroup;
    public ContentSizeFitter skillContentSizeFitter;

    public Image scrollImage;
    public Image skillReqImage;
    public TextMeshProUGUI skillReqText;
    public Image partImage;
    public TextMeshProUGUI scrollItemNameText;
    public TextMeshProUGUI partNameText;

    public List<GameObject> levelSelectedRoots;
    public GameObject skillDescRoot;
    public TextMeshProUGUI skillDescText;

    public TextMeshProUGUI scrollBaseCraftTitleText;
    public GameObject craftScrollBaseRoot;
    /// <summary>
    /// These four lists are parallel: base i of a scroll kind fills slot i of each one.
    /// </summary>
    public List<GameObject> scrollBasePartRoots;
    public List<Image> scrollBasePartImages;
    public List<TextMeshProUGUI> scrollBasePartRateTexts;
    public List<GameObject> scrollBaseSelectedRoots;
    
    public GameObject craftWithAxieRoot;
    public GameObject craftButtonRoot;
    public TextMeshProUGUI dustCostText;
    public TextMeshProUGUI shardCostText;
    public Button craftButton;
    public CanvasGroup craftButtonCanvasGroup;

    public GameObject scrollInfoRoot;
    public GameObject skillInfoRoot;

    /// <summary>
    /// Skill level counted from 1: RefreshLevelSelection highlights
    /// levelSelectedRoots[selectedLevelIndex - 1], so the default 7 lights the entry at index 6.
    /// </summary>
    public int selectedLevelIndex = 7;

    public GameObject manageButtonRoot;

    /// <summary>
    /// Quantity sent with a merge request; RefreshButton(ItemBaseObj) resets it to 1.
    /// </summary>
    public int craftQuantity = 1;

    public CanvasGroup salvageButtonCanvasGroup;

    /// <summary>
    /// Cached merge cost. RefreshButton(ItemBaseObj) overwrites both cost fields with the database
    /// values, and CheckMergeScrollResponseAndRefresh deducts them from the session after a
    /// successful merge.
    /// </summary>
    public int dustRequiredPerCraft = 10;

    public int shardRequiredPerCraft = 500000;

    /// <summary>
    /// Set by RefreshButton(ItemBaseObj); InitializeForge reads it after a craft to decide whether
    /// to return to inventory mode.
    /// </summary>
    public bool craftingScroll = false;

    public bool postCrafting = false;

    /// <summary>
    /// One-shot flag set after a successful salvage so the next InitializeForge keeps the filters,
    /// level and base index; InitializeForge clears it.
    /// </summary>
    public bool noRefreshFilter = false;

    /// <summary>
    /// Prefab for owned-scroll and blank nodes; scrollCraftNodePrefab is used for craftable scroll
    /// kinds.
    /// </summary>
    public GameObject scrollNodePrefab;

    public GameObject scrollCraftNodePrefab;

    /// <summary>
    /// Requirement icons chosen by RefreshPartSkill from the gem modifier index: 0 gives moon, 1
    /// gives star, 2 gives sun.
    /// </summary>
    public Sprite moonSprite;

    public Sprite sunSprite;

    public Sprite starSprite;

    public void DisplayForgePanel()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        forgePanel.SetActive(true);
    }

    /// <summary>
    /// Button variant that plays the click sound; HideForgePanel closes the panel without sound.
    /// </summary>
    public void CloseForgePanel()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        HideForgePanel();
    }

    /// <summary>
    /// Handler for the mode tabs. Clears all four selection references before deselecting,
    /// redrawing the tab and filter text and reapplying the new mode's node visibility.
    /// </summary>
    public void SelectModeType(int selectedTypeIndex)
    {
        selectedType = selectedTypeIndex;
        selectedAxiePartBaseRef = null;
        selectedAxieSkillBaseRef = null;
        selectedScrollAccountItemRef = null;
        selectedCraftItemBaseRef = null;

        DeselectAllNodes();
        RefreshModeTab();
        RefreshFilterText();
        FilterDisplayScrollList();
    }

    public void HideForgePanel()
    {
        forgePanel.SetActive(false);   
    }

    /// <summary>
    /// Chooses the starting mode, then rebuilds the list. Right after a craft (postCrafting) the
    /// flag is cleared, and the mode switches to inventory only when craftingScroll is set;
    /// otherwise it stays as it was. In all other cases the mode is inventory when the player owns
    /// at least one scroll and craft when they own none.
    /// </summary>
    public void InitializeForge()
    {
        int scrollCount = AxieSessionHelper.GetScrollList().Count;

        if (postCrafting)
        {
            postCrafting = false;
            if (craftingScroll)
            {
                selectedType = 0;
            }
        }
        else if (scrollCount > 0)
        {
            selectedType = 0;
        }
        else
        {
            selectedType = 1;
        }

        // Filters, level and base index reset to their defaults unless noRefreshFilter was set;
        // the flag is cleared either way, so it affects only this one call.
        if (!noRefreshFilter)
        {
            filterClassIndex = 0;
            filterTypeIndex = 0;
            selectedLevelIndex = 7;
            selectedScrollBaseIndex = 0;
        }
        noRefreshFilter = false;

        // Tabs and filter text are redrawn before the reload, since ReloadAllScrollList ends by
        // filtering with the current mode.
        RefreshModeTab();
        RefreshFilterText();
        ReloadAllScrollList();
    }

    /// <summary>
    /// Opens the forge in craft mode with the first craftable kind that has bases already selected.
    /// FindNode searches the nodes built by the last ReloadAllScrollList, since SelectModeType only
    /// changes node visibility and does not rebuild nodes.
    /// </summary>
    public void DisplayDirectEventMorph()
    {
        SelectModeType(1);
        scrollItemBaseList = AxieDatabaseHelper.GetItemBaseListByType(ItemBaseType.MorphScroll);
        for (int i = 0; i < scrollItemBaseList.Count; i++)
        {
            ItemBaseObj scrollItemBaseObj = scrollItemBaseList[i];
            List<ScrollBaseObj> scrollBaseList = AxieDatabaseHelper.GetScrollBasesByName(scrollItemBaseObj.name);
            // Kinds whose base lookup returns null are skipped; the loop stops at the first kind
            // that has bases.
            if (scrollBaseList != null)
            {
                ScrollForgeNodeController scrollForgeNodeController = FindNode(scrollItemBaseObj);
                scrollForgeNodeController.SelectScroll();
                break;
            }
        }

        DisplayForgePanel();
    }

    /// <summary>
    /// Destroys every node object and drops the list reference and all four selection references;
    /// Unity destroys the objects at the end of the frame. Does nothing when the list is already
    /// null.
    /// </summary>
    public void RemoveAllNodes()
    {
        if (scrollForgeNodeControllers != null)
        {
            foreach (ScrollForgeNodeController scrollForgeNodeController in scrollForgeNodeControllers)
            {
                Destroy(scrollForgeNodeController.gameObject);
            }
            selectedAxiePartBaseRef = null;
            selectedAxieSkillBaseRef = null;
            selectedScrollAccountItemRef = null;
            selectedCraftItemBaseRef = null;
            scrollForgeNodeControllers = null;
            scrollDetailsPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Rebuilds the node list in three blocks: one craft node per scroll kind, one node per owned
    /// scroll, then EXTRA_QUANTITY blank nodes. All are children of forgeScrollListContentRoot, so
    /// the block order is also their on-screen order.
    /// </summary>
    public void ReloadAllScrollList()
    {
        RemoveAllNodes();
        scrollItemBaseList = AxieDatabaseHelper.GetItemBaseListByType(ItemBaseType.MorphScroll);
        scrollList = AxieSessionHelper.GetScrollList();
        scrollForgeNodeControllers = new List<ScrollForgeNodeController>();

        ScrollForgeNodeController newlyCraftedScrollNodeController = null;
        for (int i = 0; i < scrollItemBaseList.Count; i++)
        {
            ItemBaseObj scrollItemBaseObj = scrollItemBaseList[i];
            if (scrollItemBaseObj != null)
            {
                List<ScrollBaseObj> scrollBaseList = AxieDatabaseHelper.GetScrollBasesByName(scrollItemBaseObj.name);
                // A kind gets a craft node when it has scroll bases, or when it is named "Morph
                // Scroll" even without bases; SelectScroll(ItemBaseObj) shows craftWithAxieRoot
                // for such a kind.
                if (scrollBaseList != null || scrollItemBaseObj.name.Equals("Morph Scroll"))
                {
                    ScrollForgeNodeController scrollForgeNodeController = Instantiate(scrollCraftNodePrefab, forgeScrollListContentRoot.transform.position, forgeScrollListContentRoot.transform.rotation, forgeScrollListContentRoot.transform).GetComponent<ScrollForgeNodeController>();
                    scrollForgeNodeController.SetCraftScroll(this, scrollItemBaseObj);
                    scrollForgeNodeControllers.Add(scrollForgeNodeController);
                }
            }
        }
        for (int i = 0; i < scrollList.Count; i++)
        {
            AccountItemObj scrollAccountItemObj = scrollList[i];
            if (scrollAccountItemObj != null)
            {
                ScrollForgeNodeController scrollForgeNodeController = Instantiate(scrollNodePrefab, forgeScrollListContentRoot.transform.position, forgeScrollListContentRoot.transform.rotation, forgeScrollListContentRoot.transform).GetComponent<ScrollForgeNodeController>();
                scrollForgeNodeController.SetScroll(this, scrollAccountItemObj);
                scrollForgeNodeControllers.Add(scrollForgeNodeController);
                // Matches by id rather than by reference, so the node is found even if the session
                // holds a different object for the crafted item.
                if (craftedAccountItemRef != null && scrollAccountItemObj.id.Equals(craftedAccountItemRef.id))
                {
                    newlyCraftedScrollNodeController = scrollForgeNodeController;
                }
            }
        }

        // Blank nodes are only added to the list; both filtering modes show any node whose type is
        // neither "Craft" nor "Scroll".
        for (int i = 0; i < EXTRA_QUANTITY; i++)
        {
            ScrollForgeNodeController scrollForgeNodeController = Instantiate(scrollNodePrefab, forgeScrollListContentRoot.transform.position, forgeScrollListContentRoot.transform.rotation, forgeScrollListContentRoot.transform).GetComponent<ScrollForgeNodeController>();
            scrollForgeNodeControllers.Add(scrollForgeNodeController);
        }

        // The selection runs before filtering, and craftedAccountItemRef is cleared so later
        // reloads do not select that scroll again.
        if (newlyCraftedScrollNodeController != null)
        {
            craftedAccountItemRef = null;
            newlyCraftedScrollNodeController.SelectScroll();
        }

        FilterDisplayScrollList();
    }

    /// <summary>
    /// Keeps the scroll view's width and changes only its height: 800 in inventory mode and 1100 in
    /// craft mode.
    /// </summary>
    public void ChangeScrollRectHeight(float height)
    {
        var scrollRectTransform = scrollRect.GetComponent(typeof(RectTransform)) as RectTransform;
        scrollRectTransform.sizeDelta = new Vector2(scrollRectTransform.sizeDelta.x, height);
    }

    /// <summary>
    /// Inventory mode hides every craft node. It shows an owned-scroll node only when that node's
    /// item is in the freshly filtered list, and leaves every other node visible.
    /// </summary>
    public void FilterScrollInventoryList()
    {
        ChangeScrollRectHeight(800);
        filterPanel.SetActive(true);

        // Starts from the full session list each time, because FilterListByClass and
        // FilterListByType can only narrow filteredScrollList.
        filteredScrollList = AxieSessionHelper.GetScrollList();
        FilterScrollList();

        for (int i = 0; i < scrollForgeNodeControllers.Count; i++)
        {
            ScrollForgeNodeController scrollForgeNodeController = scrollForgeNodeControllers[i];
            if (scrollForgeNodeController.type.Equals("Craft"))
            {
                scrollForgeNodeController.gameObject.SetActive(false);
            }
            else if (scrollForgeNodeController.type.Equals("Scroll"))
            {
                if (scrollForgeNodeController.accountItemRef != null && filteredScrollList.Contains(scrollForgeNodeController.accountItemRef))
                {
                    scrollForgeNodeController.gameObject.SetActive(true);
                }
                else
                {
                    scrollForgeNodeController.gameObject.SetActive(false);
                }
            }
            else
            {
                scrollForgeNodeController.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Craft mode shows craft nodes, hides owned-scroll nodes and shows every other node. The
    /// filter panel is hidden because the class and type filters act only on owned scrolls.
    /// </summary>
    public void FilterCraftableScrollList()
    {
        ChangeScrollRectHeight(1100);
        filterPanel.SetActive(false);

        for (int i = 0; i < scrollForgeNodeControllers.Count; i++)
        {
            ScrollForgeNodeController scrollForgeNodeController = scrollForgeNodeControllers[i];
            if (scrollForgeNodeController.type.Equals("Craft"))
            {
                scrollForgeNodeController.gameObject.SetActive(true);
            }
            else if (scrollForgeNodeController.type.Equals("Scroll"))
            {
                scrollForgeNodeController.gameObject.SetActive(false);
            }
            else
            {
                scrollForgeNodeController.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Clears the highlight on every node and hides the details panel; the select and filter
    /// methods call it first so no details from an earlier selection remain.
    /// </summary>
    public void DeselectAllNodes()
    {
        if (scrollForgeNodeControllers != null)
        {
            foreach (ScrollForgeNodeController scrollForgeNodeController in scrollForgeNodeControllers)
            {
                scrollForgeNodeController.SetSelected(false);
            }
        }

        HideDetails();
    }

    /// <summary>
    /// Forces the canvas, the content's grid layout and its size fitter to recompute now, then
    /// scrolls the view to its left edge (normalized position 0).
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
    /// Owned-scroll variant: shows the manage buttons with salvage fully visible and clickable, and
    /// hides the craft button.
    /// </summary>
    public void RefreshButton(AccountItemObj scrollAccountItem)
    {
        salvageButtonCanvasGroup.alpha = 1f;
        salvageButtonCanvasGroup.interactable = true;
        manageButtonRoot.SetActive(true);
        craftButtonRoot.SetActive(false);
    }

    /// <summary>
    /// Craft variant: shows "have/need" counts and enables the craft button only when both
    /// currencies suffice. With 12 dust against 10 needed and 400000 shards against 500000 needed,
    /// the texts read "12/10" and "400000/500000", the button is dimmed to 0.5 alpha, and it stops
    /// receiving clicks.
    /// </summary>
    public void RefreshButton(ItemBaseObj scrollItemBase)
    {
        int dustAmount = AxieSessionHelper.GetAccountItemQuantityByType(ItemBaseType.SpiritDust);
        int shardAmount = AxieSessionHelper.GetAccountWallet().shardAmount;

        int dustRequired = AxieDatabaseHelper.GetScrollMergeSpiritDustRequired();
        int shardRequired = AxieDatabaseHelper.GetScrollMergeShardRequired();

        // Cached so CheckMergeScrollResponseAndRefresh deducts the same amounts the player saw
        // here.
        dustRequiredPerCraft = dustRequired;
        shardRequiredPerCraft = shardRequired;

        dustCostText.text = dustAmount.ToString() + "/" + dustRequired.ToString();
        shardCostText.text = shardAmount.ToString() + "/" + shardRequired.ToString();

        if (dustAmount >= dustRequired && shardAmount >= shardRequired)
        {
            craftButtonCanvasGroup.interactable = true;
            craftButtonCanvasGroup.blocksRaycasts = true;
            craftButtonCanvasGroup.alpha = 1f;
        }
        else
        {
            craftButtonCanvasGroup.interactable = false;
            craftButtonCanvasGroup.blocksRaycasts = false;
            craftButtonCanvasGroup.alpha = 0.5f;
        }

        craftButtonRoot.SetActive(true);
        manageButtonRoot.SetActive(false);
        craftQuantity = 1;
        craftingScroll = true;
    }

    /// <summary>
    /// Expects both arrays to have the same length; only the entry at selectedType shows its
    /// focused object, and every other entry shows its unfocused one.
    /// </summary>
    public void RefreshModeTab()
    {
        for (int i = 0; i < filterModeFocusedObjects.Length; i++)
        {
            if (i == selectedType)
            {
                filterModeFocusedObjects[i].SetActive(true);
                filterModeUnfocusedObjects[i].SetActive(false);
            }
            else 
            {
                filterModeFocusedObjects[i].SetActive(false);
                filterModeUnfocusedObjects[i].SetActive(true);
            }
        }
    }

    /// <summary>
    /// InitiateMergeScroll passes this as the confirm action. It needs selectedCraftItemBaseRef,
    /// which SelectScroll(ItemBaseObj) sets. It sends the wallet id, that kind's id and
    /// craftQuantity, with CheckMergeScrollResponseAndRefresh as the callback that reads
    /// APIHelper's stored response.
    /// </summary>
    public void MergeScroll()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        lobbyController.DisplayConnecting();

        GenericItemBaseRequestData genericItemBaseRequestData = new GenericItemBaseRequestData(AxieSessionHelper.GetAccountWallet().id, selectedCraftItemBaseRef.id, craftQuantity);
        GenericItemBaseRequest genericItemBaseRequest = new GenericItemBaseRequest();
        genericItemBaseRequest.data = genericItemBaseRequestData;

        APIHelper.MergeScroll(genericItemBaseRequest, CheckMergeScrollResponseAndRefresh);
    }

    /// <summary>
    /// A result code of "0" marks success. The obtained list is reset before it is filled, so only
    /// this merge's items are shown.
    /// </summary>
    public void CheckMergeScrollResponseAndRefresh()
    {
        if (APIHelper.instance.mergeScrollResponse != null && APIHelper.instance.mergeScrollResponse.resultCode.Equals("0"))
        {
            obtainedController.ResetObtainedList();

            if (APIHelper.instance.mergeScrollResponse.data.obtainedItems.Count > 0)
            {
                // Only items of type MorphScroll are handled. Those with a Part metadata entry are
                // shown with their part name and added to the session inventory. Every MorphScroll
                // item, with or without that entry, becomes craftedAccountItemRef, so the last one
                // is the scroll selected on the next reload.
                foreach (AccountItemObj scrollAccountItem in APIHelper.instance.mergeScrollResponse.data.obtainedItems)
                {
                    if (scrollAccountItem.ItemBase.type.Equals(ItemBaseType.MorphScroll.ToString()))
                    {
                        AccountItemMetadataObj partMetadata = scrollAccountItem.ItemMetadatas.GetMetadataByName(ItemMetadataName.Part.ToString());
                        if (partMetadata != null)
                        {
                            PartBase partRef = AxieDatabaseHelper.GetPartBase(partMetadata.value);

                            obtainedController.SetItemsObtained(scrollAccountItem.ItemBase, partRef.partName);
                            List<AccountItemObj> scrollAccountItemList = new List<AccountItemObj>();

                            scrollAccountItemList.Add(scrollAccountItem);
                            AxieSessionHelper.AddAccountItem(scrollAccountItemList);
                        }
                        craftedAccountItemRef = scrollAccountItem;
                    }
                }
            }
            // Session currencies are reduced locally by the per-craft costs cached in
            // RefreshButton(ItemBaseObj).
            AxieSessionHelper.ReduceAccountItemQuantityByType(ItemBaseType.SpiritDust, dustRequiredPerCraft);
            AxieSessionHelper.UpdateShardSpent(shardRequiredPerCraft);

            // Runs after the session inventory has been updated, so the sell view reads the new
            // scroll.
            marketplaceSellController.InitializeMarketplaceSell();
            obtainedController.SetTitle("SCROLL CRAFTED");
            obtainedController.DisplayObtainedPanel();

            lobbyController.SyncLobbyUI();
            lobbyController.HideConnecting();
        }
        else
        {
            lobbyController.HideConnecting();
            lobbyController.DisplayErrorPanel(APIHelper.instance.mergeScrollResponse.resultMessage, false);
        }
    }

    /// <summary>
    /// Asks for confirmation with a warning that the result is random; MergeScroll is the confirm
    /// action and the cancel action is null.
    /// </summary>
    public void InitiateMergeScroll()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        confirmationController.GetConfirmation("RESULT IS RANDOM, ARE YOU SURE?", MergeScroll, null);
    }

    public void InitiateSalvageScroll()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        confirmationController.GetConfirmation(SalvageScroll, null);
    }

    /// <summary>
    /// Needs selectedScrollAccountItemRef, which SelectScroll(AccountItemObj) sets; the callback
    /// reads APIHelper's stored salvage response.
    /// </summary>
    public void SalvageScroll()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        lobbyController.DisplayConnecting();
        APIHelper.SalvageScroll(AxieSessionHelper.GetAccountWallet().id, selectedScrollAccountItemRef.id, CheckSalvageScrollResponseAndRefresh);
    }

    /// <summary>
    /// On result code "0", adds the salvage yield to the session, removes the salvaged scroll by id
    /// and shows the yield.
    /// </summary>
    public void CheckSalvageScrollResponseAndRefresh()
    {
        if (APIHelper.instance.salvageScrollResponse != null && APIHelper.instance.salvageScrollResponse.resultCode.Equals("0"))  
        {
            AxieSessionHelper.AddAccountItemQuantity(APIHelper.instance.salvageScrollResponse.data.obtainedItems);
            // Runs before selectedScrollAccountItemRef is cleared below, since that reference
            // supplies the id.
            AxieSessionHelper.RemoveAccountItemFromAccountItemList(selectedScrollAccountItemRef.id);
                
            obtainedController.SetObtainedList(APIHelper.instance.salvageScrollResponse.data);
            obtainedController.DisplayObtainedPanel();

            selectedScrollAccountItemRef = null;
            // Makes the next InitializeForge keep the current filters and level.
            noRefreshFilter = true;
            lobbyController.SyncLobbyUI();
            lobbyController.HideConnecting();
        }
        else 
        {
            lobbyController.HideConnecting();
            lobbyController.DisplayErrorPanel(APIHelper.instance.salvageScrollResponse.resultMessage, false);
        }
    }

    /// <summary>
    /// Linear search that returns the first node whose itemBaseRef equals the given kind, or null.
    /// The null test also skips destroyed nodes, since Unity objects compare equal to null after
    /// Destroy.
    /// </summary>
    public ScrollForgeNodeController FindNode(ItemBaseObj scrollItemBaseObj) 
    {
        if (scrollForgeNodeControllers != null)
        {
            foreach (ScrollForgeNodeController scrollForgeNodeController in scrollForgeNodeControllers)
            {
                if (scrollForgeNodeController != null && scrollForgeNodeController.itemBaseRef != null && scrollForgeNodeController.itemBaseRef.Equals(scrollItemBaseObj))
                {
                    return scrollForgeNodeController;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Same search as the ItemBaseObj overload, but matched on accountItemRef.
    /// </summary>
    public ScrollForgeNodeController FindNode(AccountItemObj scrollAccountItemObj)
    {
        if (scrollForgeNodeControllers != null)
        {
            foreach (ScrollForgeNodeController scrollForgeNodeController in scrollForgeNodeControllers)
            {
                if (scrollForgeNodeController != null && scrollForgeNodeController.accountItemRef != null && scrollForgeNodeController.accountItemRef.Equals(scrollAccountItemObj))
                {
                    return scrollForgeNodeController;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Fills the details panel for an owned scroll; a null argument leaves the panel hidden. The
    /// part id comes from the scroll's Part metadata entry.
    /// </summary>
    public void SelectScroll(AccountItemObj scrollAccountItemObj)
    {
        DeselectAllNodes();
        if (scrollAccountItemObj != null)
        {
            selectedScrollAccountItemRef = scrollAccountItemObj;
            ItemBaseObj scrollItemBaseObj = selectedScrollAccountItemRef.ItemBase;
            AccountItemMetadataObj partMetadataObj = scrollAccountItemObj.ItemMetadatas.GetMetadataByName(ItemMetadataName.Part.ToString());
            string partId = partMetadataObj.value;

            // RefreshPartSkill reads selectedLevelIndex, so the level kept from earlier selections
            // decides which skill is shown.
            RefreshLevelSelection();
            RefreshScrollInfo(scrollItemBaseObj);
            RefreshPartSkill(partId);
            RefreshButton(scrollAccountItemObj);

            scrollDetailsPanel.SetActive(true);
            scrollInfoRoot.SetActive(true);
            skillInfoRoot.SetActive(true);
            craftScrollBaseRoot.SetActive(false);
            craftWithAxieRoot.SetActive(false);

            // Runs after the panels are activated, so the skill layout is rebuilt with the new
            // text.
            ForceScrollLayout();
        }
        else
        {
            HideDetails();
        }
    }

    /// <summary>
    /// Fills the details panel for a craftable kind. With bases, it shows the drop rates, selects
    /// the first base, shows that part's skill and shows the craft button. Without bases, it hides
    /// the scroll, skill and button sections and shows craftWithAxieRoot.
    /// </summary>
    public void SelectScroll(ItemBaseObj scrollItemBaseObj)
    {
        DeselectAllNodes();
        if (scrollItemBaseObj != null)
        {
            selectedCraftItemBaseRef = scrollItemBaseObj;
            List<ScrollBaseObj> scrollBaseList = AxieDatabaseHelper.GetScrollBasesByName(scrollItemBaseObj.name);

            RefreshLevelSelection();

            if (scrollBaseList != null)
            {
                RefreshScrollBases(scrollItemBaseObj.name, scrollBaseList);
                RefreshScrollInfo(selectedCraftItemBaseRef);
                // Reset to 0 for each newly chosen kind, since the previous index could be past
                // the end of this kind's base list.
                selectedScrollBaseIndex = 0;
                RefreshScrollBaseSelection();

                string partId = scrollBaseList[selectedScrollBaseIndex].partId;
                RefreshPartSkill(partId);

                scrollInfoRoot.SetActive(true);
                skillInfoRoot.SetActive(true);
                RefreshButton(scrollItemBaseObj);
                craftWithAxieRoot.SetActive(false);
            }
            else
            {
                craftScrollBaseRoot.SetActive(false);
                scrollInfoRoot.SetActive(false);
                skillInfoRoot.SetActive(false);
                manageButtonRoot.SetActive(false);
                craftButtonRoot.SetActive(false);
                craftWithAxieRoot.SetActive(true);
            }

            scrollDetailsPanel.SetActive(true);

            ForceScrollLayout();
        }
        else
        {
            HideDetails();
        }
    }

    /// <summary>
    /// Turns each base's rate into its share of the total. Rates 30, 50 and 20 give "30%", "50%"
    /// and "20%"; rates 1 and 2 give "33.3%" and "66.7%" through the "0.#%" format. Slots beyond
    /// the list's count stay hidden.
    /// </summary>
    public void RefreshScrollBases(string scrollItemName, List<ScrollBaseObj> scrollBaseList)
    {
        scrollBaseCraftTitleText.text = scrollItemName;
        foreach (GameObject scrollBasePartRoot in scrollBasePartRoots)
        {
            scrollBasePartRoot.SetActive(false);
        }
        // With an empty list no slot is shown, but the section itself is still activated below.
        if (scrollBaseList.Count > 0)
        {
            int rateTotal = 0;
            for (int i = 0; i < scrollBaseList.Count; i++)
            {
                rateTotal += scrollBaseList[i].rate;
            }
            for (int i = 0; i < scrollBaseList.Count; i++)
            {
                ScrollBaseObj scrollBaseObj = scrollBaseList[i];

                float percentage = scrollBaseObj.rate / (float)rateTotal;
                scrollBasePartRateTexts[i].text = string.Format("{0:0.#%}", percentage);

                PartBase partBase = AxieDatabaseHelper.GetPartBase(scrollBaseObj.partId);
                scrollBasePartImages[i].sprite = partBase.image;
                scrollBasePartRoots[i].SetActive(true);
            }
        }
        craftScrollBaseRoot.SetActive(true);
    }

    /// <summary>
    /// Hides every base highlight, then shows only the one at selectedScrollBaseIndex.
    /// </summary>
    public void RefreshScrollBaseSelection()
    {
        foreach (GameObject scrollBaseSelectedRoot in scrollBaseSelectedRoots)
        {
            scrollBaseSelectedRoot.SetActive(false);
        }
        scrollBaseSelectedRoots[selectedScrollBaseIndex].SetActive(true);
    }

    /// <summary>
    /// Same pattern for the level highlights, converting the 1-based level to a list index.
    /// </summary>
    public void RefreshLevelSelection()
    {
        foreach (GameObject levelSelectedRoot in levelSelectedRoots)
        {
            levelSelectedRoot.SetActive(false);
        }
        levelSelectedRoots[selectedLevelIndex - 1].SetActive(true);
    }

    public void RefreshScrollInfo(ItemBaseObj itemBase)
    {
        scrollItemNameText.text = itemBase.name;

        scrollImage.sprite = ResourceHelper.LoadItemSprite(itemBase.imageUrl);
    }

    /// <summary>
    /// Looks up the part and its skill at selectedLevelIndex, then builds the description and the
    /// requirement icon. If no skill exists at that level, only the part name and image change, and
    /// the previous description and icon stay as they were.
    /// </summary>
    public void RefreshPartSkill(string partId)
    {
        selectedAxiePartBaseRef = AxieDatabaseHelper.GetPartBase(partId);
        selectedAxieSkillBaseRef = AxieDatabaseHelper.GetAxieSkillBase(selectedAxiePartBaseRef, selectedLevelIndex);
        partNameText.text = selectedAxiePartBaseRef.partName;
        partImage.sprite = selectedAxiePartBaseRef.image;

        if (selectedAxieSkillBaseRef != null)
        {
            string activeSkillEffectDesc = selectedAxieSkillBaseRef.GetActiveSkillEffectDesc();
            string passiveSkillEffectDesc = selectedAxieSkillBaseRef.GetPassiveSkillEffectDesc();
            string triggerSkillEffectDesc = selectedAxieSkillBaseRef.GetTriggerSkillEffectDesc();
            string skillDescFull = "";
            // Joins the non-empty, non-"None" active, passive and trigger texts with newlines:
            // "A", "None" and "T" give "A\nT".
            bool hasOne = false;
            if (activeSkillEffectDesc.Length > 0 && !activeSkillEffectDesc.Equals("None"))
            {
                skillDescFull += activeSkillEffectDesc;
                hasOne = true;
            }
            if (passiveSkillEffectDesc.Length > 0 && !passiveSkillEffectDesc.Equals("None"))
            {
                if (hasOne)
                {
                    skillDescFull += "\n";
                }
                skillDescFull += passiveSkillEffectDesc;
                hasOne = true;
            }
            if (triggerSkillEffectDesc.Length > 0 && !triggerSkillEffectDesc.Equals("None"))
            {
                if (hasOne)
                {
                    skillDescFull += "\n";
                }
                skillDescFull += triggerSkillEffectDesc;
            }
            if (skillDescFull.Length > 0 && !skillDescFull.Equals("None"))
            {
                skillDescText.text = skillDescFull;
                skillDescRoot.SetActive(true);
            }
            else 
            {
                skillDescRoot.SetActive(false);
            }

            // The first positive count among gem modifiers 0, 1 and 2 picks the icon; modifiers
            // [0, 3, 2] show the star with "3". When none is positive, the icon is hidden and the
            // text is cleared.
            BoardModifier skillRequirement = selectedAxieSkillBaseRef.GetSkillRequirement();
            if (skillRequirement.gemModifiers[0] > 0)
            {
                skillReqImage.sprite = moonSprite;
                skillReqText.text = skillRequirement.gemModifiers[0].ToString();
                skillReqImage.gameObject.SetActive(true);
            }
            else if (skillRequirement.gemModifiers[1] > 0)
            {
                skillReqImage.sprite = starSprite;
                skillReqText.text = skillRequirement.gemModifiers[1].ToString();
                skillReqImage.gameObject.SetActive(true);
            }
            else if (skillRequirement.gemModifiers[2] > 0)
            {
                skillReqImage.sprite = sunSprite;
                skillReqText.text = skillRequirement.gemModifiers[2].ToString();
                skillReqImage.gameObject.SetActive(true);
            }
            else
            {
                skillReqText.text = "";
                skillReqImage.gameObject.SetActive(false);
            }
        }
    }

    public void HideDetails()
    {
        scrollDetailsPanel.SetActive(false);
    }

    /// <summary>
    /// Both indices must stay within their filter arrays; the Prev and Next methods keep them there
    /// by wrapping.
    /// </summary>
    public void RefreshFilterText()
    {
        string[] partClassFilters = AxieDatabaseHelper.GetPartClassFilters();
        classFilterText.text = partClassFilters[filterClassIndex];
        
        string[] partTypeFilters = AxieDatabaseHelper.GetPartTypeFilters();
        typeFilterText.text = partTypeFilters[filterTypeIndex];
    }

    /// <summary>
    /// Reads the bases again from the database by the craft kind's name; the index must be below
    /// that list's count.
    /// </summary>
    public void SelectScrollBase(int scrollBaseIndex)
    {
        selectedScrollBaseIndex = scrollBaseIndex;
        RefreshScrollBaseSelection();
        string partId = AxieDatabaseHelper.GetScrollBasesByName(selectedCraftItemBaseRef.name)[selectedScrollBaseIndex].partId;
        RefreshPartSkill(partId);
    }

    /// <summary>
    /// The level is 1-based (see RefreshLevelSelection); the skill is recomputed for the part
    /// already shown.
    /// </summary>
    public void SelectLevel(int levelIndex)
    {
        selectedLevelIndex = levelIndex;
        RefreshLevelSelection();
        RefreshPartSkill(selectedAxiePartBaseRef.partId);
    }

    /// <summary>
    /// Steps back with wrap-around: with five class filters, index 0 becomes 4. Any filter change
    /// deselects and refilters in the current mode.
    /// </summary>
    public void PrevClassFilter()
    {
        filterClassIndex--;
        if (filterClassIndex < 0)
        {
            filterClassIndex = AxieDatabaseHelper.GetPartClassFilters().Length - 1;
        }
        DeselectAllNodes();
        RefreshFilterText();
        FilterDisplayScrollList();
    }

    /// <summary>
    /// Steps forward with wrap-around: with five class filters, index 4 becomes 0.
    /// </summary>
    public void NextClassFilter()
    {
        filterClassIndex++;
        if (filterClassIndex >= AxieDatabaseHelper.GetPartClassFilters().Length)
        {
            filterClassIndex = 0;
        }
        DeselectAllNodes();
        RefreshFilterText();
        FilterDisplayScrollList();
    }

    /// <summary>
    /// Type-filter counterpart of PrevClassFilter, wrapping over the type filter array.
    /// </summary>
    public void PrevTypeFilter()
    {
        filterTypeIndex--;
        if (filterTypeIndex < 0)
        {
            filterTypeIndex = AxieDatabaseHelper.GetPartTypeFilters().Length - 1;
        }
        DeselectAllNodes();
        RefreshFilterText();
        FilterDisplayScrollList();
    }

    /// <summary>
    /// Type-filter counterpart of NextClassFilter.
    /// </summary>
    public void NextTypeFilter()
    {
        filterTypeIndex++;
        if (filterTypeIndex >= AxieDatabaseHelper.GetPartTypeFilters().Length)
        {
            filterTypeIndex = 0;
        }
        DeselectAllNodes();
        RefreshFilterText();
        FilterDisplayScrollList();
    }

    /// <summary>
    /// Applies the two filters in turn to filteredScrollList, so the result holds only scrolls that
    /// match both. filteredScrollList must hold the starting list before this runs.
    /// </summary>
    public void FilterScrollList()
    {
        FilterListByClass();
        FilterListByType();
    }

    public void FilterDisplayScrollList()
    {
        if (selectedType == 0)
        {
            FilterScrollInventoryList();
        }
        else 
        {
            FilterCraftableScrollList();
        }
    }

    /// <summary>
    /// When the filter value is AxieClass.None the list is left untouched; any other class keeps
    /// only scrolls whose part has that class.
    /// </summary>
    public void FilterListByClass()
    {
        List<AccountItemObj> newlyFilteredScrollList = new List<AccountItemObj>();
        AxieClass filterClass = AxieDatabaseHelper.GetPartClassFilterValue(filterClassIndex);

        if (!filterClass.Equals(AxieClass.None))
        {
            foreach (AccountItemObj scrollAccountItem in filteredScrollList)
            {
                AccountItemMetadataObj partMetadata = scrollAccountItem.ItemMetadatas.GetMetadataByName(ItemMetadataName.Part.ToString());
                PartBase partBase = AxieDatabaseHelper.GetPartBase(partMetadata.value);
                AxieClass partClass = partBase.partClass;

                if (filterClass.Equals(partClass))
                {
                    newlyFilteredScrollList.Add(scrollAccountItem);
                }
            }
            filteredScrollList = newlyFilteredScrollList;
        }
    }

    /// <summary>
    /// Unlike the class filter, "no filter" here is decided by index: index 0 leaves the list
    /// untouched, and any higher index keeps scrolls whose part type equals that filter's value.
    /// </summary>
    public void FilterListByType()
    {
        List<AccountItemObj> newlyFilteredScrollList = new List<AccountItemObj>();
        PartType filterType = AxieDatabaseHelper.GetPartTypeFilterValue(filterTypeIndex);

        if (filterTypeIndex > 0)
        {
            foreach (AccountItemObj scrollAccountItem in filteredScrollList)
            {
                AccountItemMetadataObj partMetadata = scrollAccountItem.ItemMetadatas.GetMetadataByName(ItemMetadataName.Part.ToString());
                PartBase partBase = AxieDatabaseHelper.GetPartBase(partMetadata.value);
                PartType partType = partBase.partType;

                if (partType.Equals(filterType))
                {
                    newlyFilteredScrollList.Add(scrollAccountItem);
                }
            }
            filteredScrollList = newlyFilteredScrollList;
        }
    }

    /// <summary>
    /// Disables the skill layout group while forcing the canvas update and the size fitter, lays
    /// the group out vertically, then enables it again, so the skill panel's size matches its new
    /// content in this frame.
    /// </summary>
    public void ForceScrollLayout()
    {
        skillLayoutGroup.enabled = false;
        Canvas.ForceUpdateCanvases();
        skillContentSizeFitter.SetLayoutVertical();
        skillContentSizeFitter.SetLayoutHorizontal();
        skillLayoutGroup.SetLayoutVertical();
        skillLayoutGroup.enabled = true;
    }

    /// <summary>
    /// Horizontal counterpart of ForceScrollLayout, applied to the main list's layout group and
    /// size fitter.
    /// </summary>
    public void ForceContentCalculate()
    {
        layoutGroup.enabled = false;
        Canvas.ForceUpdateCanvases();
        contentSizeFitter.SetLayoutHorizontal();
        layoutGroup.SetLayoutHorizontal();
        layoutGroup.enabled = true;
    }

    public void DisplayMergeScrollInfoImage()
    {
        infoPanelController.DisplayInfoPanel("MergeScrolls.png");
    }

}
