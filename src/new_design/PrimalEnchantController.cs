/*
 * Fills the enchant panel for one core, offers the account's enchant items as slots chosen by
 * index, and sends the enchant once confirmed. RefreshDirectPrimal rebuilds the item list and
 * clears the selection; SelectEnchantItem keeps selectedEnchantItemIndex, the slot frames and the
 * button in step. InitiateEnchantItem asks for confirmation, EnchantItem calls the server with the
 * chosen item, and CheckEnchantItemResponseAndRefresh either shows what was obtained and reloads
 * the lobby or shows the error. primalCoreRef and enchantItems are the state these steps share, so
 * a refresh must run before any enchant.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DarkTonic.MasterAudio;

// Enchanting one primal core (opened from the primal forge): its current enchant, the account's enchant items
// (items whose base carries an "Enchant" metadata) and the enchant itself through APIHelper.EnchantItem.
public class PrimalEnchantController : MonoBehaviour
{
    public GameObject primalEnchantPanel;
    public AxieLobbyController lobbyController;
    public PrimalForgeController primalForgeController;
    public ObtainedController obtainedController;
    public ConfirmationController confirmationController;

    public Image primalCoreImage;
    public TextMeshProUGUI primalCoreNameText;
    public GameObject enchantRoot;
    public Image enchantImage;
    public TextMeshProUGUI enchantNameText;

    public GameObject[] enchantItemRoots;
    public Image[] enchantItemImages;
    public TextMeshProUGUI[] enchantItemQuantityTexts;
    public GameObject[] enchantItemSelectedFrames;
    public CanvasGroup enchantButtonGroup;

    /// <summary>
    /// The core last shown; EnchantItem sends the id of its accountItemObj.
    /// </summary>
    public PrimalCoreObj primalCoreRef;
    /// <summary>
    /// Rebuilt on each refresh; slot i shows enchantItems[i], so selectedEnchantItemIndex indexes
    /// this list.
    /// </summary>
    public List<AccountItemObj> enchantItems;
    /// <summary>
    /// -1 means nothing is chosen, and the enchant button is then not interactable.
    /// </summary>
    public int selectedEnchantItemIndex;

    public void DisplayDirectPrimal(PrimalCoreObj primalCore)
    {
        // The panel is refreshed before it is activated, so it opens with this core's data.
        MasterAudio.PlaySoundAndForget("ButtonClick");
        RefreshDirectPrimal(primalCore);
        primalEnchantPanel.SetActive(true);
    }

    public void RefreshDirectPrimal(PrimalCoreObj primalCore)
    {
        primalCoreRef = primalCore;
        primalCoreImage.sprite = ResourceHelper.LoadPrimalSprite(primalCore.primalCoreBase.name);
        primalCoreNameText.text = primalCore.primalCoreBase.name;

        if (primalCore.primalEnchantBase != null)
        {
            // A type string that names no PrimalEnchantType makes Enum.Parse throw, which stops
            // the refresh before the item slots are filled.
            PrimalEnchantType enchantType = (PrimalEnchantType)Enum.Parse(typeof(PrimalEnchantType), primalCore.primalEnchantBase.type);
            enchantImage.sprite = ResourceHelper.LoadEnchantSprite(primalCore.primalEnchantBase.type);
            enchantNameText.text = SkillDescHelper.GetEnchantTypeName(enchantType);
        }
        // With no enchant the root is hidden; its image and name keep whatever an earlier core
        // set, unseen.
        enchantRoot.SetActive(primalCore.primalEnchantBase != null);

        enchantItems = new List<AccountItemObj>();
        foreach (AccountItemObj accountItem in AxieSessionHelper.GetAccountItemsList())
        {
            ItemBaseMetadataObjList metadatas = accountItem.ItemBase.metadatas;
            // An item is offered only if its base has an Enchant metadata and the account holds at
            // least one; a null metadata list skips the item.
            if (metadatas != null && metadatas.GetItemBaseMetadataByName(ItemMetadataName.Enchant) != null && accountItem.quantity > 0)
            {
                enchantItems.Add(accountItem);
            }
        }

        // Slots past the item count are hidden, and items past the slot count get no slot. For
        // example, with 5 slots and 2 items, slots 0 and 1 are shown and 2 to 4 hidden. The image
        // and quantity arrays must be at least as long as enchantItemRoots.
        for (int i = 0; i < enchantItemRoots.Length; i++)
        {
            if (i < enchantItems.Count)
            {
                enchantItemImages[i].sprite = ResourceHelper.LoadItemSprite(enchantItems[i].ItemBase.imageUrl);
                enchantItemQuantityTexts[i].text = enchantItems[i].quantity.ToString();
            }
            enchantItemRoots[i].SetActive(i < enchantItems.Count);
        }
        // The old choice is cleared because the rebuilt list may differ in order or length.
        SelectEnchantItem(-1);
    }

    public void SelectEnchantItem(int index)
    {
        selectedEnchantItemIndex = index;
        // Only the frame at index is shown; -1 or an index past the frames shows none.
        for (int i = 0; i < enchantItemSelectedFrames.Length; i++)
        {
            enchantItemSelectedFrames[i].SetActive(i == index);
        }
        enchantButtonGroup.interactable = index >= 0;
        // While disabled, the button is dimmed to half alpha.
        enchantButtonGroup.alpha = index >= 0 ? 1f : 0.5f;
    }

    public void InitiateEnchantItem()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        // EnchantItem is the callback the confirmation is given.
        confirmationController.GetConfirmation("Are you sure? It cannot be undone.", EnchantItem);
    }

    public void EnchantItem()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        primalForgeController.SaveStickyItem();
        lobbyController.DisplayConnecting();
        // The core's account item id and the chosen item's accountItemItemBaseId are sent; the
        // index must be valid here, and at -1 the button group is not interactable.
        APIHelper.EnchantItem(AxieSessionHelper.GetAccountWallet().id, primalCoreRef.accountItemObj.id, enchantItems[selectedEnchantItemIndex].accountItemItemBaseId, CheckEnchantItemResponseAndRefresh);
    }

    public void CheckEnchantItemResponseAndRefresh()
    {
        // Success is a non-null response whose resultCode is "0".
        if (APIHelper.instance.enchantItemResponse != null && APIHelper.instance.enchantItemResponse.resultCode.Equals("0"))
        {
            // The response's data goes straight to the obtained panel, titled Success and shown
            // with its shine.
            obtainedController.SetObtainedList(APIHelper.instance.enchantItemResponse.data);
            obtainedController.SetTitle("Success");
            obtainedController.ActivateShine();
            obtainedController.DisplayObtainedPanel();
            // The enchant panel closes and the account is reloaded, so item counts and the core
            // reflect the enchant.
            HidePrimalEnchant();
            lobbyController.RefreshAccountAndReloadLobby();
        }
        else
        {
            // Any other result shows the server's message in the error panel.
            lobbyController.DisplayErrorPanel(APIHelper.instance.enchantItemResponse.resultMessage, false);
        }
    }

    public void ClosePrimalEnchant()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        HidePrimalEnchant();
    }

    /// <summary>
    /// Hides without the click sound; the success path uses this.
    /// </summary>
    public void HidePrimalEnchant()
    {
        primalEnchantPanel.SetActive(false);
    }
}
