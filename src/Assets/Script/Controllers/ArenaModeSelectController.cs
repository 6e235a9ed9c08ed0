using UnityEngine;
using TMPro;
using DarkTonic.MasterAudio;

// The arena entry: the account's arena points and the free arena battles left today.
// An arena battle takes a free battle and an honor plate (AuthBadge) and a valid default team.
public class ArenaModeSelectController : MonoBehaviour
{
    public GameObject arenaModeSelectPanel;
    public TextMeshProUGUI arenaPointsText;
    public TextMeshProUGUI challengeCountText;
    public CanvasGroup battleButtonGroup;

    public void PopulateArenaInfo()
    {
        AccountWalletObj accountWallet = AxieSessionHelper.GetAccountWallet();
        int arenaMaxChallenge = AxieFormulaHelper.GetArenaChallengeLimit();
        int freeBattleCount = arenaMaxChallenge - accountWallet.AccountStat.dailyArenaCount;

        arenaPointsText.text = accountWallet.AccountStat.arenaPoints.ToString();
        challengeCountText.text = freeBattleCount + "/" + arenaMaxChallenge;

        bool canBattle = freeBattleCount > 0
            && AxieSessionHelper.GetAccountItemQuantityByType(ItemBaseType.AuthBadge) > 0
            && AxieSessionHelper.GetDefaultTeam().isValid;
        battleButtonGroup.interactable = canBattle;
        battleButtonGroup.alpha = canBattle ? 1f : 0.5f;
    }

    public void DisplayArenaModeSelect()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        arenaModeSelectPanel.SetActive(true);
    }

    public void CloseArenaModeSelect()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        arenaModeSelectPanel.SetActive(false);
    }
}
