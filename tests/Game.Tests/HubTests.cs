using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The lobby hub's jobs: blessing, dojo earnings, quests, daily login, season pass, mail, news, profile icon,
// leaderboards, arena history/armory/mode, info image and links; each as the buttons call them, then its refusals.
public class HubTests : LobbyFixture
{
    [Fact]
    public void Blessing_PrayGivesShardsAndItemsThenCountsDown()
    {
        Assert.Equal("PRAY", lobby.blessingButtonText.text);
        // The balance is read before praying so the assertion checks the +20 change rather than a
        // seeded total.
        int shards = Player.wallet.shardAmount;
        Tap("AxieLobbyController.InitiateReceiveBlessing");
        string obtained = Show("ObtainedController");
        Assert.Contains("20 Shards", obtained);
        Assert.Contains("1 Energy Pack", obtained);
        Assert.Equal(shards + 20, Player.wallet.shardAmount);
        // After the claim the button shows a countdown, and the pattern accepts hours 23 or 24, so
        // a value such as 23:59:59 read a moment after claiming passes.
        Assert.Matches(@"^2[34]:\d\d:\d\d$", lobby.blessingButtonText.text);
        Assert.False(lobby.blessingButtonGroup.interactable);
        Assert.Equal("1", lobby.blessingCountText.text);
    }

    [Fact]
    public void Blessing_NotActive_IsRefusedOnce()
    {
        // The flag is changed on the server's account, so the lobby only sees it after the refresh
        // tap reloads the account.
        Player.wallet.blessingStatus.blessingAvailable = false;
        Tap("AxieLobbyController.RefreshAccountAndReloadLobby");
        Assert.Equal("Not Active", lobby.blessingButtonText.text);
        int shards = Player.wallet.shardAmount;
        Tap("AxieLobbyController.InitiateReceiveBlessing");
        // The popup text is the server's refusal, and the unchanged balance shows that nothing was
        // granted.
        AssertRefused("Blessing not available yet");
        Assert.Equal(shards, Player.wallet.shardAmount);
    }

    [Fact]
    public void DojoEarnings_AreCollectedAtLoadOnlyWhenDue()
    {
        // No tap comes before this, because the earnings popup was raised while the fixture's
        // sign-in loaded the lobby.
        string obtained = Show("ObtainedController");
        Assert.Contains("titleText: Dojo Earning Collected", obtained);
        Assert.Contains("30 Shards", obtained);
        Assert.Contains("5 Dojo Points", obtained);
        Assert.Equal(Player.wallet.shardAmount.ToString(), lobby.shardCount.text);
        // Collecting the earnings set the seeded earning for this dojo owner session to 0 on the
        // server.
        GameServer.GymEarning earning = server.State.gymEarnings.Single(e => e.gymOwnerSessionId == "gos-2");
        Assert.Equal(0, earning.shardEarned);
        // A new balance of 7 stays at 7 after a plain reload, so loading the lobby again does not
        // collect it.
        earning.shardEarned = 7;
        Tap("AxieLobbyController.ReloadLobby");
        Assert.Equal(7, earning.shardEarned);
    }

    [Fact]
    public void Quests_ClaimOne_LeavesAnEmptyTabWithClaimAllOff()
    {
        QuestController quests = Find<QuestController>();
        Tap("QuestController.DisplayQuestPanel");
        // The default tab lists exactly one claimable quest, and Single enforces that.
        Assert.Equal("Hunter", Shown<QuestNodeController>().Single().questTitleText.text);
        Assert.Equal("1", quests.claimableCountFocusedTexts[0].text);
        Tap("QuestNodeController.ClaimQuest");
        string obtained = Show("ObtainedController");
        Assert.Contains("20 Shards", obtained);
        Assert.Contains("1 Energy Pack", obtained);
        // The claim shows on the server as the WildHuntBattleWon counter reaching 1.
        Assert.Equal(1, Player.wallet.AccountQuestClaim.WildHuntBattleWon);
        Assert.Empty(Shown<QuestNodeController>());
        // With the tab emptied, the placeholder shows and Claim All is disabled because nothing is
        // left to claim.
        Assert.True(quests.emptyNode.activeSelf);
        Assert.False(quests.claimAllCanvasGroup.interactable);
        // Filter index 3 lists a quest with no progress yet, shown as 0/1 together with a reset
        // timer.
        Tap("QuestController.SelectFilterIndex 3");
        Assert.Equal("0/1", Shown<QuestNodeController>().Single().progressText.text);
        Assert.StartsWith("Resets in ", quests.timerText.text);
    }

    [Fact]
    public void Quests_ClaimAll_ClaimsWhatTheScreenLists()
    {
        // Claim All is tapped without opening the panel first.
        Tap("QuestController.ClaimAllQuests");
        Assert.Contains("20 Shards", Show("ObtainedController"));
        Assert.Equal(1, Player.wallet.AccountQuestClaim.WildHuntBattleWon);
        // The daily login streak stays 0 because that reward is claimed from the daily login
        // panel, not from the quest list.
        Assert.Equal(0, Player.wallet.AccountQuestClaim.DailyLoginStreak);
        Assert.False(Find<QuestController>().claimAllCanvasGroup.interactable);
    }

