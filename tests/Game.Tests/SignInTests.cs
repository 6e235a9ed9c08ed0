/*
 * Drives the sign-in scene from load up to the lobby request, against one GameServer shared by the
 * class. It covers the version text, the gate panels, refused and repeated sign-in, continuing
 * with a stored token, the launcher token, logout, the desktop and diagnostic paths, the on-screen
 * keyboard, the text prompt and the web panel. Start resets Engine, puts the server URL after the
 * given arguments, registers the scenes and loads MainMenu. Load reloads the scene without a
 * reset, so PlayerPrefs written between the two calls are read on load.
 */
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The sign-in scene ("MainMenu") as the start builds it, against the game-server stand-in. "Lobby" is left empty
// here: these tests end where the lobby is asked for.
public class SignInTests
{
    /// <summary>
    /// The server starts once for the class, and a test that changes its client settings puts them
    /// back.
    /// </summary>
    static readonly GameServer server = GameServer.Start();

    static LoginController Start(params string[] args)
    {
        Engine.Reset();
        CommandLineUtil.args = args.Concat(new[] { "-server", server.Url }).ToArray();
        Scenes.Register();
        // The lobby scene is registered with no components, so reaching it only changes the active
        // scene name.
        Engine.RegisterScene("Lobby");
        return Load();
    }

    static LoginController Load()
    {
        SceneManager.LoadScene("MainMenu");
        Engine.RunUntilIdle();
        return Engine.FindComponent<LoginController>();
    }

    /// <summary>
    /// Reads the named public GameObject field by reflection; a wrong name makes GetField return
    /// null and the call throw.
    /// </summary>
    static bool Shown(LoginController login, string panel) => ((GameObject)typeof(LoginController).GetField(panel).GetValue(login)).activeSelf;

    static void AssertSignedIn()
    {
        Assert.Equal("Lobby", SceneManager.GetActiveScene().name);
        Assert.True(AxieSessionHelper.instance.loggedIn);
        Assert.Equal(server.Player.wallet.id, AxieSessionHelper.GetAccountWallet().id);
        Assert.Equal(AxieSessionHelper.GetAccessToken(), PlayerPrefs.GetString("accessToken"));
    }

    [Fact]
    public void StartShowsVersionAndLoginOrContinue()
    {
        LoginController login = Start();
        Assert.Equal("VERSION 100", login.versionText.text);
        Assert.True(login.loginPanel.activeSelf && login.loginButton.gameObject.activeSelf);
        Assert.False(login.continueButton.gameObject.activeSelf);

        PlayerPrefs.SetString("accessToken", "stored");
        login = Load();
        Assert.True(login.continueButton.gameObject.activeSelf && login.logoutButton.gameObject.activeSelf);
        Assert.False(login.loginButton.gameObject.activeSelf);
    }

    [Theory]
    [InlineData("MIN_VERSION", "101", "needUpdatePanel")]
    [InlineData("MAINTENANCE", "1", "maintenancePanel")]
    [InlineData("", "", "serverDownPanel")]
    public void GateStopsOldClientMaintenanceAndServerDown(string setting, string value, string panel)
    {
        // Keeps the current value, or "0" when the setting is absent, to restore in finally. The
        // server-down case changes no setting and points -server at a closed port instead.
        string old = server.State.clientSettings.items.FirstOrDefault(s => s.name == setting)?.value ?? "0";
        if (setting != "") server.SetClientSetting(setting, value);
        try
        {
            LoginController login = setting != "" ? Start() : Start("-server", "http://127.0.0.1:" + ClosedPort() + "/");
            login.SignInSSO();
            Engine.RunUntilIdle();
            // Each gate leaves the client on MainMenu with its panel shown.
            Assert.True(Shown(login, panel));
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            if (setting == "MAINTENANCE") Assert.Equal(server.State.clientSettings.items.First(s => s.name == "MAINTENANCE_MSG").value, login.maintenanceMsgText.text);
        }
        finally { if (setting != "") server.SetClientSetting(setting, old); }
    }

    /// <summary>
    /// Port 0 lets the system pick a free loopback port. The listener is stopped at once, so
    /// nothing is listening on the returned port at that moment.
    /// </summary>
    internal static int ClosedPort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    [Fact]
    public void SignInThroughSkyMavisOpensLobby()
    {
        Start().SignInSSO();
        Engine.RunUntilIdle();
        AssertSignedIn();
    }

    [Theory]
    [InlineData("", "errorPanel")]
    [InlineData(null, "noWalletPanel")]
    public void RefusedSignInShowsItsPanel(string code, string panel)
    {
        LoginController login = Start();
        // An empty code gives the error panel; the null case uses the server's noWalletCode
        // instead.
        SignInPage.code = code ?? server.State.noWalletCode;
        login.SignInSSO();
        Engine.RunUntilIdle();
        Assert.True(Shown(login, panel));
        Assert.False(AxieSessionHelper.instance.loggedIn);
    }

    // Tried again on the same screen, the sign-in's answer is handled once: one token exchange, one login.
    [Fact]
    public void SignInTriedAgainAfterARefusalSignsInOnce()
    {
        LoginController login = Start();
        SignInPage.code = "";
        login.SignInSSO();
        Engine.RunUntilIdle();
        SignInPage.code = "signin-code";
        // The count is read after the refusal, so the difference counts only the logins of the
        // second attempt.
        int logins = server.Player.wallet.AccountStat.loginCount;
        login.SignInSSO();
        Engine.RunUntilIdle();
        AssertSignedIn();
        Assert.Equal(logins + 1, server.Player.wallet.AccountStat.loginCount);
    }

