/*
 * Shows a connecting panel with a spinning animation, and an error panel with a message.
 * DisplayErrorPanel hides the connecting panel first, so the error replaces the loading state. Its
 * showEnlist argument decides whether the enlist button is visible next to the error.
 */
using UnityEngine;
using TMPro;
using DarkTonic.MasterAudio;

// The craft lab that holds the enlist screen: its connecting and error panels, as the lobby has them.
public class AxieCraftLabController : MonoBehaviour
{
    public GameObject connectingPanel;
    public Animation connectingAnimation;
    public GameObject errorPanel;
    public TextMeshProUGUI errorText;
    public GameObject enlistButton;

    public void DisplayConnecting()
    {
        connectingPanel.SetActive(true);
        connectingAnimation.Play("LoadingSpin");
    }

    public void HideConnecting()
    {
        connectingPanel.SetActive(false);
    }

    public void DisplayErrorPanel(string errorMessage, bool showEnlist)
    {
        HideConnecting();
        errorText.text = errorMessage;
        errorPanel.SetActive(true);
        enlistButton.SetActive(showEnlist);
    }

    public void CloseErrorPanel()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        errorPanel.SetActive(false);
    }
}
