using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Signing in opens the lobby; the lobby shows the account; back to login and the session check.
public class LobbyTests : LobbyFixture
{
    // Back to "MainMenu", then Continue with the stored token: the lobby loads again.
    void SignInAgain()
    {
        Tap("AxieLobbyController.BackToLogin");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Tap("LoginController.Continue");
        Assert.Equal("Lobby", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SignInLoadsSettingsMasterDataAndAccountThenTheLoadingBarFades()
    {
        // After sign-in the loaded master data is at the client's base version.
        Assert.Equal(AxieSessionHelper.GetClientBaseVersion(), AxieSessionHelper.GetBaseLoadedVersion());
        Assert.Equal(server.Player.wallet.accountAxies.Select(a => a.id), AxieSessionHelper.GetAxieList().Select(a => a.id));
        LoadingController loading = Find<LoadingController>();
        Assert.True(loading.finishLoading);
        // Three loads run at sign-in (settings, master data, account), so the full bar stands at
        // 3.
        Assert.Equal(3f, loading.loadingSlider.value);
        Assert.Equal("Loading... 100%", loading.loadingText.text);
        // 2.5 seconds is past the fade of about 2, so the panel is hidden by then.
        Tap("wait 2.5");
        Assert.False(loading.loadingPanel.activeSelf);
        Assert.Empty(Engine.Errors);

        // The master data is fetched again only when the server's base version is newer than the one loaded.
        server.State.master.itemBaseObjList.First(b => b.id == "ib-trans").name = "Renamed Crystal";
        // The version is unchanged, so the cached master data keeps the old name.
        SignInAgain();
        Assert.Equal("Transfusion Crystal", AxieDatabaseHelper.GetItemBaseById("ib-trans").name);
        // A newer base version makes the next sign-in fetch the master data again.
        server.SetClientSetting("BASE_VERSION", "101");
        SignInAgain();
        Assert.Equal("Renamed Crystal", AxieDatabaseHelper.GetItemBaseById("ib-trans").name);
        Assert.Equal(101, AxieSessionHelper.GetBaseLoadedVersion());
    }

    [Fact]
    public void LobbyShowsTheAccountTeamStageButtonsAndActiveBoosts()
    {
        AccountWalletObj wallet = server.Player.wallet;
        Assert.Equal(wallet.nickname, lobby.playerName.text);
        Assert.Equal(wallet.roninAddress, lobby.roninAddress.text);
        Assert.Equal(wallet.gemAmount.ToString(), lobby.gemCount.text);
        Assert.Equal(wallet.shardAmount.ToString(), lobby.shardCount.text);
        // Energy left over the limit: a limit of 20 with 5 used reads "15/20".
        Assert.Equal(wallet.energyLimit - wallet.AccountStat.dailyEnergyCount + "/" + wallet.energyLimit, lobby.energyCount.text);
        Assert.Equal(wallet.accountItems.First(i => i.id == "ai-1").quantity.ToString(), lobby.badgeCount.text);
        // The lobby shows the default team's axies in the team's order.
        Assert.Equal(wallet.accountTeams.First(t => t.id == wallet.accountWalletDefaultTeamId).axieIds.Split(','),
            lobby.axieMixers.Select(m => m.axie.id));
        // Stage 1 cleared: the shard and daily login buttons, not yet quests, arena or forge; no boost.
        Assert.True(lobby.shardButton.activeSelf && lobby.dailyLoginButton.activeSelf && lobby.wildHuntButton.activeSelf);
        Assert.False(lobby.questButton.activeSelf || lobby.arenaButton.activeSelf || lobby.forgeButton.activeSelf);
        Assert.False(lobby.shardBoostRoot.activeSelf || lobby.xpBoostRoot.activeSelf);

        // Stage 8 unlocks quests, dojo and arena, but not forge or news.
        wallet.AccountStat.latestStageCleared = 8;
        // A multiplier of 0.5 reads "+50%".
        wallet.AccountStat.shardMultiplier = 0.5f;
        wallet.AccountStat.shardBoostEndDate = Now + 3600;
        // A boost that ended a minute ago is not shown.
        wallet.AccountStat.expBoostEndDate = Now - 60;
        SignInAgain();
        Assert.True(lobby.questButton.activeSelf && lobby.dojoButton.activeSelf && lobby.arenaButton.activeSelf);
        Assert.False(lobby.forgeButton.activeSelf || lobby.newsButton.activeSelf);
        Assert.True(lobby.shardBoostRoot.activeSelf);
        Assert.Equal("+50%", lobby.shardBoostText.text);
        Assert.False(lobby.xpBoostRoot.activeSelf);
    }

    [Fact]
    public void SessionCheckRenewsASessionAndSendsAnExpiredSignInBackToLogin()
    {
        SignInAgain();
        // A minute later the lobby checks the session: an ended session is renewed with the stored token.
        string session = AxieSessionHelper.GetSessionId();
        server.ExpireSession(session);
        // A check date of 0 makes the check run on the next frame rather than a minute on.
        lobby.nextSessionCheckDate = 0;
        Tap("wait 0.1");
        Assert.Equal("Lobby", SceneManager.GetActiveScene().name);
        Assert.NotEqual(session, AxieSessionHelper.GetSessionId());
        // After the check, the next one is scheduled in the future.
        Assert.True(lobby.nextSessionCheckDate > Now);

        // An expired sign-in (the token refused) goes back to "MainMenu"; Continue then signs in through Sky Mavis anew.
        string token = AxieSessionHelper.GetAccessToken();
        // With no session named, the stored token itself is refused.
        server.ExpireSession();
        lobby.nextSessionCheckDate = 0;
        Tap("wait 0.1");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Tap("LoginController.Continue");
        Assert.Equal("Lobby", SceneManager.GetActiveScene().name);
        // Signing in anew issues a new access token.
        Assert.NotEqual(token, AxieSessionHelper.GetAccessToken());
    }

    // The server gone while the lobby loads (back from a battle): back to the sign-in, not loading for ever.
    [Fact]
    public void LobbyLoadingWithTheServerDownGoesBackToLogin()
    {
        AxieSessionHelper.SetAxieStage(AxieDatabaseHelper.GetAxieStage(1));
        Tap("AxieStageSelectController.InitiateBattle");
        // Nothing listens on a closed port, so every request while the lobby loads fails.
        CommandLineUtil.args = new[] { "-server", "http://127.0.0.1:" + SignInTests.ClosedPort() + "/" };
        Tap("AxieBattleController.BackToLobby");
        // 10 seconds leaves time for the failed load to send the player back to "MainMenu".
        Tap("wait 10");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }
}
