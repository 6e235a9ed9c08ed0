/*
 * Rebuilds the dojo rows on each load. Earlier rows are destroyed, and one row is spawned per
 * non-null wallet under the content root. The fixed self row is filled from the entry whose id
 * matches the logged-in wallet. Without a match, it shows the wallet itself with rank 0, displayed
 * as "?".
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

// The dojo leaderboard: the server sends the account wallets in rank order (rank = position), scored by dojo points.
public class DojoChallengeLeaderboardController : MonoBehaviour
{
    public GameObject leaderboardRoot;
    public GameObject leaderboardContentRoot;
    public ScrollRect scrollRect;

    public DojoChallengeLeaderboardNodeController selfNode;
    public List<DojoChallengeLeaderboardNodeController> spawnedNodes;
    public GameObject dojoLeaderboardNodePrefab;

    public void DisplayLeaderboard() {
        leaderboardRoot.SetActive(true);
    }

    public void HideLeaderboard () {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        leaderboardRoot.SetActive(false);
    }

    public void LoadLeaderboard (AccountWalletObj[] leaderboardNodeList)
    {
        ClearNodes();
        spawnedNodes = new List<DojoChallengeLeaderboardNodeController>();

        AccountWalletObj accountWalletObj = AxieSessionHelper.GetAccountWallet();

        bool hasShownSelfNode = false;

        for (int i = 0; i < leaderboardNodeList.Length; i++) {
            AccountWalletObj node = leaderboardNodeList[i];
            if (node != null) {
                DojoChallengeLeaderboardNodeController controller = Instantiate(dojoLeaderboardNodePrefab, leaderboardContentRoot.transform.position, leaderboardContentRoot.transform.rotation, leaderboardContentRoot.transform).GetComponent<DojoChallengeLeaderboardNodeController>();
                // The rank is the list index plus one, so null entries still take a position. For
                // example, with a null at index 1, the wallet at index 2 gets rank 3.
                controller.SetNode(node, i + 1);
                // If the account matches more than one entry, the last match fills the self row.
                if (node.id.Equals(accountWalletObj.id)) {
                    // Match with self account, put into selfNode
                    selfNode.SetNode(node, i + 1);
                    hasShownSelfNode = true;
                }
                spawnedNodes.Add(controller);
            }
        }

        if (!hasShownSelfNode) {
            selfNode.SetNode(accountWalletObj, 0);
        }
    }

    public void ClearNodes ()
    {
        if (spawnedNodes != null) {
            // DestroyImmediate removes the rows at once, so the new rows aren't laid out beside
            // the old ones until the frame ends.
            foreach (DojoChallengeLeaderboardNodeController node in spawnedNodes) {
                DestroyImmediate(node.gameObject);
            }
            spawnedNodes = null;
        }
    }
}
