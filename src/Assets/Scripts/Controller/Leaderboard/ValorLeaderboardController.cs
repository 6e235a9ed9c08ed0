/*
 * Rebuilds the scrollable valor leaderboard from an array of entries. Old rows are destroyed, and
 * one prefab row is spawned per non-null entry. A separate self row shows the signed-in account's
 * entry, or a rank-0 placeholder built from the wallet. The season reward total is taken from the
 * entries. Once the rows exist, the layout is forced and the view is scrolled. Display and Hide
 * only toggle the root, and Hide also plays a click sound.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ValorLeaderboardController : MonoBehaviour
{
    public GameObject leaderboardRoot;
    public GameObject leaderboardContentRoot;
    public ScrollRect scrollRect;

    public TextMeshProUGUI totalRewardText;
    public ValorLeaderboardNodeController selfNode;
    public List<ValorLeaderboardNodeController> spawnedNodes;
    public GameObject valorLeaderboardNodePrefab;

    public void DisplayLeaderboard() {
        leaderboardRoot.SetActive(true);
    }

    public void HideLeaderboard () {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        leaderboardRoot.SetActive(false);
    }

    public void LoadLeaderboard (ValorLeaderboardNodeObj[] leaderboardNodeList)
    {
        // Old rows must go first. ClearNodes sets the list to null, so it is recreated right
        // after.
        ClearNodes();
        spawnedNodes = new List<ValorLeaderboardNodeController>();

        AccountWalletObj accountWalletObj = AxieSessionHelper.GetAccountWallet();

        bool hasShownSelfNode = false;
        float totalReward = 0f;

        for (int i = 0; i < leaderboardNodeList.Length; i++) {
            ValorLeaderboardNodeObj node = leaderboardNodeList[i];
            if (node != null) {
                ValorLeaderboardNodeController controller = Instantiate(valorLeaderboardNodePrefab, leaderboardContentRoot.transform.position, leaderboardContentRoot.transform.rotation, leaderboardContentRoot.transform).GetComponent<ValorLeaderboardNodeController>();
                controller.SetNode(node);
                // Matching is by account id. The row is still added to the list, so a ranked
                // player appears both in the list and in the self row.
                if (node.id.Equals(accountWalletObj.id)) {
                    // Match with self account, put into selfNode
                    selfNode.SetNode(node);
                    hasShownSelfNode = true;
                }
                spawnedNodes.Add(controller);

                // Only the first positive reward is kept. With rewards 0, 500, 300 the total
                // becomes 500.
                if (node.totalReward > 0 && totalReward <= 0) {
                    totalReward = node.totalReward;
                }
            }
        }

        // The placeholder's rank of 0 makes the node show "?". Its valor falls back to 0 when the
        // account has no stats.
        if (!hasShownSelfNode) {
            ValorLeaderboardNodeObj nonRankedSelfNode = new ValorLeaderboardNodeObj();
            nonRankedSelfNode.nickname = accountWalletObj.nickname;
            nonRankedSelfNode.rank = 0;
            nonRankedSelfNode.valorPoints = (accountWalletObj.AccountStat != null) ? accountWalletObj.AccountStat.seasonValor : 0;
            selfNode.SetNode(nonRankedSelfNode);
        }
        
        // With no positive reward, the text keeps whatever it showed before.
        if (totalReward > 0) {
            totalRewardText.text = totalReward.ToString();
        }
        
        ForceScrollRectMin();
    }

    public void ClearNodes ()
    {
        if (spawnedNodes != null) {
            foreach (ValorLeaderboardNodeController node in spawnedNodes) {
                // DestroyImmediate removes rows at once, before new rows are spawned in the same
                // call. A second ClearNodes does nothing because the list is then null.
                DestroyImmediate(node.gameObject);
            }
            spawnedNodes = null;
        }
    }

    public void ForceScrollRectMin ()
    {
        // Layout is rebuilt first so the content size is current. A normalized position of 0 puts
        // the view at the bottom of the content.
        Canvas.ForceUpdateCanvases();
        scrollRect.content.GetComponent<VerticalLayoutGroup>().CalculateLayoutInputHorizontal();
        scrollRect.content.GetComponent<ContentSizeFitter>().SetLayoutVertical();
        scrollRect.verticalNormalizedPosition = 0f;
    }
}