    [Fact]
    public void Quests_AClaimMadeElsewhere_IsRefused()
    {
        Tap("QuestController.DisplayQuestPanel");
        // The server now counts this quest as claimed while the open panel still shows its card,
        // so the next tap reaches the server and is refused.
        Player.wallet.AccountQuestClaim.WildHuntBattleWon = 1;
        Tap("QuestNodeController.ClaimQuest");
        AssertRefused("Quest already claimed");
    }

    [Fact]
    public void DailyLogin_ClaimsTheDayThenGreysIt()
    {
        DailyLoginController daily = Find<DailyLoginController>();
        Assert.Equal("1", daily.dailyLoginNotificationText.text);
        // Of the two seeded days only the first can be claimed, which matches the notification
        // count of 1.
        Assert.Equal(new[] { true, false }, daily.dailyLoginNodeControllers.Select(n => n.rootButton.interactable));
        Tap("DailyLoginController.DisplayDailyLoginPanel");
        Tap("DailyLoginNodeController.ClaimQuest");
        Assert.Contains("10 Shards", Show("ObtainedController"));
        Assert.Equal(1, Player.wallet.AccountQuestClaim.DailyLoginStreak);
        Assert.True(daily.dailyLoginNodeControllers[0].claimedRoot.activeSelf);
        // After the claim, neither node is tappable, so the notification badge hides.
        Assert.Equal(new[] { false, false }, daily.dailyLoginNodeControllers.Select(n => n.rootButton.interactable));
        Assert.False(daily.dailyLoginNotificationRoot.activeSelf);
    }

    [Fact]
    public void SeasonPass_FreeTrackClaims_EliteStaysLocked_BuyOpensTheOffer()
    {
        SeasonRewardController season = Find<SeasonRewardController>();
        Tap("SeasonRewardController.DisplaySeasonRewardPanel");
        // The badge counts two free rewards: one is claimed on its own below and the other by
        // Claim All, leaving SeasonLevel at 2.
        Assert.Equal("2", season.seasonRewardNotificationText.text);
        // The elite track is locked for an account without the pass, and its level stays 0 after
        // both claims.
        Assert.True(season.premiumSeasonRewardNodeControllers.All(n => !n.rootGroup.interactable));
        Tap("SeasonRewardNodeController.ClaimQuest");
        Assert.Contains("20 Shards", Show("ObtainedController"));
        Tap("SeasonRewardController.ClaimAllSeasonQuests");
        Assert.Contains("1 Energy Pack", Show("ObtainedController"));
        Assert.Equal(2, Player.wallet.AccountQuestClaim.SeasonLevel);
        Assert.Equal(0, Player.wallet.AccountQuestClaim.PremiumSeasonLevel);
        Assert.False(season.claimAllCanvasGroup.interactable);
        // The buy button opens the shop on the Season Pass offer, whose purchase button is
        // disabled here.
        Tap("SeasonRewardController.DisplayPurchaseSeasonPass");
        ShopController shop = Find<ShopController>();
        Assert.Equal("Season Pass", shop.itemNameText.text);
        Assert.False(shop.purchaseButtonGroup.interactable);
    }

    [Fact]
    public void Mailbox_CollectThenRemove()
    {
        // The alarm counts two uncollected mails, and collecting the first lowers it to 1.
        Assert.Equal("2", lobby.mailboxAlarmText.text);
        Tap("MailboxController.DisplayMailboxPanel");
        Tap("MailboxNodeController.CollectMail");
        string obtained = Show("ObtainedController");
        Assert.Contains("50 Shards", obtained);
        Assert.Contains("10 Rainbow Gems", obtained);
        Assert.Contains("2 Energy Pack", obtained);
        Assert.Equal("1", lobby.mailboxAlarmText.text);
        Tap("MailboxNodeController.RemoveMail");
        // Removing the collected mail leaves only the second one, which is also the only card
        // still listed.
        Assert.Equal(new[] { "mail-2" }, Player.wallet.accountMails.Select(m => m.id));
        Assert.Equal("Maintenance", Shown<MailboxNodeController>().Single().subjectText.text);
    }

    [Fact]
    public void Mailbox_AMailCollectedElsewhere_IsRefused()
    {
        Tap("MailboxController.DisplayMailboxPanel");
        // The first mail is marked collected on the server behind the open panel, so the collect
        // tap is refused.
        Player.wallet.accountMails[0].collected = 1;
        Tap("MailboxNodeController.CollectMail");
        AssertRefused("Mail already collected");
    }

