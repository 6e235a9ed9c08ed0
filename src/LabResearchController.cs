/*
 * RefreshResearchStatus filters the session's account items into labItems and fills a fixed row of
 * UI slots. Research then spends one unit of the item in the pressed slot, so slot i always stands
 * for labItems[i]. For that reason a refresh must run before any Research call. The server reply
 * arrives in CheckResearchResponseAndRefresh, which reloads the lobby and then shows either the
 * obtained items or the error message. DisplayLabResearch only shows the panel, and
 * InitiateLabResearch is what fills it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DarkTonic.MasterAudio;

// The laboratory: the account's materials whose Feature is "Laboratory" (the inventory sends them here),
// each researched one at a time through APIHelper.UseItem, as the inventory uses an item.
public class LabResearchController : MonoBehaviour
{
    public GameObject labResearchPanel;
    public AxieLobbyController lobbyController;
    public ObtainedController obtainedController;

    public GameObject[] researchRoots;
    public Image[] researchImages;
    public TextMeshProUGUI[] researchNameTexts;
    public TextMeshProUGUI[] researchQuantityTexts;
    public CanvasGroup[] researchButtonGroups;

    public List<AccountItemObj> labItems;

    public void InitiateLabResearch()
    {
        RefreshResearchStatus();
    }

    public void RefreshResearchStatus()
    {
        // The list is rebuilt from scratch on every refresh and keeps the order of the session's
        // account item list.
        labItems = new List<AccountItemObj>();
        foreach (AccountItemObj accountItem in AxieSessionHelper.GetAccountItemsList())
        {
            ItemBaseMetadataObjList metadatas = accountItem.ItemBase.metadatas;
            ItemBaseMetadataObj feature = metadatas != null ? metadatas.GetItemBaseMetadataByName(ItemMetadataName.Feature) : null;
            // Only items whose Feature metadata value is exactly "Laboratory" are kept. Items with
            // no metadata list are skipped.
            if (feature != null && feature.value.Equals("Laboratory"))
            {
                labItems.Add(accountItem);
            }
        }

        // Slots past the last lab item are hidden. Lab items past the last slot get no slot and
        // cannot be researched.
        for (int i = 0; i < researchRoots.Length; i++)
        {
            if (i < labItems.Count)
            {
                AccountItemObj accountItem = labItems[i];
                researchImages[i].sprite = ResourceHelper.LoadItemSprite(accountItem.ItemBase.imageUrl);
                researchNameTexts[i].text = accountItem.ItemBase.name;
                researchQuantityTexts[i].text = accountItem.quantity.ToString();
                // With quantity 0 the slot stays visible but cannot be pressed and is drawn at
                // half opacity.
                researchButtonGroups[i].interactable = accountItem.quantity > 0;
                researchButtonGroups[i].alpha = accountItem.quantity > 0 ? 1f : 0.5f;
                researchRoots[i].SetActive(true);
            }
            else
            {
                researchRoots[i].SetActive(false);
            }
        }
    }

    public void Research(int index)
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        lobbyController.DisplayConnecting();
        // The pressed slot's index picks the item, and one unit is used. The reply is read in the
        // callback and not here.
        APIHelper.UseItem(AxieSessionHelper.GetAccountWallet().id, labItems[index].id, 1, CheckResearchResponseAndRefresh);
    }

    public void CheckResearchResponseAndRefresh()
    {
        // The lobby is reloaded whether the call succeeded or failed.
        lobbyController.RefreshAccountAndReloadLobby();

        // A result code of "0" is success. The returned data then fills the obtained panel before
        // it is shown.
        if (APIHelper.instance.useItemResponse != null && APIHelper.instance.useItemResponse.resultCode.Equals("0"))
        {
            obtainedController.SetObtainedList(APIHelper.instance.useItemResponse.data);
            obtainedController.DisplayObtainedPanel();
        }
        else
        {
            lobbyController.DisplayErrorPanel(APIHelper.instance.useItemResponse.resultMessage, false);
        }
    }

    public void DisplayLabResearch()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        // This only shows the panel, so slot contents are whatever the last refresh left.
        labResearchPanel.SetActive(true);
    }

    public void CloseLabResearch()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        HideLabResearch();
    }

    public void HideLabResearch()
    {
        labResearchPanel.SetActive(false);
    }
}
