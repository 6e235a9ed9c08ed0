/*
 * Builds the airdrop leaderboard list from server nodes and pins the local player's entry in a
 * separate self row. LoadLeaderboard first tears down the rows it spawned last time. It then
 * instantiates one row prefab per non-null node and copies the player's matching entry into the
 * self row, or a placeholder when the player is absent. Finally it shows the first positive reward
 * total and scrolls to the bottom. Display and Hide only toggle the root object.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AirdropLeaderboardController : MonoBehaviour
{
    public GameObject leaderboardRoot;

    public GameObject leaderboardContentRoot;

    public ScrollRect scrollRect;

    public TextMeshProUGUI totalRewardText;

    public AirdropLeaderboardNodeController selfNode;

    /// <summary>
    /// Rows created by the last LoadLeaderboard; null after ClearNodes until the next load assigns
    /// a new list.
    /// </summary>
    public List<AirdropLeaderboardNodeController> spawnedNodes;

    public GameObject airdropLeaderboardNodePrefab;

    public void DisplayLeaderboard()
    {
        leaderboardRoot.SetActive(true);
    }

    public void HideLeaderboard()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        leaderboardRoot.SetActive(false);
    }

    public void LoadLeaderboard(ValorLeaderboardNodeObj[] leaderboardNodeList)
    {
        ClearNodes();
        spawnedNodes = new List<AirdropLeaderboardNodeController>();

        var accountWallet = AxieSessionHelper.GetAccountWallet();

        var isSelfInTop = false;
        var totalReward = 0f;

        var airdropItemSprite = ResourceHelper.LoadItemSprite(AxieFormulaHelper.GetAirdropItemType());

        for (int i = 0; i < leaderboardNodeList.Length; i++)
        {
            var node = leaderboardNodeList[i];
            if (node != null)
            {
                var newNodeGo = Instantiate(airdropLeaderboardNodePrefab, leaderboardContentRoot.transform.position, leaderboardContentRoot.transform.rotation, leaderboardContentRoot.transform);
                var leaderboardNodeController = newNodeGo.GetComponent<AirdropLeaderboardNodeController>();
                leaderboardNodeController.SetNode(node, airdropItemSprite);

                // The wallet id identifies the player; a match fills the self row from the same
                // node, and that node is still spawned as a normal row too.
                if (node.id.Equals(accountWallet.id))
                {
                    selfNode.SetNode(node, airdropItemSprite);
                    isSelfInTop = true;
                }

                spawnedNodes.Add(leaderboardNodeController);

                // Only the first positive totalReward is kept: for nodes with 0, 50 and 80 the
                // text shows 50.
                if (node.totalReward > 0 && totalReward <= 0)
                {
                    totalReward = node.totalReward;
                }
            }
        }

        // The placeholder's rank of 0 makes the self row show "?" for its rank.
        if (!isSelfInTop) // create self node
        {
            ValorLeaderboardNodeObj selfLeaderboardNode = new ValorLeaderboardNodeObj();
            selfLeaderboardNode.nickname = accountWallet.nickname;
            selfLeaderboardNode.rank = 0;
            selfLeaderboardNode.valorPoints = accountWallet.AccountStat != null ? accountWallet.AccountStat.seasonValor : 0;
            selfNode.SetNode(selfLeaderboardNode, airdropItemSprite);
        }

        // With no positive total the text keeps whatever it showed before this load.
        if (totalReward > 0)
        {
            totalRewardText.text = totalReward.ToString();
        }

        ForceScrollRectMin();
    }

    public void ClearNodes()
    {
        if (spawnedNodes != null)
        {
            foreach (var node in spawnedNodes)
            {
                // DestroyImmediate removes the rows at once, so they are gone before the new rows
                // are instantiated in the same call.
                DestroyImmediate(node.gameObject);
            }
            spawnedNodes = null;
        }
    }

    public void ForceScrollRectMin()
    {
        // Layout is rebuilt before the scroll position moves, so the content size counts the rows
        // just added; a normalized position of 0 is the bottom of a vertical ScrollRect.
        Canvas.ForceUpdateCanvases();
        scrollRect.content.GetComponent<VerticalLayoutGroup>().CalculateLayoutInputHorizontal();
        scrollRect.content.GetComponent<ContentSizeFitter>().SetLayoutVertical();
        scrollRect.verticalNormalizedPosition = 0f;
    }
}
