/*
 * Fills one explore leaderboard row. Rank and points are always overwritten, while the icon is
 * replaced only when an icon id is given.
 */
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WildExploreLeaderboardNodeController : MonoBehaviour
{
    public TextMeshProUGUI nicknameText;
    public TextMeshProUGUI rankText;
    public TextMeshProUGUI explorePointsText;
    public Image profileIconImage;
    public AxieMixerController profileAxieMixer;
    public Axie tempAxie;

    public void SetNode (WildExploreLeaderboardNodeObj node)
    {
        nicknameText.text = node.nickname;

        // Zero or negative rank, as in the unranked placeholder, shows "?".
        if (node.rank > 0) {
            rankText.text = node.rank.ToString();
        } else {
            rankText.text = "?";
        }

        explorePointsText.text = node.explorePoints.ToString();

        // A null or empty id keeps the sprite the row already had.
        if (node.profileIconId != null && !node.profileIconId.Equals("")) {
            profileIconImage.sprite = ResourceHelper.LoadProfileIconSprite(node.profileIconId);
        }
    }
}
