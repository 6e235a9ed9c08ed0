/*
 * Drives a screen that moves experience from one owned axie to another using a trans crystal item.
 * InitiateTranfusion loads the axie and crystal lists, takes the first two axies, picks an
 * eligible crystal and draws the panel. The Prev and Next handlers cycle the two axie slots and
 * the crystal, keeping the two slots on different axies. The Refresh methods rebuild the UI from
 * the shared selection fields and session item counts. TransferExp sends the request, and its
 * callback applies the server result to the local axies and shows what was gained.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

public class TransfusionController : MonoBehaviour
{
    public GameObject transfusionPanel;

    public EditTeamController editTeamController;
    public AxieLobbyController lobbyController;
    public ObtainedController obtainedController;
    public AxieTransitionController transitionController;

    public Image fromAxieImage;
    public AxieMixerController fromAxieMixer;
    public Image fromAxieClassImage;
    public Image fromAxieBorderImage;
    public TextMeshProUGUI fromAxieLevelText;
    public TextMeshProUGUI fromAxieNameText;
    public TextMeshProUGUI fromAxieSpiritGradeText;
    public GameObject fromAxieTransfuseEffect;

    public Image toAxieImage;
    public AxieMixerController toAxieMixer;
    public Image toAxieClassImage;
    public Image toAxieBorderImage;
    public TextMeshProUGUI toAxieLevelText;
    public TextMeshProUGUI toAxieNameText;
    public TextMeshProUGUI toAxieSpiritGradeText;
    public GameObject toAxieTransfuseEffect;

    public Image transCrystalImage;
    public Image transCrystalBorderImage;
    public TextMeshProUGUI transCrystalCountText;
    public CanvasGroup transfuseButtonGroup;
    public TextMeshProUGUI transfuseButtonText;

    public GameObject[] statRoots;
    public TextMeshProUGUI[] statNameTexts;
    public TextMeshProUGUI[] statValueTexts;
    public Image[] statImages;

    public GameObject spiritStonePanel;
    public TextMeshProUGUI spiritStoneText;

    /// <summary>
    /// This is either the full list or the list without starter axies, depending on the session
    /// setting. Both slot indices point into it.
    /// </summary>
    public List<Axie> axieList;
    public int selectedFromAxieIndex;
    public Axie selectedFromAxie;

    /// <summary>
    /// After any Prev or Next step, the two slot indices differ, provided the list holds at least
    /// two axies.
    /// </summary>
    public int selectedToAxieIndex = 1;
    public Axie selectedToAxie;

    /// <summary>
    /// Holds all items of the trans crystal type, and selectedTransCrystalIndex indexes this list.
    /// </summary>
    public List<ItemBaseObj> transCrystalList;
    public int selectedTransCrystalIndex;


    public void InitiateAndDisplayTranfusion () {
        InitiateTranfusion();
        DisplayTransfusion();
    }

    /// <summary>
    /// Needs at least two axies, because indices 0 and 1 are read directly. The crystal list must
    /// be loaded before RefreshRequiredTransCrystal, which reads both selected axies and indexes
    /// that list.
    /// </summary>
    public void InitiateTranfusion ()
    {
        if (AxieSessionHelper.GetShowStarterAxies()) {
            axieList = AxieSessionHelper.GetAxieList();
        } else {
            axieList = AxieSessionHelper.GetAxieListWithoutStarterAxies();
        }
        
        selectedFromAxieIndex = 0;
        selectedFromAxie = axieList[selectedFromAxieIndex];

        selectedToAxieIndex = 1;
        selectedToAxie = axieList[selectedToAxieIndex];

        transCrystalList = AxieDatabaseHelper.GetItemBaseListByType(ItemBaseType.TransCrystal);
        RefreshRequiredTransCrystal();

        RefreshTransfusionPanel();
    }

    public void DisplayFromAxieDetail () {
        editTeamController.OpenAxieDetailSingle(selectedFromAxie.id);
    }

    public void DisplayToAxieDetail () {
        editTeamController.OpenAxieDetailSingle(selectedToAxie.id);
    }

    /// <summary>
    /// Chooses the crystal for the current pair. A crystal qualifies when its Level factor is at
    /// least the higher of the two levels. If either axie has a spirit grade, the factor must also
    /// reach the max level. The first owned qualifying crystal wins. If none is owned, the last
    /// qualifying one is picked, and if none qualifies the index is unchanged. Example: required
    /// level 15 and factors 10, 20, 30 with quantities 0, 0, 2 give index 2. Quantities 0, 4, 0
    /// give index 1.
    /// </summary>
    public void RefreshRequiredTransCrystal () {
        int fromLevel = selectedFromAxie.level;
        int toLevel = selectedToAxie.level;

        int requiredLevel = (fromLevel >= toLevel) ? fromLevel : toLevel;
        bool isHasSpiritGrade = (selectedFromAxie.spiritGrade > 0 || selectedToAxie.spiritGrade > 0);
        int maxLevel = AxieDatabaseHelper.GetMaxLevel();
        bool hasSelected = false;

        int index = 0;
        foreach (ItemBaseObj itemObj in transCrystalList) {
            // Every crystal is expected to carry Level metadata. Its factor is truncated to an int
            // for the comparisons.
            ItemBaseMetadataObj factorObj = itemObj.metadatas.GetItemBaseMetadataByName(ItemMetadataName.Level);

            int factor = (int)factorObj.factor;
            int quantity = AxieSessionHelper.GetAccountItemQuantityByItemBaseId(itemObj.id);

            if (factor >= requiredLevel) {
                if (!isHasSpiritGrade || (factor >= maxLevel)) {
                    if (quantity > 0) {
                        // Once an owned crystal has been picked, the next qualifying crystal ends
                        // the scan.
                        if (hasSelected) {
                            break;
                        } else {
                            selectedTransCrystalIndex = index;
                            hasSelected = true;
                        }
                    } else {
                        // Unowned candidates keep overwriting the index until an owned one is
                        // found.
                        if (hasSelected) {
                            break;
                        } else {
                            selectedTransCrystalIndex = index;
                        }
                    }
                }
            }
            index++;
        }

        // Redraws the crystal, its count, the spirit stones and the button for the chosen index.
        RefreshManageTransfusePanel();
    }

    public void RefreshCrystalInfo ()
    {
        // Hides every stat row, then fills one row per metadata item in order. A crystal with more
        // metadata items than stat rows would index past the arrays.
        ItemBaseObj itemObj = transCrystalList[selectedTransCrystalIndex];

        // Refresh Cry Info
        transCrystalImage.sprite = ResourceHelper.LoadItemSprite(itemObj.imageUrl);
        transCrystalBorderImage.sprite = AxieDatabaseHelper.GetItemRankSprite(itemObj.rank);

        for (int i = 0; i < statRoots.Length; i++) {
            statRoots[i].SetActive(false);
        }
        int index = 0;
        foreach (ItemBaseMetadataObj itemStatObj in itemObj.metadatas.items) {
            // Refresh Cal Info
            statImages[index].sprite = ResourceHelper.LoadStatSprite(itemStatObj.imageUrl);
            statNameTexts[index].text = itemStatObj.name;
            statValueTexts[index].text = itemStatObj.value;

            statRoots[index].SetActive(true);
            index++;
        }
    }

    public void RefreshTransfusionPanel ()
    {
        RefreshFromAxieInfo();
        RefreshToAxieInfo();
        RefreshManageTransfusePanel();
    }

    public void RefreshFromAxieInfo ()
    {
        // Refresh From Axie Info
        // Axie image -> Use mixer instead
        fromAxieMixer.axie = selectedFromAxie;
        // The mixer builds the picture from the axie assigned just above, so the assignment must
        // come first.
        fromAxieMixer.InitiateMix();

        fromAxieBorderImage.color = selectedFromAxie.axieBase.baseColor;
        fromAxieClassImage.sprite = selectedFromAxie.axieBase.classSprite;

        fromAxieNameText.text = selectedFromAxie.name;
        fromAxieLevelText.text = selectedFromAxie.level.ToString();
        fromAxieSpiritGradeText.text = selectedFromAxie.spiritGrade.ToString();
    }

    public void RefreshToAxieInfo ()
    {
        // Refresh To Axie Info
        // Axie image -> Use mixer instead
        toAxieMixer.axie = selectedToAxie;
        // The axie must be assigned before InitiateMix for the same reason as in the from slot.
        toAxieMixer.InitiateMix();

        toAxieBorderImage.color = selectedToAxie.axieBase.baseColor;
        toAxieClassImage.sprite = selectedToAxie.axieBase.classSprite;

        toAxieNameText.text = selectedToAxie.name;
        toAxieLevelText.text = selectedToAxie.level.ToString();
        toAxieSpiritGradeText.text = selectedToAxie.spiritGrade.ToString();
    }

    /// <summary>
    /// Runs after every crystal or axie change. It reads counts from the session each time, so it
    /// reflects crystals removed after a transfusion.
    /// </summary>
    public void RefreshManageTransfusePanel ()
    {
        RefreshCrystalInfo();

        // Refresh Crystal Count
        string itemBaseId = transCrystalList[selectedTransCrystalIndex].id;
        // The owned count of the selected crystal decides, with the spirit stone check, whether
        // the button is enabled.
        int itemCount = AxieSessionHelper.GetAccountItemQuantityByItemBaseId(itemBaseId);
        transCrystalCountText.text = itemCount.ToString();

        // Refresh Spirit Stone
        int fromSpiritGrade = selectedFromAxie.spiritGrade;
        int toSpiritGrade = selectedToAxie.spiritGrade;
        int fromTier = selectedFromAxie.tier;
        int toTier = selectedToAxie.tier;

        // This flag is set when owned spirit stones are fewer than required. A set flag, or owning
        // none of the selected crystal, greys the button to half alpha and makes it
        // non-interactable.
        bool hasEnoughSpiritStone = false;
         
        // Spirit stones only matter when at least one axie has a spirit grade. The delta computed
        // from both grades and tiers is a cost when positive and a return when negative.
        if (fromSpiritGrade > 0 || toSpiritGrade > 0) {
            int spiritStoneDelta = AxieDatabaseHelper.GetDeltaSpiritStone(fromSpiritGrade, toSpiritGrade, fromTier, toTier);

            if (spiritStoneDelta > 0) {
                // Consume Spirit Stone
                int spiritStoneCount = AxieSessionHelper.GetAccountItemQuantityByType(ItemBaseType.SpiritStone);;
                
                // Shows owned over required, such as 3/5.
                spiritStoneText.text = spiritStoneCount.ToString() + "/" + spiritStoneDelta.ToString();

                // With 3 owned and 5 needed, the flag is set and the button is disabled.
                if (spiritStoneCount < spiritStoneDelta) {
                    // Cant perform Tranfusion, not enough Spirit Stone
                    hasEnoughSpiritStone = true;
                }

                spiritStonePanel.SetActive(true);
            } else if (spiritStoneDelta < 0) {

                // A negative delta such as -4 is shown as +4 and never blocks the button.
                int receivedSpiritStone = -spiritStoneDelta;
                spiritStoneText.text = "+" + receivedSpiritStone.ToString();
                
                spiritStonePanel.SetActive(true);
            } else {
                spiritStonePanel.SetActive(false);
            }
        } else {
            spiritStonePanel.SetActive(false);
        }

        // Set button availability
        if (itemCount > 0 && !hasEnoughSpiritStone) {
            transfuseButtonGroup.alpha = 1f;
            transfuseButtonGroup.interactable = true;
        } else {
            transfuseButtonGroup.alpha = 0.5f;
            transfuseButtonGroup.interactable = false;
        }
    }

    /// <summary>
    /// Wraps from the last crystal to index 0. Unlike the axie handlers, it does not rerun the
    /// crystal choice, so any crystal in the list can be selected this way.
    /// </summary>
    public void NextTransCrystal ()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        if ((selectedTransCrystalIndex + 1) >= transCrystalList.Count) {
            selectedTransCrystalIndex = 0;
        } else {
            selectedTransCrystalIndex++;
        }
        
        RefreshManageTransfusePanel();
    }

    /// <summary>
    /// Wraps from index 0 to the last crystal, with no eligibility check.
    /// </summary>
    public void PrevTransCrystal ()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        
        if ((selectedTransCrystalIndex - 1) < 0) {
            selectedTransCrystalIndex = (transCrystalList.Count - 1);
        } else {
            selectedTransCrystalIndex--;
        }

        RefreshManageTransfusePanel();
    }

    /// <summary>
    /// Steps the from slot back with wrap-around, and steps once more if it lands on the to slot.
    /// Example with 4 axies, from 2 and to 1: 2 becomes 1, which equals the to slot, so it becomes
    /// 0.
    /// </summary>
    public void PrevFromAxie ()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        if ((selectedFromAxieIndex - 1) < 0) {
            selectedFromAxieIndex = (axieList.Count - 1);
        } else {
            selectedFromAxieIndex--;
        }

        if (selectedFromAxieIndex == selectedToAxieIndex) {
             if ((selectedFromAxieIndex - 1) < 0) {
                selectedFromAxieIndex = (axieList.Count - 1);
            } else {
                selectedFromAxieIndex--;
            }
        }
        
        // Refresh Axie
        selectedFromAxie = axieList[selectedFromAxieIndex];
        RefreshFromAxieInfo();

        // The crystal choice depends on both axies' levels and grades, so it is rerun before the
        // whole panel is redrawn.
        RefreshRequiredTransCrystal();
        RefreshTransfusionPanel();
    }

    /// <summary>
    /// Example with 3 axies, from 2 and to 0: it wraps to 0, which is the to slot, so it moves on
    /// to 1.
    /// </summary>
    public void NextFromAxie ()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        if ((selectedFromAxieIndex + 1) >= axieList.Count) {
            selectedFromAxieIndex = 0;
        } else {
            selectedFromAxieIndex++;
        }

        if (selectedFromAxieIndex == selectedToAxieIndex) {
            if ((selectedFromAxieIndex + 1) >= axieList.Count) {
                selectedFromAxieIndex = 0;
            } else {
                selectedFromAxieIndex++;
            }
        }
        
        // Refresh Axie
        selectedFromAxie = axieList[selectedFromAxieIndex];
        RefreshFromAxieInfo();

        RefreshRequiredTransCrystal();
        RefreshTransfusionPanel();
    }

    /// <summary>
    /// Mirrors PrevFromAxie for the to slot, skipping over the from slot.
    /// </summary>
    public void PrevToAxie ()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        
        if ((selectedToAxieIndex - 1) < 0) {
            selectedToAxieIndex = (axieList.Count - 1);
        } else {
            selectedToAxieIndex--;
        }
        
        if (selectedToAxieIndex == selectedFromAxieIndex) {
             if ((selectedToAxieIndex - 1) < 0) {
                selectedToAxieIndex = (axieList.Count - 1);
            } else {
                selectedToAxieIndex--;
            }
        }

        // Refresh Axie
        selectedToAxie = axieList[selectedToAxieIndex];
        RefreshToAxieInfo();

        RefreshRequiredTransCrystal();
        RefreshTransfusionPanel();
    }

    /// <summary>
    /// Mirrors NextFromAxie for the to slot. With 3 axies, to 2 and from 0, the slot ends on 1.
    /// </summary>
    public void NextToAxie ()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        if ((selectedToAxieIndex + 1) >= axieList.Count) {
            selectedToAxieIndex = 0;
        } else {
            selectedToAxieIndex++;
        }
        
        if (selectedToAxieIndex == selectedFromAxieIndex) {
            if ((selectedToAxieIndex + 1) >= axieList.Count) {
                selectedToAxieIndex = 0;
            } else {
                selectedToAxieIndex++;
            }
        }

        // Refresh Axie
        selectedToAxie = axieList[selectedToAxieIndex];
        RefreshToAxieInfo();

        RefreshRequiredTransCrystal();
        RefreshTransfusionPanel();
    }

    /// <summary>
    /// Sends the transfer for the current pair and the selected crystal. The connecting overlay and
    /// both effects stay on until the callback runs.
    /// </summary>
    public void TransferExp ()
    {
        ItemBaseObj itemBaseObj = transCrystalList[selectedTransCrystalIndex];

        TransferExpRequest request = new TransferExpRequest();
        TransferExpRequestData data = new TransferExpRequestData();
        data.accountWalletId = AxieSessionHelper.GetAccountWallet().id;
        data.fromAxieId = selectedFromAxie.id;
        data.toAxieId = selectedToAxie.id;
        data.itemBaseId = itemBaseObj.id;
        request.data = data;
        
        lobbyController.DisplayConnecting();

        fromAxieTransfuseEffect.SetActive(true);
        toAxieTransfuseEffect.SetActive(true);
        
        // The callback takes no argument and reads the response from APIHelper.instance.
        APIHelper.TransferExp(request, CheckTransferExpResponseAndSaveExtData );
    }

    /// <summary>
    /// Runs when the request finishes, and success means a result code of "0". On success, the
    /// server's level, exp, spirit grade and mastery for both axies are copied onto the local
    /// objects. Part data is also copied when the crystal allows it. One crystal is then deducted,
    /// and the obtained panel is filled and shown.
    /// </summary>
    public void CheckTransferExpResponseAndSaveExtData ()
    {
        fromAxieTransfuseEffect.SetActive(false);
        toAxieTransfuseEffect.SetActive(false);

        // The lobby refresh is started for both outcomes, before the response is checked.
        lobbyController.RefreshAccountAndReloadLobby();
        
        if (APIHelper.instance.transferExpResponse != null && APIHelper.instance.transferExpResponse.resultCode.Equals("0")) {
            // Success Transfer Exp
            // Display Message

            obtainedController.ResetObtainedList();
            obtainedController.SetTitle("TRANSFUSED");
            
            // Set FromAxieExtData
            AxieExtDataObj fromAxieExtData = APIHelper.instance.transferExpResponse.data.fromAxieExtData;
            selectedFromAxie.level = fromAxieExtData.level;
            selectedFromAxie.exp = fromAxieExtData.exp;
            selectedFromAxie.spiritGrade = fromAxieExtData.spiritGrade;
            selectedFromAxie.mastery = fromAxieExtData.mastery;

            // Set ToAxieExtData
            AxieExtDataObj toAxieExtData = APIHelper.instance.transferExpResponse.data.toAxieExtData;
            selectedToAxie.level = toAxieExtData.level;
            selectedToAxie.exp = toAxieExtData.exp;
            selectedToAxie.spiritGrade = toAxieExtData.spiritGrade;
            selectedToAxie.mastery = toAxieExtData.mastery;

            ItemBaseObj crystalObj = transCrystalList[selectedTransCrystalIndex];
            bool canAddExpToPart = false;

            ItemBaseMetadataObj partMetadata = crystalObj.metadatas.GetItemBaseMetadataByName(ItemMetadataName.Parts);
            // Part data is applied only when the crystal's Parts metadata exists and its factor is
            // above zero.
            if (partMetadata != null && partMetadata.factor > 0f) {
                canAddExpToPart = true;
            }
            
            if (canAddExpToPart) {
                // Set AxiePartExtData Both FromAxie and ToAxie
                AxiePartExtDataListObj axiePartExtDataListObj = fromAxieExtData.AxiePartExtData;
                AxiePartExtDataObj[] axiePartObjList = axiePartExtDataListObj.items;

                foreach (AxiePartExtDataObj axiePartObj in axiePartObjList) {
                    
                    // Parts are matched on both sides by the id GetPartId returns with argument 1.
                    // Only the first matching part is updated, then the inner loop stops.
                    string partId = SkillDescHelper.GetPartId(axiePartObj.partId, 1);

                    foreach (Part part in selectedFromAxie.parts) {
                        if (SkillDescHelper.GetPartId(part.id, 1).Equals(partId)) {
                            part.level = axiePartObj.level;
                            part.exp = axiePartObj.exp;
                            // Skill values are recomputed after the part's level and exp change.
                            part.RecalculateAxieSkillBase();
                            break;
                        }
                    }
                }

                AxiePartExtDataListObj axiePartExtDataListObj2 = toAxieExtData.AxiePartExtData;
                AxiePartExtDataObj[] axiePartObjList2 = axiePartExtDataListObj2.items;

                foreach (AxiePartExtDataObj axiePartObj in axiePartObjList2) {
                    
                    string partId = SkillDescHelper.GetPartId(axiePartObj.partId, 1);

                    foreach (Part part in selectedToAxie.parts) {
                        if (SkillDescHelper.GetPartId(part.id, 1).Equals(partId)) {
                            part.level = axiePartObj.level;
                            part.exp = axiePartObj.exp;
                            part.RecalculateAxieSkillBase();
                            break;
                        }
                    }
                }
            }

            // Deducts the used crystal from the session count, so later refreshes, which read
            // session counts, show it.
            AxieSessionHelper.ReduceAccountItemQuantityByItemBase(transCrystalList[selectedTransCrystalIndex], 1);
            
            // Add transfusion information into obtained
            string fromAfterLevel = "Lv " + selectedToAxie.level.ToString() + " >> " + selectedFromAxie.level.ToString();
            string toAfterLevel = "Lv " + selectedFromAxie.level.ToString() + " >> " + selectedToAxie.level.ToString();

            obtainedController.SetAxieLevelObtained(selectedFromAxie, fromAfterLevel);
            obtainedController.SetAxieLevelObtained(selectedToAxie, toAfterLevel);

            // Only items with a positive quantity are listed, and a null or empty list adds
            // nothing.
            if (APIHelper.instance.transferExpResponse.data.obtainedItems != null && APIHelper.instance.transferExpResponse.data.obtainedItems.Count > 0) {
                List<AccountItemObj> obtainedItems = APIHelper.instance.transferExpResponse.data.obtainedItems;
                for (int i = 0; i < obtainedItems.Count; i++) {
                    AccountItemObj obtainedItem = obtainedItems[i];
                    if (obtainedItem != null && obtainedItem.quantity > 0) {
                        obtainedController.SetItemsObtained(obtainedItem.ItemBase, obtainedItem.quantity);
                    }
                }
            }
           
            obtainedController.DisplayObtainedPanel();

            lobbyController.RefreshAxieData();
            
        } else {
            // Display Message
            lobbyController.HideConnecting();
            // On failure, no local axie data or item count changes. Only the overlay is hidden and
            // the server message is shown.
            lobbyController.DisplayErrorPanel(APIHelper.instance.transferExpResponse.resultMessage);
        }
    }


    public void DisplayTransfusion()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        transfusionPanel.SetActive(true);
    }

    /// <summary>
    /// Closing plays the click sound, whereas HideTransfusion hides the panel silently.
    /// </summary>
    public void CloseTransfusion ()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        HideTransfusion();
    }
    
    public void HideTransfusion ()
    {
        transfusionPanel.SetActive(false);
    }
}
