using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The battle scene's jobs from the lobby (signed in, the game-server stand-in in-process) to the end screen:
// player 1 moved through its input controller as its taps would, the opponent played by its AI.
public class BattleJobTests : LobbyFixture
{
    /// <summary>
    /// Expression-bodied, so each read calls Find again rather than keeping an object; tests that
    /// reload the Battle scene partway through (retry, next stage) go on reading through these
    /// properties.
    /// </summary>
    AxieBattleController battle => Find<AxieBattleController>();
    AxieBattleUIController ui => Find<AxieBattleUIController>();
    AccountStatObj stat => server.Player.wallet.AccountStat;

    // The stage select's choice (what its SelectStage keeps), then its start button (the lobby's AttemptInitiateBattle).
    void StartWildHunt(int stageNo)
    {
        // The stage goes into the session as the stage select would keep it; the tap below starts
        // the battle from it.
        AxieSessionHelper.SetAxieStage(AxieDatabaseHelper.GetAxieStage(stageNo));
        Tap("AxieStageSelectController.InitiateBattle");
        // Fails here, before any read through battle or ui, if the start did not reach the Battle
        // scene.
        Assert.Equal("Battle", SceneManager.GetActiveScene().name);
    }

    // Player 1's taps while it has the turn (a ready skill, else a matching move) until the battle has ended; the side
    // given as the loser is held at its last hit point without shield, the other side's shield keeps it standing.
    void PlayToTheEnd(Func<BattleState, PlayerState> loser)
    {
        // A second of frames first, so the battle state that Play reads at once has been set up.
        Tap("wait 1");
        BattleTests.Play(battle, () => battle.isEnded, state =>
        {
            // Runs before every tap, so a heal or shield gained since the last tap cannot save the
            // loser; Math.Min keeps a loser already at 0 there rather than raising it to 1, and 37
            // becomes 1.
            PlayerState lose = loser(state), win = lose == state.player1 ? state.player2 : state.player1;
            lose.currentHealth = Math.Min(lose.currentHealth, 1);
            lose.currentShield = 0;
            win.currentShield = 100000;
        });
        // Three more seconds let the end screen come up before the callers read its panels and
        // texts.
        Tap("wait 3");
        Assert.Empty(Engine.Errors);
    }

    // Unpaid: the end screen shows no auto retry control (premium); the exit is the dojo win's.
    void AssertNoAutoRetryNorDojoExitShown()
    {
        // The three control names must all be missing from Show's text for the battle UI.
        string screen = Show("AxieBattleUIController");
        foreach (string button in new[] { "AutoRetry", "wildHuntAutoNextButton", "victoryDojoExitButton" })
            Assert.DoesNotContain(button, screen);
    }

    [Fact]
    public void WildHuntWonShowsExpShardsAndTheUnlockedStarter()
    {
        int shards = server.Player.wallet.shardAmount;
        StartWildHunt(2);
        PlayToTheEnd(s => s.player2);

        Assert.True(ui.victoryPanel.activeSelf && !ui.defeatPanel.activeSelf && !ui.victoryNextButton.activeSelf); // Next from stage 8 on
        AssertNoAutoRetryNorDojoExitShown();
        // Stage 2 pays 60 exp and 10 shards; the shard figure is checked again on the server's
        // wallet below.
        Assert.Equal(("Stage 2", "60", "10"), (ui.victoryStageText.text, ui.expGainRewardText.text, ui.shardGainRewardText.text));
        Assert.Equal("UNLOCKED AXIE", Find<ObtainedController>().titleText.text);
        Assert.Contains("Bubble", Show("ObtainedController"));
        Assert.Equal((shards + 10, 2), (server.Player.wallet.shardAmount, stat.latestStageCleared));
        Axie first = server.Player.wallet.accountAxies.First(a => a.id == "1001");
        // The requirement is looked up by level minus one, so an axie at level 3 reads index 2.
        Assert.Equal(first.exp + "/" + AxieDatabaseHelper.GetExpRequired(first.level - 1), ui.expBarTexts[0].text);
    }

