using UnityEngine;
using Xunit;

// APIHelper's shared service call: an expired session ("4") is refreshed with the stored token and the call
// is sent again; the user sees only its result.
public class ApiTests : LobbyFixture
{
    [Fact]
    public void ExpiredSessionIsRefreshedAndTheCallRetried()
    {
        string session = AxieSessionHelper.GetSessionId();
        int shards = server.Player.wallet.shardAmount;
        server.ExpireSession(session);
        // The blessing is asked for on the ended session; a new session id, result code "0" and
        // the 20 shards show that the retried call reached the server.
        Tap("AxieLobbyController.InitiateReceiveBlessing");
        Assert.NotEqual(session, AxieSessionHelper.GetSessionId());
        Assert.Equal("0", APIHelper.instance.receiveBlessingResponse.resultCode);
        Assert.Equal(shards + 20, server.Player.wallet.shardAmount);
        Assert.False(lobby.errorPanel.activeSelf);
    }

    // The account call reads the code of the answer itself: the lobby loaded on an ended session renews it.
    [Fact]
    public void ExpiredSessionOnTheAccountCallIsRefreshedAndTheLobbyLoads()
    {
        AxieSessionHelper.SetAxieStage(AxieDatabaseHelper.GetAxieStage(1));
        Tap("AxieStageSelectController.InitiateBattle");
        // Gives the battle scene time to load before its session is ended.
        Tap("wait 1");
        string session = AxieSessionHelper.GetSessionId();
        server.ExpireSession(session);
        Tap("AxieBattleController.BackToLobby");
        // Gives the lobby's loading, with its session refresh, time to reach 100%.
        Tap("wait 3");
        Assert.NotEqual(session, AxieSessionHelper.GetSessionId());
        Assert.Empty(Engine.Errors);
        Assert.Equal("Loading... 100%", lobby.loadingController.loadingText.text);
    }
}
