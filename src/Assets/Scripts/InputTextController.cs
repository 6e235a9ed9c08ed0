/*
 * Modal text prompt: GetInputText stores a confirm callback that receives the field's text and an
 * optional cancel callback, then shows the panel prefilled and focuses the field. ConfirmYes and
 * ConfirmNo close the panel, invoke the matching callback if set, and clear both callbacks
 * afterwards.
 */
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class InputTextController : MonoBehaviour
{
    public GameObject inputTextPanel;
    public TMP_InputField inputField;

    public UnityAction <string> callbackYes;
    public UnityAction callbackNo;


    public void DisplayInputTextPanel(string prepopulatedText)
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        ShowInputTextPanel(prepopulatedText);
    }

    public void ShowInputTextPanel(string prepopulatedText)
    {
        inputField.text = prepopulatedText;
        inputTextPanel.SetActive(true);
    }

    public void CloseInputTextPanel()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        HideInputTextPanel();
    }
    public void HideInputTextPanel()
    {
        inputTextPanel.SetActive(false);
    }

    public void GetInputText(string prepopulatedText, UnityAction<string> callbackYes, UnityAction callbackNo)
    {
        this.callbackYes = callbackYes;
        this.callbackNo = callbackNo;

        DisplayInputTextPanel(prepopulatedText);
        inputField.Select();
    }

    public void ConfirmYes()
    {
        CloseInputTextPanel();

        if (callbackYes != null)
        {
            // The panel is closed before the callback runs, and the text is read from the field at
            // that moment.
            callbackYes(inputField.text);
        }

        callbackYes = null;
        callbackNo = null;
    }

    public void ConfirmNo()
    {
        CloseInputTextPanel();

        if (callbackNo != null)
        {
            callbackNo();
        }

        callbackYes = null;
        callbackNo = null;
    }


}
