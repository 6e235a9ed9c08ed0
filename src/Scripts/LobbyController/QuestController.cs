/*
 * Builds and filters the lobby quest list and handles claiming rewards. InitializeQuestList picks,
 * for each quest type, the next unclaimed quest that is active for the current UTC day or week and
 * creates a QuestNodeController for it. It then runs FilterListBasedOnIndex and
 * RefreshClaimableCount. Filtering shows only the nodes in the selected category tab and sets the
 * empty notice and reset timer. Claims go through APIHelper with a response callback, and the
 * single-quest path keeps the quest in questBaseRef so its callback can advance that type's claim
 * sequence in the session.
 */
using DarkTonic.MasterAudio;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class QuestController : MonoBehaviour
{
    //BACKGROUND DISPLAY
    public GameObject questPanel;
    public GameObject questNotificationRoot;
    public TextMeshProUGUI questNotificationText;

    //REF
    public AxieLobbyController lobbyController;
    public ObtainedController obtainedController;

    //QUEST LIST
    public GameObject questListContentRoot;
    public VerticalLayoutGroup verticalLayoutGroup;
    public ContentSizeFitter contentSizeFitter;
    public CanvasGroup claimAllCanvasGroup;

    //QUEST FILTER
    public GameObject[] filterCategoryFocusedObjects;
    public GameObject[] filterCategoryUnfocusedObjects;

    /// <summary>
    /// Indexed by quest category index; RefreshClaimableCount needs each of these four arrays to
    /// have at least as many entries as the category list.
    /// </summary>
    public GameObject[] claimableCountFocusedRootObjects;
    public TextMeshProUGUI[] claimableCountFocusedTexts;
    public GameObject[] claimableCountUnfocusedRootObjects;
    public TextMeshProUGUI[] claimableCountUnfocusedTexts;


    //QUEST LIST
    public List<QuestNodeController> questNodeControllers;

    //QUEST TIMER
    public int selectedFilterIndex;
    /// <summary>
    /// Hidden for categories without a reset period; RefreshTimer decides this per category.
    /// </summary>
    public GameObject timerNode;
    public TextMeshProUGUI timerText;

    //EMPTY NODE
    public GameObject emptyNode;

    //Prefab
    public GameObject questNodePrefab;

    //REF
    public QuestBaseObj questBaseRef;

    public void DisplayQuestPanel()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        // Re-filters before showing, so Daily and Weekly nodes match the current day and week and
        // the timer is fresh.
        FilterListBasedOnIndex();
        questPanel.SetActive(true);    
    }

    public void CloseQuestPanel()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        HideQuestPanel();    
    }

    public void HideQuestPanel()
    {
        questPanel.SetActive(false);
    }

    /// <summary>
    /// Old nodes are removed before new ones are built, so the list holds no duplicates.
    /// </summary>
    public void InitializeQuest()
    {
        RemoveAllNodes();
        InitializeQuestList();
    }

    /// <summary>
    /// Counts, per category, the quests that are claimable now. Daily quests count only when their
    /// index equals today's day of week, and Weekly ones only when it equals the week of month;
    /// other categories always count. Example: two claimable Daily quests with indexes 2 and 3, on
    /// a day where GetDayOfWeek returns 3, add one to the Daily badge and one to totalCount.
    /// </summary>
    public void RefreshClaimableCount(List<QuestBaseObj> claimableQuests)
    {
        int totalCount = 0;
        DateTime referenceTime = DateTime.UtcNow;
        int dayOfWeek = DateUtil.GetDayOfWeek(referenceTime);
        int weekOfMonth = DateUtil.GetFullWeekOfMonth(referenceTime);
        // Sized from the category list so that every category index maps to a slot.
        int[] categoryCount = new int[AxieDatabaseHelper.GetQuestCategoryListCount()];
        foreach (QuestBaseObj questBaseRef in claimableQuests)
        {
            int categoryIndex = AxieDatabaseHelper.GetQuestCategoryIndexByName(questBaseRef.category);
            if (questBaseRef.category.Equals("Daily"))
            {
                if (questBaseRef.index == dayOfWeek)
                {
                    categoryCount[categoryIndex]++;
                    totalCount++;
                }
            }
            else if (questBaseRef.category.Equals("Weekly"))
            {
                if (questBaseRef.index == weekOfMonth)
                {
                    categoryCount[categoryIndex]++;
                    totalCount++;
                }
            }
            else
            {
                categoryCount[categoryIndex]++;
                totalCount++;
            }
        }

        // Each category shows the same count on its focused and unfocused tab, and a zero count
        // hides both badges.
        for (int x = 0; x < categoryCount.Length; x++)
        {
            int quantity = categoryCount[x];
            if(quantity > 0)
            {
                claimableCountFocusedRootObjects[x].SetActive(true);
                claimableCountFocusedTexts[x].text = quantity.ToString();
                claimableCountUnfocusedRootObjects[x].SetActive(true);
                claimableCountUnfocusedTexts[x].text = quantity.ToString();
            }
            else
            {
                claimableCountFocusedRootObjects[x].SetActive(false);
                claimableCountUnfocusedRootObjects[x].SetActive(false);
            }
        }

        // The lobby notification shows the total, and the claim-all button is dimmed to 0.8 alpha
        // and made non-interactable when nothing is claimable.
        if(totalCount > 0)
        {
            questNotificationText.text = totalCount.ToString();
            questNotificationRoot.SetActive(true);
            claimAllCanvasGroup.alpha = 1f;
            claimAllCanvasGroup.interactable = true;
        }
        else
        {
            questNotificationRoot.SetActive(false);
            claimAllCanvasGroup.alpha = 0.8f;
            claimAllCanvasGroup.interactable = false;
        }
    }

    /// <summary>
    /// Looks up the category by index and shows the time left until the next UTC day, week or month
    /// start for Daily, Weekly and Season; any other category hides the timer. Example: at 18:30
    /// UTC the Daily tab shows the formatted duration of 5 h 30 min.
    /// </summary>
    public void RefreshTimer(int index)
    {
        string categoryName = AxieDatabaseHelper.GetQuestCategoryByIndex(index);

        DateTime referenceTime = DateTime.UtcNow;
        if (categoryName.Equals("Daily"))
        {
            string timerDur= DateUtil.GetDuration(DateUtil.GetStartOfNextDayUtc() - referenceTime);
            timerText.text = "Resets in " + timerDur;
            timerNode.SetActive(true);
        }
        else if (categoryName.Equals("Weekly"))
        {
            string timerDur = DateUtil.GetDuration(DateUtil.GetStartOfNextWeekUtc() - referenceTime);
            timerText.text = "Resets in " + timerDur;
            timerNode.SetActive(true);
        }
        else if (categoryName.Equals("Season"))
        {
            string timerDur = DateUtil.GetDuration(DateUtil.GetStartOfNextMonthUtc() - referenceTime);
            timerText.text = "Resets in " + timerDur;
            timerNode.SetActive(true);
        }
        else
        {
            timerNode.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the focused object for the chosen tab and the unfocused object for every other tab.
    /// </summary>
    public void SelectFilterIndex(int index)
    {
        selectedFilterIndex = index;
        FilterListBasedOnIndex();

        for(int x = 0; x < filterCategoryFocusedObjects.Length; x++)
        {
            if(index == x)
            {
                filterCategoryFocusedObjects[x].SetActive(true);
                filterCategoryUnfocusedObjects[x].SetActive(false);
            }
            else
            {
                filterCategoryFocusedObjects[x].SetActive(false);
                filterCategoryUnfocusedObjects[x].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Shows a node only if its category index equals selectedFilterIndex and, for Daily or Weekly
    /// quests, its index matches the current day of week or week of month, the same rule
    /// RefreshClaimableCount uses. The number of visible nodes decides whether the empty notice
    /// appears, and the timer is then refreshed for the selected tab.
    /// </summary>
    public void FilterListBasedOnIndex()
    {
        int totalCount = 0;
        DateTime referenceTime = DateTime.UtcNow;
        int dayOfWeek = DateUtil.GetDayOfWeek(referenceTime);
        int weekOfMonth = DateUtil.GetFullWeekOfMonth(referenceTime);
        // After RemoveAllNodes the list is null, so filtering then shows only the empty notice.
        if (questNodeControllers != null)
        {
            foreach (QuestNodeController node in questNodeControllers)
            {
                if (AxieDatabaseHelper.GetQuestCategoryIndexByName(node.questRef.category) == selectedFilterIndex)
                {
                    if (node.questRef.category.Equals("Daily"))
                    {
                        if (node.questRef.index == dayOfWeek)
                        {
                            totalCount++;
                            node.gameObject.SetActive(true);
                        }
                        else
                        {
                            node.gameObject.SetActive(false);
                        }
                    }
                    else if (node.questRef.category.Equals("Weekly"))
                    {
                        if (node.questRef.index == weekOfMonth)
                        {
                            totalCount++;
                            node.gameObject.SetActive(true);
                        }
                        else
                        {
                            node.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        totalCount++;
                        node.gameObject.SetActive(true);
                    }
                }
                else
                {
                    node.gameObject.SetActive(false);
                }
            }
        }

        if(totalCount > 0)
        {
            emptyNode.SetActive(false);
        }
        else
        {
            emptyNode.SetActive(true);
        }

        RefreshTimer(selectedFilterIndex);
    }


    public void RemoveAllNodes()
    {
        if (questNodeControllers != null)
        {
            foreach (QuestNodeController node in questNodeControllers)
            {
                // Destroy takes effect at the end of the frame, so the old objects linger until
                // then; setting the list to null removes them from filtering right away.
                Destroy(node.gameObject);
            }
            questNodeControllers = null;
        }
    }

    /// <summary>
    /// Skips the login streak and season level types. For every other type, the target is a quest
    /// whose sequence is one past the last claimed sequence; the first such quest whose Daily or
    /// Weekly index matches now is taken, and the loop stops. Example: a last claimed sequence of 2
    /// makes sequence 3 the target, and with progress 5 and required 10 it goes to
    /// unclaimableQuests. A type with no matching quest gets no node.
    /// </summary>
    public void InitializeQuestList()
    {
        AccountWalletObj accountWalletRef = AxieSessionHelper.GetAccountWallet();
        List<string> questTypeList = AxieDatabaseHelper.GetQuestTypes();

        questNodeControllers = new List<QuestNodeController>();

        List<QuestBaseObj> claimableQuests = new List<QuestBaseObj>();
        List<QuestBaseObj> unclaimableQuests = new List<QuestBaseObj>();
        Dictionary<string, int> questProgressDictionary = new Dictionary<string, int>();

        DateTime referenceTime = DateTime.UtcNow;
        int dayOfWeek = DateUtil.GetDayOfWeek(referenceTime);
        int weekOfMonth = DateUtil.GetFullWeekOfMonth(referenceTime);

        foreach (string questType in questTypeList)
        {
            if (!questType.Equals(QuestBaseType.DailyLoginStreak.ToString()) && !questType.Equals(QuestBaseType.SeasonLevel.ToString())
                && !questType.Equals(QuestBaseType.PremiumSeasonLevel.ToString()))
            {
                int sequenceClaim = AxieSessionHelper.GetSequenceClaimByType(questType) + 1;
                List<QuestBaseObj> questBaseList = AxieDatabaseHelper.GetQuestBaseListByType(questType);
                int questProgress = QuestHelper.GetCurrentProgress(questType, accountWalletRef.AccountStat);
                // Dictionary.Add throws on a repeated key, so each type name must appear only once
                // in GetQuestTypes; the stored progress is reused when the nodes are built.
                questProgressDictionary.Add(questType, questProgress);
                foreach (QuestBaseObj questBaseRef in questBaseList)
                {
                    if (questBaseRef != null)
                    {
                        if (questBaseRef.sequence == sequenceClaim)
                        {
                            bool isReadyForClaim = true;
                            if (questBaseRef.category.Equals("Daily"))
                            {
                                if (questBaseRef.index != dayOfWeek)
                                    isReadyForClaim = false;
                            }
                            else if (questBaseRef.category.Equals("Weekly"))
                            {
                                if (questBaseRef.index != weekOfMonth)
                                    isReadyForClaim = false;
                            }

                            if(isReadyForClaim)
                            {
                                if (questProgress >= questBaseRef.required)
                                {
                                    //ADD TO CLAIMABLE
                                    claimableQuests.Add(questBaseRef);
                                }
                                else
                                {
                                    //ADD TO NON-CLAIMABLE
                                    unclaimableQuests.Add(questBaseRef);
                                }

                                break;
                            }
                        }
                    }
                }
            }
        }

        // Claimable quests are instantiated first, so they come before unclaimable ones in the
        // child order of the list root.
        foreach(QuestBaseObj questBaseRef in claimableQuests)
        {
            GameObject questObject = Instantiate(questNodePrefab, questListContentRoot.transform.position, questListContentRoot.transform.rotation, questListContentRoot.transform);
            QuestNodeController questController = questObject.GetComponent<QuestNodeController>();
            questController.SetQuest(this, questBaseRef, questProgressDictionary[questBaseRef.type]);

            questNodeControllers.Add(questController);
        }

        foreach (QuestBaseObj questBaseRef in unclaimableQuests)
        {
            GameObject questObject = Instantiate(questNodePrefab, questListContentRoot.transform.position, questListContentRoot.transform.rotation, questListContentRoot.transform);
            QuestNodeController questController = questObject.GetComponent<QuestNodeController>();
            questController.SetQuest(this, questBaseRef, questProgressDictionary[questBaseRef.type]);

            questNodeControllers.Add(questController);
        }

        // Filtering runs after all nodes exist, and the badges are then refreshed from the
        // claimable list only.
        FilterListBasedOnIndex();

        RefreshClaimableCount(claimableQuests);
    }

    /// <summary>
    /// Forces a canvas update, then recalculates the vertical layout input and the fitted height of
    /// the list content.
    /// </summary>
    public void ForceReloadGrid()
    {
        Canvas.ForceUpdateCanvases();
        verticalLayoutGroup.CalculateLayoutInputVertical();
        contentSizeFitter.SetLayoutVertical();
    }

    //QUEST BUTTONS
    public void ClaimAllQuests()
    {
        // Shows the connecting overlay and leaves the reply to
        // CheckClaimAllQuestsResponseAndDisplayObtainedResult.
        MasterAudio.PlaySoundAndForget("ButtonClick");
        lobbyController.DisplayConnecting();
        APIHelper.ClaimAllQuests(AxieSessionHelper.GetAccountWallet().id, CheckClaimAllQuestsResponseAndDisplayObtainedResult);
    }

    public void ClaimQuest(QuestBaseObj questBaseObj)
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        if (questBaseObj != null)
        {
            // Stored for the response callback, which needs the quest type; a second claim before
            // the reply replaces it.
            questBaseRef = questBaseObj;

            lobbyController.DisplayConnecting();

            string accountId = AxieSessionHelper.GetAccountWallet().id;
            string questId = questBaseObj.id;

            APIHelper.ClaimQuest(accountId, questId, CheckClaimQuestResponseAndDisplayObtainedResult);
        }
    }

    //API RESPONSE HANDLER
    public void CheckClaimAllQuestsResponseAndDisplayObtainedResult()
    {
        // The lobby refresh is requested before the result is checked, so it runs on both success
        // and failure.
        lobbyController.RefreshAccountAndReloadLobby();
        if (APIHelper.instance.claimAllQuestsResponse != null && APIHelper.instance.claimAllQuestsResponse.resultCode.Equals("0"))
        {
            GenericItemResponseData responseData = APIHelper.instance.claimAllQuestsResponse.data;

            obtainedController.SetObtainedList(responseData);
            obtainedController.DisplayObtainedPanel();
        }
        else
        {
            lobbyController.DisplayErrorPanel(APIHelper.instance.claimAllQuestsResponse.resultMessage);
        }

    }

    public void CheckClaimQuestResponseAndDisplayObtainedResult()
    {
        if (APIHelper.instance.claimQuestResponse != null && APIHelper.instance.claimQuestResponse.resultCode.Equals("0"))
        {
            GenericItemResponseData responseData = APIHelper.instance.claimQuestResponse.data;

            // Applies the received items to the session and moves this quest type's claim sequence
            // forward, before the lobby UI is synced and the obtained panel is shown.
            AxieSessionHelper.UpdateGenericItemResponse(responseData);
            AxieSessionHelper.UpdateAccountQuestClaim(questBaseRef.type);

            lobbyController.SyncLobbyUI();
            lobbyController.HideConnecting();
            obtainedController.SetObtainedList(responseData);
            obtainedController.DisplayObtainedPanel();
        }
        else
        {
            lobbyController.DisplayErrorPanel(APIHelper.instance.claimQuestResponse.resultMessage);
        }
    }

    /// <summary>
    /// Disables the layout group, forces a canvas update, applies the size fitter on both axes,
    /// then lays out the group vertically and enables it again.
    /// </summary>
    public void ForceContentCalculate()
    {
        verticalLayoutGroup.enabled = false;
        Canvas.ForceUpdateCanvases();
        contentSizeFitter.SetLayoutHorizontal();
        contentSizeFitter.SetLayoutVertical();
        verticalLayoutGroup.SetLayoutVertical();
        verticalLayoutGroup.enabled = true;
    }
}