    [Fact]
    public void ContinueWithStoredTokenOrSignInWhenRefused()
    {
        Start().SignInSSO();
        Engine.RunUntilIdle();
        string token = PlayerPrefs.GetString("accessToken");
        // Continue uses the token that the sign-in above stored.
        Load().Continue();
        Engine.RunUntilIdle();
        AssertSignedIn();

        // A refused stored token still ends signed in, with a new token saved in its place.
        PlayerPrefs.SetString("accessToken", "refused");
        Load().Continue();
        Engine.RunUntilIdle();
        AssertSignedIn();
        Assert.NotEqual("refused", PlayerPrefs.GetString("accessToken"));
    }

    [Fact]
    public void LauncherTokenSignsInAtStart()
    {
        // No tap follows, because with -token the sign-in completes while the scene loads.
        Start("-token", server.State.launcherToken);
        AssertSignedIn();
    }

    [Fact]
    public void LogoutRemovesTokenAndShowsLogin()
    {
        Start();
        PlayerPrefs.SetString("accessToken", "stored");
        LoginController login = Load();
        login.Logout();
        // The key is deleted, not emptied; the login button shows while continue and logout are
        // hidden.
        Assert.False(PlayerPrefs.HasKey("accessToken"));
        Assert.True(login.loginButton.gameObject.activeSelf);
        Assert.False(login.continueButton.gameObject.activeSelf || login.logoutButton.gameObject.activeSelf);
    }

    [Fact]
    public void DesktopSignInThroughLocalListener()
    {
        Start();
        Engine.FindComponent<MavisIdController>().SignInSSO(null);
        Engine.RunUntilIdle();
        AssertSignedIn();
    }

    // Its hosts are fixed (APIHelper.BASE_HOST_NAME, the DoH resolver): run only where nothing leaves loopback,
    // e.g. `unshare -n` (see README.md).
    [OfflineFact]
    public void DiagnosticsReportLandsInDebugPanel()
    {
        Start();
        Engine.FindComponent<ResolveDNSController>().RunDiagnostics();
        Engine.RunUntilIdle();
        Engine.RunFrame();
        DebugController debug = Engine.FindComponent<DebugController>();
        Assert.True(debug.root.activeSelf);
        Assert.Contains("Result: ConnectionError", debug.logText.text);
        Assert.Contains("[TLS] EX: ", debug.logText.text);
    }

    [Fact]
    public void OnScreenKeyboardTypesIntoItsField()
    {
        LoginController login = Start();
        KeyboardController keyboard = login.emailKeyboard;
        keyboard.SetInputField(login.emailInput);
        // Letter case follows the key mode, not the typed letter: "b" and "c" become B and C,
        // Backspace removes C, and after SetLowerKeys "D" types d.
        keyboard.Type("a");
        keyboard.SetUpperKeys();
        keyboard.Type("b");
        keyboard.Type("c");
        keyboard.Backspace();
        Assert.Equal("aB", login.emailInput.text);
        keyboard.SetLowerKeys();
        keyboard.Type("D");
        Assert.Equal("aBd", login.emailInput.text);
    }

    [Fact]
    public void TextPromptAnswersAndWebPanelOpensAndHides()
    {
        Engine.Reset();
        Engine.RegisterScene("Panels", typeof(InputTextController), typeof(WebPanelController));
        Engine.SetField(typeof(WebPanelController), "axieLobbyController", 0);
        SceneManager.LoadScene("Panels");
        Engine.RunUntilIdle();
        InputTextController prompt = Engine.FindComponent<InputTextController>();
        string answer = null;
        bool no = false;
        prompt.GetInputText("Team 1", text => answer = text, () => no = true);
        Assert.True(prompt.inputTextPanel.activeSelf);
        Assert.Equal("Team 1", prompt.inputField.text);
        prompt.inputField.text = "Reds";
        prompt.ConfirmYes();
        Assert.Equal("Reds", answer);
        // The second prompt is refused, so the no callback runs and the yes callback does not. The
        // answer stays "Reds" and the panel hides.
        prompt.GetInputText("Reds", text => answer = "again", () => no = true);
        prompt.ConfirmNo();
        Assert.True(no && answer == "Reds" && !prompt.inputTextPanel.activeSelf);

        string opened = null;
        // Records the URL that the panel asks the engine to open.
        Engine.UrlOpened += url => opened = url;
        WebPanelController web = Engine.FindComponent<WebPanelController>();
        web.DisplayWebPanel("http://127.0.0.1/news");
        Assert.Equal("http://127.0.0.1/news", opened);
        web.HideWebPanel();
        Assert.False(web.webPanel.activeSelf);
    }
}

// A test that runs only on a machine with no network but loopback.
public sealed class OfflineFactAttribute : FactAttribute
{
    /// <summary>
    /// The check runs when the attribute is built; a non-null Skip makes xUnit report the test as
    /// skipped instead of running it.
    /// </summary>
    public OfflineFactAttribute()
    {
        if (NetworkInterface.GetAllNetworkInterfaces().Any(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)) // even one down or of unknown state (a tunnel)
            Skip = "calls fixed hosts: run it without network (unshare -n)";
    }
}
