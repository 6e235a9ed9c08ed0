/*
 * Fills one dojo row: a rank of 0 or below shows "?" and the score is the wallet's dojo points.
 * The icon is loaded only for a non-empty icon id; otherwise the row keeps its current sprite.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DojoChallengeLeaderboardNodeController : MonoBehaviour
{
    public TextMeshProUGUI nicknameText;
    public TextMeshProUGUI rankText;
    public TextMeshProUGUI dojoPointsText;
    public Image profileIconImage;

    public void SetNode (AccountWalletObj node, int rank)
    {
        nicknameText.text = node.nickname;
        rankText.text = rank > 0 ? rank.ToString() : "?";
        dojoPointsText.text = node.AccountStat.dojoPoints.ToString();

        if (node.profileIconId != null && !node.profileIconId.Equals("")) {
            profileIconImage.sprite = ResourceHelper.LoadProfileIconSprite(node.profileIconId);
        }
    }
}
