/*
 * Runs a forge screen where the player browses the primal cores they own, filters them, and then
 * upgrades, resets, salvages (one at a time or in bulk) or unequips the selected core.
 * InitializeForge rebuilds the node grid from the session's core list and adds empty placeholder
 * nodes. The three cycling filters only show or hide existing nodes and never rebuild the grid.
 * Selecting a core fills the details panel, and RefreshButton works out dust costs and returns and
 * decides which action buttons appear. Each server action shows a connecting overlay and calls
 * APIHelper with a callback that reads the matching response from APIHelper.instance, updates the
 * local session and shows the obtained panel. upgradedAccountItemRef holds the item to reselect
 * when the grid is next rebuilt.
 */
using DarkTonic.MasterAudio;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public class PrimalForgeController : MonoBehaviour
{
    public GameObject forgePanel;
    public AxieLobbyController lobbyController;
    public ObtainedController obtainedController;
    public ConfirmationController confirmationController;
    public InfoPanelController infoPanelController;
    public PrimalEnchantController primalEnchantController;
    /// <summary>
    /// Nodes now in the grid: one per non-null core, then EXTRA_QUANTITY placeholder nodes.
    /// RemoveAllNodes sets this to null and ReloadAllPrimalList builds it again.
    /// </summary>
    public List<PrimalForgeNodeController> primalForgeNodeControllers;
    public List<PrimalCoreObj> primalCoreList;
    /// <summary>
    /// Result of applying the effect, tier and grade filters in turn. FilterPrimalInventoryList
    /// keeps a core node active only if its core is in this list.
    /// </summary>
    public List<PrimalCoreObj> filteredPrimalList;
    /// <summary>
    /// The core shown in the details panel. RefreshButton, AddQuantity and the upgrade, reset,
    /// salvage and unequip calls all read it without a null check, so a core must be selected
    /// before they run.
    /// </summary>
    public PrimalCoreObj selectedPrimalCoreRef;
    /// <summary>
    /// Item to select after the next grid rebuild. ReloadAllPrimalList finds it by account item id,
    /// selects that node and then clears this field.
    /// </summary>
    public AccountItemObj upgradedAccountItemRef;

    /// <summary>
    /// Indexes into the filter arrays from AxieDatabaseHelper. The Prev/Next methods wrap them at
    /// both ends. Index 0 disables the tier and grade filters.
    /// </summary>
    public int filterPrimalEffectIndex;
    public int filterTierIndex;
    public int filterGradeIndex;

    public GameObject enchantButton;
    public GameObject unequipButton;
    public TextMeshProUGUI primalEffectFilterText;
    public TextMeshProUGUI tierFilterText;
    public TextMeshProUGUI gradeFilterText;

    public GameObject primalInventoryPanel;
    public GameObject primalDetailsPanel;
    public GameObject forgePrimalListContentRoot;
    public ScrollRect scrollRect;
    public LayoutGroup layoutGroup;
    public ContentSizeFitter contentSizeFitter;
    public Image rankBorderImage;
    public Image primalImage;
    public TextMeshProUGUI primalNameText;
    public TextMeshProUGUI primalGradeText;

    public List<GameObject> primalCoreEffectRoots;
    public List<Image> effectTypeImages;
    public List<TextMeshProUGUI> primalCoreFactorTexts;
    public Image enchantTypeImage;
    public TextMeshProUGUI enchantFactorText;
    public GameObject enchantRoot;

    public GameObject manageButtonRoot;
    public GameObject upgradeButtonRoot;
    public TextMeshProUGUI upgradeQuantityText;
    public TextMeshProUGUI upgradeCostText;

    public GameObject resetButtons;
    public GameObject salvageButtons;
    public GameObject salvageAllButtons;
    public GameObject salvageXButton;
    public TextMeshProUGUI resetReturnText;
    public TextMeshProUGUI salvageReturnText;
    public TextMeshProUGUI salvageAllActionText;
    public TextMeshProUGUI salvageAllReturnText;
    public TextMeshProUGUI salvageXPrimalDustText;
    public TextMeshProUGUI salvageXPrimeCrystalText;
    public Image salvageXPrimeCrystalImage;

    public CanvasGroup addQuantityButtonGroup;
    public CanvasGroup minusQuantityButtonGroup;
    public CanvasGroup upgradeButtonGroup;
    public CanvasGroup salvageButtonGroup;
    public CanvasGroup resetButtonGroup;

    /// <summary>
    /// When true, the next InitializeForge keeps the current filter indexes instead of resetting
    /// them to 0. InitializeForge clears the flag after reading it.
    /// </summary>
    public bool noRefreshFilter;

    /// <summary>
    /// Count of empty nodes added after the real cores. SetPrimal is never called on them, and
    /// FilterPrimalInventoryList does not hide them.
    /// </summary>
    public static int EXTRA_QUANTITY = 40;
    /// <summary>
    /// Upper limit on how many cores go into one salvage-all request and into its dust-return
    /// preview.
    /// </summary>
    public static int MAX_SALVAGE_QUANTITY = 100;

    /// <summary>
    /// Number of grades to add in one upgrade. MinusQuantity keeps it at 1 or more, and AddQuantity
    /// only raises it while grade plus quantity stays within the max grade.
    /// </summary>
    public int upgradeQuantity = 1;
    /// <summary>
    /// Dust cost that RefreshButton works out for the current upgradeQuantity. The upgrade callback
    /// subtracts this same amount from the session.
    /// </summary>
    public int totalPrimalDustRequired;
    public int resetPrimalDustReturn;
    public int salvagePrimalDustReturn;
    public int totalSalvageAllPrimalDustReturn;

    /// <summary>
    /// Cores sent in the last salvage-all request, kept so the callback removes exactly those items
    /// from the session.
    /// </summary>
    public List<PrimalCoreObj> salvageAllPrimalList;
    public GameObject primalNodePrefab;

    /// <summary>
    /// Stores the selected core's item so the next rebuild selects it again. This needs a selected
    /// core.
    /// </summary>
    public void SaveStickyItem()
    {
        upgradedAccountItemRef = selectedPrimalCoreRef.accountItemObj;
    }

    public void DisplayDirectPrimal(AccountItemObj stickyAccountItem)
    {
        // Must be set before InitializeForge, because the rebuild inside it looks for this item
        // and selects its node.
        upgradedAccountItemRef = stickyAccountItem;
        InitializeForge();
        DisplayForgePanel();
    }

    public void DisplayForgePanel()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        // With nothing selected, the manage buttons would act on a null core, so they are hidden.
        if (selectedPrimalCoreRef == null)
        {
            manageButtonRoot.SetActive(false);
        }
        forgePanel.SetActive(true);
    }

    public void CloseForgePanel()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        HideForgePanel();
    }

    public void HideForgePanel()
    {
        forgePanel.SetActive(false);
    }

    public void InitializeForge()
    {
        // Filters go back to their first entries unless noRefreshFilter asked to keep them, for
        // example after a failed upgrade.
        if (!noRefreshFilter)
        {
            filterPrimalEffectIndex = 0;
            filterTierIndex = 0;
            filterGradeIndex = 0;
        }
        noRefreshFilter = false;
        RefreshFilterText();
        ReloadAllPrimalList();
    }

    /// <summary>
    /// Destroys every node and clears the selection and details panel. Because of the null check, a
    /// second call before a rebuild does nothing.
    /// </summary>
    public void RemoveAllNodes()
    {
        if (primalForgeNodeControllers != null)
        {
            foreach (PrimalForgeNodeController primalNodeController in primalForgeNodeControllers)
            {
                Destroy(primalNodeController.gameObject);
            }
            selectedPrimalCoreRef = null;
            primalForgeNodeControllers = null;
            primalDetailsPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Grid rebuild: clear the old nodes, add one node per non-null session core and then the
    /// placeholders, select the remembered item if it is found, and finally apply the filters.
    /// </summary>
    public void ReloadAllPrimalList()
    {
        RemoveAllNodes();

        primalCoreList = AxieSessionHelper.GetPrimalCoreList();
        primalForgeNodeControllers = new List<PrimalForgeNodeController>();
        PrimalForgeNodeController inMemoryController = null;
        for (int i = 0; i < primalCoreList.Count; i++)
        {
            PrimalCoreObj primalCoreObj = primalCoreList[i];
            if (primalCoreObj != null)
            {
                GameObject primalObject = GameObject.Instantiate(primalNodePrefab, forgePrimalListContentRoot.transform.position, forgePrimalListContentRoot.transform.rotation, forgePrimalListContentRoot.transform);
                PrimalForgeNodeController primalNodeController = primalObject.GetComponent<PrimalForgeNodeController>();
                primalNodeController.SetPrimal(this, primalCoreObj);
                primalForgeNodeControllers.Add(primalNodeController);
                // Compared by account item id, so the node is found even when
                // upgradedAccountItemRef is a different object, such as the item returned by the
                // upgrade response.
                if (upgradedAccountItemRef != null && primalCoreObj.accountItemObj.id.Equals(upgradedAccountItemRef.id))
                {
                    inMemoryController = primalNodeController;
                }
            }
        }
        for (int i = 0; i < EXTRA_QUANTITY; i++)
        {
            GameObject primalObject = GameObject.Instantiate(primalNodePrefab, forgePrimalListContentRoot.transform.position, forgePrimalListContentRoot.transform.rotation, forgePrimalListContentRoot.transform);
            PrimalForgeNodeController primalNodeController = primalObject.GetComponent<PrimalForgeNodeController>();
            primalForgeNodeControllers.Add(primalNodeController);
        }
        // Runs only after every node exists. The reference is cleared first so the item is
        // selected once and not again on a later rebuild.
        if (inMemoryController != null)
        {
            upgradedAccountItemRef = null;
            inMemoryController.SelectPrimal();
        }
        FilterPrimalInventoryList();
    }

    /// <summary>
    /// Starts again from the session's core list, narrows it with the three filters, then shows or
    /// hides each bound node by whether its core survived. Finally it scrolls back to the top.
    /// </summary>
    public void FilterPrimalInventoryList()
    {
        filteredPrimalList = AxieSessionHelper.GetPrimalCoreList();
        FilterPrimalList();
        for (int i = 0; i < primalForgeNodeControllers.Count; i++)
        {
            PrimalForgeNodeController primalNodeController = primalForgeNodeControllers[i];
            // Only nodes with a forgeController are checked against the filtered list; nodes
            // without one are always shown.
            if (primalNodeController.forgeController != null)
            {
                if (filteredPrimalList.Contains(primalNodeController.primalCoreRef))
                {
                    primalNodeController.gameObject.SetActive(true);
                }
                else
                {
                    primalNodeController.gameObject.SetActive(false);
                }
            }
            else
            {
                primalNodeController.gameObject.SetActive(true);
            }
        }
        ForceScrollRectMin();
    }

    /// <summary>
    /// Clears the highlight on every node and hides the manage buttons and details panel.
    /// selectedPrimalCoreRef keeps its value.
    /// </summary>
    public void DeselectAllNodes()
    {
        if (primalForgeNodeControllers != null)
        {
            foreach (PrimalForgeNodeController primalNodeController in primalForgeNodeControllers)
            {
                primalNodeController.SetSelected(false);
            }
        }
        manageButtonRoot.SetActive(false);
        HideDetails();
    }

    /// <summary>
    /// Makes the grid layout and size fitter recalculate right away, so the content height matches
    /// the nodes now visible before the scroll jumps to the top (normalized position 1).
    /// </summary>
    public void ForceScrollRectMin()
    {
        Canvas.ForceUpdateCanvases();
        scrollRect.content.GetComponent<GridLayoutGroup>().CalculateLayoutInputHorizontal();
        scrollRect.content.GetComponent<GridLayoutGroup>().CalculateLayoutInputVertical();
        scrollRect.content.GetComponent<ContentSizeFitter>().SetLayoutVertical();
        scrollRect.verticalNormalizedPosition = 1f;
    }

    /// <summary>
    /// Passes the selected core to the enchant screen. Does nothing when no core is selected.
    /// </summary>
    public void DisplayPrimalEnchant()
    {
        if (selectedPrimalCoreRef != null)
        {
            primalEnchantController.DisplayDirectPrimal(selectedPrimalCoreRef);
        }
    }

    public void RefreshPrimalEnchant()
    {
        if (selectedPrimalCoreRef != null)
        {
            primalEnchantController.RefreshDirectPrimal(selectedPrimalCoreRef);
        }
    }

    /// <summary>
    /// Works out the upgrade cost, the reset and salvage returns, and which action buttons show for
    /// the selected core. It uses the core's grade from item metadata, the dust the player owns and
    /// the item rank.
    /// </summary>
    public void RefreshButton()
    {
        AccountItemObj accountItemObj = selectedPrimalCoreRef.accountItemObj;
        // The grade comes from the Grade metadata factor, while AddQuantity reads
        // selectedPrimalCoreRef.grade. The reset callback sets both to 0.
        int selectedPrimalGrade = (int)accountItemObj.ItemMetadatas.GetMetadataByName(ItemMetadataName.Grade.ToString()).factor;

        int maxPrimalGrade = AxieDatabaseHelper.GetMaxPrimalGrade();
        int primalDustQuantity = AxieSessionHelper.GetAccountItemQuantityByType(ItemBaseType.PrimalDust);
        if (selectedPrimalGrade < maxPrimalGrade) {
            // Example: at grade 3 with upgradeQuantity 2, this asks for the total dust needed to
            // go from +3 to +5, and the quantity label below reads "+5".
            totalPrimalDustRequired = AxieDatabaseHelper.GetPrimalUpgradeTotalDustRequired(selectedPrimalGrade, upgradeQuantity);
            if (primalDustQuantity >= totalPrimalDustRequired)
            {
                upgradeButtonGroup.alpha = 1;
                upgradeButtonGroup.interactable = true;
            }
            else
            {
                upgradeButtonGroup.alpha = 0.5f;
                upgradeButtonGroup.interactable = false;
            }
            // Shown as owned over required, for example "120/300". The upgrade button is enabled
            // only when owned is at least required.
            upgradeCostText.text = primalDustQuantity + "/" + totalPrimalDustRequired;
            addQuantityButtonGroup.alpha = 1;
            addQuantityButtonGroup.interactable = true;
            minusQuantityButtonGroup.alpha = 1;
            minusQuantityButtonGroup.interactable = true;
            upgradeQuantityText.text = "+" + (selectedPrimalGrade + upgradeQuantity);
        }
        else
        {
            // At the max grade nothing can be upgraded, so both quantity buttons and the upgrade
            // button are greyed out and only the owned dust is shown.
            upgradeCostText.text = primalDustQuantity.ToString();
            addQuantityButtonGroup.alpha = 0.5f;
            addQuantityButtonGroup.interactable = false;
            minusQuantityButtonGroup.alpha = 0.5f;
            minusQuantityButtonGroup.interactable = false;
            upgradeQuantityText.text = "MAXED";
            upgradeButtonGroup.alpha = 0.5f;
            upgradeButtonGroup.interactable = false;
        }

        salvagePrimalDustReturn = selectedPrimalCoreRef.primalCoreBase.salvageDustQuantity;
        resetPrimalDustReturn = AxieDatabaseHelper.GetPrimalResetDustObtained(selectedPrimalGrade);

        int itemRank = accountItemObj.ItemBase.rank;
        // A core that is in use cannot be reset or salvaged; every reset and salvage control is
        // hidden and only unequip is offered.
        if (AxieSessionHelper.IsPrimalCoreBeingUsed(accountItemObj.id))
        {
            resetButtonGroup.alpha = 0.5f;
            resetButtonGroup.interactable = false;
            resetButtons.SetActive(false);
            salvageButtonGroup.alpha = 0.5f;
            salvageButtonGroup.interactable = false;
            salvageAllButtons.SetActive(false);
            salvageButtons.SetActive(false);
            salvageXButton.SetActive(false);
            unequipButton.SetActive(true);
        }
        else
        {
            unequipButton.SetActive(false);
            resetButtonGroup.alpha = 1;
            resetButtonGroup.interactable = true;
            resetReturnText.text = "+" + resetPrimalDustReturn;
            salvageButtonGroup.alpha = 1;
            salvageButtonGroup.interactable = true;
            // Single salvage is offered only for grade-0 cores. Rank 6 uses the separate button
            // that also shows a second returned item; other ranks use the dust-only button.
            if (selectedPrimalGrade > 0)
            {
                salvageButtons.SetActive(false);
                salvageXButton.SetActive(false);
            }
            else if (selectedPrimalCoreRef.accountItemObj.ItemBase.rank == 6)
            {
                salvageButtons.SetActive(false);
                salvageXButton.SetActive(true);
            }
            else
            {
                salvageButtons.SetActive(true);
                salvageXButton.SetActive(false);
            }

            // Salvage-all is offered only for grade-0 cores of rank 5 or lower, and only when more
            // than one raw core of that rank exists.
            if (itemRank <= 5)
            {
                if (selectedPrimalGrade == 0)
                {
                    List<PrimalCoreObj> list = AxieSessionHelper.GetRawPrimalCoresByRarity(itemRank);
                    int listQuantity = list.Count;
                    if (listQuantity > 1)
                    {
                        totalSalvageAllPrimalDustReturn = 0;
                        int j = 0;
                        // Adds up the dust of at most MAX_SALVAGE_QUANTITY cores, the same cap
                        // SalvageAllItem uses. For example, with 150 raw cores only the first 100
                        // are counted.
                        foreach (PrimalCoreObj primalCoreObj in list)
                        {
                            if (j >= MAX_SALVAGE_QUANTITY)
                            {
                                break;
                            }
                            totalSalvageAllPrimalDustReturn += primalCoreObj.primalCoreBase.salvageDustQuantity;
                            j++;
                        }
                        // The action label shows the list count and the rank name looked up from
                        // the database helper.
                        salvageAllActionText.text = "Salvage " + listQuantity + " (" + AxieDatabaseHelper.GetItemRankName(itemRank) + ")";
                        salvageAllReturnText.text = "+" + totalSalvageAllPrimalDustReturn;
                        salvageAllButtons.SetActive(true);
                    }
                    else
                    {
                        salvageAllButtons.SetActive(false);
                    }
                }
                else
                {
                    salvageAllButtons.SetActive(false);
                }
            }
            else
            {
                salvageAllButtons.SetActive(false);
            }

            // The reset button only appears for graded cores, since a grade-0 core has no grades
            // to return.
            if (selectedPrimalGrade == 0)
            {
                resetButtons.SetActive(false);
            }
            else
            {
                resetButtons.SetActive(true);
            }
        }

        // Runs whether or not the core is in use. For rank 6 it fills the dust return and the
        // second item's quantity and sprite, found by salvageItemName. For other ranks it fills
        // the dust-only labels.
        if (itemRank == 6)
        {
            salvageXPrimalDustText.text = "+" + salvagePrimalDustReturn;
            ItemBaseObj salvageItemBase = AxieDatabaseHelper.GetItemBaseByName(selectedPrimalCoreRef.primalCoreBase.salvageItemName);
            salvageXPrimeCrystalText.text = "+" + selectedPrimalCoreRef.primalCoreBase.salvageItemQuantity;
            salvageXPrimeCrystalImage.sprite = ResourceHelper.LoadItemSprite(salvageItemBase.imageUrl);
        }
        else
        {
            salvageAllReturnText.text = "+" + totalSalvageAllPrimalDustReturn.ToString();
            salvageReturnText.text = "+" + salvagePrimalDustReturn;
        }

        // The manage area was hidden by DeselectAllNodes during selection and is shown again here
        // with its buttons set up.
        enchantButton.SetActive(true);
        upgradeButtonRoot.SetActive(true);
        manageButtonRoot.SetActive(true);
    }

    /// <summary>
    /// Sends an upgrade of upgradeQuantity grades. The result is handled in
    /// CheckUpgradePrimalResponseAndRefresh.
    /// </summary>
    public void UpgradePrimal()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        lobbyController.DisplayConnecting();
        APIHelper.UpgradeItem(AxieSessionHelper.GetAccountWallet().id, selectedPrimalCoreRef.accountItemObj.id, upgradeQuantity, CheckUpgradePrimalResponseAndRefresh);
    }

    public void CheckUpgradePrimalResponseAndRefresh()
    {
        // Only a response with resultCode "0" counts as success; any other code shows
        // resultMessage in the error panel.
        if (APIHelper.instance.upgradeItemResponse != null && APIHelper.instance.upgradeItemResponse.resultCode.Equals("0"))
        {
            List<AccountItemObj> obtainedAccountItems = APIHelper.instance.upgradeItemResponse.data.obtainedItems;
            // A successful response with an empty obtainedItems list is shown as a failed upgrade,
            // and noRefreshFilter makes the next InitializeForge keep the current filters.
            if (obtainedAccountItems.Count > 0) {
                AccountItemObj obtainedAccountItem = obtainedAccountItems[0];
                // Puts the server's copy of the item into the session. The obtained panel then
                // shows it with its Grade metadata value, or an empty string if there is none.
                AxieSessionHelper.UpdateAccountItem(obtainedAccountItem);

                obtainedController.ResetObtainedList();
                ItemBaseObj obtainedItemBase = AxieDatabaseHelper.GetItemBaseById(obtainedAccountItem.accountItemItemBaseId);
                AccountItemMetadataObj gradeMetadata = obtainedAccountItem.ItemMetadatas.GetMetadataByName(ItemMetadataName.Grade.ToString());
                if (gradeMetadata != null)
                {
                    obtainedController.SetEquipObtained(obtainedItemBase, gradeMetadata.value);
                }
                else
                {
                    obtainedController.SetEquipObtained(obtainedItemBase, "");
                }
                obtainedController.SetTitle("Success");
                obtainedController.ActivateShine();
                obtainedController.DisplayObtainedPanel();
                // Remembered so that the next grid rebuild selects the upgraded core.
                upgradedAccountItemRef = obtainedAccountItems[0];
            } else
            {
                lobbyController.DisplayMessagePanel("Failed", "Upgrade Failed");
                noRefreshFilter = true;
            }

            // Always reduce quantity
            AxieSessionHelper.ReduceAccountItemQuantityByType(ItemBaseType.PrimalDust, totalPrimalDustRequired);
            // Called after the session changes so the lobby shows the new dust and item state.
            lobbyController.SyncLobbyUI();
            lobbyController.HideConnecting();
        }
        else
        {
            lobbyController.HideConnecting();
            lobbyController.DisplayErrorPanel(APIHelper.instance.upgradeItemResponse.resultMessage);
        }
    }

    /// <summary>
    /// Salvage runs only after the player confirms; the confirmation controller is given
    /// SalvageItem to call.
    /// </summary>
    public void InitiateSalvageItem()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        confirmationController.GetConfirmation("Are you sure? It cannot be undone.", SalvageItem);
    }

    /// <summary>
    /// Reset also runs only after confirmation; ResetItem is the method called.
    /// </summary>
    public void InitiateResetItem()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        confirmationController.GetConfirmation("Are you sure? It cannot be undone.", ResetItem);
    }

    /// <summary>
    /// Asks the server to reset the selected core. CheckResetPrimalResponseAndRefresh handles the
    /// result.
    /// </summary>
    public void ResetItem()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        lobbyController.DisplayConnecting();
        APIHelper.ResetItem(AxieSessionHelper.GetAccountWallet().id, selectedPrimalCoreRef.accountItemObj.id, CheckResetPrimalResponseAndRefresh);
    }

    public void CheckResetPrimalResponseAndRefresh()
    {
        if (APIHelper.instance.resetItemResponse != null && APIHelper.instance.resetItemResponse.resultCode.Equals("0"))
        {
            // Returned dust and items are added to the session before the core is changed locally.
            AxieSessionHelper.AddAccountItemQuantity(APIHelper.instance.resetItemResponse.data.obtainedItems);
            // Sets grade 0 on the core, on the metadata value and on the metadata factor. This way
            // RefreshButton and AddQuantity both see an ungraded core without reloading.
            selectedPrimalCoreRef.grade = 0;
            AccountItemObj primalItem = selectedPrimalCoreRef.accountItemObj;
            AccountItemMetadataObj gradeMetadata = primalItem.ItemMetadatas.GetMetadataByName(ItemMetadataName.Grade.ToString());
            gradeMetadata.value = "0";
            gradeMetadata.factor = 0;
            AxieSessionHelper.UpdateAccountItem(primalItem);

            obtainedController.SetObtainedList(APIHelper.instance.resetItemResponse.data);
            obtainedController.DisplayObtainedPanel();
            // The manage buttons are hidden because they still show the old state until the core
            // is selected again.
            manageButtonRoot.SetActive(false);
            // Stored so the next rebuild selects the reset core.
            upgradedAccountItemRef = primalItem;

            lobbyController.SyncLobbyUI();
            lobbyController.HideConnecting();
        }
        else
        {
            lobbyController.HideConnecting();
            lobbyController.DisplayErrorPanel(APIHelper.instance.resetItemResponse.resultMessage);
        }
    }

    /// <summary>
    /// Sends a single-item salvage. CheckSalvagePrimalResponseAndRefresh removes the core from the
    /// session afterwards.
    /// </summary>
    public void SalvageItem()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        lobbyController.DisplayConnecting();
        APIHelper.SalvageItem(AxieSessionHelper.GetAccountWallet().id, selectedPrimalCoreRef.accountItemObj.id, CheckSalvagePrimalResponseAndRefresh);
    }

    public void InitiateSalvageAllItem()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        confirmationController.GetConfirmation("Are you sure? It cannot be undone.", SalvageAllItem);
    }

    /// <summary>
    /// Collects up to MAX_SALVAGE_QUANTITY raw cores of the selected core's rank into one
    /// comma-separated id string, such as "a,b,c". It sends them in one request through the same
    /// SalvageItem call used for single salvage.
    /// </summary>
    public void SalvageAllItem()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        lobbyController.DisplayConnecting();
        List<PrimalCoreObj> list = AxieSessionHelper.GetRawPrimalCoresByRarity(selectedPrimalCoreRef.accountItemObj.ItemBase.rank);
        // A new list each time, so the callback only removes the cores in this request.
        salvageAllPrimalList = new List<PrimalCoreObj>();

        string accountItemIds = "";
        for (int i = 0; i < list.Count; i++)
        {
            if (i >= MAX_SALVAGE_QUANTITY)
            {
                break;
            }
            // A comma goes before every id except the first, so the string has no leading or
            // trailing separator.
            if (i > 0)
            {
                accountItemIds += ",";
            }
            accountItemIds += list[i].accountItemObj.id;
            salvageAllPrimalList.Add(list[i]);
        }
        APIHelper.SalvageItem(AxieSessionHelper.GetAccountWallet().id, accountItemIds, CheckSalvageAllPrimalResponseAndRefresh);
    }

    /// <summary>
    /// Adds the returned items to the session and removes the salvaged core from the session item
    /// list. The grid itself is not rebuilt here.
    /// </summary>
    public void CheckSalvagePrimalResponseAndRefresh()
    {
        if (APIHelper.instance.salvageItemResponse != null && APIHelper.instance.salvageItemResponse.resultCode.Equals("0"))
        {
            AxieSessionHelper.AddAccountItemQuantity(APIHelper.instance.salvageItemResponse.data.obtainedItems);
            AxieSessionHelper.RemoveAccountItemFromAccountItemList(selectedPrimalCoreRef.accountItemObj.id);
            obtainedController.SetObtainedList(APIHelper.instance.salvageItemResponse.data);
            obtainedController.DisplayObtainedPanel();
            manageButtonRoot.SetActive(false);

            lobbyController.SyncLobbyUI();
            lobbyController.HideConnecting();
        }
        else
        {
            lobbyController.HideConnecting();
            lobbyController.DisplayErrorPanel(APIHelper.instance.salvageItemResponse.resultMessage);
        }
    }

    /// <summary>
    /// Uses the same salvageItemResponse as single salvage; only the callback tells the two apart.
    /// On success it removes every core recorded in salvageAllPrimalList.
    /// </summary>
    public void CheckSalvageAllPrimalResponseAndRefresh()
    {
        if (APIHelper.instance.salvageItemResponse != null && APIHelper.instance.salvageItemResponse.resultCode.Equals("0"))
        {
            AxieSessionHelper.AddAccountItemQuantity(APIHelper.instance.salvageItemResponse.data.obtainedItems);
            if (salvageAllPrimalList != null && salvageAllPrimalList.Count > 0)
            {
                foreach (PrimalCoreObj primalCoreObj in salvageAllPrimalList)
                {
                    AxieSessionHelper.RemoveAccountItemFromAccountItemList(primalCoreObj.accountItemObj.id);
                }
            }
            obtainedController.SetObtainedList(APIHelper.instance.salvageItemResponse.data);
            obtainedController.DisplayObtainedPanel();
            manageButtonRoot.SetActive(false);
            lobbyController.SyncLobbyUI();
            lobbyController.HideConnecting();
        }
        else
        {
            lobbyController.HideConnecting();
            lobbyController.DisplayErrorPanel(APIHelper.instance.salvageItemResponse.resultMessage);
        }
    }

    /// <summary>
    /// Resets the upgrade quantity to 1 and clears every node highlight, then fills the details for
    /// the given core. A null core only hides the details panel.
    /// </summary>
    public void SelectPrimal(PrimalCoreObj primalCore)
    {
        upgradeQuantity = 1;

        DeselectAllNodes();

        if (primalCore != null)
        {
            selectedPrimalCoreRef = primalCore;
            ItemBaseObj itemBase = primalCore.accountItemObj.ItemBase;
            PrimalCoreBaseObj primalCoreBase = primalCore.primalCoreBase;
            List<PrimalEffectBaseObj> primalCoreEffectList = primalCore.GetPrimalEffectBases();
            int primalGrade = primalCore.grade;

            primalNameText.text = primalCoreBase.name;
            rankBorderImage.sprite = AxieDatabaseHelper.GetItemRankSprite(itemBase.rank);
            primalImage.sprite = ResourceHelper.LoadPrimalSprite(primalCoreBase.name);
            primalGradeText.text = primalGrade > 0 ? "+" + primalGrade : "0";

            // All effect rows are hidden first so rows left from a core with more effects do not
            // stay visible. Then the first N rows are filled. The effect count must not be more
            // than the number of rows, images and texts.
            for (int i = 0; i < primalCoreEffectRoots.Count; i++)
            {
                primalCoreEffectRoots[i].SetActive(false);
            }

            for (int i = 0; i < primalCoreEffectList.Count; i++)
            {
                PrimalEffectType primalCoreEffect = primalCoreEffectList[i].GetEffectType();
                effectTypeImages[i].sprite = ResourceHelper.LoadEffectSprite(primalCoreEffect.ToString());
                // Each effect's factor goes into a format string chosen for its effect type.
                primalCoreFactorTexts[i].text = string.Format(PrimalCoreDescHelper.GetPrimalEffectFactorFormat(primalCoreEffect), primalCoreEffectList[i].factor);
                primalCoreEffectRoots[i].SetActive(true);
            }

            primalNameText.text = primalCoreBase.name;

            enchantRoot.SetActive(false);
            // The enchant row appears only when the core has an enchant base with a non-blank id.
            // Its type string is parsed into PrimalEnchantType, which picks the sprite.
            if (primalCore.primalEnchantBase != null && StringUtil.IsNotBlank(primalCore.primalEnchantBase.id))
            {
                PrimalEnchantType primalEnchantType = (PrimalEnchantType)System.Enum.Parse(typeof(PrimalEnchantType), primalCore.primalEnchantBase.type);
                enchantTypeImage.sprite = ResourceHelper.LoadEnchantSprite(primalEnchantType.ToString());
                enchantFactorText.text = string.Format("{0}", primalCore.primalEnchantBase.factor);
                enchantRoot.SetActive(true);
            }


            // RefreshButton runs after selectedPrimalCoreRef is set, because it reads that core.
            RefreshButton();
            ShowDetails();
        }
        else
        {
            HideDetails();
        }
    }

    public void ShowDetails()
    {
        primalDetailsPanel.SetActive(true);
    }

    public void HideDetails()
    {
        primalDetailsPanel.SetActive(false);
    }

    /// <summary>
    /// The step is applied only if the resulting grade stays within the max. Example: grade 8,
    /// quantity 1, step 1, max 10 gives quantity 2 (final grade 10). Another step would reach 11,
    /// so the quantity stays 2.
    /// </summary>
    public void AddQuantity(int quantity)
    {
        int selectedPrimalGrade = selectedPrimalCoreRef.grade;
        int totalTargetQuantity = upgradeQuantity + quantity;
        int finalGrade = selectedPrimalGrade + totalTargetQuantity;
        int maxGradeAllowed = AxieDatabaseHelper.GetMaxPrimalGrade();

        if (finalGrade <= maxGradeAllowed)
        {
            upgradeQuantity = totalTargetQuantity;
        }
        RefreshButton();
    }

    /// <summary>
    /// Never goes below 1. For example, quantity 3 minus a step of 5 becomes 1, and 5 minus 2
    /// becomes 3.
    /// </summary>
    public void MinusQuantity(int quantity)
    {
        int totalTargetQuantity = upgradeQuantity - quantity;
        if (totalTargetQuantity > 1)
        {
            upgradeQuantity = totalTargetQuantity;
        }
        else
        {
            upgradeQuantity = 1;
        }
        RefreshButton();
    }

    /// <summary>
    /// Each label is the entry at the current index in its filter array, so the index must be
    /// within that array.
    /// </summary>
    public void RefreshFilterText()
    {
        primalEffectFilterText.text = AxieDatabaseHelper.GetPrimalEffectFilters()[filterPrimalEffectIndex];
        tierFilterText.text = AxieDatabaseHelper.GetPrimalTierFilters()[filterTierIndex];
        gradeFilterText.text = AxieDatabaseHelper.GetPrimalGradeFilters()[filterGradeIndex];
    }

    /// <summary>
    /// Every filter step wraps its index, clears the selection, updates the labels and applies the
    /// filters again. For example, with 4 entries, Prev from 0 goes to 3 and Next from 3 goes to 0.
    /// </summary>
    public void PrevEffectFilter()
    {
        filterPrimalEffectIndex--;
        if (filterPrimalEffectIndex < 0)
        {
            filterPrimalEffectIndex = AxieDatabaseHelper.GetPrimalEffectFilters().Length - 1;
        }
        DeselectAllNodes();
        RefreshFilterText();
        FilterPrimalInventoryList();
    }

    public void NextEffectFilter()
    {
        filterPrimalEffectIndex++;
        if (filterPrimalEffectIndex >= AxieDatabaseHelper.GetPrimalEffectFilters().Length)
        {
            filterPrimalEffectIndex = 0;
        }
        DeselectAllNodes();
        RefreshFilterText();
        FilterPrimalInventoryList();
    }

    public void PrevTierFilter()
    {
        filterTierIndex--;
        if (filterTierIndex < 0)
        {
            filterTierIndex = AxieDatabaseHelper.GetPrimalTierFilters().Length - 1;
        }
        DeselectAllNodes();
        RefreshFilterText();
        FilterPrimalInventoryList();
    }

    public void NextTierFilter()
    {
        filterTierIndex++;
        if (filterTierIndex >= AxieDatabaseHelper.GetPrimalTierFilters().Length)
        {
            filterTierIndex = 0;
        }
        DeselectAllNodes();
        RefreshFilterText();
        FilterPrimalInventoryList();
    }

    public void PrevGradeFilter()
    {
        filterGradeIndex--;
        if (filterGradeIndex < 0)
        {
            filterGradeIndex = AxieDatabaseHelper.GetPrimalGradeFilters().Length - 1;
        }
        DeselectAllNodes();
        RefreshFilterText();
        FilterPrimalInventoryList();
    }

    public void NextGradeFilter()
    {
        filterGradeIndex++;
        if (filterGradeIndex >= AxieDatabaseHelper.GetPrimalGradeFilters().Length)
        {
            filterGradeIndex = 0;
        }
        DeselectAllNodes();
        RefreshFilterText();
        FilterPrimalInventoryList();
    }

    /// <summary>
    /// The filters run in this order, and each one narrows what the previous one left in
    /// filteredPrimalList.
    /// </summary>
    public void FilterPrimalList()
    {
        FilterListByPrimalEffect();
        FilterListByTier();
        FilterListByGrade();
    }

    public void FilterListByPrimalEffect()
    {
        List<PrimalCoreObj> newList = new List<PrimalCoreObj>();
        PrimalEffectType primalEffect = AxieDatabaseHelper.GetPrimalEffectFilterValue(filterPrimalEffectIndex);
        // The None effect leaves the list as it is. Any other effect keeps only cores that have at
        // least one effect of that type; cores with no effect list are dropped.
        if (!primalEffect.Equals(PrimalEffectType.None))
        {
            foreach (PrimalCoreObj primal in filteredPrimalList)
            {
                bool addToList = false;
                if (primal.primalEffectBases != null)
                {
                    foreach (PrimalEffectBaseObj primalEffectBase in primal.primalEffectBases)
                    {
                        if (primalEffect.Equals(primalEffectBase.GetEffectType()))
                        {
                            addToList = true;
                            break;
                        }
                    }
                }
                if (addToList)
                {
                    newList.Add(primal);
                }
            }
            filteredPrimalList = newList;
        }
    }

    public void FilterListByTier()
    {
        List<PrimalCoreObj> newList = new List<PrimalCoreObj>();
        string primalTier = AxieDatabaseHelper.GetPrimalTierFilterValue(filterTierIndex);
        // Index 0 keeps all tiers. An empty tier value keeps names that do not end in I, V or X.
        // Any other value keeps names ending in a space plus that value; for example, "II" keeps
        // "Core II" but not "Core III".
        if (filterTierIndex > 0)
        {
            if (primalTier.Equals(""))
            {
                foreach (PrimalCoreObj primal in filteredPrimalList)
                {
                    if (!(primal.primalCoreBase.name.EndsWith("I") || primal.primalCoreBase.name.EndsWith("V") || primal.primalCoreBase.name.EndsWith("X")))
                    {
                        newList.Add(primal);
                    }
                }
            }
            else
            {
                foreach (PrimalCoreObj primal in filteredPrimalList)
                {
                    if (primal.primalCoreBase.name.EndsWith(" " + primalTier))
                    {
                        newList.Add(primal);
                    }
                }
            }
            filteredPrimalList = newList;
        }
    }

    public void FilterListByGrade()
    {
        List<PrimalCoreObj> newList = new List<PrimalCoreObj>();
        int primalGrade = AxieDatabaseHelper.GetPrimalGradeFilterValue(filterGradeIndex);
        // Index 0 keeps all grades. Any other index keeps only cores whose grade exactly equals
        // that filter's value.
        if (filterGradeIndex > 0)
        {
            foreach (PrimalCoreObj primal in filteredPrimalList)
            {
                if (primal.grade == primalGrade)
                {
                    newList.Add(primal);
                }
            }
            filteredPrimalList = newList;
        }
    }

    /// <summary>
    /// Turns off the layout group, forces a canvas update, applies the horizontal layout from the
    /// fitter and the group, and then turns the group back on.
    /// </summary>
    public void ForceContentCalculate()
    {
        layoutGroup.enabled = false;
        Canvas.ForceUpdateCanvases();
        contentSizeFitter.SetLayoutHorizontal();
        layoutGroup.SetLayoutHorizontal();
        layoutGroup.enabled = true;
    }

    public void DisplayForgeInfoImage()
    {
        infoPanelController.DisplayInfoPanel("PrimalCores.png");
    }

    /// <summary>
    /// Asks for confirmation before the core is removed from every team; RemoveEquip is called on
    /// confirm.
    /// </summary>
    public void AttemptRemoveEquip()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        confirmationController.GetConfirmation("Unequip this from all Teams?", RemoveEquip);
    }

    /// <summary>
    /// Sends the wallet id and the selected core's item id in a GenericItemRequest.
    /// CheckRemoveEquipResponseAndRefresh handles the reply.
    /// </summary>
    public void RemoveEquip()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        lobbyController.DisplayConnecting();
        GenericItemRequest request = new GenericItemRequest();
        GenericItemRequestData data = new GenericItemRequestData(AxieSessionHelper.GetAccountWallet().id, selectedPrimalCoreRef.accountItemObj.id);
        request.data = data;
        APIHelper.RemoveEquip(request, CheckRemoveEquipResponseAndRefresh);
    }

    public void CheckRemoveEquipResponseAndRefresh()
    {
        // The lobby reload is requested before the response is checked, so it happens on both
        // success and failure. On success the returned item is shown and remembered so it is
        // selected again.
        lobbyController.RefreshAccountAndReloadLobby();
        if (APIHelper.instance.removeEquipResponse != null && APIHelper.instance.removeEquipResponse.resultCode.Equals("0"))
        {
            obtainedController.SetObtainedList(APIHelper.instance.removeEquipResponse.data);
            upgradedAccountItemRef = APIHelper.instance.removeEquipResponse.data.obtainedItems[0];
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
