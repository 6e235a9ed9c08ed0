/*
 * Collects log lines in one string and copies it into the label every frame, so the label always
 * shows the full history. The panel root is only shown or hidden.
 */
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DebugController : MonoBehaviour
{
    public GameObject root;
    public TextMeshProUGUI logText;

    public string logs = "";

    public void HideDebugPanel ()
    {
        root?.SetActive(false);
    }

    public void DisplayDebugPanel ()
    {
        root?.SetActive(true);
    }

    public void AddLog (string log)
    {
        // A newline goes before each entry, so the text starts with an empty line.
        logs = logs + "\n"+ log;
    }

    void Update ()
    {
        logText.text = logs;
    }
}