    [Fact]
    public void NoticeBoard_PagesClearTheAlarm_AndTheLinkOpens()
    {
        List<string> opened = new List<string>();
        // Opened URLs are caught through the engine's event, so the test can check which links
        // were opened.
        Engine.UrlOpened += opened.Add;
        Assert.True(lobby.noticeBoardAlarm.activeSelf);
        Tap("NoticeBoardController.DisplayNoticeBoardPanel");
        Assert.Contains("newsCountText: [1/2]", Show("NoticeBoardController"));
        // The alarm stays on while the first of two pages shows, and it clears once the second
        // page is reached.
        Assert.True(lobby.noticeBoardAlarm.activeSelf);
        Tap("NoticeBoardController.NextNews");
        Assert.Contains("newsDescText: New dojos are open.", Show("NoticeBoardController"));
        Assert.False(lobby.noticeBoardAlarm.activeSelf);
        Tap("NoticeBoardController.OpenLink");
        Assert.Equal(new[] { "https://news.game.example/new-dojos" }, opened);
    }

    [Fact]
    public void ProfileIcon_PickedAndSaved_ShowsInTheLobby()
    {
        Tap("ProfileController.DisplayProfileSelect");
        // Profile indexes start at 0, so index 1 picks the second icon, which is saved to the
        // server and shown in the lobby.
        Tap("ProfileController.SelectProfileIndex 1");
        Tap("ProfileController.SaveProfileIcon");
        Assert.Equal("icon-2", Player.wallet.profileIconId);
        Assert.Equal("icon-2", lobby.profileIcon.profileIconId);
        Assert.False(Find<ProfileController>().profileSelectRoot.activeSelf);
    }

    [Fact]
    public void Leaderboards_ShowTheirRowsAndTheOwnRow()
    {
        // With no explore points, the player's own row on the explore board has no rank and shows
        // "?".
        Player.wallet.AccountStat.explorePoints = 0;
        // Each board has its own InitiateGet tap, built from the board's name.
        foreach (string board in new[] { "Leaderboard", "ValorLeaderboard", "AirdropLeaderboard", "WildExploreLeaderboard", "DojoLeaderboard", "ArenaLeaderboard" })
            Tap("AxieLobbyController.InitiateGet" + board);
        Assert.Equal("Stage 3", Find<WildHuntLeaderboardController>().spawnedNodes[0].latestStageText.text);
        Assert.Equal("3", Find<WildHuntLeaderboardController>().selfNode.rankText.text);
        Assert.Equal("45", Find<ValorLeaderboardController>().spawnedNodes[0].valorText.text);
        Assert.Equal("Kael", Find<AirdropLeaderboardController>().spawnedNodes[0].nicknameText.text);
        Assert.Equal(2, Find<WildExploreLeaderboardController>().spawnedNodes.Count);
        Assert.Equal("?", Find<WildExploreLeaderboardController>().selfNode.rankText.text);
        Assert.Equal("30", Find<DojoChallengeLeaderboardController>().spawnedNodes[0].dojoPointsText.text);
        Assert.Equal("180", Find<ArenaLeaderboardController>().spawnedNodes[0].arenaPointsText.text);
        Assert.Equal("3", Find<ArenaLeaderboardController>().selfNode.rankText.text);
    }

    [Fact]
    public void Arena_HistoryModeInfoAndArmory()
    {
        Tap("AxieLobbyController.InitiateGetArenaHistory");
        Assert.Contains("ArenaHistoryNodeController.pointsText: 100 (+10)", Show("ArenaHistoryNodeController"));
        Tap("ArenaModeSelectController.DisplayArenaModeSelect");
        Assert.Contains("arenaPointsText: 100", Show("ArenaModeSelectController"));
        Tap("ArenaArmoryController.DisplayArenaArmory");
        Tap("ArenaArmoryController.ChangeTeam");
        // Team slot 1 becomes the arena defence team, and the armory then lists that team's axies.
        Tap("TeamSelectController.SelectTeam 1");
        Assert.Equal("t-p2", Player.wallet.ArenaProfile.arenaProfileDefTeamId);
        Assert.Equal("Scout", Find<ArenaArmoryController>().axieList[0].name);
        Tap("ArenaArmoryController.ChangeTeam");
        // Renaming goes through the text-input dialog: the type command fills its field, and
        // ConfirmYes saves the name to the server and to the team card.
        Tap("TeamSelectController.UpdateTeamName 1");
        Tap("type InputTextController.inputField Arena Squad");
        Tap("InputTextController.ConfirmYes");
        Assert.Equal("Arena Squad", Player.wallet.accountTeams[1].teamName);
        Assert.Contains("teamName: Arena Squad", Show("TeamSelectNodeController"));
    }

    [Fact]
    public void Links_OpenTheirUrls_EnlistReturnsToLogin()
    {
        List<string> opened = new List<string>();
        // Each link tap adds its URL here in the order of the taps.
        Engine.UrlOpened += opened.Add;
        Tap("AxieLobbyController.BuyGem");
        Tap("AxieLobbyController.VoteNow");
        // The enlist link also leaves the lobby for MainMenu, which is checked after the three
        // URLs.
        Tap("AxieLobbyController.OpenEnlistAxie");
        Assert.Equal(new[] { "https://store.skymavis.com/stores/axie-quest", "https://hub.skymavis.com/games/axie-quest", "https://www.axiequest.com/" }, opened);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }
}
