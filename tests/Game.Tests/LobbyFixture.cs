using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

// The shared start of the lobby's job tests: a fresh game-server stand-in in-process (its own seed state per test),
// the scenes registered as the start registers them, "MainMenu" loaded, signed in through the in-app Sky Mavis sign-in
// as a user would, and the "Lobby" loaded and idle. A test class derives from it (xunit builds one per test):
//   public class QuestTests : LobbyFixture { [Fact] public void X() { Tap("QuestController.ClaimQuest 0"); ... } }
public abstract class LobbyFixture : IDisposable
{
    protected readonly GameServer server = GameServer.Start();
    protected static AxieLobbyController lobby => Engine.FindComponent<AxieLobbyController>(); // the loaded lobby

    protected LobbyFixture()
    {
        Engine.Reset();
        CommandLineUtil.args = new[] { "-server", server.Url };
        Scenes.Register();
        SceneManager.LoadScene("MainMenu");
        Engine.RunUntilIdle();
        Tap("LoginController.SignInSSO");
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

    protected static T Find<T>() where T : Component => Engine.FindComponent<T>();

    public void Dispose() => server.Stop();
}
