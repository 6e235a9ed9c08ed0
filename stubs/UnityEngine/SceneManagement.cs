// Stand-in for UnityEngine.SceneManagement: scenes have no files here; LoadScene builds the scene that the start
// registered with Engine.RegisterScene, at the end of the current frame as Unity does.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);

        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
    }
}
