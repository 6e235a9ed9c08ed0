using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The shared start of the lobby's job tests: a fresh game-server stand-in in-process (its own seed state per test),
// the scenes registered as the start registers them, "MainMenu" loaded, signed in through the in-app Sky Mavis sign-in
// as a user would, and the "Lobby" loaded and idle. A test class derives from it (xunit builds one per test):
//   public class QuestTests : LobbyFixture { [Fact] public void X() { Tap("QuestController.ClaimQuest 0"); ... } }
public abstract class LobbyFixture : IDisposable
{
    /// <summary>
    /// Field initializers run before the constructor, so the server is up before Boot is given its
    /// Url.
    /// </summary>
    protected readonly GameServer server = GameServer.Start();
    protected GameServer.Account Player => server.Player; // the signed-in account, as the server holds it
    protected static AxieLobbyController lobby => Find<AxieLobbyController>(); // the loaded lobby

    protected LobbyFixture()
    {
        // The engine is one global world, so each test starts it empty before booting.
        Engine.Reset();
        Program.Boot(new[] { "-server", server.Url });
        Tap("LoginController.SignInSSO");
        // The message carries the screen as `show` prints it, so a failed sign-in can be read from
        // the test output.
        if (SceneManager.GetActiveScene().name != "Lobby") throw new Exception("the lobby did not load: " + Show());
    }

    // A typed command of the start (tap Component.Method args | type Component.field text | wait SECONDS), run until idle.
    protected static void Tap(string command) => Program.Run(command.StartsWith("type ") || command.StartsWith("wait ") ? command : "tap " + command, TextWriter.Null);

    // What `show [Component]` prints: the scene, the texts, buttons and panels on screen.
    protected static string Show(string component = null)
    {
        StringWriter output = new StringWriter();
        Program.Run("show" + (component == null ? "" : " " + component), output);
        return output.ToString();
    }

    // The lobby's error popup shows the server's refusal.
    protected static void AssertRefused(string message)
    {
        Assert.True(lobby.errorPanel.activeSelf);
        Assert.Equal(message, lobby.errorText.text);
    }

    protected static T Find<T>() where T : Component => Engine.FindComponent<T>();

    /// <summary>
    /// Unix seconds, so an hour ahead is Now + 3600.
    /// </summary>
    protected static long Now => DateUtil.GetCurrentUnixTimestamp();

    // The cards of a list on screen, in order: the scene's active components of that type, as `tap Type[n]` counts them.
    protected static List<T> Shown<T>() where T : Component => Engine.Components.OfType<T>().Where(c => c.gameObject.activeInHierarchy).ToList();

    // A tap on the card that shows that data: `tap Type[n].Method` with its place among those shown.
    protected static void TapCard<T>(Func<T, bool> which, string method) where T : Component
        => Tap(typeof(T).Name + "[" + Shown<T>().FindIndex(c => which(c)) + "]." + method);

    protected GymObj Gym(string id) => server.State.gyms.First(g => g.id == id);

    // The dojo list at a level (its filter tab), then a tap on that dojo's card: the dojo a challenge or spar is for.
    protected static void SelectDojo(string gymId, int level = 1)
    {
        Tap("DojoChallengeController.LoadChallengeDojoMode");
        // Filter tabs count from 0: level 1 is tab 0.
        Tap("DojoChallengeController.SelectFilterIndex " + (level - 1));
        TapCard<DojoChallengeNodeController>(n => n.gymRef.id == gymId, "SelectGym");
    }

    /// <summary>
    /// xunit disposes each test's instance, so every test's server stops with it.
    /// </summary>
    public void Dispose() => server.Stop();
}
