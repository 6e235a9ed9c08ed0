/*
 * Runs the explore-map screen for one exploring session. It builds a grid of map node views and a
 * list of loot views from the session's cached map, sends move, camp and harvest requests, and
 * folds each server reply back into the local map before redrawing. InitializeLandExploreMap must
 * run first, because the refresh and lock methods walk the grid it creates. The node views keep a
 * reference to the same ExploreMapObj held in exploreMap, so replies copy values into that object
 * rather than replacing it. While the panel is open, the explore controller's stopRefreshing flag
 * stays set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DarkTonic.MasterAudio;

public class LandExploreMapController : MonoBehaviour
{
    public GameObject landExploreMapPanel;
    public AxieLobbyController lobbyController;
    public LandExploreController landExploreController;
    public ObtainedController obtainedController;
    public ConfirmationController confirmationController;
    public LandExploreNodeController exploringSessionNode;
    /// <summary>
    /// Indexed [x, y] by each node's own coordinates. It is null until InitializeMapNodeList runs,
    /// and null again after RemoveAllNodes.
    /// </summary>
    public LandExploreMapNodeController[,] landExploreMapNodeControllers;
    public List<LandExploreLootNodeController> landExploreLootNodeControllers;
    public GameObject contentRootRef;
    /// <summary>
    /// Handed to every node view as its mapRef. Replies update its fields in place, so those views
    /// read the new turn, stamina and health on their next refresh.
    /// </summary>
    public ExploreMapObj exploreMap;
    public TextMeshProUGUI landNameText;
    public Image landImage;
    public Image landIconImage;
    public AxieMixerController axieMixer;
    public TextMeshProUGUI staminaText;
    public TextMeshProUGUI healthText;
    public TextMeshProUGUI exploredText;
    public TextMeshProUGUI dialogText;
    public TextMeshProUGUI campExploreGemCostText;
    public GameObject dialogRoot;
    public List<GameObject> mapNodeContentRoot;
    public GameObject lootNodeContentRoot;
    public GameObject campButtonRoot;
    public CanvasGroup harvestButtonCanvasGroup;
    public CanvasGroup campButtonCanvasGroup;
    public Animation campButtonAnimation;
    public GameObject mapNodePrefab;
    public GameObject lootNodePrefab;

    public void DisplayLandExploreMapPanel()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        landExploreMapPanel.SetActive(true);
        // Set while the panel is open and cleared again in HideLandExploreMapPanel.
        landExploreController.stopRefreshing = true;
    }

    public void CloseLandExploreMapPanel()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        HideLandExploreMapPanel();
    }

    public void CloseLandExploreMapPanelAndRefreshLandExplore()
    {
        // Closing first goes through HideLandExploreMapPanel, so stopRefreshing is cleared before
        // the explore list is reinitialized.
        CloseLandExploreMapPanel();
        landExploreController.InitializeLandExplore();
    }

    public void HideLandExploreMapPanel()
    {
        landExploreMapPanel.SetActive(false);
        landExploreController.stopRefreshing = false;
    }

    public void InitializeLandExploreMap(LandExploreNodeController exploringSessionNode)
    {
        // exploreMap must be assigned before the grid, loot list, stats and buttons are built from
        // it. Old views are destroyed first, so initializing again for another session does not
        // stack new nodes on the old ones.
        this.exploringSessionNode = exploringSessionNode;
        exploreMap = exploringSessionNode.sessionRef.exploreSession.cachedData;
        RemoveAllNodes();
        SetMapData();
        InitializeMapNodeList();
        InitializeLootNodeList();
        UpdateStats();
        RefreshHarvestButton();
        InitializeAxie();
    }

    public void RemoveAllNodes()
    {
        if (landExploreMapNodeControllers != null)
        {
            foreach (LandExploreMapNodeController landExploreMapNodeController in landExploreMapNodeControllers)      
            {
                Destroy(landExploreMapNodeController.gameObject);
            }
            // Clearing the references after destroying the views lets the next initialization
            // start from an empty grid and list.
            landExploreMapNodeControllers = null;
        }
        if (landExploreLootNodeControllers != null)
        {
            foreach (LandExploreLootNodeController landExploreLootNodeController in landExploreLootNodeControllers)
            {
                Destroy(landExploreLootNodeController.gameObject);
            }
            landExploreLootNodeControllers = null;
        }
    }

    public void InitializeAxie()
    {
        // The scout axie is found by the session's scoutAxieId and shown in the idle explore pose.
        // That pose calls InitiateMix rather than PlayDefaultAnimation.
        Axie exploringAxie = AxieSessionHelper.GetAxieById(exploringSessionNode.sessionRef.scoutAxieId);
        axieMixer.axie = exploringAxie;
        IdleAnimationWithExplore();
    }

    public void CampExploreAnimation()
    {
        // The sleeping pose stays on while a camp request is pending and is replaced by the idle
        // pose when the reply succeeds.
        axieMixer.defaultAnimation = "activity/sleep";
        axieMixer.PlayDefaultAnimation();
        dialogRoot.SetActive(true);
        dialogText.text = "Zzz...";
    }

    public void MoveExploreAnimation()
    {
        axieMixer.defaultAnimation = "action/run";
        axieMixer.PlayDefaultAnimation();
        dialogRoot.SetActive(false);
    }

    public void AttackChimeraAnimation()
    {
        // Uses the axie's own attack animation rather than a fixed animation name.
        axieMixer.defaultAnimation = axieMixer.attackAnimation;
        axieMixer.PlayDefaultAnimation();
        dialogRoot.SetActive(true);
        dialogText.text = "I can defeat it!";
    }

    public void IdleAnimationWithExplore()
    {
        axieMixer.defaultAnimation = "action/idle/normal";
        axieMixer.InitiateMix();
        dialogRoot.SetActive(true);
        dialogText.text = "Let's start exploring!";
    }

    public void IdleAnimationWithChimera()
    {
        axieMixer.defaultAnimation = "action/idle/normal";
        axieMixer.PlayDefaultAnimation();
        dialogRoot.SetActive(true);
        dialogText.text = "Watch out!";
    }

    public void IdleAnimationWithKilledChimera()
    {
        axieMixer.defaultAnimation = "action/idle/normal";
        axieMixer.PlayDefaultAnimation();
        dialogRoot.SetActive(true);
        dialogText.text = "That was easy!";
    }

    public void IdleAnimationWithTreasures()
    {
        axieMixer.defaultAnimation = "action/idle/normal";
        axieMixer.PlayDefaultAnimation();
        dialogRoot.SetActive(true);
        dialogText.text = "Look what I found!";
    }

    public void IdleAnimationWithNoFinding()
    {
        axieMixer.defaultAnimation = "action/idle/normal";
        axieMixer.PlayDefaultAnimation();
        dialogRoot.SetActive(true);
        dialogText.text = "Hmm.. nothing";
    }

    public void IdleAnimationOutOfHealth()
    {
        axieMixer.defaultAnimation = "action/idle/normal";
        axieMixer.PlayDefaultAnimation();
        dialogRoot.SetActive(true);
        dialogText.text = "I'm hurt, let's harvest and leave.";
    }

    public void IdleAnimationOutOfStamina()
    {
        axieMixer.defaultAnimation = "action/idle/normal";
        axieMixer.PlayDefaultAnimation();
        dialogRoot.SetActive(true);
        dialogText.text = "I'm tired, let's harvest and leave.";
    }

    public void SetMapData()
    {
        LandBaseObj landBase = AxieDatabaseHelper.GetLandBaseByKey(exploringSessionNode.sessionRef.exploreSession.landKey);
        landNameText.text = landBase.name;
        // Both images are hidden before loading. A land without an icon URL therefore does not
        // keep the previous land's icon, and only a non-empty icon URL shows one.
        landImage.gameObject.SetActive(false);
        landIconImage.gameObject.SetActive(false);
        SetLandImage(ResourceHelper.LoadLandSprite(landBase.imageUrl));
        if (landBase.iconUrl != null && landBase.iconUrl != "")
        {
            SetLandIconImage(ResourceHelper.LoadLandIconsSprite(landBase.iconUrl));
        }
    }

    public void SetLandImage(Sprite sprite)
    {
        landImage.sprite = sprite;
        landImage.gameObject.SetActive(true);
    }

    public void SetLandIconImage(Sprite sprite)
    {
        landIconImage.sprite = sprite;
        landIconImage.gameObject.SetActive(true);
    }

    public void InitializeMapNodeList()
    {
        ExploreMapNodeObj[,] mapNodeList = exploreMap.GetNodeMap();
        landExploreMapNodeControllers = new LandExploreMapNodeController[exploreMap.xCount, exploreMap.yCount];
        // Every content root is hidden first, so exactly one layout is visible for the current
        // map.
        foreach(GameObject contentRoot in mapNodeContentRoot)
        {
            if(contentRoot != null)
            {
                contentRoot.SetActive(false);
            }
        }

        // The content root is chosen by column count: a map with 5 columns uses
        // mapNodeContentRoot[5]. The list needs an entry at every column count a map can have.
        contentRootRef = mapNodeContentRoot[exploreMap.xCount];
        // Rows form the outer loop and columns the inner one, so nodes are instantiated row by row
        // into the root's layout. Each controller is then stored at the node's own xPos and yPos
        // rather than at [j, i].
        for (int i = 0; i < exploreMap.yCount; i++)
        {
            for(int j = 0; j < exploreMap.xCount; j++)
            {
                ExploreMapNodeObj exploreMapNodeObj = mapNodeList[j, i];
                GameObject mapNodeObject = Instantiate(mapNodePrefab, contentRootRef.transform.position, contentRootRef.transform.rotation, contentRootRef.transform);
                LandExploreMapNodeController landExploreMapNodeController = mapNodeObject.GetComponent<LandExploreMapNodeController>();
                landExploreMapNodeController.SetMapNode(this, exploreMapNodeObj, exploreMap);
                landExploreMapNodeControllers[exploreMapNodeObj.xPos, exploreMapNodeObj.yPos] = landExploreMapNodeController;
            }
        }
        contentRootRef.SetActive(true);
    }

    public void InitializeLootNodeList()
    {
        List<ExploreLootObj> exploreLootList = exploreMap.lootData;
        landExploreLootNodeControllers = new List<LandExploreLootNodeController>();

        for (int i = 0; i < exploreLootList.Count; i++)
        {
            ExploreLootObj exploreLootNode = exploreLootList[i];
            AddNewLootNode(exploreLootNode);
        }
    }

    /// <summary>
    /// Used both for the initial loot list and for items first found during a move, keeping the
    /// view list in step with the loot data.
    /// </summary>
    public void AddNewLootNode(ExploreLootObj exploreLootNode)
    {
        GameObject lootNodeObject = Instantiate(lootNodePrefab, lootNodeContentRoot.transform.position, lootNodeContentRoot.transform.rotation, lootNodeContentRoot.transform);
        LandExploreLootNodeController landExploreLootNodeController = lootNodeObject.GetComponent<LandExploreLootNodeController>();
        landExploreLootNodeController.SetLoot(this, exploreLootNode);
        landExploreLootNodeControllers.Add(landExploreLootNodeController);
    }

    public void AttemptCampExplore()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        // Nothing is sent until the player confirms; CampExplore is passed as the confirmation
        // callback.
        confirmationController.GetConfirmation("Spend " + AxieFormulaHelper.GetCampExploreGemCost().ToString() + " Rainbow Gems to recover?", CampExplore);
    }

    public void CampExplore()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        GenericExploreRequest exploreRequest = new GenericExploreRequest();

        GenericExploreRequestData exploreRequestData = new GenericExploreRequestData(AxieSessionHelper.GetAccountWallet().id, exploringSessionNode.sessionRef.exploreSession.id);
        exploreRequest.data = exploreRequestData;

        CampExploreAnimation();
        // The camp button is hidden at once so it cannot be pressed again while the request is
        // pending. UpdateStats in the reply decides whether it shows again.
        campButtonRoot.SetActive(false);
        APIHelper.CampExplore(exploreRequest, CheckCampExploreResponse);
    }

    public void CheckCampExploreResponse()
    {
        // A resultCode of "0" marks success.
        if (APIHelper.instance.campExploreResponse != null && APIHelper.instance.campExploreResponse.resultCode.Equals("0"))
        {
            ExploreSessionObj campExploreSession = APIHelper.instance.campExploreResponse.data;
            // The node's session is replaced with the returned one. Only stamina and health are
            // copied into exploreMap, because the grid views hold that object as mapRef.
            exploringSessionNode.sessionRef.exploreSession = campExploreSession;
            ExploreMapObj cachedMap = campExploreSession.cachedData;
            exploreMap.stamina = cachedMap.stamina;
            exploreMap.health = cachedMap.health;

            // The gem cost is recorded locally and the lobby's gem display refreshed, without
            // waiting for an account reload.
            AxieSessionHelper.UpdateGemSpent(AxieFormulaHelper.GetCampExploreGemCost());
            lobbyController.UpdateGem();

            UpdateStats();
            // RefreshMap recomputes each node's clickability from the restored stamina and health,
            // undoing the out-of-stamina or out-of-health dimming.
            RefreshMap();
            IdleAnimationWithExplore();
        }
        else
        {
            lobbyController.HideConnecting();
            lobbyController.DisplayErrorPanel(APIHelper.instance.campExploreResponse.resultMessage, false);
        }
    }

    public void MoveExplore(LandExploreMapNodeController landExploreMapNodeController)
    {
        ExploreMapNodeObj mapNode = landExploreMapNodeController.mapNodeRef;
        // A target with dropType "Chimera" and status 2 gets the attack pose; every other target
        // gets the run pose.
        if (mapNode.dropType != null && mapNode.dropType.Equals("Chimera") && mapNode.status == 2)
        {
            AttackChimeraAnimation();
        }
        else
        {
            MoveExploreAnimation();
        }

        // Every node is made non-clickable until the reply's RefreshMap recomputes them, so a
        // second move cannot be sent while one is pending.
        LockMap();
        MasterAudio.PlaySoundAndForget("ButtonClick");
        MoveExploreRequest moveExploreRequest = new MoveExploreRequest();

        // The request carries the wallet id, the session id and the target node's coordinates.
        MoveExploreRequestData moveExploreRequestData = new MoveExploreRequestData(AxieSessionHelper.GetAccountWallet().id, exploringSessionNode.sessionRef.exploreSession.id, mapNode.xPos, mapNode.yPos);
        moveExploreRequest.data = moveExploreRequestData;
        APIHelper.MoveExplore(moveExploreRequest, CheckMoveExploreResponse);
    }

    public void CheckMoveExploreResponse()
    {
        if (APIHelper.instance.moveExploreResponse != null && APIHelper.instance.moveExploreResponse.resultCode.Equals("0"))
        {
            MoveExploreResponseData responseData = APIHelper.instance.moveExploreResponse.data;
            ExploreMapObj cachedMap = responseData.exploreSession.cachedData;
            // Only turn, stamina and health are copied from the returned map. Node changes come
            // from nodesExplored below.
            exploreMap.turn = cachedMap.turn;
            exploreMap.stamina = cachedMap.stamina;
            exploreMap.health = cachedMap.health;
            List<ExploreMapNodeObj> nodesExplored = responseData.nodesExplored;
            ExploreMapNodeObj[,] mapNodeList = exploreMap.GetNodeMap();

            bool encounteredChimera = false;
            bool killedChimera = false;
            bool gotLoot = false;

            // Each explored node is written onto the local grid entry at the same coordinates. A
            // Chimera with status 1 adds AXP loot and counts as killed, one with status 2 counts
            // as encountered, and an Item adds its loot.
            foreach (ExploreMapNodeObj updatedMapNode in nodesExplored)
            {
                ExploreMapNodeObj mapNode = mapNodeList[updatedMapNode.xPos, updatedMapNode.yPos];
                mapNode.status = updatedMapNode.status;
                mapNode.dropType = updatedMapNode.dropType;
                mapNode.itemName = updatedMapNode.itemName;
                mapNode.itemQuantity = updatedMapNode.itemQuantity;
                if (updatedMapNode.dropType.Equals("Chimera"))
                {
                    if (updatedMapNode.status == 1)
                    {
                        AddLoot(updatedMapNode);
                        killedChimera = true;
                    }
                    else if (updatedMapNode.status == 2)
                    {
                        encounteredChimera = true;
                    }
                }
                else if (updatedMapNode.dropType.Equals("Item"))
                {
                    gotLoot = true;
                    AddLoot(updatedMapNode);
                }
            }

            // Dialog priority runs: out of health, out of stamina, encountered chimera, killed
            // chimera, found loot, then nothing. For example, a move that both kills a chimera and
            // reveals an item shows "That was easy!".
            if (exploreMap.health <= 0)
            {
                IdleAnimationOutOfHealth();
            }
            else if (exploreMap.stamina <= 0)
            {
                IdleAnimationOutOfStamina();
            }
            else if (encounteredChimera)
            {
                IdleAnimationWithChimera();
            }
            else if (killedChimera)
            {
                IdleAnimationWithKilledChimera();
            }
            else if (gotLoot)
            {
                IdleAnimationWithTreasures();
            }
            else
            {
                IdleAnimationWithNoFinding();
            }

            // Stats come first so the camp button reflects the new stamina and health. The harvest
            // button is refreshed because the turn has changed.
            UpdateStats();
            RefreshMap();
            RefreshHarvestButton();
        }
        else
        {
            lobbyController.HideConnecting();
            lobbyController.DisplayErrorPanel(APIHelper.instance.moveExploreResponse.resultMessage, false);
        }
    }

    public void RefreshMap()
    {
        foreach (LandExploreMapNodeController landExploreMapNodeController in landExploreMapNodeControllers)
        {
            landExploreMapNodeController.RefreshNode();
        }
    }

    public void LockMap()
    {
        foreach (LandExploreMapNodeController landExploreMapNodeController in landExploreMapNodeControllers)
        {
            landExploreMapNodeController.LockNode();
        }
    }

    /// <summary>
    /// Merges a revealed drop into the loot list. An item adds its quantity to each loot view with
    /// the same item name, and a chimera adds axpPerChimera to the "AXP" entry. If no view matches,
    /// a new ExploreLootObj is appended to exploreMap.lootData and given its own view, so the data
    /// list and the views grow together.
    /// </summary>
    public void AddLoot(ExploreMapNodeObj mapNode)
    {

        if (mapNode.dropType.Equals("Item"))
        {
            bool existingItem = false;

            foreach(LandExploreLootNodeController landExploreLootNodeController in landExploreLootNodeControllers)
            {
                if (landExploreLootNodeController.exploreLootRef.itemName.Equals(mapNode.itemName))
                {
                    // The loot view raises the quantity on its bound ExploreLootObj, the same
                    // object held in exploreMap.lootData, so the map's loot data stays current.
                    landExploreLootNodeController.AddLoot(mapNode.itemQuantity);
                    existingItem = true;
                }
            }
            
            if(!existingItem)
            {
                ExploreLootObj exploreLootRef = new ExploreLootObj();
                exploreLootRef.itemName = mapNode.itemName;
                exploreLootRef.quantity = mapNode.itemQuantity;
                exploreMap.lootData.Add(exploreLootRef);
                AddNewLootNode(exploreLootRef);
            }
        }
        else if (mapNode.dropType.Equals("Chimera"))
        {
            bool existingItem = false;
            // The AXP per chimera comes from the explore controller, the same value the map nodes
            // display for a defeated chimera.
            int axpPerChimera = landExploreController.axpPerChimera;
            foreach (LandExploreLootNodeController landExploreLootNodeController in landExploreLootNodeControllers)
            {
                if (landExploreLootNodeController.exploreLootRef.itemName.Equals("AXP"))
                {
                    landExploreLootNodeController.AddLoot(axpPerChimera);
                    existingItem = true;
                }
            }

            if (!existingItem)
            {
                ExploreLootObj exploreLootRef = new ExploreLootObj();
                exploreLootRef.itemName = "AXP";
                exploreLootRef.quantity = axpPerChimera;
                exploreMap.lootData.Add(exploreLootRef);
                AddNewLootNode(exploreLootRef);
            }
        }
    }

    public void UpdateStats()
    {
        staminaText.text = exploreMap.stamina.ToString() + "/" + exploreMap.totalStamina.ToString();
        healthText.text = exploreMap.health.ToString() + "/" + exploreMap.totalHealth.ToString();

        // The "0%" format scales by 100 and rounds, so 0.456 shows as "46%".
        exploredText.text = string.Format("{0:0%}", exploreMap.GetExploredPercentage());

        // The camp button depends on stamina, health and the explored share, so it is refreshed
        // whenever stats change.
        RefreshCampButton();
    }

    public void HarvestExplore()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        HarvestExploreRequest harvestExploreRequest = new HarvestExploreRequest();

        HarvestExploreRequestData harvestExploreRequestData = new HarvestExploreRequestData(AxieSessionHelper.GetAccountWallet().id, exploringSessionNode.sessionRef.exploreSession.id);
        harvestExploreRequest.data = harvestExploreRequestData;
        // The connecting overlay stays up until the reply; on failure it is hidden before the
        // error panel is shown.
        lobbyController.DisplayConnecting();
        APIHelper.HarvestExplore(harvestExploreRequest, CheckHarvestExploreResponse);
    }

    public void CheckHarvestExploreResponse()
    {
        // The account and lobby are reloaded before the result is checked, so this also happens on
        // failure.
        lobbyController.RefreshAccountAndReloadLobby();
        if (APIHelper.instance.harvestExploreResponse != null && APIHelper.instance.harvestExploreResponse.resultCode.Equals("0"))
        {
            // The obtained panel opens only when the harvest returned at least one item.
            if (APIHelper.instance.harvestExploreResponse.data.obtainedItems.Count > 0)
            {
                obtainedController.SetObtainedList(APIHelper.instance.harvestExploreResponse.data);
                obtainedController.DisplayObtainedPanel();
            }
            HideLandExploreMapPanel();
            // After a successful harvest, the map panel is closed and the session is removed from
            // the explore list.
            landExploreController.RemoveHarvestedSession(exploringSessionNode.sessionRef);
        }
        else
        {
            lobbyController.HideConnecting();
            lobbyController.DisplayErrorPanel(APIHelper.instance.harvestExploreResponse.resultMessage, false);
        }
    }

    public void RefreshHarvestButton()
    {
        // Harvesting is blocked on the first turn, shown by a dimmed button at 0.8 alpha.
        if(exploreMap.IsFirstTurn())
        {
            harvestButtonCanvasGroup.interactable = false;
            harvestButtonCanvasGroup.alpha = 0.8f;
        }
        else
        {
            harvestButtonCanvasGroup.interactable = true;
            harvestButtonCanvasGroup.alpha = 1f;
        }
    }

    public void RefreshCampButton()
    {
        // The camp offer appears only while the map is not fully explored and stamina or health
        // has run out. For example, 70% explored with 0 stamina shows it, while 100% explored
        // never does.
        if (exploreMap.GetExploredPercentage() < 1f && (exploreMap.stamina <= 0 || exploreMap.health <= 0))
        {
            campExploreGemCostText.text = AxieFormulaHelper.GetCampExploreGemCost().ToString();
            campButtonRoot.SetActive(true);
            // It is clickable only if the wallet holds at least the camp gem cost. Otherwise it
            // stays visible but dimmed, with its animation stopped.
            if (AxieSessionHelper.GetAccountWallet().gemAmount >= AxieFormulaHelper.GetCampExploreGemCost())
            {
                campButtonCanvasGroup.interactable = true;
                campButtonCanvasGroup.alpha = 1f;
                campButtonAnimation.enabled = true;
            }
            else
            {
                campButtonCanvasGroup.interactable = false;
                campButtonCanvasGroup.alpha = 0.8f;
                campButtonAnimation.enabled = false;
            }
        }
        else
        {
            campButtonRoot.SetActive(false);
        }
    }
}
