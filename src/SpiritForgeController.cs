using UnityEngine;
using TMPro;
using DarkTonic.MasterAudio;

// The spirit forge panel of the forge popup: the spirit materials the account holds, redrawn on every lobby sync.
public class SpiritForgeController : MonoBehaviour
{
    public GameObject spiritForgePanel;
    public TextMeshProUGUI spiritStoneText;
    public TextMeshProUGUI spiritDustText;

    public void InitiateSpiritForge()
    {
        // The counts come from the cached account items, so they are only as fresh as the last
        // account refresh.
        spiritStoneText.text = AxieSessionHelper.GetAccountItemQuantityByType(ItemBaseType.SpiritStone).ToString();
        spiritDustText.text = AxieSessionHelper.GetAccountItemQuantityByType(ItemBaseType.SpiritDust).ToString();
    }

    public void DisplaySpiritForgePanel()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        spiritForgePanel.SetActive(true);
    }

    public void CloseSpiritForgePanel()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        HideSpiritForgePanel();
    }

    /// <summary>
    /// Hides without the click sound, for closing the panel from code.
    /// </summary>
    public void HideSpiritForgePanel()
    {
        spiritForgePanel.SetActive(false);
    }
}
