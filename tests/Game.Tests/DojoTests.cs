/*
 * Drives the dojo and land-exploration screens by tapping controller methods named as strings
 * ("Controller.Method args"). After each action the tests read the controllers found with Find,
 * and check the server's player wallet and state. Several tests first edit server.State or
 * server.Player directly, then tap AxieLobbyController.RefreshAccountAndReloadLobby before the
 * screens read the changed data. Refusals are checked in two ways: as CanvasGroups that are not
 * interactable, and as actions the client lets through whose server message is checked with
 * AssertRefused. The helpers Session, TapSession, OpenMap and Move pick scouting nodes and map
 * tiles by session id or grid position.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Dojos (challenge list, challenge, spar, my dojos, training) and land exploration (scouting, the explore map),
// from the lobby as the screens' buttons call them, against the game-server stand-in.
public class DojoTests : LobbyFixture
{
    /// <summary>
    /// Selecting g-1 lists that level's Ember and Leaf dojos but not Stone. The master panel shows
    /// the trainer, the part name and level at index 1, and the primal core image. The cost text
    /// pads "CHALLENGE" before the cost of one plate.
    /// </summary>
    [Fact]
    public void DojoListShowsALevelsDojosAndTheMaster()
    {
        SelectDojo("g-1");

        string nodes = Show("DojoChallengeNodeController");
        Assert.Contains("Ember Dojo", nodes);
        Assert.Contains("Leaf Dojo", nodes);
        Assert.DoesNotContain("Stone Dojo", nodes);
        DojoChallengeController dojo = Find<DojoChallengeController>();
        Assert.Equal("Fang", dojo.trainerNameText.text);
        Assert.Equal("Cerastes", dojo.trainerPartNameTexts[1].text);
        Assert.Equal("Lv 2", dojo.trainerPartLevelTexts[1].text);
        Assert.True(dojo.trainerPrimalCoreImage.gameObject.activeSelf);
        Assert.Equal("CHALLENGE         1", dojo.spendCostText.text);
        Assert.True(dojo.challengeButtonGroup.interactable);
    }

    /// <summary>
    /// Each case breaks one condition of a challenge and reloads the lobby. Every case disables the
    /// challenge group, but only "maxed" replaces the cost text with "MAXED DOJO".
    /// </summary>
    [Theory]
    [InlineData("locked")]
    [InlineData("plates")]
    [InlineData("team")]
    [InlineData("maxed")]
    public void ChallengeIsRefused(string why)
    {
        AccountWalletObj wallet = server.Player.wallet;
        // A next challenge date 600 past Now keeps g-1 on cooldown.
        if (why == "locked") Gym("g-1").nextChallengeDate = Now + 600;
        // Stack ai-1 holds the plates a challenge spends, as
        // ChallengeWithAChosenAxieLoadsTheBattle shows by its drop of one.
        if (why == "plates") wallet.accountItems.First(i => i.id == "ai-1").quantity = 0;
        // Adds id 9999 to the team's axie list and flags the team invalid on the next line.
        if (why == "team") wallet.accountTeams.First(t => t.id == "t-p1").axieIds = "1001,1002,9999";
        if (why == "team") wallet.accountTeams.First(t => t.id == "t-p1").isValid = false;
        // The chained assignment gives g-4 and then g-2 the owner of g-3, the player's own Leaf
        // Dojo, so that owner holds three dojos.
        if (why == "maxed") Gym("g-2").ownerAccount = Gym("g-4").ownerAccount = Gym("g-3").ownerAccount;
        Tap("AxieLobbyController.RefreshAccountAndReloadLobby");

        SelectDojo("g-1");

        DojoChallengeController dojo = Find<DojoChallengeController>();
        Assert.False(dojo.challengeButtonGroup.interactable);
        Assert.Equal(why == "maxed" ? "MAXED DOJO" : "CHALLENGE         1", dojo.spendCostText.text);
    }

    /// <summary>
    /// ChallengeDojo opens the axie picker. An axie that masters a dojo shows OCCUPIED and cannot
    /// be picked. Picking 1002 loads the Battle scene as a dojo solo fight.
    /// </summary>
    [Fact]
    public void ChallengeWithAChosenAxieLoadsTheBattle()
    {
        SelectDojo("g-1");
        Tap("DojoChallengeController.ChallengeDojo");

        DojoAxieSelectNodeController[] axies = Find<DojoAxieSelectController>().dojoAxieSelectNodeControllers;
        Assert.Equal("OCCUPIED", axies[0].selectButtonText.text); // Bruno masters my Leaf Dojo
        Assert.False(axies[0].selectButtonGroup.interactable);
        Assert.Equal("SELECT", axies[1].selectButtonText.text);
        // Captured before the fight so the spent plate can be checked against the server's ai-1
        // stack.
        int plates = AxieSessionHelper.GetAccountItemQuantityByType(ItemBaseType.AuthBadge);
        TapCard<DojoAxieSelectNodeController>(n => n.axieRef.id == "1002", "SelectAxie");

        Assert.Equal("Battle", SceneManager.GetActiveScene().name);
        Assert.True(AxieSessionHelper.IsDojo());
        Assert.Equal("1002", AxieSessionHelper.GetSoloAxieId());
        // One plate is spent, and g-1 gets a cooldown that ends after Now.
        Assert.Equal(plates - 1, server.Player.wallet.accountItems.First(i => i.id == "ai-1").quantity);
        Assert.True(Gym("g-1").nextChallengeDate > Now);
    }

    /// <summary>
    /// The client lets the player challenge g-3 although they own it. The server refuses, so the
    /// Lobby scene stays and the refusal message is shown.
    /// </summary>
    [Fact]
    public void ChallengeRefusedByTheServerShowsItsMessage()
    {
        SelectDojo("g-3"); // my own Leaf Dojo
        Tap("DojoChallengeController.ChallengeDojo");
        TapCard<DojoAxieSelectNodeController>(n => n.axieRef.id == "1002", "SelectAxie");
        Assert.Equal("Lobby", SceneManager.GetActiveScene().name);
        AssertRefused("You already own this dojo");
    }

    [Fact]
    public void MyDojoCollectsItsEarningsAndIsAbandoned()
    {
        // Seeds 7 shards on the earning record of session gos-2, which the manage screen lists at
        // index 0 as the Leaf Dojo.
        server.State.gymEarnings.First(e => e.gymOwnerSessionId == "gos-2").shardEarned = 7;
        int shards = server.Player.wallet.shardAmount;
        Tap("DojoManageController.DisplayDojoManage");
        Assert.Equal("Leaf Dojo", Find<DojoManageController>().dojoNameTexts[0].text);
        // Collecting index 0 adds exactly those 7 to the server wallet and reports "7 Shards".
        Tap("DojoManageController.CollectGymEarning 0");
        Assert.Equal(shards + 7, server.Player.wallet.shardAmount);
        Assert.Contains("7 Shards", Show("ObtainedController"));

        // For an owned dojo, the challenge screen swaps the challenge button for abandon, and
        // abandoning asks for confirmation first.
        SelectDojo("g-3");
        DojoChallengeController dojo = Find<DojoChallengeController>();
        Assert.True(dojo.abandonButton.activeSelf);
        Assert.False(dojo.challengeButton.activeSelf);
        Tap("DojoChallengeController.AttemptAbandonGym");
        Assert.Equal("Are you sure?", Find<ConfirmationController>().confirmationText.text);
        Tap("ConfirmationController.Confirm");

        // After confirming, the server hands g-3 to w-kael. The open node list and buttons update
        // without reopening the screen.
        Assert.Equal("w-kael", Gym("g-3").ownerAccount.id);
        Assert.Equal("Kael", dojo.dojoChallengeNodeControllers.First(n => n.gymRef.id == "g-3").ownerNameText.text);
        Assert.True(dojo.challengeButton.activeSelf);
        Tap("DojoManageController.DisplayDojoManage"); // opening the screen loads the dojos held
        // The manage list no longer holds the Leaf Dojo once it is reloaded.
        Assert.DoesNotContain("Leaf Dojo", Show("DojoManageController"));
    }

    /// <summary>
    /// Steps through part selection in the order the screen needs: open the axie list, advance axie
    /// times with NextAxie (0 keeps the first axie), pick the part index, then confirm.
    /// </summary>
    void ChooseTrainingPart(int axie, int part)
    {
        Tap("PartSelectController.InitializeAndDisplayPartSelectionAxies");
        for (int i = 0; i < axie; i++) Tap("PartSelectController.NextAxie");
        Tap("PartSelectController.SelectPart " + part);
        Tap("PartSelectController.ConfirmPartSelection");
    }

    /// <summary>
    /// Training part 1 of axie 1002 at g-1 costs 10 shards and adds 20 exp on the server. The
    /// result panel shows 0/50 in the first bar and 20/50 in the second.
    /// </summary>
    [Fact]
    public void TrainingAPartShowsItsOldAndNewSkill()
    {
        ChooseTrainingPart(1, 1); // Fern's horn
        Tap("DojoSelectionController.SelectFilterIndex 0");
        TapCard<DojoNodeController>(n => n.gymRef.id == "g-1", "SelectGym");
        DojoSelectionController selection = Find<DojoSelectionController>();
        Assert.Equal("SPEND 10", selection.spendCostText.text);
        Assert.True(selection.trainButtonGroup.interactable);
        int shards = server.Player.wallet.shardAmount;

        // Captured shards just before this tap, so the 10-shard drop is measured across training
        // alone.
        Tap("DojoSelectionController.InitiateTraining");

        DojoResultController result = Find<DojoResultController>();
        Assert.True(result.dojoResultPanel.activeSelf);
        Assert.Equal("Fern", result.axieNameText.text);
        Assert.Equal("0/50", result.skillExpBarTexts[0].text);
        Assert.Equal("20/50", result.skillExpBarTexts[1].text);
        Assert.Equal(shards - 10, server.Player.wallet.shardAmount);
        Assert.Equal(20, server.Player.wallet.accountAxies.First(a => a.id == "1002").parts[1].exp);
    }

    /// <summary>
    /// Training with the axie that masters the chosen dojo shows NOT POSSIBLE. With 5 shards
    /// against a cost of 10, the price still shows but the button is off.
    /// </summary>
    [Fact]
    public void TrainingIsRefusedWithMyOwnTrainerOrTooFewShards()
    {
        ChooseTrainingPart(0, 1); // Bruno, the master of my Leaf Dojo
        Tap("DojoSelectionController.SelectFilterIndex 0");
        TapCard<DojoNodeController>(n => n.gymRef.id == "g-3", "SelectGym");
        DojoSelectionController selection = Find<DojoSelectionController>();
        Assert.Equal("NOT POSSIBLE", selection.spendCostText.text);
        Assert.False(selection.trainButtonGroup.interactable);

        // 5 shards is below the 10 that training at g-1 costs.
        server.Player.wallet.shardAmount = 5;
        Tap("AxieLobbyController.RefreshAccountAndReloadLobby");
        // No part is chosen again after the reload: only g-1 is tapped again, and the same
        // controller instance is read.
        TapCard<DojoNodeController>(n => n.gymRef.id == "g-1", "SelectGym");
        Assert.Equal("SPEND 10", selection.spendCostText.text);
        Assert.False(selection.trainButtonGroup.interactable);
    }

    /// <summary>
    /// Finds a session's node on the explore screen by session id. The null-conditional skips nodes
    /// without a session, such as the empty slot.
    /// </summary>
    LandExploreNodeController Session(string id) => Find<LandExploreController>().landExploreNodeControllers.First(n => n.sessionRef?.id == id);

    /// <summary>
    /// A null id targets the empty slot node, and any other id targets the node holding that
    /// session. The method string carries the node method and any argument.
    /// </summary>
    static void TapSession(string id, string method) => TapCard<LandExploreNodeController>(n => id == null ? n.isEmpty : n.sessionRef?.id == id, method);

    /// <summary>
    /// Sending Bruno from the empty slot creates a session for axie 1001, uses one energy and fills
    /// 3/3 slots. Speeding it up costs 10 of 100 gems and completes it, so the node shows the land
    /// found.
    /// </summary>
    [Fact]
    public void ScoutingWithTheEmptySlotAndSpeedingItUp()
    {
        Tap("LandExploreController.LoadLandExplore");
        Assert.Equal("Send Axie to Scout", Find<LandExploreController>().emptySessionNode.statusText.text);
        Tap("LandExploreController.DisplayAxieSelection");
        Assert.Equal("Bruno", Find<LandExploreAxieSelectController>().axieName.text);
        Tap("LandExploreAxieSelectController.SelectAxie");
        TapSession(null, "InitiateScouting");

        Assert.Equal("3/3", Find<LandExploreController>().maxScoutText.text);
        // Single also asserts that exactly one session exists for axie 1001.
        ScoutSessionObj scouting = server.State.scoutSessions.Single(s => s.scoutAxieId == "1001");
        Assert.Equal(1, server.Player.wallet.AccountStat.dailyEnergyCount);
        Assert.Equal("Scouting...", Session(scouting.id).timerStatusText.text);

        TapSession(scouting.id, "InitiateSpeedScout");
        Assert.Equal("Spend 10 Rainbow Gems to speed up?", Find<ConfirmationController>().confirmationText.text);
        Tap("ConfirmationController.Confirm");
        Assert.Equal(90, server.Player.wallet.gemAmount);
        Assert.True(scouting.completeDate <= Now);
        Assert.Equal("Forest", Session(scouting.id).statusText.text);
    }

    /// <summary>
    /// Rescouting sc-1 restarts its timer for one energy. The mass speed up then costs 20 gems (100
    /// to 80) and finishes sc-1. Mass rescouting costs 2 energy, taking the day's count from 1 to
    /// 3.
    /// </summary>
    [Fact]
    public void RescoutingAndTheMassButtons()
    {
        Tap("LandExploreController.LoadLandExplore");
        TapSession("sc-1", "InitiateRescouting");
        Tap("ConfirmationController.Confirm");
        ScoutSessionObj sc1 = server.State.scoutSessions.Single(s => s.id == "sc-1");
        Assert.True(sc1.completeDate > Now);
        Assert.Equal("Scouting...", Session("sc-1").timerStatusText.text);
        Assert.Equal(1, server.Player.wallet.AccountStat.dailyEnergyCount);

        LandExploreController explore = Find<LandExploreController>();
        Assert.Equal("20", explore.massSpeedUpCostText.text); // sc-1 and the session of a missing axie
        Tap("LandExploreController.AttemptInitiateMassSpeedScout");
        Tap("ConfirmationController.Confirm");
        Assert.Equal(80, server.Player.wallet.gemAmount);
        Assert.True(sc1.completeDate <= Now);

        // Both sessions are rescouted at one energy each, so the shown cost is 2.
        Assert.Equal("2", explore.massRescoutCostText.text);
        Tap("LandExploreController.AttemptInitiateMassRescouting");
        Tap("ConfirmationController.Confirm");
        Assert.Equal(3, server.Player.wallet.AccountStat.dailyEnergyCount);
        Assert.True(sc1.completeDate > Now);
    }

    /// <summary>
    /// Fills the day's energy and cuts gems to 5, then checks which controls turn off and which
    /// actions fall to the server.
    /// </summary>
    [Fact]
    public void ScoutingRefusals()
    {
        ScoutSessionObj lost = server.State.scoutSessions.Single(s => s.id == "sc-2");
        // Used energy equal to energyLimit leaves none to spend.
        server.Player.wallet.AccountStat.dailyEnergyCount = server.Player.wallet.energyLimit;
        server.Player.wallet.gemAmount = 5;
        Tap("AxieLobbyController.RefreshAccountAndReloadLobby");
        Tap("LandExploreController.LoadLandExplore");

        // a session whose axie is gone can only be cancelled
        Assert.Equal("Missing Axie\n#1099", Session("sc-2").missingAxieText.text);
        Assert.True(Session("sc-2").cancelButton.activeSelf);
        // no energy left: scouting and exploring with energy are off (plates still do); too few gems: no mass speed up
        Tap("LandExploreController.DisplayAxieSelection");
        Tap("LandExploreAxieSelectController.SelectAxie");
        Assert.False(Find<LandExploreController>().emptySessionNode.scoutButtonCanvasGroup.interactable);
        Assert.False(Session("sc-1").exploreButtonCanvasGroup.interactable);
        Assert.True(Session("sc-1").exploreHonorPlatesButtonCanvasGroup.interactable);
        Assert.False(Find<LandExploreController>().massSpeedScoutButtonGroup.interactable);
        // With too few gems, the mass cost shows "?" rather than a number.
        Assert.Equal("?", Find<LandExploreController>().massSpeedUpCostText.text);
        // the single speed up is not gated: the server refuses it
        TapSession("sc-2", "InitiateSpeedScout");
        Tap("ConfirmationController.Confirm");
        AssertRefused("Not enough gems");

        // Cancelling removes sc-2 from the server and leaves only sc-1 in the screen's list.
        TapSession("sc-2", "CancelSession");
        Assert.DoesNotContain(lost, server.State.scoutSessions);
        Assert.Equal(1, Find<LandExploreController>().sessionList.Count);
    }

    /// <summary>
    /// Opens the map for sc-1. String concatenation turns the bool into "True" or "False", which
    /// tells InitiateExplore whether to pay with plates or energy.
    /// </summary>
    LandExploreMapController OpenMap(bool honorPlates)
    {
        Tap("LandExploreController.LoadLandExplore");
        TapSession("sc-1", "InitiateExplore " + honorPlates);
        return Find<LandExploreMapController>();
    }

    /// <summary>
    /// Taps the tile node stored at grid [x, y], matched by reference.
    /// </summary>
    void Move(LandExploreMapController map, int x, int y) => TapCard<LandExploreMapNodeController>(n => n == map.landExploreMapNodeControllers[x, y], "MoveExplore");

    [Fact]
    public void ExploreMovesCampsAndHarvests()
    {
        LandExploreMapController map = OpenMap(false);
        // Exploring with energy costs 5, taking the day's count from 0 to 5.
        Assert.Equal(5, server.Player.wallet.AccountStat.dailyEnergyCount);
        Assert.Equal("8/8", map.staminaText.text);
        Assert.Equal("4/4", map.healthText.text);
        Assert.False(map.harvestButtonCanvasGroup.interactable);

        // Each step costs one stamina (8/8 to 7/8), and the first find enables harvesting.
        Move(map, 0, 0);
        Assert.Equal("Look what I found!", map.dialogText.text);
        Assert.Equal("x2", map.landExploreLootNodeControllers[0].lootQuantityText.text);
        Assert.Equal("7/8", map.staminaText.text);
        Assert.True(map.harvestButtonCanvasGroup.interactable);

        server.State.scoutSessions.Single(s => s.id == "sc-1").exploreSession.cachedData.stamina = 1; // tired after the next step
        // With stamina set to 1 on the server, this step leaves 0, so the map shows the tired line
        // and the camp button.
        Move(map, 1, 0);
        Assert.Equal("I'm tired, let's harvest and leave.", map.dialogText.text);
        Assert.True(map.campButtonRoot.activeSelf);
        // After confirmation, camping costs 10 gems (100 to 90) and refills stamina to 8/8.
        Tap("LandExploreMapController.AttemptCampExplore");
        Tap("ConfirmationController.Confirm");
        Assert.Equal("8/8", map.staminaText.text);
        Assert.Equal(90, server.Player.wallet.gemAmount);

        // Harvesting ends the session on the server and adds the 2 Spirit Dust found, so the total
        // across stacks is 22 against 20 before.
        Tap("LandExploreMapController.HarvestExplore");
        Assert.Contains("2 Spirit Dust", Show("ObtainedController"));
        Assert.DoesNotContain(server.State.scoutSessions, s => s.id == "sc-1");
        Assert.Equal(2, server.Player.wallet.accountItems.Where(i => i.ItemBase.type == "SpiritDust").Sum(i => i.quantity) - 20);
    }

    /// <summary>
    /// Exploring with plates takes 5 from ai-1. Tiles not next to a reached tile start locked, and
    /// the server refuses moves to them.
    /// </summary>
    [Fact]
    public void ExploreWithPlatesAndTheTilesOutOfReach()
    {
        int plates = server.Player.wallet.accountItems.First(i => i.id == "ai-1").quantity;
        LandExploreMapController map = OpenMap(true);
        Assert.Equal(plates - 5, server.Player.wallet.accountItems.First(i => i.id == "ai-1").quantity);
        Assert.True(map.landExploreMapNodeControllers[1, 1].lockRoot.activeSelf);

        Move(map, 1, 1); // not on a side at the first step
        AssertRefused("This tile cannot be reached");
        for (int x = 0; x < 4; x++) Move(map, x, 0); // the fourth step meets a chimera
        Assert.Equal("Watch out!", map.dialogText.text);
        // The tile behind the chimera is blocked. Moving there leaves its server status at 0.
        Assert.True(map.landExploreMapNodeControllers[3, 1].blockedExploreRoot.activeSelf);
        Move(map, 3, 1);
        Assert.Equal(0, server.State.scoutSessions.Single(s => s.id == "sc-1").exploreSession.cachedData.mapData.First(n => n.xPos == 3 && n.yPos == 1).status);

        Move(map, 1, 1); // next to (1, 0): Spirit Dust again
        Move(map, 3, 0); // beaten
        Assert.Equal("That was easy!", map.dialogText.text);
        // The win costs 1 health (4/4 to 3/4) and unblocks tile (3, 1).
        Assert.Equal("3/4", map.healthText.text);
        Assert.True(map.landExploreMapNodeControllers[3, 1].exploreRoot.activeSelf);

        // Closing and reopening through ContinueExplore rebuilds the loot from the server's
        // session: 4 Spirit Dust, 1000 shards shown as "1K", and the chimera's 50 AXP.
        Tap("LandExploreMapController.CloseLandExploreMapPanelAndRefreshLandExplore");
        TapSession("sc-1", "ContinueExplore"); // the session as the server keeps it
        Assert.Equal(new[] { "x4", "1K", "50" }, Shown<LandExploreLootNodeController>().Select(n => n.lootQuantityText.text));
        // Captured so the harvest can be checked: shards rise by 1000, and axie 1004's remaining
        // AXP falls by the 20 it had left.
        int shards = server.Player.wallet.shardAmount, remain = server.Player.wallet.accountAxies.First(a => a.id == "1004").remainAxp;
        Tap("LandExploreMapController.HarvestExplore");
        Assert.Equal(shards + 1000, server.Player.wallet.shardAmount);
        Assert.Contains("4 Spirit Dust", Show("ObtainedController"));
        Assert.Equal(remain - 20, server.Player.wallet.accountAxies.First(a => a.id == "1004").remainAxp); // the chimera's 50 AXP, capped at the 20 left
    }
}
