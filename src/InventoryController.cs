/*
 * Drives the inventory screen. It builds one grid node per owned item from the session, pads the
 * grid with extra nodes, filters nodes by category tab, and shows a details panel with stats and
 * context buttons for the chosen item. SelectItem sets selectedAccountItemRef and
 * selectedItemBaseRef, RemoveAllNodes and FilterListBasedOnIndex clear them, and the use, open,
 * upgrade, salvage and unequip handlers read them, so those handlers need a prior selection. Each
 * action raises the connecting indicator and calls APIHelper with a callback. The matching
 * Check*ResponseAndRefresh method reloads the lobby, then opens the obtained panel or shows the
 * server's message.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;
using System; 
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public class InventoryController : MonoBehaviour
{
	/// <summary>
	/// Caps how many items one open-all request consumes. Both the RefreshButton label and
	/// UseAllItem clamp to it, so a stack of 620 is opened 500 at a time.
	/// </summary>
	public static int MAX_OPEN_QUANTITY = 500;
	/// <summary>
	/// Number of extra nodes appended after the real items; these are created without SetItem being
	/// called on them.
	/// </summary>
	public static int EXTRA_QUANTITY = 40;
	/// <summary>
	/// Caps how many core ids SalvageAllItem joins into one request; cores past this count are left
	/// out of that request.
	/// </summary>
	public static int MAX_SALVAGE_QUANTITY = 100;

	[Header("Popup Panel")]
	public GameObject inventoryPanel;

	[Header("References")]
	public AxieLobbyController lobbyController;
	public ObtainedController obtainedController;
	public LabResearchController labResearchController;
	public PrimalForgeController primalForgeController;
	public TransfusionController transfusionController;
	public ForgeController forgeController;
	public ConfirmationController confirmationController;

	[Header("Inventory")]
	public List<InventoryNodeController> inventoryNodeControllers;
	/// <summary>
	/// Set to null by RemoveAllNodes; InitializeAccountItemList reads the session list directly
	/// rather than this field.
	/// </summary>
	public List<AccountItemObj> accountItemList;
	/// <summary>
	/// Current selection, set by SelectItem and cleared by RemoveAllNodes and
	/// FilterListBasedOnIndex; every action handler reads its id.
	/// </summary>
	public AccountItemObj selectedAccountItemRef;
	public ItemBaseObj selectedItemBaseRef;
	/// <summary>
	/// Active filter tab, where 0 shows every node. It is not reset by InitializeInventory, so a
	/// rebuild reapplies the tab the player last chose.
	/// </summary>
	public int selectedIndex;

	[Header("Details")]
	public GameObject detailsPanel;
	public GameObject inventoryListContentRoot;
	public ScrollRect scrollRect;
	public Image itemBorder;
	public Image itemImage;
	public TextMeshProUGUI itemRankNameText;
	public TextMeshProUGUI itemNameText;
	public TextMeshProUGUI itemDescText;
	public TextMeshProUGUI itemQuantityText;
	/// <summary>
	/// Parallel arrays indexed by stat slot. SelectItem writes entry i of the text and image arrays
	/// and activates statRoots[i], so each array needs at least as many entries as the longest stat
	/// list shown, plus one slot for a core's enchant.
	/// </summary>
	public GameObject[] statRoots;
	public TextMeshProUGUI[] statNameTexts;
	public TextMeshProUGUI[] statValueTexts;
	public Image[] statImages;
	public LayoutGroup layoutGroup;
	public ContentSizeFitter contentSizeFitter;
	public GameObject unequipButton;
	public GameObject useButton;
	public GameObject openButton;
	public GameObject openAllButton;
	public TextMeshProUGUI openAllText;
	public GameObject primalCoreButtons;
	public GameObject salvageAllButtons;
	public TextMeshProUGUI upgradeCostText;
	public GameObject upgradeButton;
	public CanvasGroup upgradeButtonGroup;
	public TextMeshProUGUI salvageGainText;
	public GameObject salvageButton;
	public CanvasGroup salvageButtonGroup;
	public TextMeshProUGUI salvageAllGainText;
	public TextMeshProUGUI salvageAllButtonText;
	public List<PrimalCoreObj> salvageAllList;

	[Header("Filter Buttons")]
	public GameObject[] filterCategoryFocusedObjects;
	public GameObject[] filterCategoryUnfocusedObjects;

	[Header("Prefabs")]
	public GameObject inventoryNodePrefab;


	public void DisplayInventoryPanel()
	{
		MasterAudio.PlaySoundAndForget("ButtonClick");

		inventoryPanel.SetActive(true);
	}

	public void CloseInventoryPanel()
	{
		MasterAudio.PlaySoundAndForget("ButtonClick");

		HideInventoryPanel();
	}

	public void HideInventoryPanel()
	{
		inventoryPanel.SetActive(false);
	}

	/// <summary>
	/// Rebuilds the grid from scratch. Old nodes are destroyed first so repeated calls do not stack
	/// duplicates, then nodes are created and the stored tab is reapplied.
	/// </summary>
	public void InitializeInventory()
	{
		RemoveAllNodes();

		InitializeAccountItemList();
	}

	/// <summary>
	/// A null node list means nothing has been built yet, so the first call does nothing. Otherwise
	/// it destroys every node's GameObject and drops the selection and list references so stale
	/// items cannot be acted on.
	/// </summary>
	public void RemoveAllNodes()
	{
		if (inventoryNodeControllers != null)
		{
			foreach (InventoryNodeController inventoryNodeController in inventoryNodeControllers)
			{
				Destroy(inventoryNodeController.gameObject);
			}
			selectedAccountItemRef = null;
			selectedItemBaseRef = null;
			accountItemList = null;
			inventoryNodeControllers = null;

			detailsPanel.SetActive(false);
		}
	}

	public void InitializeAccountItemList()
	{
		List<AccountItemObj> accountItems = AxieSessionHelper.GetAccountItemsList();

		inventoryNodeControllers = new List<InventoryNodeController>();

		for (int i = 0; i < accountItems.Count; i++)
		{
			AccountItemObj accountItem = accountItems[i];

			// Skips null entries, empty stacks and items whose category is "MetaCrystal", so none
			// of these get a node.
			if (accountItem != null && accountItem.quantity > 0 && accountItem.ItemBase.category != "MetaCrystal")
			{
				// Each node is instantiated as a child of the list content root, at its position
				// and rotation, so the content's layout arranges it.
				InventoryNodeController inventoryNodeController = (Instantiate(inventoryNodePrefab, inventoryListContentRoot.transform.position, inventoryListContentRoot.transform.rotation, inventoryListContentRoot.transform)).GetComponent<InventoryNodeController>();

				inventoryNodeController.SetItem(this, accountItem);

				inventoryNodeControllers.Add(inventoryNodeController);
			}
		}

		// Always adds EXTRA_QUANTITY more nodes, without calling SetItem on them. A session with
		// 12 shown items therefore yields 52 nodes.
		for (int i = 0; i < EXTRA_QUANTITY; i++)
		{
			InventoryNodeController inventoryNodeController = (Instantiate(inventoryNodePrefab, inventoryListContentRoot.transform.position, inventoryListContentRoot.transform.rotation, inventoryListContentRoot.transform)).GetComponent<InventoryNodeController>();

			inventoryNodeControllers.Add(inventoryNodeController);
		}

		// Reapplies the stored tab, which also deselects every node and hides the details panel.
		SelectFilterIndex(selectedIndex);
	}

	/// <summary>
	/// Clears the highlight on every node and hides the details panel, even when no nodes exist
	/// yet.
	/// </summary>
	public void DeselectAllNodes()
	{
		if (inventoryNodeControllers != null)
		{
			foreach (InventoryNodeController inventoryNodeController in inventoryNodeControllers)
			{
				inventoryNodeController.SetSelected(false);
			}
		}

		HideDetails();
	}

	/// <summary>
	/// Forces a synchronous layout pass on the grid so its size is current. Only then is the
	/// horizontal scroll reset to 0, the left edge.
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
	/// Picks the details-panel buttons from the item's type and category, checked in a fixed order:
	/// chest or loot-box types, then Consumable, Material, MetaCrystal and PrimalCore, then a
	/// fallback that hides the action buttons. Each branch returns, so an item matched by an
	/// earlier rule never reaches a later one.
	/// </summary>
	public void RefreshButton(AccountItemObj accountItem)
	{
		string itemBaseType = accountItem.ItemBase.type;
		string category = accountItem.ItemBase.category;

		// Uses Contains, so any type string that includes one of these words is treated as
		// openable, regardless of its category.
		if (itemBaseType.Contains("PrimalChest") || itemBaseType.Contains("MetaChest")
			|| itemBaseType.Contains("LootBox"))
		{
			openButton.SetActive(true);

			// Open-all appears only for stacks larger than one, and its label is clamped. A
			// quantity of 3 reads "Open 3", and 620 reads "Open 500".
			if (accountItem.quantity > 1)
			{
				if (accountItem.quantity >= MAX_OPEN_QUANTITY)
				{
					openAllText.text = "Open " + MAX_OPEN_QUANTITY;
				}
				else
				{
					openAllText.text = "Open " + accountItem.quantity;
				}

				openAllButton.SetActive(true);
			}
			else
			{
				openAllButton.SetActive(false);
			}

			primalCoreButtons.SetActive(false);
			salvageAllButtons.SetActive(false);
			useButton.SetActive(false);
			unequipButton.SetActive(false);

			return;
		}

		// Category and type strings are compared with enum names through ToString, so the data
		// strings must match the enum spelling exactly.
		if (category.Equals(ItemCategory.Consumable.ToString()))
		{
			useButton.SetActive(true);

			openButton.SetActive(false);
			openAllButton.SetActive(false);
			primalCoreButtons.SetActive(false);
			salvageAllButtons.SetActive(false);
			upgradeButton.SetActive(false);
			unequipButton.SetActive(false);

			return;
		}
		else if (category.Equals(ItemCategory.Material.ToString()))
		{
			if (itemBaseType.Equals(ItemBaseType.MorphScroll.ToString()))
			{
				useButton.SetActive(false);
				openButton.SetActive(false);
				openAllButton.SetActive(false);
				primalCoreButtons.SetActive(false);
				salvageAllButtons.SetActive(false);
				upgradeButton.SetActive(false);
			}
			else if (itemBaseType.EndsWith("Essence"))
			{
				useButton.SetActive(true);

				openButton.SetActive(false);
				openAllButton.SetActive(false);
				primalCoreButtons.SetActive(false);
				salvageAllButtons.SetActive(false);
				upgradeButton.SetActive(false);
			}
			else
			{
				// Reads selectedItemBaseRef rather than accountItem, so this branch depends on
				// SelectItem storing the selection before calling here. Use is offered for
				// materials with a Laboratory feature or any Parts metadata.
				ItemBaseMetadataObj itemBaseMetadata = selectedItemBaseRef.metadatas.GetItemBaseMetadataByName(ItemMetadataName.Feature);
				if (itemBaseMetadata != null && itemBaseMetadata.value.Equals("Laboratory"))
				{
					useButton.SetActive(true);
				}
				else if (selectedItemBaseRef.metadatas.GetItemBaseMetadataByName(ItemMetadataName.Parts) != null)
				{
					useButton.SetActive(true);
				}
				else
				{
					useButton.SetActive(false);
				}

				openButton.SetActive(false);
				openAllButton.SetActive(false);
				primalCoreButtons.SetActive(false);
				salvageAllButtons.SetActive(false);
				upgradeButton.SetActive(false);
			}

			unequipButton.SetActive(false);

			return;
		}

		// The Unequip button appears only when the session reports this crystal's id as in use.
		if (itemBaseType.Equals(ItemBaseType.MetaCrystal.ToString()))
		{
			useButton.SetActive(false);

			openButton.SetActive(false);
			openAllButton.SetActive(false);
			primalCoreButtons.SetActive(false);
			salvageAllButtons.SetActive(false);

			if (AxieSessionHelper.IsMetaCrystalBeingUsed(accountItem.id))
			{
				unequipButton.SetActive(true);
			}
			else
			{
				unequipButton.SetActive(false);
			}

			return;
		}

		// Primal cores show their own button group, and the upgrade and salvage buttons are set
		// hidden here.
		if (itemBaseType.Equals(ItemBaseType.PrimalCore.ToString()))
		{
			useButton.SetActive(false);

			openButton.SetActive(false);
			openAllButton.SetActive(false);
			primalCoreButtons.SetActive(true);
			upgradeButton.SetActive(false);
			salvageButton.SetActive(false);

			if (AxieSessionHelper.IsPrimalCoreBeingUsed(accountItem.id))
			{
				unequipButton.SetActive(true);
			}
			else
			{
				unequipButton.SetActive(false);
			}

			return;
		}

		useButton.SetActive(false);
		openButton.SetActive(false);
		openAllButton.SetActive(false);
		primalCoreButtons.SetActive(false);
		salvageAllButtons.SetActive(false);
		unequipButton.SetActive(false);
	}

	/// <summary>
	/// RemoveEquip runs only if the confirmation controller invokes the callback it is given.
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

		GenericItemRequest removeEquipRequest = new GenericItemRequest();

		// The request carries the wallet id and the selected item's id, so an item must be
		// selected.
		GenericItemRequestData requestData = new GenericItemRequestData(AxieSessionHelper.GetAccountWallet().id, selectedAccountItemRef.id);

		removeEquipRequest.data = requestData;

		APIHelper.RemoveEquip(removeEquipRequest, CheckRemoveEquipResponseAndRefresh);
	}

	/// <summary>
	/// The lobby reload starts before the result is checked. A result code of "0" lists the
	/// returned items under a "REMOVED FROM TEAMS" title; any other result hides the indicator and
	/// shows the server message.
	/// </summary>
	public void CheckRemoveEquipResponseAndRefresh()
	{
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

	public void UseItem()
	{
		MasterAudio.PlaySoundAndForget("ButtonClick");

		lobbyController.DisplayConnecting();

		APIHelper.UseItem(AxieSessionHelper.GetAccountWallet().id, selectedAccountItemRef.id, 1, CheckUseItemResponseAndRefresh);
	}

	/// <summary>
	/// Routes the Use button by item kind. Energy packs check energy first, essences open the
	/// forge, and Laboratory materials open lab research. TransCrystals with Parts metadata open
	/// transfusion, and items outside the Material category go straight to UseItem.
	/// </summary>
	public void UseConsumableItem()
	{
		if (selectedItemBaseRef.type.Equals("EnergyPack"))
		{
			int energy = (int)AxieSessionHelper.GetAccountWallet().AccountStat.dailyEnergyCount;
			int energyPackPower = (int)selectedItemBaseRef.metadatas.GetItemBaseMetadataByName(ItemMetadataName.Energy).factor;


			// dailyEnergyCount behaves as remaining room under the cap. At 0 or less the pack is
			// refused. With room 30 and a pack factor of 50, the player confirms before the extra
			// 20 is lost, and with room 60 the pack is used at once.
			if (energy <= 0)
			{
				lobbyController.DisplayErrorPanel("You have full energy");
			}
			else if (energy < energyPackPower)
			{
				MasterAudio.PlaySoundAndForget("ButtonClick");

				confirmationController.GetConfirmation("Cannot go beyond Energy Cap.<br>Are you sure?", UseItem);
			}
			else
			{
				UseItem();
			}
		}
		else if (selectedItemBaseRef.category.Equals(ItemCategory.Material.ToString()))
		{
			if (selectedItemBaseRef.type.EndsWith("Essence"))
			{
				forgeController.DisplayForgePanel();
			}
			else
			{
				// The two checks are independent, so a material matching both can open lab
				// research and transfusion in one click. A material matching neither does nothing.
				ItemBaseMetadataObj itemBaseMetadata = selectedItemBaseRef.metadatas.GetItemBaseMetadataByName(ItemMetadataName.Feature);
				if (itemBaseMetadata != null && itemBaseMetadata.value.Equals("Laboratory"))
				{
					labResearchController.DisplayLabResearch();
				}

				if (selectedItemBaseRef.metadatas.GetItemBaseMetadataByName(ItemMetadataName.Parts) != null)
				{
					if (selectedItemBaseRef.type.Equals(ItemBaseType.TransCrystal.ToString()))
					{
						transfusionController.DisplayTransfusion();
					}
				}
			}
		}
		else
		{
			UseItem();
		}
	}

	/// <summary>
	/// Consumes the whole stack, up to MAX_OPEN_QUANTITY, in one request. For example, 620 chests
	/// sends 500 and leaves 120 for another press.
	/// </summary>
	public void UseAllItem()
	{
		MasterAudio.PlaySoundAndForget("ButtonClick");

		lobbyController.DisplayConnecting();

		if (selectedAccountItemRef.quantity >= MAX_OPEN_QUANTITY)
		{
			APIHelper.UseItem(AxieSessionHelper.GetAccountWallet().id, selectedAccountItemRef.id, MAX_OPEN_QUANTITY, CheckUseItemResponseAndRefresh);
		}
		else
		{
			APIHelper.UseItem(AxieSessionHelper.GetAccountWallet().id, selectedAccountItemRef.id, selectedAccountItemRef.quantity, CheckUseItemResponseAndRefresh);
		}
	}

	/// <summary>
	/// A result code of "0" passes the response data to the obtained panel. Otherwise the indicator
	/// is hidden and the server message is shown.
	/// </summary>
	public void CheckUseItemResponseAndRefresh()
	{
		lobbyController.RefreshAccountAndReloadLobby();

		if (APIHelper.instance.useItemResponse != null && APIHelper.instance.useItemResponse.resultCode.Equals("0"))
		{
			obtainedController.SetObtainedList(APIHelper.instance.useItemResponse.data);

			obtainedController.DisplayObtainedPanel();
		}
		else
		{
			lobbyController.HideConnecting();

			lobbyController.DisplayErrorPanel(APIHelper.instance.useItemResponse.resultMessage);
		}
	}

	public void UpgradeItem()
	{
		MasterAudio.PlaySoundAndForget("ButtonClick");

		lobbyController.DisplayConnecting();

		APIHelper.UpgradeItem(AxieSessionHelper.GetAccountWallet().id, selectedAccountItemRef.id, CheckUpgradeItemResponseAndRefresh);
	}

	/// <summary>
	/// Even with result code "0", an empty obtainedItems list is reported through the error panel
	/// with the server message.
	/// </summary>
	public void CheckUpgradeItemResponseAndRefresh()
	{
		lobbyController.RefreshAccountAndReloadLobby();

		if (APIHelper.instance.upgradeItemResponse != null && APIHelper.instance.upgradeItemResponse.resultCode.Equals("0"))
		{
			List<AccountItemObj> obtainedItems = APIHelper.instance.upgradeItemResponse.data.obtainedItems;

			if (obtainedItems.Count >0)
			{
				obtainedController.ResetObtainedList();

				for (int i = 0; i < obtainedItems.Count; i++)
				{
					// Each result is looked up by its item-base id. Primal cores are shown as
					// equipment, with their Grade value when the account item carries one, and
					// other items as stacks with their quantity.
					ItemBaseObj itemBase = AxieDatabaseHelper.GetItemBaseById(obtainedItems [i].accountItemItemBaseId);

					if (itemBase.type.Equals(ItemBaseType.PrimalCore.ToString()))
					{
						AccountItemMetadataObj accountItemMetaData = obtainedItems [i].ItemMetadatas.GetMetadataByName(ItemMetadataName.Grade.ToString());
						if (accountItemMetaData != null)
						{
							obtainedController.SetEquipObtained(itemBase, accountItemMetaData.value);
						}
						else
						{
							obtainedController.SetEquipObtained(itemBase);
						}
					}
					else
					{
						obtainedController.SetItemsObtained(itemBase, obtainedItems [i].quantity);
					}
				}

				obtainedController.DisplayObtainedPanel();
			}
			else
			{
				lobbyController.HideConnecting();

				lobbyController.DisplayErrorPanel(APIHelper.instance.upgradeItemResponse.resultMessage);
			}
		}
		else
		{
			lobbyController.HideConnecting();

			lobbyController.DisplayErrorPanel(APIHelper.instance.upgradeItemResponse.resultMessage);
		}
	}

	/// <summary>
	/// Both Initiate methods only ask for confirmation; the real request runs from the callback.
	/// </summary>
	public void InitiateSalvageItem()
	{
		MasterAudio.PlaySoundAndForget("ButtonClick");

		confirmationController.GetConfirmation(SalvageItem);
	}

	public void InitiateSalvageAllItem()
	{
		MasterAudio.PlaySoundAndForget("ButtonClick");

		confirmationController.GetConfirmation(SalvageAllItem);
	}

	public void SalvageItem()
	{
		MasterAudio.PlaySoundAndForget("ButtonClick");

		lobbyController.DisplayConnecting();

		APIHelper.SalvageItem(AxieSessionHelper.GetAccountWallet().id, selectedAccountItemRef.id, CheckSalvageItemResponseAndRefresh);
	}

	/// <summary>
	/// Gathers raw primal cores of the selected item's rank and sends their ids as one
	/// comma-separated string, with no trailing comma. Three cores give "id1,id2,id3", and 130
	/// cores send only the first 100.
	/// </summary>
	public void SalvageAllItem()
	{
		MasterAudio.PlaySoundAndForget("ButtonClick");

		lobbyController.DisplayConnecting();

		List<PrimalCoreObj> salvageAllList = AxieSessionHelper.GetRawPrimalCoresByRarity(selectedAccountItemRef.ItemBase.rank);

		string salvageIds = "";
		for (int i = 0; i < salvageAllList.Count; i++)
		{
			// Stops at MAX_SALVAGE_QUANTITY ids, so indexes 0 to 99 are sent.
			if (i >= MAX_SALVAGE_QUANTITY)
			{
				break;
			}

			if (i > 0)
			{
				salvageIds += ",";
			}

			salvageIds += salvageAllList [i].accountItemObj.id;
		}

		APIHelper.SalvageItem(AxieSessionHelper.GetAccountWallet().id, salvageIds, CheckSalvageItemResponseAndRefresh);
	}

	/// <summary>
	/// Mirrors the upgrade callback: an empty success list or a non-"0" code ends in the error
	/// panel after the lobby reload starts.
	/// </summary>
	public void CheckSalvageItemResponseAndRefresh()
	{
		lobbyController.RefreshAccountAndReloadLobby();

		if (APIHelper.instance.salvageItemResponse != null && APIHelper.instance.salvageItemResponse.resultCode.Equals("0"))
		{
			List<AccountItemObj> obtainedItems = APIHelper.instance.salvageItemResponse.data.obtainedItems;

			if (obtainedItems.Count >0)
			{
				obtainedController.ResetObtainedList();

				for (int i = 0; i < obtainedItems.Count; i++)
				{
					ItemBaseObj itemBase = AxieDatabaseHelper.GetItemBaseById(obtainedItems [i].accountItemItemBaseId);

					// Salvage results show cores without a grade, unlike upgrade results.
					if (itemBase.type.Equals(ItemBaseType.PrimalCore.ToString()))
					{
						obtainedController.SetEquipObtained(itemBase);
					}
					else
					{
						obtainedController.SetItemsObtained(itemBase, obtainedItems [i].quantity);
					}
				}

				obtainedController.DisplayObtainedPanel();
			}
			else
			{
				lobbyController.HideConnecting();

				lobbyController.DisplayErrorPanel(APIHelper.instance.salvageItemResponse.resultMessage);
			}
		}
		else
		{
			lobbyController.HideConnecting();

			lobbyController.DisplayErrorPanel(APIHelper.instance.salvageItemResponse.resultMessage);
		}
	}

	/// <summary>
	/// Always deselects first, so a null item or item base simply leaves details hidden. Otherwise
	/// it stores the selection and fills the border, quantity or grade, name, description and stat
	/// rows. It then refreshes the buttons and forces a layout pass so the panel fits the new text.
	/// </summary>
	public void SelectItem(AccountItemObj accountItem, ItemBaseObj itemBase)
	{
		DeselectAllNodes();

		if (accountItem != null && itemBase != null)
		{
			selectedAccountItemRef = accountItem;
			selectedItemBaseRef = itemBase;

			itemBorder.sprite = AxieDatabaseHelper.GetItemRankSprite(itemBase.rank);

			if (itemBase.type.Equals(ItemBaseType.PrimalCore.ToString()))
			{
				AccountItemMetadataObj gradeMetadata = accountItem.ItemMetadatas.GetMetadataByName(ItemMetadataName.Grade.ToString());

				// For cores the quantity label shows the grade text only when its factor is
				// positive; otherwise it is left blank.
				if (gradeMetadata.factor>0)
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
				itemQuantityText.text = "" + accountItem.quantity;
			}

			itemRankNameText.text = AxieDatabaseHelper.GetItemRankName(itemBase.rank);
			itemImage.sprite = ResourceHelper.LoadItemSprite(selectedItemBaseRef.imageUrl);
			itemNameText.text = selectedItemBaseRef.name;
			itemDescText.text = selectedItemBaseRef.desc;

			// All stat rows are hidden first, so rows left over from a previous selection with
			// more stats do not linger.
			for (int i = 0; i < statRoots.Length; i++)
			{
				statRoots[i].SetActive(false);
			}

			// counter ends equal to the number of effect rows, so the enchant takes the next free
			// slot. Two effects fill slots 0 and 1, and the enchant lands in slot 2.
			int counter = 0;

			if (itemBase.type.Equals(ItemBaseType.PrimalCore.ToString()))
			{
				PrimalCoreObj primalCore = new PrimalCoreObj();
				primalCore.ConvertFromAccountItem(accountItem);

				List<PrimalEffectBaseObj> primalEffectBaseObjs = primalCore.GetPrimalEffectBases();

				for (int i = 0; i < primalEffectBaseObjs.Count; i++)
				{
					counter++;
					PrimalEffectBaseObj primalEffectBaseObj = primalEffectBaseObjs [i];

					PrimalEffectType primalEffectType = primalEffectBaseObj.GetEffectType();

					statNameTexts[i].text = PrimalCoreDescHelper.GetPrimalCoreDesc(primalEffectBaseObj.GetEffectType());

					statImages[i].sprite = ResourceHelper.LoadEffectSprite(primalEffectType.ToString());

					statValueTexts[i].text = string.Format(PrimalCoreDescHelper.GetPrimalEffectFactorFormat(primalEffectType), primalEffectBaseObj.factor);

					statRoots[i].SetActive(true);
				}

				// The enchant row is added only when an enchant base exists and its id is not
				// blank.
				if (primalCore.primalEnchantBase != null && StringUtil.IsNotBlank(primalCore.primalEnchantBase.id))
				{
					PrimalEnchantBaseObj primalEnchantBase = primalCore.primalEnchantBase;

					// Enum.Parse throws when the enchant type string is not a PrimalEnchantType
					// name.
					PrimalEnchantType type = (PrimalEnchantType)System.Enum.Parse(typeof(PrimalEnchantType), primalEnchantBase.type);

					statNameTexts[counter].text = SkillDescHelper.GetEnchantTypeName(type);

					statImages[counter].sprite = ResourceHelper.LoadEnchantSprite(primalEnchantBase.type);

					statValueTexts[counter].text = string.Format("{0}", primalEnchantBase.factor);

					statRoots[counter].SetActive(true);
				}
			}
			else if (itemBase.type.Equals(ItemBaseType.MorphScroll.ToString()))
			{
				// Rows follow the base metadata order. A Part entry shows the part's name and
				// image when the account item has its own Part metadata, and otherwise shows the
				// base value.
				ItemBaseMetadataObj[] baseMetadataArray = itemBase.metadatas.items;
				for (int i = 0; i < baseMetadataArray.Length; i++)
				{
					ItemBaseMetadataObj itemMetadata = baseMetadataArray [i];

					if (itemMetadata.name.Equals(ItemMetadataName.Part.ToString()))
					{
						AccountItemMetadataObj accountMetadata = accountItem.ItemMetadatas.GetMetadataByName(ItemMetadataName.Part.ToString());
						statValueTexts[i].text = itemMetadata.value;

						if (accountMetadata != null)
						{
							PartBase partBase = AxieDatabaseHelper.GetPartBase(accountMetadata.value);
							statValueTexts[i].text = partBase.partName;
							statImages[i].sprite = partBase.image;
						}
					}
					else
					{
						statImages[i].sprite = ResourceHelper.LoadStatSprite(itemMetadata.imageUrl);
						statNameTexts[i].text = itemMetadata.name;
						statValueTexts[i].text = itemMetadata.value;
					}

					statRoots[i].SetActive(true);
				}
			}
			else
			{
				ItemBaseMetadataObj[] baseMetadataArray = itemBase.metadatas.items;

				for (int i = 0; i < baseMetadataArray.Length; i++)
				{
					ItemBaseMetadataObj itemMetadata = baseMetadataArray [i];
					statImages[i].sprite = ResourceHelper.LoadStatSprite(itemMetadata.imageUrl);
					statNameTexts[i].text = itemMetadata.name;
					statValueTexts[i].text = itemMetadata.value;

					statRoots[i].SetActive(true);
				}
			}

			// Runs after the selection fields are stored because RefreshButton reads
			// selectedItemBaseRef.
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
	/// Disables the layout group, forces a canvas update and reruns horizontal layout on the size
	/// fitter and the group. The details panel is thus sized to its new text in this frame before
	/// the group is re-enabled.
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
	/// Stores the tab before filtering because FilterListBasedOnIndex reads selectedIndex.
	/// Deselecting also hides the details panel.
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

	/// <summary>
	/// Hands the selected account item to the primal forge, so an item must already be selected.
	/// </summary>
	public void DisplayForgeItem()
	{
		primalForgeController.DisplayDirectPrimal(selectedAccountItemRef);
	}

	/// <summary>
	/// Does nothing before the grid is built. Otherwise it clears the selection afterwards because
	/// the selected node may now be hidden.
	/// </summary>
	public void FilterListBasedOnIndex()
	{
		if (inventoryNodeControllers != null)
		{
			foreach (InventoryNodeController inventoryNodeController in inventoryNodeControllers)
			{
				// A node stays visible on tab 0, when its itemSlot is inactive, or when its
				// category maps to the tab index. The short-circuit means itemBaseRef is read only
				// for nodes with an active slot on a nonzero tab.
				if (selectedIndex == 0 || !inventoryNodeController.itemSlot.activeSelf || AxieDatabaseHelper.GetItemCategoryIndexByName(inventoryNodeController.itemBaseRef.category) == selectedIndex)
				{
					inventoryNodeController.gameObject.SetActive(true);
				}
				else
				{
					inventoryNodeController.gameObject.SetActive(false);
				}
			}

			selectedAccountItemRef = null;
			selectedItemBaseRef = null;
		}
	}
}
