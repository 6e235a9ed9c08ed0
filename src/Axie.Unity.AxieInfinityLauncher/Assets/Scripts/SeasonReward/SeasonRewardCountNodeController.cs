/*
 * Shows one required-level number in the reward count row.
 */
using TMPro;
using UnityEngine;

public class SeasonRewardCountNodeController : MonoBehaviour
{
    public TextMeshProUGUI countText;

    public void SetCount(int count)
    {
        countText.text = count.ToString();
    }
}
