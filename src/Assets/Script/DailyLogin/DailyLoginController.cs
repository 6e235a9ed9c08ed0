/*
 * Builds and runs the daily login streak reward panel. It spawns one DailyLoginNodeController per
 * DailyLoginStreak quest from the database. It counts rewards that are earned but not yet claimed
 * to drive a badge, then forces the grid layout to recompute. Each node calls back into
 * ClaimQuest, which stores the quest in questBaseRef and sends the claim request. The response
 * callback then updates the session, resyncs the lobby and shows the obtained items.
 * InitializeDailyLogin is the rebuild entry point because it clears old nodes before spawning new
 * ones.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine.UI;

public class DailyLoginController : MonoBehaviour
{
    public GameObject dailyLoginPanel;
    public GameObject dailyLoginNotificationRoot;
    public TextMeshProUGUI dailyLoginNotificationText;
    public AxieLobbyController lobbyController;
    public ObtainedController obtainedController;
    public GameObject dailyLoginListContentRoot;
    public GridLayoutGroup gridLayoutGroup;
    public ContentSizeFitter contentSizeFitter;
    /// <summary>
    /// Spawned nodes, indexed like the quest list. Null when nothing has been built, and
    /// RemoveAllNodes relies on that to skip destruction.
    /// </summary>
    public DailyLoginNodeController[] dailyLoginNodeControllers;
    public GameObject dailyLoginNodePrefab;
    /// <summary>
    /// Set by ClaimQuest and read by the response callback to know which quest type's claim to
    /// record. It holds only the most recent claim.
    /// </summary>
    public QuestBaseObj questBaseRef;

    #region Mono Behaviour Methods
    public void DisplayDailyLoginPanel()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        dailyLoginPanel.SetActive(true);
    }

    public void CloseDailyLoginPanel()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        HideDailyLoginPanel();
    }

    public void HideDailyLoginPanel()
    {
        dailyLoginPanel.SetActive(false);
    }

    public void InitializeDailyLogin()
    {
        // Clearing first keeps nodes from an earlier build from piling up under the content root.
        RemoveAllNodes();
        InitializeDailyLoginList();
    }

    public void RemoveAllNodes()
    {
        if (dailyLoginNodeControllers != null)
        {
            foreach (DailyLoginNodeController nodeController in dailyLoginNodeControllers)
            {
                Destroy(nodeController.gameObject);
            }
            // Reset to null so a second call does nothing.
            dailyLoginNodeControllers = null;
        }
    }

    public void InitializeDailyLoginList()
    {
        int unclaimedQuestCount = 0;

        string questType = QuestBaseType.DailyLoginStreak.ToString();
        AccountWalletObj accountWalletObj = AxieSessionHelper.GetAccountWallet();
        // A quest counts as claimed when its sequence is at or below this value.
        int sequenceClaimed = AxieSessionHelper.GetSequenceClaimByType(questType);
        // Streak progress, compared below against each quest's required days.
        int dailyLoginStreak = QuestHelper.GetCurrentProgress(questType, accountWalletObj.AccountStat);

        var questBaseObjList = AxieDatabaseHelper.GetQuestBaseListByType(questType);

        // Sized to the whole list so index i matches questBaseObjList[i]. Slots for null quests
        // stay null.
        dailyLoginNodeControllers = new DailyLoginNodeController[questBaseObjList.Count];

        for (int i = 0; i < questBaseObjList.Count; i++)
        {
            QuestBaseObj questBaseObj = questBaseObjList[i];

            if (questBaseObj != null)
            {
                GameObject nodeObj = Instantiate(dailyLoginNodePrefab, dailyLoginListContentRoot.transform.position,
                    dailyLoginListContentRoot.transform.rotation, dailyLoginListContentRoot.transform);

                DailyLoginNodeController nodeController = nodeObj.GetComponent<DailyLoginNodeController>();
                nodeController.SetQuest(this, questBaseObj, sequenceClaimed, dailyLoginStreak);

                dailyLoginNodeControllers[i] = nodeController;

                // Counts quests past the claimed sequence whose requirement the streak meets.
                // Example: sequenceClaimed 2 and streak 5 count both sequence 3 (required 4) and
                // sequence 4 (required 5), giving a badge of 2. The nodes enable the button for
                // sequence 3 only.
                if (sequenceClaimed < questBaseObj.sequence && dailyLoginStreak >= questBaseObj.required)
                {
                    unclaimedQuestCount++;
                }
            }
        }

        // The badge shows only for a positive count; zero hides its root.
        if (unclaimedQuestCount > 0)
        {
            dailyLoginNotificationText.text = unclaimedQuestCount.ToString();
            dailyLoginNotificationRoot.SetActive(true);
        }
        else
        {
            dailyLoginNotificationRoot.SetActive(false);
        }

        // Both layout passes run right after spawning so the grid and the content size reflect the
        // new nodes at once.
        ForceReloadGrid();
        ForceContentCalculate();
    }

    public void ForceReloadGrid()
    {
        // Flushes pending canvas updates before asking the grid for its preferred size, which the
        // ContentSizeFitter then applies to the content root.
        Canvas.ForceUpdateCanvases();

        gridLayoutGroup.CalculateLayoutInputHorizontal();
        gridLayoutGroup.CalculateLayoutInputVertical();

        contentSizeFitter.SetLayoutHorizontal();
        contentSizeFitter.SetLayoutVertical();
    }

    #endregion

    #region Others
    public void ClaimQuest(QuestBaseObj questBaseObj)
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        if (questBaseObj != null)
        {
            // Kept because the API callback takes no arguments and needs the quest type
            // afterwards.
            questBaseRef = questBaseObj;

            lobbyController.DisplayConnecting();

            string walletAccountId = AxieSessionHelper.GetAccountWallet().id;
            string questId = questBaseObj.id;

            // Completion is asynchronous. The callback reads the result from APIHelper.instance
            // rather than from a parameter.
            APIHelper.ClaimQuest(walletAccountId, questId, CheckClaimQuestResponseAndDisplayObtainedResult);
        }
    }

    public void CheckClaimQuestResponseAndDisplayObtainedResult()
    {
        // A resultCode of "0" means success. Anything else goes to the error panel.
        if (APIHelper.instance.claimQuestResponse != null 
            && APIHelper.instance.claimQuestResponse.resultCode.Equals("0"))
        {
            GenericItemResponseData genericItemResponseData = APIHelper.instance.claimQuestResponse.data;

            // The session is updated before SyncLobbyUI so the lobby redraws from the new item and
            // claim data.
            AxieSessionHelper.UpdateGenericItemResponse(genericItemResponseData);
            AxieSessionHelper.UpdateAccountQuestClaim(questBaseRef.type);

            lobbyController.SyncLobbyUI();
            lobbyController.HideConnecting();

            obtainedController.SetObtainedList(genericItemResponseData);
            obtainedController.DisplayObtainedPanel();
        }
        else
        {
            lobbyController.DisplayErrorPanel(APIHelper.instance.claimQuestResponse.resultMessage, false);
        }
    }

    public void ForceContentCalculate()
    {
        // Disables the grid while the fitter resizes the content, then runs the grid's own layout
        // pass and re-enables it.
        gridLayoutGroup.enabled = false;
        Canvas.ForceUpdateCanvases();
        contentSizeFitter.SetLayoutHorizontal();
        contentSizeFitter.SetLayoutVertical();
        gridLayoutGroup.SetLayoutHorizontal();
        gridLayoutGroup.SetLayoutVertical();
        gridLayoutGroup.enabled = true;
    }

    #endregion
}
