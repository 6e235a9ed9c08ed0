/*
 * Shows and hides the popup that chooses between marketplace buy and sell. The popup is hidden
 * before the chosen screen opens; buy starts a fresh auction load, while sell only shows its main
 * panel.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class MarketplaceModeSelectController : MonoBehaviour
{
    public GameObject marketplaceModeSelectPopupPanel;

    public MarketplaceSellController marketplaceSellController;
    public MarketplaceBuyController marketplaceBuyController;

    public void DisplayMarketplaceBuy()
    {
        HideMarketplaceModeSelect();

        marketplaceBuyController.InitializeMarketplaceBuy();
    }

    public void DisplayMarketplaceSell()
    {
        HideMarketplaceModeSelect();

        marketplaceSellController.DisplayMarketplaceSellMainPanel();
    }

    public void DisplayMarketplaceModeSelect()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        marketplaceModeSelectPopupPanel.SetActive(true);
    }

    public void CloseMarketplaceModeSelect()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        HideMarketplaceModeSelect();
    }

    /// <summary>
    /// Hides without sound; both mode choices and the close button use it.
    /// </summary>
    public void HideMarketplaceModeSelect()
    {
        marketplaceModeSelectPopupPanel.SetActive(false);
    }
}
