/*
 * Fills one arena row from a node, showing a rank of 0 or below as "?". The icon is replaced only
 * for a non-empty icon id; otherwise the row keeps its current sprite.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ArenaLeaderboardNodeController : MonoBehaviour
{
    public TextMeshProUGUI nicknameText;
    public TextMeshProUGUI rankText;
    public TextMeshProUGUI arenaPointsText;
    public TextMeshProUGUI tierText;
    public Image profileIconImage;

    public void SetNode (ArenaLeaderboardNodeObj node)
    {
        nicknameText.text = node.nickname;
        rankText.text = node.rank > 0 ? node.rank.ToString() : "?";
        arenaPointsText.text = node.arenaPoints.ToString();
        tierText.text = node.tier.ToString();

        if (node.profileIconId != null && !node.profileIconId.Equals("")) {
            profileIconImage.sprite = ResourceHelper.LoadProfileIconSprite(node.profileIconId);
        }
    }
}
