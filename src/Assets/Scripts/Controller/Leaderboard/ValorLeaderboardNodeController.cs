/*
 * Fills one valor leaderboard row from an entry. Rank, valor and reward are always overwritten.
 * The icon and the item and gem reward sections change only as described below.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ValorLeaderboardNodeController : MonoBehaviour
{
    public TextMeshProUGUI nicknameText;
    public TextMeshProUGUI rankText;
    public TextMeshProUGUI valorText;
    public TextMeshProUGUI rewardText;
    public Image profileIconImage;

    public Image itemImage;
    public TextMeshProUGUI itemQuantityText;
    public TextMeshProUGUI gemRewardText;
    public GameObject itemRewardRoot;
    public GameObject gemRewardRoot;

    public void SetNode (ValorLeaderboardNodeObj node)
    {
        nicknameText.text = node.nickname;

        // A rank of 0 or below, as used for the unranked self placeholder, shows "?".
        if (node.rank > 0) {
            rankText.text = node.rank.ToString();
        } else {
            rankText.text = "?";
        }

        valorText.text = node.valorPoints.ToString();
        rewardText.text = node.reward.ToString();

        // With a null or empty icon id, the previous sprite stays. This matters when the same self
        // row is reused.
        if (node.profileIconId != null && !node.profileIconId.Equals("")) {
            profileIconImage.sprite = ResourceHelper.LoadProfileIconSprite(node.profileIconId);
        }

        // The item sprite comes from the type of the item base looked up by key. With a quantity
        // of 0, the whole section is hidden.
        if (node.itemQuantity > 0) {
            itemImage.sprite = ResourceHelper.LoadItemSprite(AxieDatabaseHelper.GetItemBaseByName(node.itemKey).type);
            itemQuantityText.text = node.itemQuantity.ToString();
            itemRewardRoot.SetActive(true);
        } else {
            itemRewardRoot.SetActive(false);
        }

        if (node.gemReward > 0) {
            gemRewardText.text = node.gemReward.ToString();
            gemRewardRoot.SetActive(true);
        } else {
            gemRewardRoot.SetActive(false);
        }
    }
}