    [Fact]
    public void WildHuntLostShowsTheDefeatAndRetryStartsTheStageAgain()
    {
        StartWildHunt(1);
        PlayToTheEnd(s => s.player1);
        Assert.True(ui.defeatPanel.activeSelf && !ui.victoryPanel.activeSelf);
        Assert.Equal("Stage 1", ui.defeatStageText.text);
        AssertNoAutoRetryNorDojoExitShown();
        // Read after the loss, so the retry's counts below are measured from this point.
        int hunts = stat.wildHuntCount, energy = AxieSessionHelper.GetAvailableEnergy();

        // the server gone, the retry fails and can be tapped again
        string[] args = CommandLineUtil.args;
        // Points the game at a closed port so the first retry's request fails; the real arguments
        // are put back before the second retry.
        CommandLineUtil.args = new[] { "-server", "http://127.0.0.1:" + SignInTests.ClosedPort() + "/" };
        Tap("AxieBattleController.AttemptRetryBattle");
        Tap("wait 10");
        CommandLineUtil.args = args;
        Tap("AxieBattleController.AttemptRetryBattle");
        // One hunt and one energy more, not two: the failed retry counted nothing.
        Assert.Equal(hunts + 1, stat.wildHuntCount);
        Assert.Equal(energy - 1, AxieSessionHelper.GetAvailableEnergy());
        // The battle property finds the new battle, which has not ended and has no end panel up.
        Assert.False(battle.isEnded || ui.endGamePanel.activeSelf);
        Assert.Equal("Wild Hunt Stage 1", ui.player2Name.text);

        // out of energy: the retry asks first, and the battle pays nothing
        stat.dailyEnergyCount = server.Player.wallet.energyLimit;
        // Both copies at the limit: the client's so the retry asks first, the server's so it pays
        // nothing.
        AxieSessionHelper.GetAccountWallet().AccountStat.dailyEnergyCount = stat.dailyEnergyCount;
        PlayToTheEnd(s => s.player1);
        Tap("AxieBattleController.AttemptRetryBattle");
        Assert.Equal("Proceed with no Rewards?", Find<ConfirmationController>().confirmationText.text);
        Tap("ConfirmationController.Confirm");
        // hunts + 2: the earlier retry and this confirmed one; the battle session holds a shard
        // reward of 0.
        Assert.Equal((hunts + 2, 0), (stat.wildHuntCount, AxieSessionHelper.GetBattleSession().shardReward));
        Assert.Equal("Battle", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void FromStage8AWinOffersTheNextStage()
    {
        stat.latestStageCleared = 7;
        StartWildHunt(8);
        PlayToTheEnd(s => s.player2);
        Assert.True(ui.victoryNextButton.activeSelf && ui.victoryRetryButton.activeSelf);

        // The next stage is 9, both in the opponent's name and in the session's stage.
        Tap("AxieBattleController.AttemptNextBattle");
        Assert.Equal("Wild Hunt Stage 9", ui.player2Name.text);
        Assert.Equal(9, AxieSessionHelper.GetAxieStage().stageNo);
    }

    [Fact]
    public void ClearingStage10ShowsTheSeasonWidgetCountingDown_ItsInfoImageOpens()
    {
        stat.latestStageCleared = 9;
        // The lobby reload brings the client the nine clears; the season widget is still hidden at
        // nine.
        Tap("AxieLobbyController.RefreshAccountAndReloadLobby");
        Assert.False(Find<SeasonInfoController>().seasonInfoPanel.activeSelf);
        StartWildHunt(10);
        PlayToTheEnd(s => s.player2);
        Tap("AxieBattleController.BackToLobby");

        SeasonInfoController info = Find<SeasonInfoController>();
        Assert.True(info.seasonInfoPanel.activeSelf);
        Assert.StartsWith("Ends in ", info.seasonTimelineText.text);
        Assert.Equal("20/200", info.seasonOffExpText.text);
        // Any info panel open from the lobby load is closed first, so the check below shows the
        // tap opened it.
        Find<InfoPanelController>().HideInfoPanel();
        Tap("SeasonInfoController.DisplaySeasonInfoImage");
        Assert.True(Find<InfoPanelController>().infoPanelPopup.activeSelf);
    }

    [Fact]
    public void ForfeitIsALossThatGoesToTheLobbyOrStartsTheStageAgain()
    {
        int hunts = stat.wildHuntCount, won = stat.wildHuntWon;
        StartWildHunt(1);
        Tap("AxieBattleController.AttemptEndAndRetry");
        // The forfeited hunt and the restarted one count, two hunts with no win, and the new
        // battle is running.
        Assert.Equal((hunts + 2, won), (stat.wildHuntCount, stat.wildHuntWon));
        Assert.False(battle.isEnded);

        Tap("AxieBattleController.EndAndLoadLobby");
        Assert.Equal("Lobby", SceneManager.GetActiveScene().name);
        // Going to the lobby from the restarted battle adds no further hunt.
        Assert.Equal((hunts + 2, won), (stat.wildHuntCount, stat.wildHuntWon));
    }

    [Fact]
    public void AutoBattlePlaysForThePlayerWhileBlitzAndAutoRetryStayLockedUnpaid()
    {
        StartWildHunt(1);
        Assert.False(ui.autoBattleButtonGroup.interactable); // unpaid: no auto battle time
        Assert.False(ui.blitzModeButtonGroup.interactable); // blitz needs the season pass

        // A Unix time in seconds a day ahead; only a battle started afterwards reads it, hence the
        // retry.
        stat.autoBattleEndDate = DateTimeOffset.UtcNow.AddDays(1).ToUnixTimeSeconds(); // auto battle time, as bought
        Tap("AxieBattleController.AttemptRetryBattle");
        Assert.True(ui.autoBattleButtonGroup.interactable);
        Assert.False(ui.blitzModeButtonGroup.interactable);
        Tap("AxieBattleController.ToggleAutoBattle");
        Assert.True(battle.battleState.player1.inputController.isAuto);
        // Up to 600 one-second waits, stopping as soon as the battle ends.
        for (int i = 0; i < 600 && !battle.isEnded; i++) Tap("wait 1");
        Tap("wait 3");

        Assert.True(battle.isEnded && ui.endGamePanel.activeSelf); // played to its end without a tap
        // The auto retry group of the screen that was shown, victory or defeat, stays hidden.
        Assert.False((battle.isVictory ? ui.wildHuntVictoryAutoRetryButtonGroup : ui.wildHuntDefeatAutoRetryButtonGroup).activeSelf);
        AssertNoAutoRetryNorDojoExitShown();
        Assert.False(battle.isWaitAutoRetry); // auto retry is a premium feature

        stat.autoBattleEndDate = 0; // the time is up: no auto battle without premium
        Tap("AxieBattleController.AttemptRetryBattle");
        Assert.False(ui.autoBattleButtonGroup.interactable || battle.battleState.player1.inputController.isAuto);
    }

    [Fact]
    public void ArenaBattleShowsThePointChangesAndReChallengesUntilNoneAreLeft()
    {
        Tap("AxieLobbyController.InitiateArena");
        Assert.Equal(("Kael", "Headstrong"), (ui.player2Name.text, ui.gameModeName[0].text));
        Assert.Equal(new[] { "2", "2", "2" }, ui.player2ResourceAmounts.Select(t => t.text)); // headstrong: moon, star and sun to start with
        PlayToTheEnd(s => s.player2);

        Assert.True(ui.arenaVictoryPanel.activeSelf && !ui.arenaDefeatPanel.activeSelf);
        // The attacking team goes from 100 to 110 and the defender from 180 to 170; the server's
        // points agree.
        Assert.Equal(("+10", "-10", "110", "170"), (ui.arenaVictoryOffTeamPointGainText.text, ui.arenaVictoryDefTeamPointLossText.text,
            ui.arenaVictoryOffTeamPointText.text, ui.arenaVictoryDefTeamPointText.text));
        Assert.Equal(110, server.Player.wallet.ArenaProfile.arenaPoints);
        Assert.Equal(battle.battleState.turnStateLogs.Count, battle.battleStateHeader.turns.Count); // the log sent with EndArena

        Tap("AxieBattleController.RetryArenaBattle");
        Assert.Equal("Mira", ui.player2Name.text);
        PlayToTheEnd(s => s.player1);
        Assert.True(ui.arenaDefeatPanel.activeSelf);
        // The next loss takes 10 back: 110 becomes 100.
        Assert.Equal(("-10", "100"), (ui.arenaDefeatOffTeamPointLossText.text, ui.arenaDefeatOffTeamPointText.text));

        // Five arena battles already played today leaves none, so the retry is refused with a
        // message.
        stat.dailyArenaCount = 5;
        Tap("AxieBattleController.RetryArenaBattle");
        Assert.Equal("No arena challenges left today", ui.errorMessageText.text);
        Assert.True(ui.errorMessagePanel.activeSelf);
    }

    [Fact]
    public void DojoWonMakesTheChosenAxieItsMaster()
    {
        SelectDojo("g-1");
        Tap("DojoChallengeController.ChallengeDojo");
        // Axie 1002 is picked to fight; the win below makes it the dojo's trainer.
        TapCard<DojoAxieSelectNodeController>(n => n.axieRef.id == "1002", "SelectAxie");
        Assert.Equal("Ember Dojo", ui.player2Name.text);
        PlayToTheEnd(s => s.player2);

        Assert.True(ui.victoryDojoPanel.activeSelf && !ui.victoryMasterSelectPanel.activeSelf && !ui.defeatDojoPanel.activeSelf);
        Assert.True(ui.victoryDojoExitButton.activeSelf);
        Assert.Equal(("Ember Dojo", "Player", "Fern"), (ui.victoryDojoPanelName.text, ui.victoryDojoPanelOwnerName.text, ui.victoryDojoPanelAxieName.text));
        // The first slot's axie gains 30 AXP, and the server counts one challenge won.
        Assert.Equal(("+30", 1), (ui.dojoAxpGainTexts[0].text, stat.challengeWon)); // the axie that fought gains the win's AXP

        Tap("AxieBattleController.BackToLobby");
        SelectDojo("g-1");
        DojoChallengeController dojo = Find<DojoChallengeController>();
        Assert.Equal("Player", dojo.dojoChallengeNodeControllers.First(n => n.gymRef.id == "g-1").ownerNameText.text);
        // The dojo reloaded in the lobby shows the player as owner and the winning axie as
        // trainer.
        Assert.Equal("Fern", dojo.trainerNameText.text);
    }

    [Fact]
    public void DojoLostShowsTheDefeatPanel()
    {
        SelectDojo("g-1");
        Tap("AxieLobbyController.InitiateChallengeDojoSolo 1002");
        PlayToTheEnd(s => s.player1);
        Assert.True(ui.defeatDojoPanel.activeSelf && !ui.victoryChallengeRootPanel.activeSelf);
        Assert.Equal("Ember Dojo", ui.defeatDojoName.text);
        // After the loss the dojo keeps its owner and no challenge is won.
        Assert.Equal(("w-kael", 0), (Gym("g-1").ownerAccount.id, stat.challengeWon));
    }

    [Fact]
    public void SparsAskNothingOfTheServerAndEndInTheSparPanel()
    {
        // Energy and the item quantity are read first; a spar must leave both as they are.
        int energy = AxieSessionHelper.GetAvailableEnergy(), plates = server.Player.wallet.accountItems.First(i => i.id == "ai-1").quantity;
        Tap("AxieLobbyController.InitiateSparArena");
        Assert.Equal("SparArena", battle.battleState.type);
        PlayToTheEnd(s => s.player1);
        Assert.True(ui.sparEndPanel.activeSelf);

        Tap("AxieBattleController.BackToLobby");
        SelectDojo("g-1");
        Tap("AxieLobbyController.InitiateSparDojo");
        Assert.Equal(("SparDojo", "Ember Dojo"), (battle.battleState.type, ui.player2Name.text));
        // The limit is 10 minutes; checking 9 gives a minute's slack for time passed during the
        // battle.
        Assert.True(AxieSessionHelper.GetTrainingGym().nextChallengeDate > Now + 9 * 60); // the spar's limit (level 1: 10 minutes), on the client's copy only
        PlayToTheEnd(s => s.player2);
        Assert.True(ui.sparEndPanel.activeSelf);
        // Energy, arena and challenge counts and the server's gym date are all unchanged: no spar
        // reached the server.
        Assert.Equal((energy, 0, 0, 0L), (AxieSessionHelper.GetAvailableEnergy(), stat.arenaCount, stat.challengeCount, Gym("g-1").nextChallengeDate));
        Assert.Equal(plates, server.Player.wallet.accountItems.First(i => i.id == "ai-1").quantity);
    }

    [Fact]
    public void ABattleWhoseSessionRunsOutShowsTheExpiredPanel()
    {
        // A battle session of zero seconds, so one second into the battle it has run out.
        server.State.battleSeconds = 0;
        StartWildHunt(1);
        Tap("wait 1");
        Assert.True(battle.isEnded && ui.expiredPanel.activeSelf && ui.endGamePanel.activeSelf);
        Assert.False(battle.battleState.player1.inputController.isActive);
    }

    [Fact]
    public void InfoPopupsShowAnAxieItsSkillsItsMetaAndTheModes()
    {
        SelectDojo("g-1");
        Tap("AxieLobbyController.InitiateChallengeDojoSolo 1002");
        Tap("wait 1");
        AxieState trainer = battle.battleState.player2.axies[0];
        // The trainer's place among the shown AxieState objects is the argument of the tap.
        int n = Shown<AxieState>().IndexOf(trainer);
        Tap("AxieBattleUIController.SetPopupAxie AxieState[" + n + "]"); // the axie panel's info button
        Assert.True(ui.popupInfo.activeSelf);
        Assert.Equal(trainer.finalHealth.ToString(), ui.healthText.text);
        // View 0 shows the first part's skill text; view 3 shows the meta.
        Tap("AxieBattleUIController.SetSkillView 0");
        Assert.Equal(trainer.axie.parts[0].GetAxieSkillBase(false).GetActiveSkillEffectDesc(), ui.skillDesc[0].text);
        Tap("AxieBattleUIController.SetSkillView 3");
        Assert.True(ui.metaRoot.activeSelf && !ui.noMetaRoot.activeSelf);
        Assert.Equal(trainer.axie.meta.metaObj.metaBaseObj.name, ui.nameText.text);
        Tap("AxieBattleUIController.ClosePopupInfo");
        Assert.False(ui.popupInfo.activeSelf);

        Tap("AxieBattleUIController.DisplayGameModePopup");
        Assert.True(ui.gameModePopupRoot.activeSelf);
        Assert.Equal("Shields are stronger.", ui.gameModeDesc[1].text);
        Assert.Empty(Engine.Errors);
    }
}
