/*
 * Rebuilds the explore leaderboard from an array of entries. Previous rows are destroyed, and a
 * prefab row is spawned under the content root for each non-null entry. The self row gets the
 * signed-in account's entry when its id appears, or otherwise a placeholder. Rows are built first
 * and the scroll position is set afterwards. Hide also plays a click sound.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WildExploreLeaderboardController : MonoBehaviour
{
    public GameObject leaderboardRoot;
    public GameObject leaderboardContentRoot;
    public ScrollRect scrollRect;

    public WildExploreLeaderboardNodeController selfNode;
    public List<WildExploreLeaderboardNodeController> spawnedNodes;
    public GameObject wildExploreLeaderboardNodePrefab;

    public void DisplayLeaderboard() {
        leaderboardRoot.SetActive(true);
    }

    public void HideLeaderboard () {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        leaderboardRoot.SetActive(false);
    }

    public void LoadLeaderboard (WildExploreLeaderboardNodeObj[] leaderboardNodeList)
    {
        // Clearing must happen before spawning. ClearNodes leaves the list null, so a new list is
        // made here.
        ClearNodes();
        spawnedNodes = new List<WildExploreLeaderboardNodeController>();

        AccountWalletObj accountWalletObj = AxieSessionHelper.GetAccountWallet();

        bool hasShownSelfNode = false;

        // An empty array still reaches the fallback below, so the self row is always refreshed.
        for (int i = 0; i < leaderboardNodeList.Length; i++) {
            WildExploreLeaderboardNodeObj node = leaderboardNodeList[i];
            if (node != null) {
                WildExploreLeaderboardNodeController controller = Instantiate(wildExploreLeaderboardNodePrefab, leaderboardContentRoot.transform.position, leaderboardContentRoot.transform.rotation, leaderboardContentRoot.transform).GetComponent<WildExploreLeaderboardNodeController>();
                controller.SetNode(node);
                // The account row stays in the list as well as being copied into the self row.
                if (node.id.Equals(accountWalletObj.id)) {
                    // Match with self account, put into selfNode
                    selfNode.SetNode(node);
                    hasShownSelfNode = true;
                }
                spawnedNodes.Add(controller);
            }
        }

        // The placeholder gets rank 0, shown as "?", and 0 explore points. The nickname and
        // profile axie fields come from the wallet.
        if (!hasShownSelfNode) {
            WildExploreLeaderboardNodeObj nonRankedSelfNode = new WildExploreLeaderboardNodeObj();
            nonRankedSelfNode.nickname = accountWalletObj.nickname;
            nonRankedSelfNode.profileAxieId = accountWalletObj.profileAxieId;
            nonRankedSelfNode.profileCachedAxie = accountWalletObj.profileCachedAxie;
            nonRankedSelfNode.rank = 0;
            nonRankedSelfNode.explorePoints = 0;
            selfNode.SetNode(nonRankedSelfNode);
        }
        
        ForceScrollRectMin();
    }

    public void ClearNodes ()
    {
        if (spawnedNodes != null) {
            foreach (WildExploreLeaderboardNodeController node in spawnedNodes) {
                // DestroyImmediate removes rows before new ones are spawned in the same call.
                DestroyImmediate(node.gameObject);
            }
            spawnedNodes = null;
        }
    }

    public void ForceScrollRectMin ()
    {
        // The canvas and layout are updated first so the content height is known. A normalized
        // position of 0 is the bottom.
        Canvas.ForceUpdateCanvases();
        scrollRect.content.GetComponent<VerticalLayoutGroup>().CalculateLayoutInputHorizontal();
        scrollRect.content.GetComponent<ContentSizeFitter>().SetLayoutVertical();
        scrollRect.verticalNormalizedPosition = 0f;
    }
}
