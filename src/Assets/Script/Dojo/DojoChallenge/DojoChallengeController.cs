/*
 * Runs the dojo challenge screen. Opening it requests the gym list and then the player's gym owner
 * sessions. It spawns one node per gym, shows those matching the level tab, and displays the
 * panel. Selecting a gym fills the dojo master view with the trainer's look, affinity, primal
 * core, stats and six parts. RefreshChallengeButton then picks between an abandon button and an
 * enabled or disabled challenge button. A refresh merges fresh gym data into the existing GymObj
 * instances so nodes keep their references, and Update reruns lock timers and button state every
 * frame. Challenging opens the axie selector; abandoning asks for confirmation, then shows
 * earnings and refreshes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DarkTonic.MasterAudio;
using System;

public class DojoChallengeController : MonoBehaviour
{

    public GameObject dojoChallengePanel;
    public ConfirmationController confirmationController;
    public ObtainedController obtainedController;
    public AxieTransitionController transitionController;
    public AxieLobbyController lobbyController;
    public DojoAxieSelectController dojoAxieSelectController;
    /* Info */
    public DojoChallengeNodeController[] dojoChallengeNodeControllers;
    /// <summary>
    /// Zero-based level tab. FilterListBasedOnIndex shows gyms whose level is selectedIndex + 1.
    /// </summary>
    public int selectedIndex;
    /// <summary>
    /// Replaced on full initialization and kept across refreshes, where MergeDojoList updates its
    /// items in place. RemoveAllNodes sets it to null.
    /// </summary>
    public List<GymObj> dojoList;
    /// <summary>
    /// Owner sessions from the last response, also stored in AxieSessionHelper. IsOwningMaxDojo
    /// counts from this list.
    /// </summary>
    public List<GymOwnerSessionObj> gymOwnerSessionList;
    public GymObj selectedGymRef;
    public Sprite moonSprite;
    public Sprite sunSprite;
    public Sprite starSprite;
    /// <summary>
    /// The number of active owned gyms at which challenging is blocked.
    /// </summary>
    public int maxDojoCount = 3;

    /* Dojo master */
    public GameObject dojoMasterRoot;
    public AxieMixerController trainerMixer;
    public Image trainerImage;
    public Image trainerClassImage;
    public Image trainerAffinityImage;
    public Image trainerPrimalCoreImage;
    public TextMeshProUGUI trainerNameText;
    public TextMeshProUGUI trainerLevelText;
    public TextMeshProUGUI trainerSpiritGradeText;
    public TextMeshProUGUI trainerMasteryText;

    /// <summary>
    /// These three arrays are indexed by part slot; SelectGym writes slots 0 to 5.
    /// </summary>
    public Image[] trainerPartImages;
    public TextMeshProUGUI[] trainerPartLevelTexts;
    public TextMeshProUGUI[] trainerPartNameTexts;
    public GameObject[] trainerPartSelectedFrames;
    public CanvasGroup challengeButtonGroup;
    public TextMeshProUGUI spendCostText;

    /// <summary>
    /// Indexed by level tab. They need one entry per gym base in the database.
    /// </summary>
    public GameObject[] filterLevelFocusedObjects;
    public GameObject[] filterLevelUnfocusedObjects;
    public TextMeshProUGUI[] filterLevelFocusedTexts;
    public TextMeshProUGUI[] filterLevelUnfocusedTexts;
    public GameObject challengeButton;
    public GameObject sparButton;
    public GameObject abandonButton;
    public GameObject dojoListContentRoot;
    public GameObject dojoNodePrefab;
    #region Mono Behaviour

    public void DisplayDojoChallengePanel()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        dojoChallengePanel.SetActive(true);
    }

    public void CloseDojoChallengePanel()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        HideDojoChallengePanel();
    }

    public void HideDojoChallengePanel()
    {
        dojoChallengePanel.SetActive(false);
    }

    /// <summary>
    /// Refresh path: existing nodes and GymObj instances are kept and updated.
    /// InitializeDojoChallenge instead destroys and rebuilds them.
    /// </summary>
    public void RefreshDojoChallenge()
    {
        lobbyController.DisplayConnecting();
        APIHelper.GetGymListService(CheckGetGymListResponseAndGetGymOwnerSessionListForRefresh);
    }

    public void CheckGetGymListResponseAndGetGymOwnerSessionListForRefresh()
    {
        if (APIHelper.instance.getGymListResponse != null
            && APIHelper.instance.getGymListResponse.resultCode.Equals("0"))
        {
            // Merges into the current list instead of replacing it, so node gymRef and
            // selectedGymRef still point at live objects.
            MergeDojoList(APIHelper.instance.getGymListResponse.GetGymList());
            APIHelper.GetGymOwnerSessionsService(AxieSessionHelper.GetAccountWallet().id, CheckGetGymOwnerSessionsResponseAndRefreshDojoList);
        }
        else
        {
            lobbyController.HideConnecting();
            lobbyController.DisplayErrorPanel(APIHelper.instance.getGymListResponse.resultMessage, false);
        }
    }

    /// <summary>
    /// Updates only gyms already present, matched by id. Gyms new in the response are not added,
    /// gyms absent from it remain, and nothing happens when the current list is empty.
    /// </summary>
    public void MergeDojoList(List<GymObj> newGymList)
    {
        if (dojoList != null && dojoList.Count > 0)
        {
            foreach (GymObj gym in newGymList)
            {
                GymObj existingGym = getGymFromCurrentList(gym.id);
                if (existingGym != null)
                {
                    existingGym.mergeWith(gym);
                }
            }
        }
    }

    /// <summary>
    /// Linear search by id that returns the first match or null.
    /// </summary>
    public GymObj getGymFromCurrentList(string id)
    {
        foreach (GymObj gym in dojoList)
        {
            if (gym.id.Equals(id))
            {
                return gym;
            }
        }
        return null;
    }

    public void CheckGetGymOwnerSessionsResponseAndRefreshDojoList()
    {
        if (APIHelper.instance.getGymOwnerSessionsResponse != null
            && APIHelper.instance.getGymOwnerSessionsResponse.resultCode.Equals("0"))
        {
            gymOwnerSessionList = APIHelper.instance.getGymOwnerSessionsResponse.data;
            // Stored in the session as well, where DojoAxieSelectController reads it to mark
            // occupied axies.
            AxieSessionHelper.SetGymOwnerSessionList(gymOwnerSessionList);

            RefreshDojoList();
        }
        else
        {
            lobbyController.HideConnecting();
            lobbyController.DisplayErrorPanel(APIHelper.instance.getGymOwnerSessionsResponse.resultMessage, false);
        }
    }

    public void RefreshDojoList()
    {
        foreach (DojoChallengeNodeController dojoChallengeNodeController in dojoChallengeNodeControllers)
        {
            dojoChallengeNodeController.RefreshGym();
        }
        // Re-selecting redraws the master view from the merged data. A null selection just hides
        // it.
        SelectGym(selectedGymRef);
        lobbyController.HideConnecting();
    }

    /// <summary>
    /// Full load chain: gym list, then owner sessions, then InitializeDojoList. The connecting
    /// overlay stays up until the last step or an error.
    /// </summary>
    public void InitializeDojoChallenge()
    {
        RemoveAllNodes();
        lobbyController.DisplayConnecting();
        APIHelper.GetGymListService(CheckGetGymListResponseAndGetGymOwnerSessionList);
    }

    public void SelectFilterIndex(int index)
    {
        selectedIndex = index;
        // Selection is cleared before filtering because the selected gym may be on another tab.
        RemoveSelection();
        FilterListBasedOnIndex();

        // Shows the focused variant for the chosen tab and the unfocused variant for every other
        // tab.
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
        if (dojoChallengeNodeControllers != null)
        {
            foreach (DojoChallengeNodeController dojoChallengeNodeController in dojoChallengeNodeControllers)
            {
                // Example: selectedIndex 0 shows only level 1 gyms and hides the rest.
                if (dojoChallengeNodeController.gymRef.level == (selectedIndex + 1))
                {
                    dojoChallengeNodeController.gameObject.SetActive(true);
                }
                else
                {
                    dojoChallengeNodeController.gameObject.SetActive(false);
                }
            }

            // Dropped because the selected gym may now be hidden.
            selectedGymRef = null;

        }
    }

    public void DisplayAxieSelectionPopup()
    {
        if (dojoAxieSelectController != null)
        {
            // InitPanel rebuilds the axie list from the current sessions before the panel is
            // shown.
            dojoAxieSelectController.InitPanel();
            dojoAxieSelectController.DisplayPanel();
        }
    }

    public void CheckGetGymListResponseAndGetGymOwnerSessionList()
    {
        if (APIHelper.instance.getGymListResponse != null
            && APIHelper.instance.getGymListResponse.resultCode.Equals("0"))
        {
            // Replaces the list wholesale, unlike the refresh path, which merges.
            dojoList = APIHelper.instance.getGymListResponse.GetGymList();
            APIHelper.GetGymOwnerSessionsService(AxieSessionHelper.GetAccountWallet().id, CheckGetGymOwnerSessionsResponseAndInitializeDojoList);
        }
        else
        {
            lobbyController.HideConnecting();
            lobbyController.DisplayErrorPanel(APIHelper.instance.getGymListResponse.resultMessage, false);
        }
    }

    public void CheckGetGymOwnerSessionsResponseAndInitializeDojoList()
    {
        if (APIHelper.instance.getGymOwnerSessionsResponse != null
            && APIHelper.instance.getGymOwnerSessionsResponse.resultCode.Equals("0"))
        {
            gymOwnerSessionList = APIHelper.instance.getGymOwnerSessionsResponse.data;
            AxieSessionHelper.SetGymOwnerSessionList(gymOwnerSessionList);

            // Builds the nodes only after the sessions arrive, so ownership data is set before any
            // button state is computed.
            InitializeDojoList();
        }
        else
        {
            lobbyController.HideConnecting();
            lobbyController.DisplayErrorPanel(APIHelper.instance.getGymOwnerSessionsResponse.resultMessage, false);
        }
    }

    public void RemoveAllNodes()
    {
        if (dojoChallengeNodeControllers != null)
        {
            foreach (DojoChallengeNodeController nodeController in dojoChallengeNodeControllers)
            {
                Destroy(nodeController.gameObject);
            }
            // Selection and gym list are cleared together with the nodes that reference them.
            selectedGymRef = null;
            dojoList = null;
            dojoChallengeNodeControllers = null;
        }
    }

    public void InitializeDojoList()
    {
        // FilterIndexes
        for (int i = 0; i < AxieDatabaseHelper.instance.database.gymBaseObjList.Count; i++)
        {
            // Gym bases are looked up by 1-based level, so tab i is named after level i + 1.
            GymBaseObj gymBaseObj = AxieDatabaseHelper.GetGymBase((i + 1));
            filterLevelFocusedTexts[i].text = gymBaseObj.name;
            filterLevelUnfocusedTexts[i].text = gymBaseObj.name;
        }

        // Sized to dojoList so index i matches dojoList[i]. The same index is passed to SetGym.
        dojoChallengeNodeControllers = new DojoChallengeNodeController[dojoList.Count];

        for (int i = 0; i < dojoList.Count; i++)
        {
            GymObj gymObj = dojoList[i];

            if (gymObj != null)
            {
                GameObject nodeObj = Instantiate(dojoNodePrefab, dojoListContentRoot.transform.position,
                    dojoListContentRoot.transform.rotation, dojoListContentRoot.transform);

                DojoChallengeNodeController nodeController = nodeObj.GetComponent<DojoChallengeNodeController>();
                nodeController.SetGym(this, gymObj, i);
                // Nodes start hidden. FilterListBasedOnIndex then shows those at the current tab's
                // level.
                nodeController.HideNode();

                dojoChallengeNodeControllers[i] = nodeController;
            }
        }

        FilterListBasedOnIndex();

        // Clears every node's highlight and, through SelectGym(null), hides the master view.
        RemoveSelection();

        dojoMasterRoot.SetActive(false);
        DisplayDojoChallengePanel();
        lobbyController.HideConnecting();
    }

    public void RemoveSelection()
    {
        // Set status on all 
        foreach (DojoChallengeNodeController nodeController in dojoChallengeNodeControllers)
        {
            nodeController.SetSelected(false);
        }
        SelectGym(null);
    }

    public void RefreshSelected(GymObj gymObj)
    {
        foreach (DojoChallengeNodeController nodeController in dojoChallengeNodeControllers)
        {
            // Highlights exactly the nodes whose gymRef equals the given gym and unhighlights all
            // others.
            nodeController.SetSelected(nodeController.gymRef.Equals(gymObj));
        }
    }

    public void SelectGym(GymObj gymObj)
    {
        if (gymObj != null)
        {
            selectedGymRef = gymObj;
            // Also recorded as the training gym through AxieSessionHelper.
            AxieSessionHelper.SetTrainingGym(selectedGymRef);
            RefreshSelected(gymObj);
            dojoMasterRoot.SetActive(true);

            Axie axie = gymObj.trainer;
            
            trainerMixer.axie = axie;
            trainerMixer.InitiateMix();

            trainerClassImage.sprite = axie.axieBase.classSprite;

            // Affinities other than Moon, Sun and Star leave the previous sprite in place.
            if (axie.axieBase.baseAffinity.Equals(AxieGemType.Moon))
            {
                trainerAffinityImage.sprite = moonSprite;
            }
            else if (axie.axieBase.baseAffinity.Equals(AxieGemType.Sun))
            {
                trainerAffinityImage.sprite = sunSprite;
            }
            else if (axie.axieBase.baseAffinity.Equals(AxieGemType.Star))
            {
                trainerAffinityImage.sprite = starSprite;
            }

            // Primal core
            if (selectedGymRef.gymTrainerPrimalEffectId != null && !selectedGymRef.gymTrainerPrimalEffectId.Equals("") && !selectedGymRef.gymTrainerPrimalEffectId.Equals("null"))
            {
                PrimalCoreObj primalCoreObj = AxieDatabaseHelper.GetPrimalCoreFromEffectBaseId(selectedGymRef.gymTrainerPrimalEffectId);
                trainerPrimalCoreImage.sprite = ResourceHelper.LoadPrimalSprite(primalCoreObj.primalCoreBase.name);
                trainerPrimalCoreImage.gameObject.SetActive(true);
            }
            else
            {
                // Reached when the primal effect id is null, empty or the literal text "null". The
                // image is then cleared and hidden.
                trainerPrimalCoreImage.sprite = null;
                trainerPrimalCoreImage.gameObject.SetActive(false);
            }

            trainerNameText.text = axie.name;
            trainerLevelText.text = axie.level.ToString();
            trainerSpiritGradeText.text = axie.spiritGrade.ToString();
            trainerMasteryText.text = axie.mastery.ToString();

            string trainerGymSkill = gymObj.trainerSkill;
            // A missing skill string falls back to six colon-separated zero fields, one per part,
            // before SetSkill runs.
            if (trainerGymSkill == null || trainerGymSkill.Equals("") || trainerGymSkill.Equals("null"))
            {
                trainerGymSkill = "00:00:00:00:00:00";
            }
            axie.SetSkill(trainerGymSkill);

            // Reads six part slots, so axie.parts and the three trainer part arrays must each have
            // at least six entries.
            for (int i = 0; i < 6; i++)
            {
                Part part = axie.parts[i];
                AxieSkillBase axieSkillBase = part.GetAxieSkillBase(axie.isMonster);

                trainerPartImages[i].sprite = part.partBase.image;
                trainerPartNameTexts[i].text = axieSkillBase.partName;
                trainerPartLevelTexts[i].text = "Lv " + axieSkillBase.level;
            }

            RefreshChallengeButton();
        }
        else
        {
            dojoMasterRoot.SetActive(false);
        }
    }

    /// <summary>
    /// Counts sessions that are Pending with endDate at or below zero. Example: with maxDojoCount
    /// 3, three such sessions return true.
    /// </summary>
    public bool IsOwningMaxDojo()
    {
        int ownerCount = 0;
        if(gymOwnerSessionList != null)
        {
            foreach(GymOwnerSessionObj gymOwnerSession in gymOwnerSessionList)
            {
                if(gymOwnerSession.status.Equals("Pending") && gymOwnerSession.endDate <= 0)
                {
                    ownerCount = ownerCount + 1;
                }
            }
        }
        if(ownerCount >= maxDojoCount)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Runs every frame from Update as well as after a selection. It does nothing while no gym is
    /// selected.
    /// </summary>
    public void RefreshChallengeButton()
    {
        if (selectedGymRef != null)
        {
            int challengeCost = selectedGymRef.gymBaseObj.challengeCost;
            spendCostText.text = "CHALLENGE         " + challengeCost.ToString();

            // The player's AuthBadge item count, which challengeCost is compared against.
            int accountShardQuantity = AxieSessionHelper.GetAccountItemQuantityByType(ItemBaseType.AuthBadge);
            DateTime nextChallengeDate = DateUtil.UnixTimeStampToDateTime(selectedGymRef.nextChallengeDate);
            DateTime now = DateTime.Now;
            
            // On the player's own gym, only the abandon button is shown.
            if (selectedGymRef.ownerAccount.id.Equals(AxieSessionHelper.GetAccountWallet().id))
            {
                challengeButton.SetActive(false);
                abandonButton.SetActive(true);
                sparButton.SetActive(false);
            }
            else
            {
                // The max-dojo check wins over cooldown and cost. Its text replaces the cost
                // label.
                if (IsOwningMaxDojo())
                {
                    challengeButton.SetActive(true);
                    abandonButton.SetActive(false);
                    sparButton.SetActive(false);
                    spendCostText.text = "MAXED DOJO";
                    challengeButtonGroup.interactable = false;
                    challengeButtonGroup.alpha = 0.5f;
                }
                else
                {
                    challengeButton.SetActive(true);
                    abandonButton.SetActive(false);
                    sparButton.SetActive(false);
                    // Checked in order: cooldown until nextChallengeDate, then too few badges,
                    // then an invalid default team. Any one of them disables the button at alpha
                    // 0.5.
                    if (nextChallengeDate > now)
                    {
                        challengeButtonGroup.interactable = false;
                        challengeButtonGroup.alpha = 0.5f;
                    }
                    else if (challengeCost > accountShardQuantity)
                    {
                        challengeButtonGroup.interactable = false;
                        challengeButtonGroup.alpha = 0.5f;
                    }
                    else if (!AxieSessionHelper.GetDefaultTeam().isValid)
                    {
                        challengeButtonGroup.interactable = false;
                        challengeButtonGroup.alpha = 0.5f;
                    }
                    else
                    {
                        challengeButtonGroup.interactable = true;
                        challengeButtonGroup.alpha = 1f;
                    }
                }
            }
        }
    }

    /* CHALLENGE */
    public void AttemptAbandonGym()
    {
        // Only gyms with an owner session id can be abandoned. AbandonGym runs if the player
        // confirms.
        if (selectedGymRef != null)
        {
            if (selectedGymRef.gymOwnerSessionId != null)
            {
                confirmationController.GetConfirmation("Are you sure?", AbandonGym, null);
            }
        }
    }

    public void AbandonGym()
    {
        if (selectedGymRef != null)
        {
            // Checked again here because AbandonGym is public and can be reached without the
            // confirmation step.
            if (selectedGymRef.gymOwnerSessionId != null)
            {
                lobbyController.DisplayConnecting();
                APIHelper.AbandonGym(AxieSessionHelper.GetAccountWallet().id, selectedGymRef.gymOwnerSessionId, CheckAbandonGymAndRefresh);
            }
        }
    }

    public void CheckAbandonGymAndRefresh()
    {
        if (APIHelper.instance.abandonGymResponse != null
            && APIHelper.instance.abandonGymResponse.resultCode.Equals("0"))
        {
            // Starts a refresh with its own connecting overlay, then builds the earnings list.
            // ResetObtainedList clears earlier entries first.
            RefreshDojoChallenge();
            obtainedController.ResetObtainedList();
            int shardEarned = APIHelper.instance.abandonGymResponse.data.shardEarned;
            int dojoPointEarned = APIHelper.instance.abandonGymResponse.data.dojoPointEarned;
            int honorCore = APIHelper.instance.abandonGymResponse.data.honorCoreEarned;
            if (shardEarned > 0)
            {
                obtainedController.SetShardObtained(shardEarned);
            }
            if (dojoPointEarned > 0)
            {
                obtainedController.SetDojoPointObtained(dojoPointEarned);
            }
            if(honorCore > 0)
            {
                obtainedController.SetHonorCoreObtained(honorCore);
            }
            // The obtained panel appears only if at least one of shard, dojo point or honor core
            // earned is positive.
            if (shardEarned > 0 || dojoPointEarned > 0 || honorCore > 0)
            {
                obtainedController.SetTitle("Dojo Earning Collected");
                obtainedController.DisplayObtainedPanel();
            }
        }
        else
        {
            lobbyController.HideConnecting();
            lobbyController.DisplayErrorPanel(APIHelper.instance.abandonGymResponse.resultMessage, false);
        }
    }

    public void ChallengeDojo()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        // Opens the axie selector only. DojoAxieSelectController.SelectAxie starts the challenge
        // through the lobby.
        DisplayAxieSelectionPopup();
    }

    public void LoadChallengeDojoMode()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        // Full reload: destroys the current nodes and fetches everything again.
        InitializeDojoChallenge();
    }

    #endregion

    /// <summary>
    /// Every frame, loaded nodes update their lock countdowns and the challenge button is
    /// recomputed. This lets a finished cooldown or a change in badges re-enable the button without
    /// player input.
    /// </summary>
    private void Update()
    {
        if (dojoChallengeNodeControllers != null)
        {
            foreach(DojoChallengeNodeController dojoChallengeNodeController in dojoChallengeNodeControllers)
            {
                if (dojoChallengeNodeController.loaded)
                {
                    dojoChallengeNodeController.RefreshLockTime();
                }
            }
        }

        RefreshChallengeButton();
    }
}
