/*
 * Shows a message on a panel and runs the stored Yes or No callback when a button is pressed.
 */
using UnityEngine;
using UnityEngine.Events;
using TMPro;

// The yes/no prompt shared by the screens: Confirm and Cancel are its buttons.
public class ConfirmationController : MonoBehaviour
{
    public GameObject confirmationPanel;
    public TextMeshProUGUI confirmationText;
    public UnityAction callbackYes;
    public UnityAction callbackNo;

    /// <summary>
    /// Each call replaces both stored callbacks, so an earlier unanswered prompt's actions are
    /// dropped. A null callbackNo makes Cancel only hide the panel.
    /// </summary>
    public void GetConfirmation(string message, UnityAction callbackYes, UnityAction callbackNo = null)
    {
        confirmationText.text = message;
        this.callbackYes = callbackYes;
        this.callbackNo = callbackNo;
        confirmationPanel.SetActive(true);
    }

    public void GetConfirmation(UnityAction callbackYes, UnityAction callbackNo = null)
    {
        GetConfirmation("Are you sure?", callbackYes, callbackNo);
    }

    public void Confirm()
    {
        // The panel is hidden before the callback runs, so a callback that opens another prompt
        // leaves that prompt visible.
        HideConfirmationPanel();
        if (callbackYes != null)
            callbackYes();
    }

    public void Cancel()
    {
        HideConfirmationPanel();
        if (callbackNo != null)
            callbackNo();
    }

    public void HideConfirmationPanel()
    {
        confirmationPanel.SetActive(false);
    }
}
