// Stand-in for the built game's scene list: each scene named by its root components (no scene files), with the
// few field settings the code ties to data. Used by the start (Program) and the tests.
using UnityEngine;

public static class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("MainMenu", typeof(AxieSessionHelper), typeof(APIHelper), typeof(LoginController),
            typeof(MavisIdController), typeof(ResolveDNSController));
        Engine.RegisterScene("Lobby", typeof(AxieLobbyController), typeof(DojoChallengeController),
            typeof(LeaderboardSelectController), typeof(MarketplaceModeSelectController));
        Engine.RegisterScene("Battle", typeof(AxieBattleController));
        // What the code links at run time is empty in the scene: the axie lists of the detail screens, an axie's side.
        Engine.SetField(typeof(AxieDetailsController), "axieStates", 0);
        Engine.SetField(typeof(AxieEquipmentController), "axieStates", 0);
        Engine.SetField(typeof(AxieState), "playerState", 0);
        // The lobby's team stats side (AxieTeamDetailsController.playerState) is no battle side.
        Engine.SetField(typeof(PlayerState), "battleController", 0, scene: "Lobby");
        Engine.SetField(typeof(PlayerState), "inputController", 0, scene: "Lobby");
        Engine.SetField(typeof(DojoChallengeController), "selectedGymRef", 0);
        // The training screen shows an axie's six parts.
        foreach (string field in new[] { "partImages", "partLevelTexts", "partSelectedRoots", "partStage1GemImages",
            "partStage2GemImages", "partStage3GemImages", "partScrollOnRoots", "partScrollOffRoots" })
            Engine.SetField(typeof(PartSelectController), field, 6);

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
    }
}
