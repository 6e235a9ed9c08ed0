/*
 * Loads a scene by name, or opens a URL, through Unity's scene manager and application APIs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AxieTransitionController : MonoBehaviour
{
    public void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    public void OpenUrl(string url)
    {
        Application.OpenURL(url);
    }
}
