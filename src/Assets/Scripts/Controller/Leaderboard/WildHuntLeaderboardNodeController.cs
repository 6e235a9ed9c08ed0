/*
 * Fills one hunt row, with the stage shown as "Stage " followed by the number. The icon is
 * replaced only when an icon id is given.
 */
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WildHuntLeaderboardNodeController : MonoBehaviour
{
    public TextMeshProUGUI nicknameText;
    public TextMeshProUGUI rankText;
    public TextMeshProUGUI latestStageText;
    public Image profileIconImage;
    public AxieMixerController profileAxieMixer;
    public Axie tempAxie;

    public void SetNode (LeaderboardNodeObj node)
    {
        nicknameText.text = node.nickname;

        // Zero or negative rank shows "?".
        if (node.rank > 0) {
            rankText.text = node.rank.ToString();
        } else {
            rankText.text = "?";
        }

        latestStageText.text = "Stage " + node.latestStageCleared.ToString();

        // A null or empty id leaves the previous sprite in place.
        if (node.profileIconId != null && !node.profileIconId.Equals("")) {
            profileIconImage.sprite = ResourceHelper.LoadProfileIconSprite(node.profileIconId);
        }
    }
}
