/*
 * Runs a forge panel for meta crystals. It builds one scrollable grid of nodes from the database's
 * craftable meta bases and the session's owned metas, then shows or hides nodes by mode tab and by
 * effect, type and grade filters. Selecting a node fills a details panel and sets up the craft,
 * essence-craft, upgrade, salvage or unequip buttons by comparing owned essence, fragments and
 * shards with the costs. Each action shows a connecting overlay and sends an APIHelper request
 * whose callback reads the response from APIHelper.instance, updates session data locally, then
 * shows the obtained panel or an error. The fields craftingMeta, postCrafting, noRefreshFilter and
 * craftedAccountItemRef carry state into the next InitializeForge and ReloadAllMetaList, so the
 * panel returns to the right tab, filters and selection.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Events;
using DarkTonic.MasterAudio;

public class ForgeController : MonoBehaviour{
	/// <summary>
	/// Number of blank nodes added after the real ones in ReloadAllMetaList. They get no meta or
	/// base assigned.
	/// </summary>
	public static int EXTRA_QUANTITY = 40;
	/// <summary>
	/// Inclusive bounds for craftQuantity. AddQuantity and MinusQuantity clamp to them, and
	/// RefreshQuantity greys out the +/- buttons at each bound.
	/// </summary>
	public static int MAX_CRAFT_QUANTITY = 99;
	public static int MIN_CRAFT_QUANTITY = 1;

	public GameObject			forgePanel;
	public AxieLobbyController	lobbyController;
	public ObtainedController	obtainedController;
	public ConfirmationController confirmationController;
	public InfoPanelController	infoPanelController;

	/// <summary>
	/// Built by ReloadAllMetaList in a fixed order: craftable nodes first, then owned metas, then
	/// blanks. RemoveAllNodes sets it to null, so callers that loop over it directly need a reload
	/// to have run first.
	/// </summary>
	public List<MetaForgeNodeController>	metaForgeNodeControllers;
	public List<MetaObj>		metaList;
	/// <summary>
	/// Rebuilt from the session list each time the inventory view is filtered. The filter methods
	/// narrow it by replacing it with new lists, never by removing items in place.
	/// </summary>
	public List<MetaObj>		filteredMetaList;
	/// <summary>
	/// Owned meta currently shown in details. RefreshButton(MetaObj), UpgradeMeta, SalvageMeta and
	/// RemoveEquip all read its accountItemObj.
	/// </summary>
	public MetaObj				selectedMetaRef;
	/// <summary>
	/// Account item to reselect after the next ReloadAllMetaList. Crafting, upgrading and
	/// unequipping set it, and it is cleared once a matching node is found.
	/// </summary>
	public AccountItemObj		craftedAccountItemRef;
	/// <summary>
	/// Craftable base currently shown in details. CraftMeta and the meta branch of the craft
	/// callback read its name, type and costs.
	/// </summary>
	public MetaBaseObj			selectedMetaBaseRef;
    /// <summary>
    /// 0 selects the owned-inventory view and any other value the craftable view. It is also the
    /// index of the focused tab in RefreshModeTab.
    /// </summary>
    public int                  selectedType;
    /// <summary>
    /// Units per essence craft, kept within MIN_CRAFT_QUANTITY..MAX_CRAFT_QUANTITY.
    /// </summary>
    public int                  craftQuantity = 1;
    public GameObject[]         filterModeFocusedObjects;
	public GameObject[]			filterModeUnfocusedObjects;
    /// <summary>
    /// Indexes into the AxieDatabaseHelper filter arrays. For type and grade, index 0 means no
    /// filtering. For effect, no filtering happens when the mapped value is MetaTraitType.None.
    /// </summary>
    public int                  filterEffectIndex;
    public int                  filterTypeIndex;
	public int                  filterGradeIndex;
	public TextMeshProUGUI      effectFilterText;
    public TextMeshProUGUI      typeFilterText;
	public GameObject[]			gradeSelectedRoots;

	public GameObject			filterPanel;

	public GameObject			metaInventoryPanel;
	public GameObject			metaDetailsPanel;
	public GameObject			forgeMetaListContentRoot;
	public ScrollRect			scrollRect;
	public LayoutGroup			layoutGroup;
	public ContentSizeFitter	contentSizeFitter;
	
	public LayoutGroup			metaLayoutGroup;
	public ContentSizeFitter	metaContentSizeFitter;
	public Image				metaImage;
	public Image				affinityImage;
	public TextMeshProUGUI		metaRankText;
	public TextMeshProUGUI		metaNameText;
	public List<GameObject>		traitRoots;
	public List<GameObject>		traitUpgradeRoots;
	public List<Image>			traitBorderImages;
	public List<TextMeshProUGUI>traitTypeTexts;
	public List<TextMeshProUGUI>traitValueTexts;
	public List<GameObject>		specialRoots;
	public List<GameObject>		specialUpgradeRoots;
	public List<Image>			specialBorderImages;
	public List<TextMeshProUGUI>	specialTypeTexts;
	public List<TextMeshProUGUI>	specialValueTexts;
	
	public GameObject			craftButtonRoot;
	public Image				essenceImage;
	public TextMeshProUGUI		essenceCostText;
	public TextMeshProUGUI		shardCostText;
	public Button				craftButton;
	public CanvasGroup			craftButtonCanvasGroup;

	public TextMeshProUGUI		itemQuantityText;
	public CanvasGroup			addTenQuantityButtonGroup;
	public CanvasGroup			addQuantityButtonGroup;
	public CanvasGroup			minusTenQuantityButtonGroup;
    public CanvasGroup			minusQuantityButtonGroup;
    /// <summary>
    /// Per-unit costs of essence crafting, multiplied by craftQuantity. With the defaults, 5 units
    /// cost 50 fragments and 5000 shards.
    /// </summary>
    public int					fragmentRequiredPerCraft = 10;
    public int					shardRequiredPerCraft = 1000;
    public GameObject			craftEssenceButtonRoot;
    public TextMeshProUGUI		fragmentCostText;
    public TextMeshProUGUI		fragmentShardCostText;
    public Button				fragmentCraftButton;
    public CanvasGroup			craftEssenceButtonCanvasGroup;

	public GameObject			unequipButton;
	public GameObject			manageButtonRoot;
	public GameObject			upgradeStatsRoot;
	public Image				upgradeEssenceImage;
	public TextMeshProUGUI		upgradeEssenceCostText;
	public TextMeshProUGUI		upgradeShardCostText;
	public TextMeshProUGUI		upgradeSuccessRateText;
	public Button				upgradeButton;
	public CanvasGroup			upgradeButtonCanvasGroup;
	public GameObject			upgradeButtonRoot;
	public Image				upgradeOldMetaImage;
	public Image				upgradeNewMetaImage;
	public CanvasGroup			salvageButtonCanvasGroup;
	public TextMeshProUGUI		salvageGainText;
	public Image				salvageEssenceImage;
	public GameObject			salvageButtonRoot;

    /// <summary>
    /// Set by RefreshButton(MetaBaseObj): true for a regular meta base, false for an "Essence"
    /// base. The craft callback uses it to decide how to apply the response.
    /// </summary>
    public bool                 craftingMeta = false;
    /// <summary>
    /// Set by a successful craft so the next InitializeForge keeps the current tab instead of
    /// choosing one from inventory size.
    /// </summary>
    public bool                 postCrafting = false;
    /// <summary>
    /// Set after a failed upgrade so the next InitializeForge keeps the current filter indexes. It
    /// is consumed once.
    /// </summary>
    public bool                 noRefreshFilter = false;

    public Color                baseColor;
	public Color				specialColor;
	public Sprite				baseBorder;
	public Sprite				specialBorder;
	
	public GameObject			metaNodePrefab;
	public GameObject			metaCraftNodePrefab;

	public void DisplayForgePanel(){
		// Plays the click sound and shows the panel only. Building the node list is left to
		// InitializeForge.
		MasterAudio.PlaySoundAndForget("ButtonClick");
		forgePanel.SetActive(true);
	}

	public void CloseForgePanel(){
		MasterAudio.PlaySoundAndForget("ButtonClick");
		HideForgePanel();
	}

	/// <summary>
	/// Switches between the inventory and craftable views. It drops both selection refs and node
	/// highlights first, so a details panel from the other view cannot stay open, then refreshes
	/// the tab visuals, filter labels, grade marker and visible nodes.
	/// </summary>
	public void SelectModeType(int selectedTypeIndex){
		selectedType = selectedTypeIndex;
		selectedMetaRef = null;
		selectedMetaBaseRef = null;
		DeselectAllNodes();
		RefreshModeTab();
		RefreshFilterText();
		RefreshGradeSelection();
		FilterDisplayMetaList();
	}

	public void HideForgePanel(){
		forgePanel.SetActive(false);
	}

	/// <summary>
	/// Prepares the panel for display by choosing the tab, optionally resetting filters, and
	/// rebuilding the node list.
	/// </summary>
	public void InitializeForge(){
		int metaListCount = AxieSessionHelper.GetMetaList().Count;

		// After a craft, a meta craft jumps to the inventory tab (0) where the new item is listed,
		// while an essence craft leaves selectedType unchanged. Otherwise the inventory tab opens
		// if any meta is owned, else the craftable tab (1).
		if(postCrafting){
			postCrafting = false;
			if(craftingMeta){
				selectedType = 0;
			}
		}else{
			if(metaListCount > 0){
				selectedType = 0;
			}else{
				selectedType = 1;
			}
		}

		// Filters reset to index 0 unless a failed upgrade asked to keep them. The flag is then
		// cleared so only one initialization is affected.
		if(!noRefreshFilter){
			filterEffectIndex = 0;
			filterTypeIndex = 0;
			filterGradeIndex = 0;
		}

        noRefreshFilter = false;
		RefreshModeTab();
		RefreshFilterText();
		RefreshGradeSelection();
		// Runs last because it rebuilds the nodes and applies the view chosen above.
		ReloadAllMetaList();
	}

	/// <summary>
	/// Destroys every node and forgets the list and selection. Does nothing when the list is
	/// already null, such as before the first reload.
	/// </summary>
	public void RemoveAllNodes(){
		if(metaForgeNodeControllers != null){
			foreach(MetaForgeNodeController metaNode in metaForgeNodeControllers){
				Destroy(metaNode.gameObject);
			}
			selectedMetaRef = null;
			selectedMetaBaseRef = null;
			metaForgeNodeControllers = null;
			metaDetailsPanel.SetActive(false);
		}
	}

	/// <summary>
	/// Rebuilds all nodes from current database and session data. If craftedAccountItemRef matches
	/// an owned meta's account item id, it reselects that node, then applies the current view and
	/// filters.
	/// </summary>
	public void ReloadAllMetaList(){
		RemoveAllNodes();
		List<MetaBaseObj> craftableMetaList = AxieDatabaseHelper.GetCraftableMetaBaseList();
		metaList = AxieSessionHelper.GetMetaList();
		metaForgeNodeControllers = new List<MetaForgeNodeController>();
		MetaForgeNodeController metaNodeToEquip = null;

		for(int i = 0; i < craftableMetaList.Count; i++){
			MetaBaseObj craftableMeta = craftableMetaList[i];
			if(craftableMeta != null){
				// Each node is parented to the grid content, so its position comes from the
				// content root's layout.
				GameObject newMetaNode = Instantiate(metaCraftNodePrefab, forgeMetaListContentRoot.transform.position, forgeMetaListContentRoot.transform.rotation, forgeMetaListContentRoot.transform);	
	            MetaForgeNodeController metaNode = newMetaNode.GetComponent<MetaForgeNodeController>();
				metaNode.SetCraftMeta(this, craftableMeta);
				metaForgeNodeControllers.Add(metaNode);
			}
		}

		for(int i = 0; i < metaList.Count; i++){
			MetaObj meta = metaList[i];
			if(meta != null){
				GameObject newMetaNode = Instantiate(metaNodePrefab, forgeMetaListContentRoot.transform.position, forgeMetaListContentRoot.transform.rotation, forgeMetaListContentRoot.transform);	
	            MetaForgeNodeController metaNode = newMetaNode.GetComponent<MetaForgeNodeController>();
				metaNode.SetMeta(this, meta);
				metaForgeNodeControllers.Add(metaNode);
				// Compares account item ids, not object references, because the session list may
				// hold a new object for the same item after crafting or upgrading.
				if(craftedAccountItemRef != null && meta.accountItemObj.id.Equals(craftedAccountItemRef.id)){
					metaNodeToEquip = metaNode;
				}
			}
		}

		// Blank nodes get no SetMeta or SetCraftMeta call.
		for(int i = 0; i < EXTRA_QUANTITY; i++){
			GameObject newMetaNode = Instantiate(metaNodePrefab, forgeMetaListContentRoot.transform.position, forgeMetaListContentRoot.transform.rotation, forgeMetaListContentRoot.transform);	
            MetaForgeNodeController metaNode = newMetaNode.GetComponent<MetaForgeNodeController>();
			metaForgeNodeControllers.Add(metaNode);
		}

		// Selection happens only after every node exists, and the ref is cleared so a later reload
		// does not reselect it again.
		if(metaNodeToEquip != null){
			craftedAccountItemRef = null;
			metaNodeToEquip.SelectMeta();
		}

		// Must follow node creation, because the filter methods toggle the nodes built above.
		FilterDisplayMetaList();
	}

	/// <summary>
	/// Changes only the height of the scroll view's RectTransform and keeps its width.
	/// </summary>
	public void ChangeScrollRectHeight(float height){
		RectTransform scrollRectTransform = scrollRect.GetComponent(typeof(RectTransform)) as RectTransform;
		scrollRectTransform.sizeDelta = new Vector2(scrollRectTransform.sizeDelta.x, height);
	}
	
	/// <summary>
	/// Inventory view: an 800-high scroll area with the filter panel shown. It starts from the full
	/// session list on every call, so filters never compound across calls. It hides "Craft" nodes,
	/// shows a "Meta" node only if its meta survived filtering, and shows every other node type.
	/// </summary>
	public void FilterMetaInventoryList(){
		ChangeScrollRectHeight(800f);
		filterPanel.SetActive(true);
		filteredMetaList = AxieSessionHelper.GetMetaList();
		FilterMetaList();
		for(int i = 0; i < metaForgeNodeControllers.Count; i++){
			MetaForgeNodeController metaNodeController = metaForgeNodeControllers[i];
			if(metaNodeController.type.Equals("Craft")){
				metaNodeController.gameObject.SetActive(false);
			}else if(metaNodeController.type.Equals("Meta")){
				// Contains uses MetaObj equality, so this matches the same objects the session
				// list returned.
				if(metaNodeController.metaObj != null && filteredMetaList.Contains(metaNodeController.metaObj)){
					metaNodeController.gameObject.SetActive(true);
				}else{
					metaNodeController.gameObject.SetActive(false);
				}
			}else{
				metaNodeController.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Craftable view: a 1100-high scroll area with the filter panel hidden. It shows every "Craft"
	/// node, hides "Meta" nodes, and does not apply the effect/type/grade filters.
	/// </summary>
	public void FilterCraftableMetaList(){
		ChangeScrollRectHeight(1100f);
		filterPanel.SetActive(false);
		for(int i = 0; i < metaForgeNodeControllers.Count; i++){
			MetaForgeNodeController metaNodeController = metaForgeNodeControllers[i];
			if(metaNodeController.type.Equals("Craft")){
				metaNodeController.gameObject.SetActive(true);
			}else if(metaNodeController.type.Equals("Meta")){
				metaNodeController.gameObject.SetActive(false);
			}else{
				metaNodeController.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Clears the highlight on every node and hides the details panel. It also works when no nodes
	/// exist yet.
	/// </summary>
	public void DeselectAllNodes(){
		if(metaForgeNodeControllers != null){
			foreach(MetaForgeNodeController metaNode in metaForgeNodeControllers){
				metaNode.SetSelected(false);
			}
		}
		HideDetails();
	}

	/// <summary>
	/// Forces a canvas update and a grid recalculation so the content size is current before the
	/// horizontal scroll position is set to 0.
	/// </summary>
	public void ForceScrollRectMax(){
		Canvas.ForceUpdateCanvases();
		scrollRect.content.GetComponent<GridLayoutGroup>().CalculateLayoutInputHorizontal();
		scrollRect.content.GetComponent<GridLayoutGroup>().CalculateLayoutInputVertical();
		scrollRect.content.GetComponent<ContentSizeFitter>().SetLayoutHorizontal();
		scrollRect.horizontalNormalizedPosition = 0;
	}

	/// <summary>
	/// Sets up the buttons for an owned meta. The essence used is the enum member named after the
	/// base type plus "Essence", so a type T needs an ItemBaseType member TEssence, or Enum.Parse
	/// throws.
	/// </summary>
	public void RefreshButton(MetaObj meta){
		MetaBaseObj metaBase = meta.metaBaseObj;

		string essenceType = metaBase.type + "Essence";
		ItemBaseType essenceTypeEnum = (ItemBaseType)System.Enum.Parse(typeof(ItemBaseType), essenceType);
		ItemBaseObj essenceItemBase = AxieDatabaseHelper.GetItemBaseByType(essenceTypeEnum.ToString());

		// Despite their names, the two "cost" locals hold the owned amounts. The labels read
		// owned/required, and the button is enabled only when both owned values reach their
		// requirements.
		if(metaBase.upgradable >= 1){
			int upgradeEssenceCost = AxieSessionHelper.GetAccountItemQuantityByType(essenceTypeEnum);
			int upgradeShardCost = AxieSessionHelper.GetAccountWallet().shardAmount;
			upgradeEssenceImage.sprite = ResourceHelper.LoadItemSprite(essenceItemBase.imageUrl);
			upgradeEssenceCostText.text = upgradeEssenceCost.ToString() + "/" + metaBase.upgradeEssenceRequired.ToString();
			upgradeShardCostText.text = upgradeShardCost.ToString() + "/" + metaBase.upgradeShardRequired.ToString();
			// The "0%" format multiplies by 100 and rounds, so an upgradeRate of 0.75 shows "75%
			// Success".
			upgradeSuccessRateText.text = string.Format("{0:0%}", metaBase.upgradeRate) + " Success";

			// The next grade's base is looked up only to show its sprite as the upgrade preview.
			MetaBaseObj upgradedMetaBase = AxieDatabaseHelper.GetMetaBaseByTypeAndGrade(metaBase.type, metaBase.grade + 1);
			upgradeOldMetaImage.sprite = ResourceHelper.LoadMetaSprite(metaBase.name);
			upgradeNewMetaImage.sprite = ResourceHelper.LoadMetaSprite(upgradedMetaBase.name);
			
			if(upgradeEssenceCost >= metaBase.upgradeEssenceRequired && upgradeShardCost >= metaBase.upgradeShardRequired){
				upgradeButtonCanvasGroup.interactable = true;
				upgradeButtonCanvasGroup.blocksRaycasts = true;
				upgradeButtonCanvasGroup.alpha = 1.0f;
			}else{
				upgradeButtonCanvasGroup.interactable = false;
				upgradeButtonCanvasGroup.blocksRaycasts = false;
				upgradeButtonCanvasGroup.alpha = 0.5f;
			}

			upgradeButtonRoot.SetActive(true);
			upgradeStatsRoot.SetActive(true);
		}else{
			upgradeStatsRoot.SetActive(false);
			upgradeButtonRoot.SetActive(false);
		}

		// Salvage is disabled while the crystal is in use, and the unequip button is shown
		// instead.
		if(metaBase.salvagable >= 1){
			salvageEssenceImage.sprite = ResourceHelper.LoadItemSprite(essenceItemBase.imageUrl);
			salvageGainText.text = "+" + metaBase.salvageReturn.ToString();

			// Reads selectedMetaRef, not the parameter. SelectMeta therefore assigns
			// selectedMetaRef before calling this method.
			if(AxieSessionHelper.IsMetaCrystalBeingUsed(selectedMetaRef.accountItemObj.id)){
				unequipButton.SetActive(true);
				salvageButtonCanvasGroup.alpha = 0.5f;
				salvageButtonCanvasGroup.interactable = false;
			}else{
				unequipButton.SetActive(false);
				salvageButtonCanvasGroup.alpha = 1.0f;
				salvageButtonCanvasGroup.interactable = true;
			}

			salvageButtonRoot.SetActive(true);
		}else{
			if(AxieSessionHelper.IsMetaCrystalBeingUsed(selectedMetaRef.accountItemObj.id)){
				unequipButton.SetActive(true);
			}else{
				unequipButton.SetActive(false);
			}
			salvageButtonRoot.SetActive(false);
		}

		// The manage area is shown only when at least one of upgrade or salvage applies.
		if(metaBase.salvagable >= 1 || metaBase.upgradable >= 1){
			manageButtonRoot.SetActive(true);
		}else{
			manageButtonRoot.SetActive(false);
		}

		// Owned metas cannot be crafted, so both craft button areas are hidden.
		craftButtonRoot.SetActive(false);
		craftEssenceButtonRoot.SetActive(false);
	}

	/// <summary>
	/// Sets up the buttons for a craftable base. An "Essence" base switches to fragment crafting
	/// with a quantity picker and keeps the current craftQuantity. Any other base is crafted from
	/// its matching essence plus shards.
	/// </summary>
	public void RefreshButton(MetaBaseObj meta){
        if(meta.type.Equals("Essence")){
			SetFragmentCost(meta);
			RefreshQuantity();

            craftingMeta = false;
            return;
		}

        int essenceCost = meta.essenceRequired;
        int shardCost = meta.shardRequired;

        string essenceType = meta.type + "Essence";
		ItemBaseType essenceTypeEnum = (ItemBaseType)System.Enum.Parse(typeof(ItemBaseType), essenceType);
		ItemBaseObj essenceItemBase = AxieDatabaseHelper.GetItemBaseByType(essenceTypeEnum.ToString());

        int ownedEssence = AxieSessionHelper.GetAccountItemQuantityByType(essenceTypeEnum);
        int ownedShard = AxieSessionHelper.GetAccountWallet().shardAmount;

        essenceImage.sprite = ResourceHelper.LoadItemSprite(essenceItemBase.imageUrl);
        essenceCostText.text = ownedEssence.ToString() + "/" + essenceCost.ToString();
        shardCostText.text = ownedShard.ToString() + "/" + shardCost.ToString();
        
        // Enabled only when both owned amounts reach the single-unit costs. craftQuantity is reset
        // to 1 below for this path.
        if(ownedEssence >= essenceCost && ownedShard >= shardCost){
            craftButtonCanvasGroup.interactable = true;
            craftButtonCanvasGroup.blocksRaycasts = true;
            craftButtonCanvasGroup.alpha = 1.0f;
        }else{
            craftButtonCanvasGroup.interactable = false;
            craftButtonCanvasGroup.blocksRaycasts = false;
            craftButtonCanvasGroup.alpha = 0.5f;
        }

		craftButtonRoot.SetActive(true);
		craftEssenceButtonRoot.SetActive(false);
		manageButtonRoot.SetActive(false);

        // Regular meta crafts always start at one unit, and craftingMeta tells the craft callback
        // to treat the result as a new meta.
        craftQuantity = 1;
        craftingMeta = true;
	}

    /// <summary>
    /// Shows the essence-craft controls and hides the regular craft and manage areas. Costs and
    /// button states come from RefreshQuantity.
    /// </summary>
    public void SetFragmentCost(MetaBaseObj meta){
        RefreshQuantity();

        craftEssenceButtonRoot.SetActive(true);
		craftButtonRoot.SetActive(false);
        manageButtonRoot.SetActive(false);
    }

    /// <summary>
    /// Recomputes the essence-craft costs for craftQuantity and the enabled state of all four
    /// quantity buttons. For example, a quantity of 3 with default rates needs 30 fragments and
    /// 3000 shards.
    /// </summary>
    public void RefreshQuantity(){
        int fragmentCost = fragmentRequiredPerCraft*craftQuantity;
        int shardCost = shardRequiredPerCraft*craftQuantity;
        int ownedFragment = AxieSessionHelper.GetAccountItemQuantityByType(ItemBaseType.MetaFragment);
        int ownedShard = AxieSessionHelper.GetAccountWallet().shardAmount;

        itemQuantityText.text = craftQuantity.ToString();
        fragmentCostText.text = ownedFragment.ToString() + "/" + fragmentCost.ToString();
        fragmentShardCostText.text = ownedShard.ToString() + "/" + shardCost.ToString();
        
        if(ownedFragment >= fragmentCost && ownedShard >= shardCost){
            craftEssenceButtonCanvasGroup.interactable = true;
            craftEssenceButtonCanvasGroup.blocksRaycasts = true;
            craftEssenceButtonCanvasGroup.alpha = 1.0f;
        }else{
            craftEssenceButtonCanvasGroup.interactable = false;
            craftEssenceButtonCanvasGroup.blocksRaycasts = false;
            craftEssenceButtonCanvasGroup.alpha = 0.5f;
        }

        // At the maximum, both add buttons are disabled. The nested minimum check runs only if the
        // bounds meet or cross; with 1 and 99 the minus buttons stay enabled.
        if(craftQuantity >= MAX_CRAFT_QUANTITY){
            addQuantityButtonGroup.alpha = 0.5f;
            addQuantityButtonGroup.interactable = false;

            addTenQuantityButtonGroup.alpha = 0.5f;
            addTenQuantityButtonGroup.interactable = false;
            
            if(craftQuantity <= MIN_CRAFT_QUANTITY){
                minusQuantityButtonGroup.alpha = 0.5f;
                minusQuantityButtonGroup.interactable = false;

                minusTenQuantityButtonGroup.alpha = 0.5f;
                minusTenQuantityButtonGroup.interactable = false;
            }else{
                minusQuantityButtonGroup.alpha = 1.0f;
                minusQuantityButtonGroup.interactable = true;
                
                minusTenQuantityButtonGroup.alpha = 1.0f;
                minusTenQuantityButtonGroup.interactable = true;
            }
        }else{
            // Below the maximum, both add buttons stay enabled, and the minus buttons are disabled
            // only at the minimum.
            if(craftQuantity <= MIN_CRAFT_QUANTITY){
                addQuantityButtonGroup.alpha = 1.0f;
                addQuantityButtonGroup.interactable = true;

                addTenQuantityButtonGroup.alpha = 1.0f;
                addTenQuantityButtonGroup.interactable = true;
                
                minusQuantityButtonGroup.alpha = 0.5f;
                minusQuantityButtonGroup.interactable = false;

                minusTenQuantityButtonGroup.alpha = 0.5f;
                minusTenQuantityButtonGroup.interactable = false;
            }else{
                addQuantityButtonGroup.alpha = 1.0f;
                addQuantityButtonGroup.interactable = true;
                
                addTenQuantityButtonGroup.alpha = 1.0f;
                addTenQuantityButtonGroup.interactable = true;
                
                minusQuantityButtonGroup.alpha = 1.0f;
                minusQuantityButtonGroup.interactable = true;

                minusTenQuantityButtonGroup.alpha = 1.0f;
                minusTenQuantityButtonGroup.interactable = true;
            }
        }
    }

	/// <summary>
	/// The focused and unfocused arrays are paired by index and need equal lengths. Only the tab at
	/// selectedType is shown focused.
	/// </summary>
	public void RefreshModeTab(){
		for(int i = 0; i < filterModeFocusedObjects.Length; i++){
			if(i == selectedType){
				filterModeFocusedObjects[i].SetActive(true);
				filterModeUnfocusedObjects[i].SetActive(false);	
			}else{
				filterModeFocusedObjects[i].SetActive(false);
				filterModeUnfocusedObjects[i].SetActive(true);
			}	
		}
	}

	/// <summary>
	/// Sends a craft request for selectedMetaBaseRef's item base with craftQuantity units, resolved
	/// by name. The result is handled in CheckCraftMetaResponseAndRefresh.
	/// </summary>
	public void CraftMeta(){
		ItemBaseObj itemBase = AxieDatabaseHelper.GetItemBaseByName(selectedMetaBaseRef.name);
		
		MasterAudio.PlaySoundAndForget("ButtonClick");
		lobbyController.DisplayConnecting();
		
		GenericItemBaseRequestData requestData = new GenericItemBaseRequestData(
			AxieSessionHelper.GetAccountWallet().id,
			itemBase.id,
            craftQuantity
            );

		APIHelper.CraftMeta(new GenericItemBaseRequest{data = requestData}, CheckCraftMetaResponseAndRefresh);
	}

	/// <summary>
	/// A resultCode of "0" counts as success. Session changes are applied locally instead of
	/// reloading the account, and postCrafting is set so the next InitializeForge keeps the tab.
	/// </summary>
	public void CheckCraftMetaResponseAndRefresh(){
		if(APIHelper.instance.craftMetaResponse != null && APIHelper.instance.craftMetaResponse.resultCode.Equals("0")){
			postCrafting = true;
			List<AccountItemObj> obtainedItems = APIHelper.instance.craftMetaResponse.data.obtainedItems;
            // Meta craft: adds the new items, deducts one unit's essence and shard cost from the
            // selected base, and remembers the first obtained item for reselection. obtainedItems
            // must not be empty here.
            if(craftingMeta){
                AxieSessionHelper.AddAccountItem(obtainedItems);
			    obtainedController.SetObtainedList(APIHelper.instance.craftMetaResponse.data);
			    obtainedController.ActivateShine();

			    string essenceType = selectedMetaBaseRef.type + "Essence";
			    ItemBaseType essenceTypeEnum = (ItemBaseType)System.Enum.Parse(typeof(ItemBaseType), essenceType);
			    int essenceCost = selectedMetaBaseRef.essenceRequired;
			    AxieSessionHelper.ReduceAccountItemQuantityByType(essenceTypeEnum, essenceCost);
		    
			    AxieSessionHelper.UpdateShardSpent(selectedMetaBaseRef.shardRequired);
			    obtainedController.DisplayObtainedPanel();

                craftedAccountItemRef = obtainedItems[0];
            }else{
                craftedAccountItemRef = null;

                int shardCost = shardRequiredPerCraft*craftQuantity;
                int fragmentCost = fragmentRequiredPerCraft*craftQuantity;
                AxieSessionHelper.ReduceAccountItemQuantityByType(ItemBaseType.MetaFragment, fragmentCost);
                
                AxieSessionHelper.UpdateShardSpent(shardCost);
                AxieSessionHelper.AddAccountItemQuantity(APIHelper.instance.craftMetaResponse.data.obtainedItems);
                
                obtainedController.SetObtainedList(APIHelper.instance.craftMetaResponse.data);
                obtainedController.DisplayObtainedPanel();
            }

			// The lobby is synced before the overlay is hidden, so the shown balances already
			// reflect the deductions.
			lobbyController.SyncLobbyUI();
			lobbyController.HideConnecting();
		}else{
			lobbyController.HideConnecting();
			lobbyController.DisplayErrorPanel(APIHelper.instance.craftMetaResponse.resultMessage, false);
		}
	}

	/// <summary>
	/// Sends an upgrade request for the selected owned meta, identified by wallet id and account
	/// item id.
	/// </summary>
	public void UpgradeMeta(){
		MasterAudio.PlaySoundAndForget("ButtonClick");
		lobbyController.DisplayConnecting();
		
		GenericItemRequestData requestData = new GenericItemRequestData(
			AxieSessionHelper.GetAccountWallet().id,
			selectedMetaRef.accountItemObj.id
			);

		APIHelper.UpgradeMeta(new GenericItemRequest{data = requestData}, CheckUpgradeMetaResponseAndRefresh);
	}

	/// <summary>
	/// A success code with no obtained items means the upgrade roll failed. Essence and shards are
	/// deducted either way, and in both cases the meta is remembered for reselection.
	/// </summary>
	public void CheckUpgradeMetaResponseAndRefresh(){
		if(APIHelper.instance.upgradeMetaResponse != null && APIHelper.instance.upgradeMetaResponse.resultCode.Equals("0")){
			
			List<AccountItemObj> obtainedItems = APIHelper.instance.upgradeMetaResponse.data.obtainedItems;

			if(obtainedItems.Count > 0){
				AccountItemObj upgradedMeta = obtainedItems[0];

				// Replaces the stored account item with the upgraded one, and the obtained panel
				// then shows the new item base.
				AxieSessionHelper.UpdateAccountItem(upgradedMeta);
				obtainedController.ResetObtainedList();
				ItemBaseObj obtainedItemBase = AxieDatabaseHelper.GetItemBaseById(upgradedMeta.accountItemItemBaseId);
				obtainedController.SetEquipObtained(obtainedItemBase, "");
				obtainedController.SetTitle("Success");
				obtainedController.ActivateShine();
				obtainedController.DisplayObtainedPanel();
			}else{
				lobbyController.DisplayMessagePanel("Failed", "Upgrade Failed");
				// Keeps the current filters across the next InitializeForge, so the player stays
				// in the same filtered view after a failed roll.
				noRefreshFilter = true;
			}

            craftedAccountItemRef = selectedMetaRef.accountItemObj;

			MetaBaseObj metaBase = selectedMetaRef.metaBaseObj;
			string essenceType = metaBase.type + "Essence";
			ItemBaseType essenceTypeEnum = (ItemBaseType)System.Enum.Parse(typeof(ItemBaseType), essenceType);
			int essenceCost = metaBase.upgradeEssenceRequired;
			AxieSessionHelper.ReduceAccountItemQuantityByType(essenceTypeEnum, essenceCost);
		
			// Shards are taken directly from the wallet here, while the craft path uses
			// UpdateShardSpent.
			AxieSessionHelper.GetAccountWallet().shardAmount -= metaBase.upgradeShardRequired;

			lobbyController.SyncLobbyUI();
			lobbyController.HideConnecting();
		}else{
			lobbyController.HideConnecting();
			lobbyController.DisplayErrorPanel(APIHelper.instance.upgradeMetaResponse.resultMessage, false);
		}
	}

	/// <summary>
	/// Asks for confirmation first and hands SalvageMeta to the dialog, so the request is only sent
	/// from there.
	/// </summary>
	public void InitiateSalvageMeta(){
		MasterAudio.PlaySoundAndForget("ButtonClick");
		confirmationController.GetConfirmation(this.SalvageMeta, null);
	}

	public void SalvageMeta(){
		MasterAudio.PlaySoundAndForget("ButtonClick");
		lobbyController.DisplayConnecting();
		
		GenericItemRequestData requestData = new GenericItemRequestData(
			AxieSessionHelper.GetAccountWallet().id,
			selectedMetaRef.accountItemObj.id
			);

		APIHelper.SalvageMeta(new GenericItemRequest{data = requestData}, CheckSalvageMetaResponseAndRefresh);
	}

	/// <summary>
	/// On success, adds the salvage gains, removes the salvaged item from the session by id, and
	/// shows what was obtained. selectedMetaRef still points at the removed meta afterwards.
	/// </summary>
	public void CheckSalvageMetaResponseAndRefresh(){
		if(APIHelper.instance.salvageMetaResponse != null && APIHelper.instance.salvageMetaResponse.resultCode.Equals("0")){
			AxieSessionHelper.AddAccountItemQuantity(APIHelper.instance.salvageMetaResponse.data.obtainedItems);
			AxieSessionHelper.RemoveAccountItemFromAccountItemList(selectedMetaRef.accountItemObj.id);
			obtainedController.SetObtainedList(APIHelper.instance.salvageMetaResponse.data);
			obtainedController.DisplayObtainedPanel();
			lobbyController.SyncLobbyUI();
			lobbyController.HideConnecting();
		}else{
			lobbyController.HideConnecting();
			lobbyController.DisplayErrorPanel(APIHelper.instance.salvageMetaResponse.resultMessage, false);
		}
	}

	/// <summary>
	/// Fills the details panel for an owned meta. All trait and special rows are hidden first, then
	/// one row is shown per actual trait or special. Row i is used for trait i, so each UI list
	/// needs at least as many entries as the meta has traits or specials.
	/// </summary>
	public void SelectMeta(MetaObj meta){
		DeselectAllNodes();
		if(meta != null){
			ItemBaseObj itemBase = meta.accountItemObj.ItemBase;
			MetaBaseObj metaBase = meta.metaBaseObj;
			metaNameText.text = metaBase.name;
			metaRankText.text = AxieDatabaseHelper.GetItemRankName(itemBase.rank);
			metaImage.sprite = ResourceHelper.LoadMetaSprite(metaBase.name);
			affinityImage.sprite = ResourceHelper.LoadGemSprite(metaBase.affinity);
			
			for(int i = 0; i < traitRoots.Count; i++){
				traitRoots[i].SetActive(false);
				traitUpgradeRoots[i].SetActive(false);
			}
			
			for(int i = 0; i < specialRoots.Count; i++){
				specialRoots[i].SetActive(false);
				specialUpgradeRoots[i].SetActive(false);
			}

			if(meta.traits != null && meta.traits.Count > 0){
				for(int i = 0; i < meta.traits.Count; i++){
					MetaTraitObj trait = meta.traits[i];
					MetaTraitType traitType = trait.GetMetaTraitType();
					MetaTraitBaseObj traitBase = metaBase.FindMetaTraitBase(traitType);
					traitTypeTexts[i].text = MetaDescHelper.GetMetaTraitName(traitType);
					traitTypeTexts[i].color = baseColor;
					// The trait description is a format string filled with {0} the rolled factor,
					// {1} the base's minimum and {2} its maximum.
					traitValueTexts[i].text = string.Format(MetaDescHelper.GetMetaTraitDesc(traitType), trait.factor, traitBase.minFactor, traitBase.maxFactor);
					traitValueTexts[i].color = baseColor;
					traitBorderImages[i].sprite = baseBorder;
					traitRoots[i].SetActive(true);
				}
			}

			if(meta.specials != null && meta.specials.Count > 0){
				for(int i = 0; i < meta.specials.Count; i++){
					MetaTraitObj special = meta.specials[i];
					MetaTraitType specialType = special.GetMetaTraitType();
					MetaTraitBaseObj specialBase = metaBase.FindMetaTraitBase(specialType);
					specialTypeTexts[i].text = MetaDescHelper.GetMetaTraitName(specialType);
					specialTypeTexts[i].color = specialColor;
					specialValueTexts[i].text = string.Format(MetaDescHelper.GetMetaTraitDesc(specialType), special.factor, specialBase.minFactor, specialBase.maxFactor);
					specialValueTexts[i].color = specialColor;
					specialBorderImages[i].sprite = specialBorder;
					specialRoots[i].SetActive(true);
				}
			}

            // Below the maximum grade, adds placeholder rows marked as upgrades for the slots the
            // next grade adds. For example, traitsNo 2 going to 3 shows one "Trait / Random" row
            // at index 2, after the existing ones.
            if(metaBase.upgradable >=1 && metaBase.grade < AxieDatabaseHelper.GetMaxMetaGrade()){
				MetaBaseObj upgradedMetaBase = AxieDatabaseHelper.GetMetaBaseByTypeAndGrade(metaBase.type, metaBase.grade + 1);
				int additionalTraitsCount = upgradedMetaBase.traitsNo - metaBase.traitsNo;
				if(additionalTraitsCount > 0){
					for(int i = 0; i < additionalTraitsCount; i++){
						int traitIndex = metaBase.traitsNo + i;
						traitTypeTexts[traitIndex].text = "Trait";
						traitTypeTexts[traitIndex].color = baseColor;
						traitValueTexts[traitIndex].text = "Random";
						traitValueTexts[traitIndex].color = baseColor;
						traitBorderImages[traitIndex].sprite = baseBorder;
						traitRoots[traitIndex].SetActive(true);
						traitUpgradeRoots[traitIndex].SetActive(true);
					}
				}

				int additionalSpecialsCount = upgradedMetaBase.specialsNo - metaBase.specialsNo;
				if(additionalSpecialsCount > 0){
					for(int i = 0; i < additionalSpecialsCount; i++){
						int specialIndex = metaBase.specialsNo + i;
						specialTypeTexts[specialIndex].text = "Special Trait";
						specialTypeTexts[specialIndex].color = specialColor;
						specialValueTexts[specialIndex].text = "Random";
						specialValueTexts[specialIndex].color = specialColor;
						specialBorderImages[specialIndex].sprite = specialBorder;
						specialRoots[specialIndex].SetActive(true);
						specialUpgradeRoots[specialIndex].SetActive(true);
					}
				}
			}

			// Assigned before RefreshButton because that method reads selectedMetaRef for the
			// in-use check.
			selectedMetaRef = meta;
            RefreshButton(meta);
			metaDetailsPanel.SetActive(true);
			// Run after the panel is activated so the forced layout measures the rows that were
			// just shown.
			ForceMetaLayout();
		}else{
			HideDetails();
		}
	}

	/// <summary>
	/// Returns the first node whose meta equals the argument, or null when nothing matches or no
	/// list exists. Blank and craftable nodes are skipped by the null check.
	/// </summary>
	public MetaForgeNodeController FindNode(MetaObj meta){
		if(metaForgeNodeControllers != null){
			foreach(MetaForgeNodeController metaNode in metaForgeNodeControllers){
				if(metaNode != null && metaNode.metaObj != null && metaNode.metaObj.Equals(meta)){
					return metaNode;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Fills the details panel for a craftable base. Every trait and special slot is shown as a
	/// "Random" placeholder, and specials use baseColor and baseBorder, unlike owned metas.
	/// </summary>
	public void SelectMeta(MetaBaseObj metaBase){
		DeselectAllNodes();
		
		if(metaBase != null){
			ItemBaseObj itemBase = AxieDatabaseHelper.GetItemBaseByName(metaBase.name);
			metaNameText.text = metaBase.name;
			metaRankText.text = AxieDatabaseHelper.GetItemRankName(itemBase.rank);
			metaImage.sprite = ResourceHelper.LoadMetaSprite(itemBase.name);
			affinityImage.sprite = ResourceHelper.LoadGemSprite(metaBase.affinity);
			
			for(int i = 0; i < traitRoots.Count; i++){
				traitRoots[i].SetActive(false);
				traitUpgradeRoots[i].SetActive(false);
			}
			
			for(int i = 0; i < specialRoots.Count; i++){
				specialRoots[i].SetActive(false);
				specialUpgradeRoots[i].SetActive(false);
			}

			if(metaBase.traitsNo > 0){
				for(int i = 0; i < metaBase.traitsNo; i++){
					traitTypeTexts[i].text = "Trait";
					traitTypeTexts[i].color = baseColor;
					traitValueTexts[i].text = "Random";
					traitValueTexts[i].color = baseColor;
					traitBorderImages[i].sprite = baseBorder;
					traitRoots[i].SetActive(true);
					traitUpgradeRoots[i].SetActive(false);
				}
			}

			if(metaBase.specialsNo > 0){
				for(int i = 0; i < metaBase.specialsNo; i++){
					specialTypeTexts[i].text = "Special Trait";
					specialTypeTexts[i].color = baseColor;
					specialValueTexts[i].text = "Random";
					specialValueTexts[i].color = baseColor;
					specialBorderImages[i].sprite = baseBorder;
					specialRoots[i].SetActive(true);
					specialUpgradeRoots[i].SetActive(false);
				}
			}

			// CraftMeta depends on this ref, and RefreshButton decides between regular and essence
			// crafting.
			selectedMetaBaseRef = metaBase;
            RefreshButton(metaBase);
			metaDetailsPanel.SetActive(true);
			ForceMetaLayout();
		}else{
			HideDetails();
		}
	}

	public void HideDetails(){
		metaDetailsPanel.SetActive(false);
	}

	/// <summary>
	/// Adds and clamps to MAX_CRAFT_QUANTITY. For example, 95 + 10 = 105 becomes 99.
	/// </summary>
	public void AddQuantity(int quantity){
		int newCraftQuantity = craftQuantity + quantity;
		if(newCraftQuantity < MAX_CRAFT_QUANTITY){
			craftQuantity = newCraftQuantity;
		}else{
			craftQuantity = MAX_CRAFT_QUANTITY;
		}

		RefreshQuantity();
	}

	/// <summary>
	/// Subtracts and clamps to MIN_CRAFT_QUANTITY. For example, 5 - 10 = -5 becomes 1.
	/// </summary>
	public void MinusQuantity(int quantity){
		int newCraftQuantity = craftQuantity - quantity;
		if(newCraftQuantity > MIN_CRAFT_QUANTITY){
			craftQuantity = newCraftQuantity;
		}else{
			craftQuantity = MIN_CRAFT_QUANTITY;
		}

		RefreshQuantity();
	}

	/// <summary>
	/// Reads the filter arrays directly, so both indexes must be in range. The Prev and Next
	/// methods keep them within the array lengths.
	/// </summary>
	public void RefreshFilterText(){
		effectFilterText.text = AxieDatabaseHelper.GetMetaEffectFilters()[filterEffectIndex];
		typeFilterText.text = AxieDatabaseHelper.GetMetaTypeFilters()[filterTypeIndex];
	}

	/// <summary>
	/// Turns off every grade marker and then turns on the one at filterGradeIndex, which must be
	/// below the array length.
	/// </summary>
	public void RefreshGradeSelection(){
		for(int i = 0; i < gradeSelectedRoots.Length; i++){
			gradeSelectedRoots[i].SetActive(false);
		}

		gradeSelectedRoots[filterGradeIndex].SetActive(true);
	}

	/// <summary>
	/// Called with a grade button's index, then clears the selection and re-applies the view.
	/// </summary>
	public void SelectGrade(int gradeIndex){
		filterGradeIndex = gradeIndex;
		DeselectAllNodes();
		RefreshGradeSelection();
		FilterDisplayMetaList();
	}

	/// <summary>
	/// Steps backward and wraps from 0 to the last effect filter. Any selection is cleared because
	/// the visible nodes change.
	/// </summary>
	public void PrevEffectFilter(){
		filterEffectIndex--;

		if(filterEffectIndex < 0){
			filterEffectIndex = AxieDatabaseHelper.GetMetaEffectFilters().Length - 1;
		}

		DeselectAllNodes();
		RefreshFilterText();
		FilterDisplayMetaList();
	}

	/// <summary>
	/// Steps forward and wraps past the last effect filter back to 0.
	/// </summary>
	public void NextEffectFilter(){
		filterEffectIndex++;

		if(filterEffectIndex >= AxieDatabaseHelper.GetMetaEffectFilters().Length){
			filterEffectIndex = 0;
		}

		DeselectAllNodes();
		RefreshFilterText();
		FilterDisplayMetaList();
	}

	/// <summary>
	/// Same wrap-around as the effect filter, applied to the type filter array.
	/// </summary>
	public void PrevTypeFilter(){
		filterTypeIndex--;

		if(filterTypeIndex < 0){
			filterTypeIndex = AxieDatabaseHelper.GetMetaTypeFilters().Length - 1;
		}

		DeselectAllNodes();
		RefreshFilterText();
		FilterDisplayMetaList();
	}

	public void NextTypeFilter(){
		filterTypeIndex++;

		if(filterTypeIndex >= AxieDatabaseHelper.GetMetaTypeFilters().Length){
			filterTypeIndex = 0;
		}

		DeselectAllNodes();
		RefreshFilterText();
		FilterDisplayMetaList();
	}

	/// <summary>
	/// Narrows filteredMetaList by effect, then type, then grade. Each step starts from the
	/// previous result, so the caller must seed filteredMetaList first.
	/// </summary>
	public void FilterMetaList(){
		FilterListByEffect();
		FilterListByType();
		FilterListByGrade();
	}

	/// <summary>
	/// selectedType 0 shows the filtered inventory, and any other value shows the craftable list.
	/// </summary>
	public void FilterDisplayMetaList(){
		if(selectedType == 0){
			FilterMetaInventoryList();
		}else{
			FilterCraftableMetaList();
		}
	}

	/// <summary>
	/// Keeps metas that carry the filtered effect among either their traits or their specials. When
	/// the value is None, the list is left unchanged.
	/// </summary>
	public void FilterListByEffect(){
		List<MetaObj> tempList = new List<MetaObj>();
		MetaTraitType metaEffect = AxieDatabaseHelper.GetMetaEffectFilterValue(filterEffectIndex);
        if(!metaEffect.Equals(MetaTraitType.None)){
			foreach(MetaObj meta in filteredMetaList){
				bool exist = false;
				if(meta.traits != null){
					foreach(MetaTraitObj trait in meta.traits){
						if(metaEffect.Equals(trait.GetMetaTraitType())){
							exist = true;
							break;
						}
					}
				}
				
				if(meta.specials != null){
					foreach(MetaTraitObj special in meta.specials){
						if(metaEffect.Equals(special.GetMetaTraitType())){
							exist = true;
							break;
						}
					}
				}
				
				if(exist){
					tempList.Add(meta);
				}
			}
			
			filteredMetaList = tempList;
		}
	}

	/// <summary>
	/// Keeps metas whose base type equals the filter value. Index 0 leaves the list unchanged even
	/// though its value is still fetched.
	/// </summary>
	public void FilterListByType(){
		List<MetaObj> tempList = new List<MetaObj>();
		string metaType = AxieDatabaseHelper.GetMetaTypeFilterValue(filterTypeIndex);
        if(filterTypeIndex > 0){
			foreach(MetaObj meta in filteredMetaList){
				if(meta.metaBaseObj.type.Equals(metaType)){
					tempList.Add(meta);
				}
			}
			
			filteredMetaList = tempList;
		}
	}

	/// <summary>
	/// Keeps metas whose base grade equals the mapped grade. Index 0 leaves the list unchanged.
	/// </summary>
	public void FilterListByGrade(){
		List<MetaObj> tempList = new List<MetaObj>();
		int metaGrade = AxieDatabaseHelper.GetMetaGradeFilterValue(filterGradeIndex);
		if(filterGradeIndex > 0){
			foreach(MetaObj meta in filteredMetaList){
				if(meta.metaBaseObj.grade == metaGrade){
					tempList.Add(meta);
				}
			}
			
			filteredMetaList = tempList;
		}
	}

	/// <summary>
	/// Forces an immediate layout of the details panel after its rows change. The group is disabled
	/// while canvases update, then the size fitter and group are applied by hand before the group
	/// is re-enabled.
	/// </summary>
	public void ForceMetaLayout(){
		metaLayoutGroup.enabled = false;
		Canvas.ForceUpdateCanvases();
		metaContentSizeFitter.SetLayoutVertical();
		metaContentSizeFitter.SetLayoutHorizontal();
		metaLayoutGroup.SetLayoutVertical();
		metaLayoutGroup.enabled = true;
	}
	
	/// <summary>
	/// Horizontal counterpart of ForceMetaLayout, applied to the list content's layout group and
	/// size fitter.
	/// </summary>
	public void ForceContentCalculate(){
		layoutGroup.enabled = false;
		Canvas.ForceUpdateCanvases();
		contentSizeFitter.SetLayoutHorizontal();
		layoutGroup.SetLayoutHorizontal();
		layoutGroup.enabled = true;
	}

	/// <summary>
	/// Opens the info panel on a fixed image file name.
	/// </summary>
	public void DisplayForgeInfoImage(){
		infoPanelController.DisplayInfoPanel("MetaCrystals.png");
	}

	public void DisplayTraitInfoImage(){
		infoPanelController.DisplayInfoPanel("MetaTraits.png");
	}

	/// <summary>
	/// Confirms before unequipping, because the request removes the crystal from every team.
	/// </summary>
	public void AttemptRemoveEquip(){
		MasterAudio.PlaySoundAndForget("ButtonClick");
		confirmationController.GetConfirmation("Unequip this from all Teams?", this.RemoveEquip, null);
	}

	/// <summary>
	/// Sends the unequip request for the selected owned meta, keyed by wallet id and account item
	/// id.
	/// </summary>
	public void RemoveEquip(){
		MasterAudio.PlaySoundAndForget("ButtonClick");
		lobbyController.DisplayConnecting();
		
		GenericItemRequest requestData = new GenericItemRequest();
		requestData.data = new GenericItemRequestData(
			AxieSessionHelper.GetAccountWallet().id,
			selectedMetaRef.accountItemObj.id
			);

		APIHelper.RemoveEquip(requestData, CheckRemoveEquipResponseAndRefresh);
	}

	/// <summary>
	/// Starts an account refresh and lobby reload before checking the result, so it runs on failure
	/// too. On success, the first returned item is remembered for reselection after the reload.
	/// </summary>
	public void CheckRemoveEquipResponseAndRefresh(){
		lobbyController.RefreshAccountAndReloadLobby();
		
		if(APIHelper.instance.removeEquipResponse != null && APIHelper.instance.removeEquipResponse.resultCode.Equals("0")){
            obtainedController.SetObtainedList(APIHelper.instance.removeEquipResponse.data);
            craftedAccountItemRef = APIHelper.instance.removeEquipResponse.data.obtainedItems[0];
			obtainedController.SetTitle("REMOVED FROM TEAMS");
			obtainedController.DisplayObtainedPanel();
		}else{
			lobbyController.HideConnecting();
			lobbyController.DisplayErrorPanel(APIHelper.instance.removeEquipResponse.resultMessage, false);
		}
	}
}
