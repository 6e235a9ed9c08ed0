// Stand-in for the built game's scene list: each scene named by its root components (no scene files), with the
// few field settings the code ties to data. Used by the start (Program) and the tests.
using UnityEngine;

public static class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("MainMenu", typeof(AxieSessionHelper), typeof(APIHelper), typeof(LoginController),
            typeof(MavisIdController), typeof(ResolveDNSController));
        Engine.RegisterScene("Lobby", typeof(StartHidden), typeof(AxieLobbyController), typeof(DojoChallengeController),
            typeof(LeaderboardSelectController), typeof(MarketplaceModeSelectController), typeof(EnlistAxieController));
        Engine.RegisterScene("Battle", typeof(StartHidden), typeof(AxieBattleController));
        // What the code links at run time is empty in the scene: the axie lists of the detail screens, an axie's side.
        Engine.SetField(typeof(AxieDetailsController), "axieStates", 0);
        Engine.SetField(typeof(AxieEquipmentController), "axieStates", 0);
        Engine.SetField(typeof(EditTeamController), "axieSelectionControllers", 0); // the team editor's cards, one per axie
        Engine.SetField(typeof(EditTeamController), "editTeamRoot", self: true); // the editor sits on its screen, hidden until opened
        Engine.SetField(typeof(TeamSelectController), "teamSelectNodeControllers", 0); // one node per team
        Engine.SetField(typeof(EnlistAxieController), "axieCraftSelectionControllers", 0); // one card per axie of the page
        Engine.SetField(typeof(AxieStageSelectController), "focusedStageNode", 0); // the stage and group picked at run time
        Engine.SetField(typeof(AxieStageSelectController), "focusedStageGroupNode", 0);
        foreach (string field in new[] { "partImages", "partNameTexts", "partLevelTexts" }) // an axie's six parts
        {
            Engine.SetField(typeof(AxieDetailsController), field, 6);
            Engine.SetField(typeof(AxieEquipmentController), field, 6);
            Engine.SetField(typeof(AxieCraftDetailsController), field, 6);
        }
        Engine.SetField(typeof(SkillSelectNodeController), "skillCard", own: true); // each choice has its own card
        Engine.SetField(typeof(AxieSelectedController), "axieStateRef", own: true); // each team card has its axie's state
        Engine.SetField(typeof(AxieSelectionController), "axieStateRef", own: true);
        Engine.SetField(typeof(AxieSelectionController), "rootObject", self: true); // the card itself, hidden when the list leaves it out
        Engine.SetField(typeof(AxieState), "playerState", 0);
        // The lobby's team stats side (AxieTeamDetailsController.playerState) is no battle side.
        Engine.SetField(typeof(PlayerState), "battleController", 0, scene: "Lobby");
        Engine.SetField(typeof(PlayerState), "inputController", 0, scene: "Lobby");
        Engine.SetField(typeof(DojoChallengeController), "selectedGymRef", 0);
        foreach (string field in new[] { "dojoNameTexts", "trainerMixers" }) // each of the three owned dojos' cards: its name and trainer
            Engine.SetField(typeof(DojoManageController), field, 3, under: "dojoRoots");
        Engine.SetField(typeof(DojoNodeController), "trainerStarImages", 4); // a trainer's training grade: 0-4 stars
        Engine.SetField(typeof(DojoSelectionController), "trainerStarImages", 4);
        Engine.SetField(typeof(LandExploreMapController), "mapNodeContentRoot", 9); // a map's grid root by its width (lands up to 8 wide)
        // The dojo and explore screens' cards, made at run time from the server's lists.
        foreach ((System.Type screen, string field) in new[] { (typeof(DojoChallengeController), "dojoChallengeNodeControllers"),
            (typeof(DojoSelectionController), "dojoNodeControllers"), (typeof(DojoAxieSelectController), "dojoAxieSelectNodeControllers"),
            (typeof(LandExploreController), "landExploreNodeControllers"), (typeof(LandExploreController), "emptySessionNode"),
            (typeof(LandExploreController), "exploringSessionNode"), (typeof(LandExploreMapController), "landExploreLootNodeControllers"),
            (typeof(LandExploreMapController), "exploringSessionNode") })
            Engine.SetField(screen, field, 0);
        // The screens that show an axie's six parts.
        foreach (string field in new[] { "partImages", "partLevelTexts", "partSelectedRoots", "partStage1GemImages",
            "partStage2GemImages", "partStage3GemImages", "partScrollOnRoots", "partScrollOffRoots", "scrollOnRoots", "scrollOffRoots",
            "morphEffectRoots", "trainerPartImages", "trainerPartLevelTexts", "trainerPartNameTexts", "trainerPartSelectedFrames" })
            foreach (System.Type screen in new[] { typeof(PartSelectController), typeof(DojoChallengeController), typeof(DojoSelectionController) })
                Engine.SetField(screen, field, 6);
        foreach (string field in new[] { "partImages", "partLevelTexts", "partSelectedRoots", "partStage1GemImages",
            "partStage2GemImages", "partStage3GemImages", "scrollOnRoots", "scrollOffRoots", "morphEffectRoots" })
            Engine.SetField(typeof(SpiritMorphController), field, 6);
        // The quest tabs: one per quest category of the master data (Daily, General, Season, Weekly).
        foreach (string field in new[] { "filterCategoryFocusedObjects", "filterCategoryUnfocusedObjects", "claimableCountFocusedRootObjects",
            "claimableCountFocusedTexts", "claimableCountUnfocusedRootObjects", "claimableCountUnfocusedTexts" })
            Engine.SetField(typeof(QuestController), field, 4);
        // The scroll forge's skill level tabs (level 7 is its default tab); the inventory's tabs: all and the six item categories.
        Engine.SetField(typeof(ScrollForgeController), "levelSelectedRoots", 7);
        foreach (string field in new[] { "filterCategoryFocusedObjects", "filterCategoryUnfocusedObjects" })
            Engine.SetField(typeof(InventoryController), field, 7);
        foreach (string field in new[] { "statNameTexts", "statValueTexts", "statImages" }) // an item's stat rows: each row's name, value and icon
            Engine.SetField(typeof(InventoryController), field, 3, under: "statRoots");

        // Two sides, each with its own input; the turn state is set at run time; the first input is player 1's.
        Engine.SetField(typeof(BattleState), "player1", own: true);
        Engine.SetField(typeof(BattleState), "player2", own: true);
        Engine.SetField(typeof(PlayerState), "inputController", own: true);
        foreach (string field in new[] { "currentPlayer", "targetPlayer", "currentAxie" })
            Engine.SetField(typeof(BattleState), field, 0);
        Engine.SetField(typeof(AxieBattleController), "loserPlayer", 0);
        // The turn display: one slot for each of the six axies of a battle.
        foreach (string field in new[] { "turnDisplayAxieImages", "turnDisplayAxieMixers", "turnDisplayChimeraMixers",
            "turnDisplayAxieFrameImages", "turnDisplayAxieRoots", "turnDisplayAxieIndicators", "turnDisplayTurnSeparators" })
            Engine.SetField(typeof(AxieBattleUIController), field, 6);
        // The battle's info popup: an axie's six parts, and its four tabs (active, passive, trigger, meta).
        foreach (string field in new[] { "partNames", "partLevels", "partImages", "scrollRoots", "skillDesc" })
            Engine.SetField(typeof(AxieBattleUIController), field, 6);
        Engine.SetField(typeof(AxieBattleUIController), "focusedTabs", 4);
        Engine.SetField(typeof(AxieBattleUIController), "inactiveTabs", 4);
    }

    // The lobby's popups, hidden in the scene until the code opens them (the engine stand-in builds every panel active),
    // and the buttons that start off (the code only turns them on).
    static readonly string[] hidden = { "AxieLobbyController.connectingPanel", "AxieLobbyController.errorPanel", "AxieLobbyController.messagePanel",
        "AxieLobbyController.voteUsPanel", "AxieLobbyController.xpBoostRoot", "AxieLobbyController.axpBoostRoot", "AxieLobbyController.shardBoostRoot",
        "ArenaModeSelectController.arenaModeSelectPanel", "ConfirmationController.confirmationPanel",
        "DailyLoginController.dailyLoginPanel", "DojoAxieSelectController.mainPanel", "DojoChallengeController.dojoChallengePanel",
        "DojoManageController.dojoManagePanel", "DojoResultController.dojoResultPanel", "DojoSelectionController.dojoSelectionPanel",
        "InfoPanelController.infoPanelPopup", "InputTextController.inputTextPanel", "LandExploreController.landExplorePanel",
        "LandExploreAxieSelectController.landExploreAxieSelectPanel", "LandExploreMapController.landExploreMapPanel",
        "LeaderboardSelectController.leaderboardSelectPanel", "MailboxController.mailboxPanel", "MarketplaceBidHistoryController.popupPanel", "MarketplaceAuctionItemBidController.mainPopup",
        "MarketplaceModeSelectController.marketplaceModeSelectPopupPanel", "NoticeBoardController.noticeBoardPanel",
        "ObtainedController.obtainedPanel", "PrimalEnchantController.primalEnchantPanel", "QuestController.questPanel",
        "SeasonRewardController.seasonRewardPanel", "SpiritTempleController.spiritTemplePanel", "TransfusionController.transfusionPanel",
        "EditTeamController.editTeamRoot", "TeamSelectController.teamSelectRoot", "AxieDetailsController.axieDetailsRoot",
        "AxieEquipmentController.axieEquipmentRoot", "SkillSelectController.skillSelectRoot", "PrimalCoreSelectController.primalCoreSelectRoot",
        "MetaSelectController.metaSelectRoot", "EnlistAxieController.enlistAxiePanel", "AxieCraftLabController.connectingPanel",
        "AxieCraftLabController.errorPanel", "AxieCraftDetailsController.axieCraftDetailsRoot", "AxieStageSelectController.stageSelectRoot", "AxieStageSelectController.popupRoot",
        "AxieStageSelectController.battleButtonCanvasGroup", "AxieStageSelectController.autoRetryAddButton", "AxieStageSelectController.autoRetryMinusButton",
        "SkillIndexController.skillIndexRoot", "SpiritMorphController.spiritMorphPanel",
        "WebPanelController.webPanel",
        // the battle's end screens and popups
        "AxieBattleUIController.endGamePanel", "AxieBattleUIController.victoryPanel", "AxieBattleUIController.defeatPanel",
        "AxieBattleUIController.expiredPanel", "AxieBattleUIController.victoryChallengeRootPanel", "AxieBattleUIController.victoryMasterSelectPanel",
        "AxieBattleUIController.victoryDojoPanel", "AxieBattleUIController.victoryDojoAxpPanel", "AxieBattleUIController.defeatDojoPanel",
        "AxieBattleUIController.sparEndPanel", "AxieBattleUIController.arenaVictoryPanel", "AxieBattleUIController.arenaDefeatPanel",
        "AxieBattleUIController.arenaVictoryAxpPanel", "AxieBattleUIController.arenaDefeatAxpPanel", "AxieBattleUIController.errorMessagePanel",
        "AxieBattleUIController.popupInfo", "AxieBattleUIController.gameModePopupRoot", "AxieBattleUIController.connectingPanel",
        // the end screens' buttons that the code turns on: auto retry's (premium), the dojo win's exit
        "AxieBattleUIController.wildHuntAutoNextButton", "AxieBattleUIController.victoryDojoExitButton",
        "AxieBattleUIController.wildHuntVictoryAutoRetryAddButton", "AxieBattleUIController.wildHuntVictoryAutoRetryMinusButton",
        "AxieBattleUIController.wildHuntDefeatAutoRetryAddButton", "AxieBattleUIController.wildHuntDefeatAutoRetryMinusButton",
        "AxieBattleUIController.arenaVictoryAutoRetryAddButton", "AxieBattleUIController.arenaVictoryAutoRetryMinusButton",
        "AxieBattleUIController.arenaDefeatAutoRetryAddButton", "AxieBattleUIController.arenaDefeatAutoRetryMinusButton" };

    // The scene's first root: hides those popups and turns those buttons off before anything else wakes, as the scene
    // file would have them.
    public class StartHidden : MonoBehaviour
    {
        void Awake()
        {
            foreach (Component c in Engine.Components)
                foreach (string name in hidden)
                    if (c.GetType().Name == name.Split('.')[0])
                    {
                        object field = c.GetType().GetField(name.Split('.')[1]).GetValue(c);
                        if (field is CanvasGroup button) button.interactable = false;
                        else ((GameObject)field)?.SetActive(false);
                    }
        }
    }
}
