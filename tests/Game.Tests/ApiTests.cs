using Xunit;

// APIHelper's shared service call (issue 4): an expired session ("4") is refreshed with the stored token and the call
// is sent again; the user sees only its result.
public class ApiTests : LobbyFixture
{
    [Fact]
    public void ExpiredSessionIsRefreshedAndTheCallRetried()
    {
        string session = AxieSessionHelper.GetSessionId();
        int shards = server.Player.wallet.shardAmount;
        server.ExpireSession(session);
        Tap("AxieLobbyController.InitiateReceiveBlessing");
        Assert.NotEqual(session, AxieSessionHelper.GetSessionId());
        Assert.Equal("0", APIHelper.instance.receiveBlessingResponse.resultCode);
        Assert.Equal(shards + 20, server.Player.wallet.shardAmount);
        Assert.False(lobby.errorPanel.activeSelf);
    }
}
