/*
 * Shows the arena ranking. LoadLeaderboard destroys the earlier rows, then spawns one row per
 * non-null node under the content root. It fills the fixed self row from the entry whose id
 * matches the logged-in wallet, or otherwise from the wallet itself with rank 0, which the row
 * shows as "?". Rows are tracked only in spawnedNodes, and that is how a reload finds and removes
 * them.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

public class ArenaLeaderboardController : MonoBehaviour
{
    public GameObject leaderboardRoot;
    public GameObject leaderboardContentRoot;
    public ScrollRect scrollRect;

    public ArenaLeaderboardNodeController selfNode;
    /// <summary>
    /// Stays null until the first load and again after ClearNodes.
    /// </summary>
    public List<ArenaLeaderboardNodeController> spawnedNodes;
    public GameObject arenaLeaderboardNodePrefab;

    public void DisplayLeaderboard() {
        leaderboardRoot.SetActive(true);
    }

    public void HideLeaderboard () {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        leaderboardRoot.SetActive(false);
    }

    public void LoadLeaderboard (ArenaLeaderboardNodeObj[] leaderboardNodeList)
    {
        ClearNodes();
        spawnedNodes = new List<ArenaLeaderboardNodeController>();

        AccountWalletObj accountWalletObj = AxieSessionHelper.GetAccountWallet();

        bool hasShownSelfNode = false;

        for (int i = 0; i < leaderboardNodeList.Length; i++) {
            ArenaLeaderboardNodeObj node = leaderboardNodeList[i];
            if (node != null) {
                ArenaLeaderboardNodeController controller = Instantiate(arenaLeaderboardNodePrefab, leaderboardContentRoot.transform.position, leaderboardContentRoot.transform.rotation, leaderboardContentRoot.transform).GetComponent<ArenaLeaderboardNodeController>();
                controller.SetNode(node);
                // If the account matches more than one entry, the last match fills the self row.
                if (node.id.Equals(accountWalletObj.id)) {
                    // Match with self account, put into selfNode
                    selfNode.SetNode(node);
                    hasShownSelfNode = true;
                }
                spawnedNodes.Add(controller);
            }
        }

        // The wallet isn't in the list, so the row is built from its own profile and arena points,
        // with rank 0 marking it unranked.
        if (!hasShownSelfNode) {
            ArenaLeaderboardNodeObj nonRankedSelfNode = new ArenaLeaderboardNodeObj();
            nonRankedSelfNode.nickname = accountWalletObj.nickname;
            nonRankedSelfNode.profileIconId = accountWalletObj.profileIconId;
            nonRankedSelfNode.profileAxieId = accountWalletObj.profileAxieId;
            nonRankedSelfNode.profileCachedAxie = accountWalletObj.profileCachedAxie;
            nonRankedSelfNode.rank = 0;
            nonRankedSelfNode.arenaPoints = accountWalletObj.AccountStat.arenaPoints;
            selfNode.SetNode(nonRankedSelfNode);
        }
    }

    public void ClearNodes ()
    {
        if (spawnedNodes != null) {
            foreach (ArenaLeaderboardNodeController node in spawnedNodes) {
                // DestroyImmediate removes the rows at once, so the new rows aren't laid out
                // beside the old ones until the frame ends.
                DestroyImmediate(node.gameObject);
            }
            spawnedNodes = null;
        }
    }
}
