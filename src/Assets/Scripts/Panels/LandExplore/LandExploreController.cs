/*
 * Drives the land-scouting panel. It loads the account's scout sessions from the server, builds
 * one node per session plus an optional empty node for starting a new scout, and sends scout,
 * rescout, speed-up, cancel and explore requests. Each request shows the connecting indicator and
 * passes APIHelper a callback, and the callback reads the matching response stored on
 * APIHelper.instance. On success most callbacks reload everything through InitializeLandExplore
 * and adjust local wallet counters (energy, gems, honor plates) so the lobby display updates
 * without another fetch. sessionList must be loaded before any rebuild, and exploringSessionNode
 * carries the target node from a confirmation dialog into its request and callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using DarkTonic.MasterAudio;

public class LandExploreController : MonoBehaviour
{
    /// <summary>
    /// Set back to false after every successful session fetch; nothing in this class reads it.
    /// </summary>
    public bool stopRefreshing = false;
    /// <summary>
    /// Set by InitiateExplore and read by CheckInitiateExploreResponse to decide whether the
    /// explore cost is taken from honor plates or from energy.
    /// </summary>
    public bool useHonorPlates = false;

    /// <summary>
    /// Floor for the number of session slots, so the empty node can appear even when the wallet's
    /// scoutingLimit is lower than this.
    /// </summary>
    public int baseScoutingSessions = 3;
    /// <summary>
    /// Added to the local daily energy count after a successful single scout or rescout.
    /// </summary>
    public int scoutEnergyRequired = 1;
    public int energyRequired = 5;
    public int axpPerChimera = 50;

    //MASS BUTTONS TOP
    public CanvasGroup massRescoutButtonGroup, massSpeedScoutButtonGroup;
    public TextMeshProUGUI massRescoutCostText, massSpeedUpCostText;
    /// <summary>
    /// Rebuilt by RefreshMassButtons. The mass requests send these ids, and the mass callbacks use
    /// their Count to charge gems or energy locally.
    /// </summary>
    public List<string> massRescoutSessionIdList, massSpeedUpSessionIdList;

    // REFS
    public GameObject landExplorePanel;
    public AxieLobbyController lobbyController;
    public ConfirmationController confirmationController;
    public LandExploreAxieSelectController landExploreAxieSelectController;
    public LandExploreMapController landExploreMapController;
    public ScrollRect scrollRect;
    public List<LandExploreNodeController> landExploreNodeControllers;
    /// <summary>
    /// Null from the start of InitializeLandExplore until the fetch succeeds. InitializeSessionList
    /// and RefreshMassButtons iterate it without a null check, so they must only run once it is
    /// loaded.
    /// </summary>
    public List<ScoutSessionObj> sessionList;
    /// <summary>
    /// emptySessionNode is the node without a session that starts a new scout, and stays null when
    /// no slot is free. exploringSessionNode is the node that a pending confirmation or request
    /// acts on.
    /// </summary>
    public LandExploreNodeController emptySessionNode, exploringSessionNode;
    /// <summary>
    /// Index into axieList, reset to 0 on every rebuild of the node list.
    /// </summary>
    public int selectedAxieIndex;
    public List<Axie> axieList;
    /// <summary>
    /// Index into axieList of the axie whose session was just harvested, or -1 for none. It
    /// triggers the "scout again" prompt on the next rebuild.
    /// </summary>
    public int recentlyHarvestedAxieIndex = -1;
    
    //UI ELEMENT
    public TextMeshProUGUI maxScoutText,dailyLimitText,explorePointText;

    //UI ELEMENTS
    public GameObject sessionListContentRoot, landExploreNodePrefab;
    /// <summary>
    /// Normalized horizontal scroll position (0 to 1) to restore after a rebuild, or -1 when there
    /// is nothing to restore.
    /// </summary>
    public float stickyPosition = -1;

    public void LoadLandExplore()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        InitializeLandExplore();
    }

    public void DisplayLandExplorePanel()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        landExplorePanel.SetActive(true);
    }

    public void CloseLandExplorePanel()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        HideLandExplorePanel();
    }

    public void HideLandExplorePanel()
    {
        landExplorePanel.SetActive(false);
    }

    /// <summary>
    /// Forces the canvas and the content's layout components to recalculate, then toggles the
    /// scroll rect off and on, so the content width reflects the newly instantiated nodes before
    /// the saved position is applied. The position is reset to -1 so a later call does not apply it
    /// again.
    /// </summary>
    public void ForceScrollRectMin()
    {
        Canvas.ForceUpdateCanvases();
        scrollRect.content.GetComponent<HorizontalLayoutGroup>().CalculateLayoutInputHorizontal();
        scrollRect.content.GetComponent<ContentSizeFitter>().SetLayoutHorizontal();
        scrollRect.gameObject.SetActive(false);
        scrollRect.gameObject.SetActive(true);

        if(stickyPosition >= 0)
        {
            scrollRect.horizontalNormalizedPosition = stickyPosition;
            stickyPosition = -1;
        }
    }
    
    /// <summary>
    /// Full reload. It saves the scroll position, destroys the nodes and clears sessionList and the
    /// harvested index, then fetches sessions; CheckGetExploreSessionsResponse continues from
    /// there. Because the harvested index is cleared, the "scout again" prompt only follows the
    /// local RefreshLandExplore path.
    /// </summary>
    public void InitializeLandExplore()
    {
        //SCROLL
        stickyPosition = scrollRect.horizontalNormalizedPosition;

        RemoveAllNodes();
        sessionList = null;
        recentlyHarvestedAxieIndex = -1;

        lobbyController.DisplayConnecting();
        APIHelper.GetExploreSessions(CheckGetExploreSessionsResponse, AxieSessionHelper.GetAccountWallet().id);
    }

    /// <summary>
    /// Writes used/limit pairs; for example 2 sessions with a scoutingLimit of 4 shows "2/4". This
    /// display uses the raw scoutingLimit, without the baseScoutingSessions floor applied in
    /// InitializeSessionList.
    /// </summary>
    public void UpdateExploreInfo()
    {
        AccountWalletObj accountWalletObj = AxieSessionHelper.GetAccountWallet();
        int count = accountWalletObj.AccountStat.dailyExploreCount;
        int limit = accountWalletObj.enlistLimit;
        int scoutingCount = sessionList != null ? sessionList.Count : 0;
        int scoutingLimit = accountWalletObj.scoutingLimit;
        dailyLimitText.text = count.ToString() + "/" + limit.ToString();
        maxScoutText.text = scoutingCount.ToString() + "/" + scoutingLimit.ToString();
        explorePointText.text = accountWalletObj.AccountStat.explorePoints.ToString();
    }
    
    /// <summary>
    /// Sorts unexplored sessions (explored == 0) into two groups. Finished sessions with land keys
    /// whose land is under 8 in both x and y are rescout candidates, and sessions still running are
    /// speed-up candidates. Finished sessions with blank keys or larger land go into neither list.
    /// </summary>
    public void RefreshMassButtons()
    {
        confirmationController.HideConfirmationPanel();
        long currentDate = DateUtil.GetCurrentUnixTimestamp();
        massRescoutSessionIdList = new List<string>();
        massSpeedUpSessionIdList = new List<string>();

        foreach (ScoutSessionObj sessionObj in sessionList)
        {
            if (sessionObj.explored == 0)
            {
                if (currentDate >= sessionObj.completeDate)
                {
                    if (StringUtil.IsNotBlank(sessionObj.landKeys))
                    {
                        LandBaseObj landBaseObj = AxieDatabaseHelper.GetLandBaseByKey(sessionObj.landKeys);

                        // Both sides must be under 8; for example, 8 by 4 land is excluded.
                        if (landBaseObj.xCount < 8 && landBaseObj.yCount < 8)
                        {
                            massRescoutSessionIdList.Add(sessionObj.id);
                        }
                    }
                }
                else
                {
                    massSpeedUpSessionIdList.Add(sessionObj.id);
                }
            }
        }

        //REINIT UI
        if (massRescoutSessionIdList.Count > 0)
        {
            // Rescouting costs one energy per session, matching the Count added to the daily
            // energy in CheckInitiateMassRescoutingResponse.
            int rescoutCost = massRescoutSessionIdList.Count;

            if (AxieSessionHelper.GetAvailableEnergy() >= rescoutCost)
            {
                massRescoutButtonGroup.alpha = 1.0f;
                massRescoutButtonGroup.interactable = true;
                massRescoutCostText.text = rescoutCost.ToString();
            }
            else
            {
                massRescoutButtonGroup.alpha = 0.5f;
                massRescoutButtonGroup.interactable = false;
                massRescoutCostText.text = "?";
            }
        }
        else
        {
            // Empty or unaffordable: the button is faded to half alpha, made non-interactable, and
            // its cost shown as "?".
            massRescoutButtonGroup.alpha = 0.5f;
            massRescoutButtonGroup.interactable = false;
            massRescoutCostText.text = "?";
        }

        if (massSpeedUpSessionIdList.Count > 0)
        {
            // Speed-up cost scales with the session count; for example, 3 running sessions at a
            // gem cost of 10 need 30 gems.
            int speedUpCost = massSpeedUpSessionIdList.Count * AxieFormulaHelper.GetSpeedScoutGemCost();

            if (AxieSessionHelper.GetAccountWallet().gemAmount >= speedUpCost)
            {
                massSpeedScoutButtonGroup.alpha = 1.0f;
                massSpeedScoutButtonGroup.interactable = true;
                massSpeedUpCostText.text = speedUpCost.ToString();
            }
            else
            {
                massSpeedScoutButtonGroup.alpha = 0.5f;
                massSpeedScoutButtonGroup.interactable = false;
                massSpeedUpCostText.text = "?";
            }
        }
        else
        {
            massSpeedScoutButtonGroup.alpha = 0.5f;
            massSpeedScoutButtonGroup.interactable = false;
            massSpeedUpCostText.text = "?";
        }
    }
    
    /// <summary>
    /// Rebuilds the nodes from the in-memory sessionList without fetching, keeping
    /// recentlyHarvestedAxieIndex so the rebuild can offer an immediate scout.
    /// </summary>
    public void RefreshLandExplore()
    {
        // STICKY
        stickyPosition = scrollRect.horizontalNormalizedPosition;
        
        RemoveAllNodes();
        InitializeSessionList();
    }
    
    /// <summary>
    /// Success stores the fetched list and builds the nodes; the connecting indicator is hidden at
    /// the end of InitializeSessionList.
    /// </summary>
    public void CheckGetExploreSessionsResponse()
    {
        if(APIHelper.instance.getExploreSessionsResponse != null && APIHelper.instance.getExploreSessionsResponse.resultCode.Equals("0"))
        {
            sessionList = APIHelper.instance.getExploreSessionsResponse.data;
            InitializeSessionList();
            stopRefreshing = false;
        }
        else
        {
            lobbyController.HideConnecting();
            lobbyController.DisplayErrorPanel(APIHelper.instance.getExploreSessionsResponse.resultMessage, false);
        }
    }

    /// <summary>
    /// Destroys every node's GameObject and clears both node references. The null check makes a
    /// second call do nothing.
    /// </summary>
    public void RemoveAllNodes()
    {
        if(landExploreNodeControllers != null)
        {
            foreach (LandExploreNodeController landExploreNodeController in landExploreNodeControllers)
            {
                Destroy(landExploreNodeController.gameObject);
            }

            landExploreNodeControllers = null;
            emptySessionNode = null;
            exploringSessionNode = null;
        }
    }
    
    /// <summary>
    /// Creates one node under the content root for each non-null session, then adds an empty node
    /// when there is room.
    /// </summary>
    public void InitializeSessionList()
    {
        selectedAxieIndex = 0;
        landExploreNodeControllers = new List<LandExploreNodeController>();
        bool fullSessionList = false;

        for (int i = 0; i < sessionList.Count; i++)
        {
            ScoutSessionObj sessionObj = sessionList[i];

            if(sessionObj != null)
            {
                GameObject landExploreNodePrefabObject = Instantiate(landExploreNodePrefab, sessionListContentRoot.transform.position, sessionListContentRoot.transform.rotation, sessionListContentRoot.transform);
                LandExploreNodeController landExploreNodeController = landExploreNodePrefabObject.GetComponent<LandExploreNodeController>();
                // SetSession returning false marks the list as full. The flag is overwritten on
                // each pass, so only the last session's result decides whether an empty node is
                // added.
                fullSessionList = !landExploreNodeController.SetSession(this, sessionObj);
                landExploreNodeControllers.Add(landExploreNodeController);
            }
        }

        //REINIT MASS UI BUTTONS
        RefreshMassButtons();

        // Uses the larger of the wallet limit and baseScoutingSessions; for example, a limit of 2
        // with a base of 3 gives 3, so an account with 2 sessions still gets an empty node.
        int scoutingLimit = AxieSessionHelper.GetAccountWallet().scoutingLimit <= baseScoutingSessions ? baseScoutingSessions : AxieSessionHelper.GetAccountWallet().scoutingLimit;

        if (!fullSessionList && sessionList.Count < scoutingLimit)
        {
            GameObject landExploreNodePrefabObject = Instantiate(landExploreNodePrefab, sessionListContentRoot.transform.position, sessionListContentRoot.transform.rotation, sessionListContentRoot.transform);
            LandExploreNodeController landExploreNodeController = landExploreNodePrefabObject.GetComponent<LandExploreNodeController>();
            landExploreNodeController.SetSession(this, null);
            landExploreNodeControllers.Add(landExploreNodeController);

            emptySessionNode = landExploreNodeController;

            // After a harvest, puts the same axie on the new empty node and offers to scout with
            // it again. This depends on axieList having been reloaded in RemoveHarvestedSession.
            if (recentlyHarvestedAxieIndex >= 0)
            {
                SelectAxie(recentlyHarvestedAxieIndex);
                AskImmediateScout();
                recentlyHarvestedAxieIndex = -1;
            }
        }
      
        UpdateExploreInfo();
        DisplayLandExplorePanel();

        // Runs after all nodes exist so the layout and the restored scroll position account for
        // them.
        ForceScrollRectMin();

        lobbyController.HideConnecting();
    }
    
    /// <summary>
    /// Which list is used depends on the starter-axie setting, so selectedAxieIndex and
    /// recentlyHarvestedAxieIndex are only meaningful against the list built by the latest call.
    /// </summary>
    public void GetAxieList()
    {
        if (AxieSessionHelper.GetShowStarterAxies())
        {
            axieList = AxieSessionHelper.GetAxieList();
        }
        else
        {
            axieList = AxieSessionHelper.GetAxieListWithoutStarterAxies();
        }
    }

    /// <summary>
    /// Dereferences emptySessionNode, so it must only be reachable while an empty slot exists.
    /// </summary>
    public void DisplayAxieSelection()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        GetAxieList();

        landExploreAxieSelectController.InitiateAxieUIList(axieList, selectedAxieIndex, emptySessionNode.selectedAxieRef);
    }

    /// <summary>
    /// Puts the chosen axie on the empty node and closes the selector; InitiateScouting later reads
    /// the same index.
    /// </summary>
    public void SelectAxie(int axieIndex)
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        selectedAxieIndex = axieIndex;

        emptySessionNode.SetSessionAxie(axieList[selectedAxieIndex]);
        landExploreAxieSelectController.HideLandExploreAxieSelectPanel();
    }

    /// <summary>
    /// Reads axieList[selectedAxieIndex], so axieList must already be loaded by
    /// DisplayAxieSelection or RemoveHarvestedSession.
    /// </summary>
    public void InitiateScouting()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        Axie selectedAxie = axieList[selectedAxieIndex];

        InitiateScoutingRequest initiateScoutingRequest = new InitiateScoutingRequest();
        InitiateScoutingRequestData initiateScoutingRequestData = new InitiateScoutingRequestData(
            AxieSessionHelper.GetAccountWallet().id, 
            selectedAxie.id
        );

        initiateScoutingRequest.data = initiateScoutingRequestData;
        
        lobbyController.DisplayConnecting();
        APIHelper.InitiateScouting(initiateScoutingRequest, CheckInitiateScoutingResponse);
    }
    
    /// <summary>
    /// Success reloads the sessions and adds scoutEnergyRequired to the local daily energy count,
    /// which counts energy used, then refreshes the lobby energy display.
    /// </summary>
    public void CheckInitiateScoutingResponse()
    {
        if (APIHelper.instance.initiateScoutingResponse != null && APIHelper.instance.initiateScoutingResponse.resultCode.Equals("0"))
        {
            InitializeLandExplore();
            AxieSessionHelper.GetAccountWallet().AccountStat.dailyEnergyCount += scoutEnergyRequired;
            lobbyController.UpdateEnergy();
        }
        else
        {
            lobbyController.HideConnecting();
            lobbyController.DisplayErrorPanel(APIHelper.instance.initiateScoutingResponse.resultMessage, false);
        }
    }

    /// <summary>
    /// Cancels the session held by the given node; on success the panel is fully reloaded.
    /// </summary>
    public void CancelSession(LandExploreNodeController landExploreNodeController)
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        GenericScoutingRequest cancelSessionRequest = new GenericScoutingRequest();

        GenericScoutingRequestData cancelSessionRequestData = new GenericScoutingRequestData(
            AxieSessionHelper.GetAccountWallet().id,
            landExploreNodeController.sessionRef.id
        );

        cancelSessionRequest.data = cancelSessionRequestData;

        lobbyController.DisplayConnecting();
        APIHelper.CancelSession(cancelSessionRequest, CheckCancelSessionResponse);
    }

    public void CheckCancelSessionResponse()
    {
        if (APIHelper.instance.cancelSessionResponse != null && APIHelper.instance.cancelSessionResponse.resultCode.Equals("0"))
        {
            InitializeLandExplore();
        }
        else
        {
            lobbyController.HideConnecting();
            lobbyController.DisplayErrorPanel(APIHelper.instance.cancelSessionResponse.resultMessage, false);
        }
    }

    /// <summary>
    /// Stores the node before asking for confirmation. InitiateRescouting reads it on confirm, and
    /// CancelAction clears it on decline.
    /// </summary>
    public void AttemptInitiateRescouting(LandExploreNodeController landExploreNodeController)
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        exploringSessionNode = landExploreNodeController;

        confirmationController.GetConfirmation("Are you sure?", InitiateRescouting, CancelAction);
    }

    public void CancelAction()
    {
        exploringSessionNode = null;
    }

    public void AttemptInitiateSpeedScout(LandExploreNodeController landExploreNodeController)
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        exploringSessionNode = landExploreNodeController;

        // The prompt shows the per-session gem cost, which is also the amount charged locally on
        // success.
        confirmationController.GetConfirmation("Spend " + AxieFormulaHelper.GetSpeedScoutGemCost().ToString() + " Rainbow Gems to speed up?", InitiateSpeedScout, CancelAction);
    }

    /// <summary>
    /// Uses the exploringSessionNode stored by AttemptInitiateSpeedScout.
    /// </summary>
    public void InitiateSpeedScout()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        GenericScoutingRequest speedScoutRequest = new GenericScoutingRequest();

        GenericScoutingRequestData speedScoutRequestData = new GenericScoutingRequestData(
            AxieSessionHelper.GetAccountWallet().id,
            exploringSessionNode.sessionRef.id
        );

        speedScoutRequest.data = speedScoutRequestData;

        lobbyController.DisplayConnecting();
        APIHelper.InitiateSpeedScout(speedScoutRequest, CheckInitiateSpeedScoutResponse);
    }

    /// <summary>
    /// Reads the same initiateScoutingResponse field as scouting and rescouting. On success it
    /// charges one speed-scout gem cost locally.
    /// </summary>
    public void CheckInitiateSpeedScoutResponse()
    {
        if (APIHelper.instance.initiateScoutingResponse != null && APIHelper.instance.initiateScoutingResponse.resultCode.Equals("0"))
        {
            InitializeLandExplore();
            AxieSessionHelper.UpdateGemSpent(AxieFormulaHelper.GetSpeedScoutGemCost());
            lobbyController.UpdateGem();
        }
        else
        {
            lobbyController.HideConnecting();
            lobbyController.DisplayErrorPanel(APIHelper.instance.initiateScoutingResponse.resultMessage, false);
        }
    }

    /// <summary>
    /// No cancel callback is passed, because the mass actions do not set exploringSessionNode and
    /// leave nothing to clear.
    /// </summary>
    public void AttemptInitiateMassSpeedScout()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        
        int gemCost = AxieFormulaHelper.GetSpeedScoutGemCost() * massSpeedUpSessionIdList.Count;
        confirmationController.GetConfirmation("Spend " + gemCost.ToString() + " Rainbow Gems to speed up all?", InitiateMassSpeedScout, null);
    }

    
    public void InitiateMassSpeedScout()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        GenericMassScoutingRequest speedScoutRequest = new GenericMassScoutingRequest();

        GenericMassScoutingRequestData speedScoutRequestData = new GenericMassScoutingRequestData(
            AxieSessionHelper.GetAccountWallet().id,
            massSpeedUpSessionIdList
        );

        speedScoutRequest.data = speedScoutRequestData;

        lobbyController.DisplayConnecting();
        APIHelper.InitiateMassSpeedScout(speedScoutRequest, CheckInitiateMassSpeedScoutResponse);
    }

    /// <summary>
    /// Charges the gem cost times the number of ids in massSpeedUpSessionIdList.
    /// </summary>
    public void CheckInitiateMassSpeedScoutResponse()
    {
        if (APIHelper.instance.initiateMassScoutingResponse != null && APIHelper.instance.initiateMassScoutingResponse.resultCode.Equals("0"))
        {
            InitializeLandExplore();
            AxieSessionHelper.UpdateGemSpent(AxieFormulaHelper.GetSpeedScoutGemCost() * massSpeedUpSessionIdList.Count);
            lobbyController.UpdateGem();
        }
        else
        {
            lobbyController.HideConnecting();
            lobbyController.DisplayErrorPanel(APIHelper.instance.initiateMassScoutingResponse.resultMessage, false);
        }
    }

    /// <summary>
    /// Rescouts the session on the node stored by AttemptInitiateRescouting.
    /// </summary>
    public void InitiateRescouting()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        GenericScoutingRequest rescoutRequest = new GenericScoutingRequest();

        GenericScoutingRequestData rescoutRequestData = new GenericScoutingRequestData(
            AxieSessionHelper.GetAccountWallet().id,
            exploringSessionNode.sessionRef.id
        );

        rescoutRequest.data = rescoutRequestData;

        lobbyController.DisplayConnecting();
        APIHelper.InitiateRescouting(rescoutRequest, CheckInitiateRescoutingResponse);
    }

    public void CheckInitiateRescoutingResponse()
    {
        if (APIHelper.instance.initiateScoutingResponse != null && APIHelper.instance.initiateScoutingResponse.resultCode.Equals("0"))
        {
            InitializeLandExplore();
            AxieSessionHelper.GetAccountWallet().AccountStat.dailyEnergyCount += scoutEnergyRequired;
            lobbyController.UpdateEnergy();
        }
        else
        {
            lobbyController.HideConnecting();
            lobbyController.DisplayErrorPanel(APIHelper.instance.initiateScoutingResponse.resultMessage, false);
        }
    }

    public void AttemptInitiateMassRescouting()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        confirmationController.GetConfirmation("Are you sure?", InitiateMassRescouting, null);
    }

    public void InitiateMassRescouting()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        GenericMassScoutingRequest scoutingRequest = new GenericMassScoutingRequest();

        GenericMassScoutingRequestData scoutingRequestData = new GenericMassScoutingRequestData(
            AxieSessionHelper.GetAccountWallet().id,
            massRescoutSessionIdList
        );

        scoutingRequest.data = scoutingRequestData;

        lobbyController.DisplayConnecting();
        APIHelper.InitiateMassRescouting(scoutingRequest, CheckInitiateMassRescoutingResponse);
    }

    /// <summary>
    /// Adds one energy per rescouted session to the local daily count, matching the cost shown by
    /// RefreshMassButtons.
    /// </summary>
    public void CheckInitiateMassRescoutingResponse()
    {
        if (APIHelper.instance.initiateMassScoutingResponse != null && APIHelper.instance.initiateMassScoutingResponse.resultCode.Equals("0"))
        {
            InitializeLandExplore();
            AxieSessionHelper.GetAccountWallet().AccountStat.dailyEnergyCount += massRescoutSessionIdList.Count;
            lobbyController.UpdateEnergy();
        }
        else
        {
            lobbyController.HideConnecting();
            lobbyController.DisplayErrorPanel(APIHelper.instance.initiateMassScoutingResponse.resultMessage, false);
        }
    }

    /// <summary>
    /// Stores the honor-plate choice in the field because CheckInitiateExploreResponse needs it,
    /// and sends it to the server as 1 or 0.
    /// </summary>
    public void InitiateExplore(LandExploreNodeController landExploreNodeController, bool useHonorPlates)
    {
        this.useHonorPlates = useHonorPlates;

        MasterAudio.PlaySoundAndForget("ButtonClick");

        exploringSessionNode = landExploreNodeController;

        InitiateExploreRequest exploreRequest = new InitiateExploreRequest();

        InitiateExploreRequestData exploreRequestData = new InitiateExploreRequestData(
            AxieSessionHelper.GetAccountWallet().id,
            landExploreNodeController.sessionRef.id,
            useHonorPlates ? 1 : 0
        );

        exploreRequest.data = exploreRequestData;

        lobbyController.DisplayConnecting();
        APIHelper.InitiateExplore(exploreRequest, CheckInitiateExploreResponse);
    }
    

    /// <summary>
    /// On success it counts the explore locally, puts the returned session on the node, opens the
    /// map for that node, and then charges the axie's finalExploreEnergyRequired.
    /// </summary>
    public void CheckInitiateExploreResponse()
    {
        if (APIHelper.instance.initiateExploreResponse != null && APIHelper.instance.initiateExploreResponse.resultCode.Equals("0"))
        {
            //UI
            AxieSessionHelper.GetAccountWallet().AccountStat.dailyExploreCount++;
            UpdateExploreInfo();

            ScoutSessionObj exploreSessionObj = APIHelper.instance.initiateExploreResponse.data.scoutSession;
            exploringSessionNode.SetSession(this, exploreSessionObj);
            landExploreMapController.InitializeLandExploreMap(exploringSessionNode);
            landExploreMapController.DisplayLandExploreMapPanel();
            lobbyController.HideConnecting();

            if (useHonorPlates)
            {
                AccountItemObj honorPlatesObj = AxieSessionHelper.GetAccountItemByType(ItemBaseType.AuthBadge);
                // Honor plates are the AuthBadge item; for example, 10 plates and a requirement of
                // 3 leave 7.
                int newHonorPlates = honorPlatesObj.quantity - exploringSessionNode.selectedAxieRef.finalExploreEnergyRequired;
                honorPlatesObj.quantity = newHonorPlates;
                lobbyController.UpdateHonorPlates();
            }
            else
            {
                // Without plates, the same requirement is added to the daily energy used.
                AxieSessionHelper.GetAccountWallet().AccountStat.dailyEnergyCount += exploringSessionNode.selectedAxieRef.finalExploreEnergyRequired;
                lobbyController.UpdateEnergy();
            }
        }
        else
        {
            lobbyController.HideConnecting();
            lobbyController.DisplayErrorPanel(APIHelper.instance.initiateExploreResponse.resultMessage, false);
        }
    }

    /// <summary>
    /// Finds the harvested session by id and records its axie's index in a freshly loaded axieList,
    /// so the rebuild can preselect that axie. It then removes the session and rebuilds locally. If
    /// the id is not found, the nodes are still rebuilt.
    /// </summary>
    public void RemoveHarvestedSession(ScoutSessionObj sessionRef)
    {
        ScoutSessionObj sessionToDelete = null;

        foreach(ScoutSessionObj sessionObj in sessionList)
        {
            if (sessionObj.id.Equals(sessionRef.id))
            {
                sessionToDelete = sessionObj;
                break;
            }
        }

        if (sessionToDelete != null)
        {
            GetAxieList();

            for (int i=0; i < axieList.Count; i++)
            {
                if (axieList[i].id.Equals(sessionToDelete.scoutAxieId))
                {
                    recentlyHarvestedAxieIndex = i;
                    break;
                }
            }

            sessionList.Remove(sessionToDelete);
        }

        RefreshLandExplore();
    }

    /// <summary>
    /// Offers "scout again" only while energy is available. Confirming runs InitiateScouting with
    /// the index set by SelectAxie, and declining clears the harvested index.
    /// </summary>
    public void AskImmediateScout()
    {
        if(AxieSessionHelper.GetAvailableEnergy() > 0)
        {
            confirmationController.GetConfirmation("Scout with same Axie?", InitiateScouting, CancelActionImmediateScout);
        }
    }

    public void CancelActionImmediateScout()
    {
        recentlyHarvestedAxieIndex = -1;
    }

    /// <summary>
    /// Opens the map for a session already being explored, without sending any request.
    /// </summary>
    public void ContinueExplore(LandExploreNodeController landExploreNodeController)
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        exploringSessionNode = landExploreNodeController;
        landExploreMapController.InitializeLandExploreMap(exploringSessionNode);
        landExploreMapController.DisplayLandExploreMapPanel();
    }
}
