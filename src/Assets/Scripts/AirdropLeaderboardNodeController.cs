/*
 * Fills one leaderboard row's texts and images from a node, showing "?" in place of a rank of zero
 * or below.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AirdropLeaderboardNodeController : MonoBehaviour
{
    public TextMeshProUGUI nicknameText;
    public TextMeshProUGUI rankText;
    public TextMeshProUGUI valorText;
    public TextMeshProUGUI rewardText;

    public Image profileIconImage;
    public Image airdropItemImage;

    public void SetNode(ValorLeaderboardNodeObj node, Sprite airdropItemSprite)
    {
        nicknameText.text = node.nickname;
        if (node.rank > 0)
        {
            rankText.text = node.rank.ToString();
        }
        else
        {
            rankText.text = "?";
        }

        valorText.text = node.valorPoints.ToString();
        rewardText.text = node.reward.ToString();

        // A null or empty icon id leaves the image's current sprite in place.
        if (node.profileIconId != null && !node.profileIconId.Equals(""))
        {
            profileIconImage.sprite = ResourceHelper.LoadProfileIconSprite(node.profileIconId);
        }

        // The item image is optional on the prefab, so a row without one skips the sprite.
        if (airdropItemImage != null)
        {
            airdropItemImage.sprite = airdropItemSprite;
        }
    }


}
