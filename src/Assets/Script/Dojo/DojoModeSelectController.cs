/*
 * Opens and closes the dojo entry popup and fills its two counts from the account wallet and item
 * quantities. PopulateDojoInfo is separate from opening, so the popup shows whatever was last
 * filled until it is called again. CloseDojoModeSelect plays the click sound, while
 * HideDojoModeSelect hides the popup without it.
 */
using UnityEngine;
using TMPro;
using DarkTonic.MasterAudio;

// The dojo entry popup: the account's dojo points and honor plates (AuthBadge, the challenge cost).
public class DojoModeSelectController : MonoBehaviour
{
    public GameObject dojoModeSelectPanel;
    public TextMeshProUGUI dojoPointsText;
    public TextMeshProUGUI honorPlateText;

    public void PopulateDojoInfo()
    {
        dojoPointsText.text = AxieSessionHelper.GetAccountWallet().AccountStat.dojoPoints.ToString();
        honorPlateText.text = AxieSessionHelper.GetAccountItemQuantityByType(ItemBaseType.AuthBadge).ToString();
    }

    public void DisplayDojoModeSelect()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        dojoModeSelectPanel.SetActive(true);
    }

    public void CloseDojoModeSelect()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        HideDojoModeSelect();
    }

    public void HideDojoModeSelect()
    {
        dojoModeSelectPanel.SetActive(false);
    }
}
