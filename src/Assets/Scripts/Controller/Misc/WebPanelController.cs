/*
 * DisplayWebPanel opens the given URL through Application.OpenURL and does not activate webPanel.
 * HideWebPanel clears the in-app browser's cache, closes it and hides the panel.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class WebPanelController : MonoBehaviour
{
    public AxieLobbyController axieLobbyController;
    public GameObject webPanel;

    public void DisplayWebPanel (string url)
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        Application.OpenURL(url);
    }

    public void HideWebPanel ()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        InAppBrowser.ClearCache();
        InAppBrowser.CloseBrowser();
        webPanel.SetActive(false);
    }
}
