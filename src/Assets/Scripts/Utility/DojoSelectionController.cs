/*
 * Drives gym selection for training. InitializeDojoSelection clears any old nodes and requests the
 * gym list. The callback stores the list, spawns a DojoNodeController for each non-null gym,
 * filters the nodes by level and opens the panel. Filter tabs set a zero-based selectedIndex that
 * is matched against each gym's one-based level. Choosing a gym stores it in the session, frames
 * its node and fills the trainer panel and train button. InitiateTraining then sends a request
 * built entirely from session values; on success it updates session shards and axie data and hands
 * over to DojoResultController.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public class DojoSelectionController : MonoBehaviour
{
    public GameObject dojoSelectionPanel;
    public PartSelectController partSelectController;
    public AxieLobbyController lobbyController;
    public DojoResultController dojoResultController;

    /// <summary>
    /// Slot i holds the node for dojoList[i] and stays null when that gym entry is null. The whole
    /// array is null between RemoveAllNodes and the next list load.
    /// </summary>
    public DojoNodeController[] dojoNodeControllers;

    /// <summary>
    /// This is a zero-based level filter: gyms whose level equals selectedIndex + 1 are shown.
    /// </summary>
    public int selectedIndex;
    public List<GymObj> dojoList;
    public GymObj selectedGymRef;
    public Axie axieRef;
    public Part partRef;

    [Header("Prefab Components - Others")]
    public Sprite starOnSprite;
    public Sprite starOffSprite;
    public Sprite moonSprite;
    public Sprite sunSprite;
    public Sprite starSprite;

    [Header("Prefab Components - Master")]
    public GameObject dojoMasterRoot;

    [Header("Prefab Components - Trainer")]
    public Image trainerImage;
    public AxieMixerController trainerMixer;
    public Image trainerClassImage;
    public Image trainerAffinityImage;
    public Image[] trainerStarImages;
    public TextMeshProUGUI trainerNameText;
    public TextMeshProUGUI trainerLevelText;
    public Image[] trainerPartImages;
    public TextMeshProUGUI[] trainerPartLevelTexts;
    public TextMeshProUGUI[] trainerPartNameTexts;
    public GameObject[] trainerPartSelectedFrames;

    [Header("Prefab Components - Trainer Button")]
    public CanvasGroup trainButtonGroup;
    public TextMeshProUGUI spendCostText;

    [Header("Prefab Components - Filter Level")]
    public GameObject[] filterLevelFocusedObjects;
    public GameObject[] filterLevelUnfocusedObjects;
    public TextMeshProUGUI[] filterLevelFocusedTexts;
    public TextMeshProUGUI[] filterLevelUnfocusedTexts;

    [Header("Prefab Components - Node")]
    public GameObject dojoListContentRoot;
    public GameObject dojoNodePrefab;

    public void DisplayDojoSelectionPanel()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("ButtonClick");
        dojoSelectionPanel.SetActive(true);
    }

    public void CloseDojoSelectionPanel()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("ButtonClick");
        HideDojoSelectionPanel();
    }

    public void HideDojoSelectionPanel()
    {
        dojoSelectionPanel.SetActive(false);
    }

    public void InitializeDojoSelection()
    {
        // Old nodes are cleared before the request so stale entries are gone while the list
        // reloads.
        RemoveAllNodes();
        lobbyController.DisplayConnecting();

        // The callback takes no arguments. It reads the result from
        // APIHelper.instance.getGymListResponse.
        APIHelper.GetGymListService(CheckGetGymListResponseAndInitializeDojoList);
    }

    /// <summary>
    /// The tab count comes from gymBaseObjList, so both filter object arrays need at least that
    /// many entries. RemoveSelection runs before filtering, so no gym stays selected across tabs.
    /// </summary>
    public void SelectFilterIndex(int index)
    {
        selectedIndex = index;
        RemoveSelection();
        FilterListBasedOnIndex();
        for (int i = 0; i < AxieDatabaseHelper.instance.database.gymBaseObjList.Count; i++)
        {
            if (index == i)
            {
                filterLevelFocusedObjects[i].SetActive(true);
                filterLevelUnfocusedObjects[i].SetActive(false);
            }
            else
            {
                filterLevelFocusedObjects[i].SetActive(false);
                filterLevelUnfocusedObjects[i].SetActive(true);
            }
        }
    }

    public void FilterListBasedOnIndex()
    {
        if (dojoNodeControllers != null)
        {
            foreach (DojoNodeController dojoNodeController in dojoNodeControllers)
            {
                // For example, with selectedIndex 1 only level-2 gyms stay active. Other nodes are
                // deactivated but not destroyed.
                if (dojoNodeController.gymRef.level == selectedIndex + 1)
                {
                    dojoNodeController.gameObject.SetActive(true);
                }
                else
                {
                    dojoNodeController.gameObject.SetActive(false);
                }
            }
            // Any selection is dropped whenever the visible set changes. This only happens when
            // nodes exist.
            selectedGymRef = null;
        }
    }

    public void CheckGetGymListResponseAndInitializeDojoList()
    {
        // Success requires a non-null response whose resultCode is the string "0".
        if (APIHelper.instance.getGymListResponse != null && APIHelper.instance.getGymListResponse.resultCode.Equals("0"))
        {
            dojoList = APIHelper.instance.getGymListResponse.GetGymList();
            InitializeDojoList();
        }
        else
        {
            //ERROR
            lobbyController.HideConnecting();
            lobbyController.DisplayErrorPanel(APIHelper.instance.getGymListResponse.resultMessage, false);
        }
    }

    public void RemoveAllNodes()
    {
        if (dojoNodeControllers != null)
        {
            foreach (DojoNodeController dojoNodeController in dojoNodeControllers)
            {
                // The GameObjects are destroyed first. The references are then nulled, so the null
                // checks in the filter and remove methods skip them until the next load.
                Destroy(dojoNodeController.gameObject);
            }
            selectedGymRef = null;
            dojoList = null;
            dojoNodeControllers = null;
        }
    }

    public void InitializeDojoList()
    {
        for (int i = 0; i < AxieDatabaseHelper.instance.database.gymBaseObjList.Count; i++)
        {
            // GetGymBase takes a one-based level, so tab i is labelled with the name of the level
            // i + 1 gym base.
            GymBaseObj gymBase = AxieDatabaseHelper.GetGymBase(i + 1);
            filterLevelFocusedTexts[i].text = gymBase.name;
            filterLevelUnfocusedTexts[i].text = gymBase.name;
        }

        dojoNodeControllers = new DojoNodeController[dojoList.Count];

        for (int i = 0; i < dojoList.Count; i++)
        {
            GymObj gymObj = dojoList[i];
            if (gymObj != null)
            {
                // Each node is parented under the content root at that root's position and
                // rotation.
                GameObject g = Instantiate(dojoNodePrefab, dojoListContentRoot.transform.position, dojoListContentRoot.transform.rotation, dojoListContentRoot.transform);
                DojoNodeController gymNodeController = g.GetComponent<DojoNodeController>();
                // SetGym must come first because DisplayNode reads the gym and this controller's
                // selectedIndex.
                gymNodeController.SetGym(this, gymObj, i);
                gymNodeController.DisplayNode();

                dojoNodeControllers[i] = gymNodeController;
            }
        }

        // The filter reuses the existing selectedIndex. Selection is then cleared, the trainer
        // panel is hidden, and the loading indicator is closed once the panel is shown.
        FilterListBasedOnIndex();
        RemoveSelection();
        dojoMasterRoot.SetActive(false);
        DisplayDojoSelectionPanel();
        lobbyController.HideConnecting();
    }

    public void RemoveSelection()
    {
        foreach (DojoNodeController dojoNodeController in dojoNodeControllers)
        {
            dojoNodeController.SetSelected(false);
        }
        // With null, SelectGym only hides the trainer panel and leaves selectedGymRef unchanged.
        SelectGym(null);
    }

    public void RefreshSelected(GymObj gymObj)
    {
        foreach (DojoNodeController dojoNodeController in dojoNodeControllers)
        {
            // A node is framed when its gymRef.Equals the given gym; every other node is unframed.
            dojoNodeController.SetSelected(dojoNodeController.gymRef.Equals(gymObj));
        }
    }

    public void SelectGym(GymObj gymObj)
    {
        if (gymObj == null)
        {
            dojoMasterRoot.SetActive(false);
        }
        else
        {
            selectedGymRef = gymObj;
            // The session now holds this gym. InitiateTraining and DojoResultController read it
            // back from the session.
            AxieSessionHelper.SetTrainingGym(selectedGymRef);

            axieRef = AxieSessionHelper.GetTrainingAxie();
            partRef = AxieSessionHelper.GetTrainingPart();

            RefreshSelected(gymObj);
            dojoMasterRoot.SetActive(true);

            Axie trainerAxie = gymObj.trainer;
            int gradeRef = TrainingHelper.GetTrainingGrade(axieRef, partRef, trainerAxie);

            //Trainer Axie Info
            trainerMixer.axie = trainerAxie;
            trainerMixer.InitiateMix();
            trainerClassImage.sprite = trainerAxie.axieBase.classSprite;
            // If the affinity is none of the three types, the image keeps the sprite from the
            // previous selection.
            if (trainerAxie.axieBase.baseAffinity.Equals(AxieGemType.Moon))
            {
                trainerAffinityImage.sprite = moonSprite;
            }
            else if (trainerAxie.axieBase.baseAffinity.Equals(AxieGemType.Sun))
            {
                trainerAffinityImage.sprite = sunSprite;
            }
            else if (trainerAxie.axieBase.baseAffinity.Equals(AxieGemType.Star))
            {
                trainerAffinityImage.sprite = starSprite;
            }

            // Stars use the same four-slot rule as the list nodes, so a grade of 3 lights slots 0
            // to 2.
            for (int i = 0; i < 4; i++)
            {
                if (i < gradeRef)
                {
                    trainerStarImages[i].sprite = starOnSprite;
                }
                else
                {
                    trainerStarImages[i].sprite = starOffSprite;
                }
            }

            trainerNameText.text = trainerAxie.name;
            trainerLevelText.text = trainerAxie.level.ToString();

            // The trainer needs at least six parts. A part's frame is shown when its type equals
            // the training part's type, which marks the part that will be trained against.
            for (int i = 0; i < 6; i++)
            {
                Part part = trainerAxie.parts[i];
                trainerPartImages[i].sprite = part.partBase.image;
                trainerPartNameTexts[i].text = part.partBase.partName;
                trainerPartLevelTexts[i].text = "Lv " + part.level.ToString();
                trainerPartSelectedFrames[i].SetActive(partRef.type.Equals(part.type));
            }

            //Button
            if (trainerAxie.id.Equals(axieRef.id))
            {
                spendCostText.text = "NOT POSSIBLE";
                trainButtonGroup.interactable = false;
                trainButtonGroup.alpha = 0.5f;
            }
            else
            {
                int shardCount = gymObj.gymBaseObj.shardCost;
                spendCostText.text = "SPEND " + shardCount.ToString();
                // The button is enabled only when the cost is no more than the wallet balance, so
                // a cost equal to the balance is allowed.
                if (shardCount > AxieSessionHelper.GetAccountWallet().shardAmount)
                {
                    trainButtonGroup.interactable = false;
                    trainButtonGroup.alpha = 0.5f;
                }
                else
                {
                    trainButtonGroup.interactable = true;
                    trainButtonGroup.alpha = 1f;
                }
            }
        }
    }

    public void InitiateTraining()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("ButtonClick");

        // The button is disabled before sending so it cannot trigger a second request while this
        // one is pending.
        trainButtonGroup.interactable = false;
        trainButtonGroup.alpha = 0.5f;

        string accountId = AxieSessionHelper.GetAccountWallet().id;

        string axieId = AxieSessionHelper.GetTrainingAxie().id;
        string partId = AxieSessionHelper.GetTrainingPart().partBase.partId;

        string gymId = AxieSessionHelper.GetTrainingGym().id;

        InitiateTrainingRequestData requestData = new InitiateTrainingRequestData(accountId, axieId, partId, gymId);

        InitiateTrainingRequest initiateTrainingRequest = new InitiateTrainingRequest();
        initiateTrainingRequest.data = requestData;

        lobbyController.DisplayConnecting();
        // Clearing the stored response means the callback's null check cannot pass on a result
        // left from an earlier request.
        APIHelper.instance.initiateTrainingResponse = null;
        APIHelper.InitiateTraining(initiateTrainingRequest, CheckInitiateTrainingAndDisplayResult);
    }

    public void CheckInitiateTrainingAndDisplayResult()
    {
        if (APIHelper.instance.initiateTrainingResponse != null && APIHelper.instance.initiateTrainingResponse.resultCode.Equals("0"))
        {
            DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("Positive");

            HideDojoSelectionPanel();
            InitiateTrainingResponseData responseData = APIHelper.instance.initiateTrainingResponse.data;
            // Shards are deducted by the cost the server reports in the training session, not by
            // the gym's listed cost.
            AxieSessionHelper.UpdateShardAmount(-responseData.trainingSession.shardCost);
            // The session axie is updated before the lobby and part selector reload from it.
            // DojoResultController reads the same response, so it is built after these updates.
            AxieSessionHelper.UpdateAxieInList(responseData.newAxiePartExtData);
            lobbyController.SyncLobbyUI();
            partSelectController.ReloadAxieFromSession();
            dojoResultController.InitializeDojoResult();
            dojoResultController.DisplayDojoResult();
        }
        else
        {
            lobbyController.HideConnecting();
            lobbyController.DisplayErrorPanel(APIHelper.instance.initiateTrainingResponse.resultMessage, false);
        }

        // The button is re-enabled after either outcome, and HideConnecting runs at the end in
        // both cases.
        trainButtonGroup.interactable = true;
        trainButtonGroup.alpha = 1f;

        lobbyController.HideConnecting();
    }
}
