/*
 * Rebuilds the arena history list from a list of audits and shows or hides its panel. Each call to
 * LoadArenaHistory destroys the rows from the previous call, then spawns one node per audit under
 * the content root, so a reload replaces the rows instead of adding to them. DisplayArenaHistory
 * only activates the panel and does not load anything.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;

// The account's arena point history (one row per ArenaPointAudit), newest as the server sends them.
public class ArenaHistoryController : MonoBehaviour
{
    public GameObject arenaHistoryRoot;
    public GameObject arenaHistoryContentRoot;
    public GameObject arenaHistoryNodePrefab;
    public List<ArenaHistoryNodeController> spawnedNodes;

    public void LoadArenaHistory(List<ArenaPointAuditObj> arenaPointAudits)
    {
        // The null check covers a list that was never assigned.
        if (spawnedNodes != null) {
            foreach (ArenaHistoryNodeController node in spawnedNodes) {
                // DestroyImmediate removes the old rows at once, so they are gone before the new
                // rows are spawned under the same parent.
                DestroyImmediate(node.gameObject);
            }
        }
        spawnedNodes = new List<ArenaHistoryNodeController>();

        foreach (ArenaPointAuditObj arenaPointAudit in arenaPointAudits) {
            // Each row is spawned as a child of the content root, at its position and rotation, in
            // the same order as the audit list.
            ArenaHistoryNodeController controller = Instantiate(arenaHistoryNodePrefab, arenaHistoryContentRoot.transform.position, arenaHistoryContentRoot.transform.rotation, arenaHistoryContentRoot.transform).GetComponent<ArenaHistoryNodeController>();
            controller.SetNode(arenaPointAudit);
            spawnedNodes.Add(controller);
        }
    }

    public void DisplayArenaHistory()
    {
        arenaHistoryRoot.SetActive(true);
    }

    public void CloseArenaHistory()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        arenaHistoryRoot.SetActive(false);
    }
}
