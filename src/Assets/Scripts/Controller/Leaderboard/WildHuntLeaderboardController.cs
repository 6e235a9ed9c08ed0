/*
 * Rebuilds the hunt leaderboard, where each entry shows its latest cleared stage. Previous rows
 * are removed, and one row is spawned per non-null entry. The self row gets either the matching
 * account entry or a placeholder. After that, layout is forced and the view is scrolled. Showing
 * the board only activates the root, and hiding it also plays a click sound.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WildHuntLeaderboardController : MonoBehaviour
{
    public GameObject leaderboardRoot;
    public GameObject leaderboardContentRoot;
    public ScrollRect scrollRect;

    public WildHuntLeaderboardNodeController selfNode;
    public List<WildHuntLeaderboardNodeController> spawnedNodes;
    public GameObject leaderboardNodePrefab;

    public void DisplayLeaderboard() {
        leaderboardRoot.SetActive(true);
    }

    public void HideLeaderboard () {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        leaderboardRoot.SetActive(false);
    }

    public void LoadLeaderboard (LeaderboardNodeObj[] leaderboardNodeList)
    {
        // Clearing must come first. The list is null afterwards and is recreated here.
        ClearNodes();
        spawnedNodes = new List<WildHuntLeaderboardNodeController>();

        AccountWalletObj accountWalletObj = AxieSessionHelper.GetAccountWallet();

        bool hasShownSelfNode = false;

        for (int i = 0; i < leaderboardNodeList.Length; i++) {
            LeaderboardNodeObj node = leaderboardNodeList[i];
            if (node != null) {
                WildHuntLeaderboardNodeController controller = Instantiate(leaderboardNodePrefab, leaderboardContentRoot.transform.position, leaderboardContentRoot.transform.rotation, leaderboardContentRoot.transform).GetComponent<WildHuntLeaderboardNodeController>();
                controller.SetNode(node);
                // The matched entry is shown in both the list and the self row.
                if (node.id.Equals(accountWalletObj.id)) {
                    // Match with self account, put into selfNode
                    selfNode.SetNode(node);
                    hasShownSelfNode = true;
                }
                spawnedNodes.Add(controller);
            }
        }

        // The placeholder has rank 0, shown as "?". Its stage comes from the account stats, and
        // its nickname and profile axie fields come from the wallet.
        if (!hasShownSelfNode) {
            LeaderboardNodeObj nonRankedSelfNode = new LeaderboardNodeObj();
            nonRankedSelfNode.nickname = accountWalletObj.nickname;
            nonRankedSelfNode.profileAxieId = accountWalletObj.profileAxieId;
            nonRankedSelfNode.profileCachedAxie = accountWalletObj.profileCachedAxie;
            nonRankedSelfNode.rank = 0;
            nonRankedSelfNode.latestStageCleared = accountWalletObj.AccountStat.latestStageCleared;
            selfNode.SetNode(nonRankedSelfNode);
        }
        
        ForceScrollRectMin();
    }

    public void ClearNodes ()
    {
        if (spawnedNodes != null) {
            foreach (WildHuntLeaderboardNodeController node in spawnedNodes) {
                // Immediate destruction keeps old and new rows from existing together in the same
                // frame.
                DestroyImmediate(node.gameObject);
            }
            spawnedNodes = null;
        }
    }

    public void ForceScrollRectMin ()
    {
        // Layout is rebuilt before scrolling. A normalized position of 0 is the bottom of the
        // content.
        Canvas.ForceUpdateCanvases();
        scrollRect.content.GetComponent<VerticalLayoutGroup>().CalculateLayoutInputHorizontal();
        scrollRect.content.GetComponent<ContentSizeFitter>().SetLayoutVertical();
        scrollRect.verticalNormalizedPosition = 0f;
    }
}
