/*
 * Builds and runs the season reward panel. The panel has two horizontal rows of reward nodes, one
 * for free season-level quests and one for premium quests, plus a row of level markers under the
 * premium row. InitializeSeasonReward destroys any previously spawned nodes and rebuilds them from
 * the quest bases, the account's claimed sequence and its progress. It then sets the level and
 * experience widgets, the claimable-count badge, the claim-all button and the scroll position.
 * Claims go through APIHelper with a callback; the single-quest path remembers its quest in
 * questBaseRef so the callback can update the local claim record.
 */
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Networking;

public class SeasonRewardController : MonoBehaviour
{
    public GameObject seasonRewardPanel;
    public GameObject seasonRewardNotificationRoot;
    public GameObject seasonRewardClaimQuestRoot;
    public TextMeshProUGUI seasonRewardNotificationText;
    public TextMeshProUGUI seasonTimelineText;

    public AxieLobbyController lobbyController;
    public ObtainedController obtainedController;
    public ShopController shopController;
    public SeasonInfoController seasonInfoController;

    public GameObject eliteRewardsContentRoot;
    public GameObject sliderCountContentRoot;
    public GameObject freeRewardsContentRoot;
    public GameObject purchaseSeasonPassRoot;

    public CanvasGroup claimAllCanvasGroup;

    public GameObject seasonLevelRoot;
    public GameObject premiumSeasonLevelRoot;
    public TextMeshProUGUI seasonLevelText;
    public TextMeshProUGUI premiumSeasonLevelText;
    public TextMeshProUGUI seasonLevelExpText;
    public TextMeshProUGUI premiumSeasonLevelExpText;
    public Slider seasonLevelExpSlider;
    public Slider premiumSeasonLevelExpSlider;
    public Slider seasonLevelExpMidSlider;
    public ScrollRect scrollRect;

    /// <summary>
    /// Found by path under the panel on first use and reused afterwards; each stays null if its
    /// child is missing.
    /// </summary>
    private Image elitePassImage;
    private Image freePassImage;

    /// <summary>
    /// Spawned node lists; RemoveAllNodes destroys their objects and sets the lists to null, and
    /// InitializeSeasonRewardList recreates them.
    /// </summary>
    public List<SeasonRewardNodeController> seasonRewardNodeControllers;
    public List<SeasonRewardNodeController> premiumSeasonRewardNodeControllers;
    public List<SeasonRewardCountNodeController> seasonRewardCountNodeControllers;

    public GameObject freeRewardNodePrefab;
    public GameObject eliteRewardNodePrefab;
    public GameObject sliderCountNodePrefab;

    /// <summary>
    /// Quest of the most recent single claim, read by that claim's response callback.
    /// </summary>
    public QuestBaseObj questBaseRef;

    /// <summary>
    /// Prefers the season found by the info controller's date walk, and falls back to the
    /// database's active season when there is no info controller or it finds nothing.
    /// </summary>
    private SeasonEntryObj GetCurrentSeasonEntry()
    {
        if (seasonInfoController != null)
        {
            SeasonEntryObj current = seasonInfoController.GetCurrentSeasonEntry();
            if (current != null)
            {
                return current;
            }
        }
        return AxieDatabaseHelper.GetActiveSeason();
    }

    private void CacheSeasonPassImages()
    {
        if (seasonRewardPanel == null) return;

        if (elitePassImage == null)
        {
            // The hierarchy paths are fixed, so renaming or moving these children leaves the
            // images unset and the sprites unchanged.
            Transform eliteTr = seasonRewardPanel.transform.Find("Bottom/Left/ElitePass");
            if (eliteTr != null)
            {
                elitePassImage = eliteTr.GetComponent<Image>();
            }
        }

        if (freePassImage == null)
        {
            Transform freeTr = seasonRewardPanel.transform.Find("Bottom/Left/FreePass");
            if (freeTr != null)
            {
                freePassImage = freeTr.GetComponent<Image>();
            }
        }
    }

    /// <summary>
    /// The season type names the elite pass sprite, and the same name with "Off" appended names the
    /// free pass sprite.
    /// </summary>
    private void RefreshSeasonPassImages(SeasonEntryObj seasonEntry)
    {
        if (seasonEntry == null || string.IsNullOrEmpty(seasonEntry.type)) return;

        CacheSeasonPassImages();

        Sprite onSprite = ResourceHelper.LoadItemSprite(seasonEntry.type);
        if (elitePassImage != null && onSprite != null)
        {
            elitePassImage.sprite = onSprite;
        }

        Sprite offSprite = ResourceHelper.LoadItemSprite(seasonEntry.type + "Off");
        if (freePassImage != null && offSprite != null)
        {
            freePassImage.sprite = offSprite;
        }
    }

    public void DisplaySeasonRewardPanel()
    {
        MasterAudio.PlaySoundAndForget(SoundType.ButtonClick.ToString());
        RefreshSeasonPassImages(GetCurrentSeasonEntry());
        seasonRewardPanel.SetActive(true);
    }

    public void CloseSeasonRewardPanel()
    {
        MasterAudio.PlaySoundAndForget(SoundType.ButtonClick.ToString());
        HideSeasonRewardPanel();
    }

    public void HideSeasonRewardPanel()
    {
        seasonRewardPanel.SetActive(false);
    }

    /// <summary>
    /// Clearing first keeps repeated calls from stacking duplicate nodes under the content roots.
    /// </summary>
    public void InitializeSeasonReward()
    {
        RemoveAllNodes();
        InitializeSeasonRewardList();
    }

    public void RemoveAllNodes()
    {
        if (seasonRewardNodeControllers != null)
        {
            for (int i = 0; i < seasonRewardNodeControllers.Count; ++i)
            {
                Destroy(seasonRewardNodeControllers[i].gameObject);
            }

            // Set to null rather than cleared, so a second call skips the loop; the build step
            // assigns fresh lists.
            seasonRewardNodeControllers = null;
        }

        if (premiumSeasonRewardNodeControllers != null)
        {
            for (int i = 0; i < premiumSeasonRewardNodeControllers.Count; ++i)
            {
                Destroy(premiumSeasonRewardNodeControllers[i].gameObject);
            }

            premiumSeasonRewardNodeControllers = null;
        }

        if (seasonRewardCountNodeControllers != null)
        {
            for (int i = 0; i < seasonRewardCountNodeControllers.Count; ++i)
            {
                Destroy(seasonRewardCountNodeControllers[i].gameObject);
            }

            seasonRewardCountNodeControllers = null;
        }
    }

    public void InitializeSeasonRewardList()
    {
        // minLevel tracks the smallest requirement among claimable quests and starts at 999 so any
        // real requirement replaces it; testNumber counts the claimable quests shown on the badge.
        int minLevel = 999;
        int testNumber = 0;

        string questTypePremium = QuestBaseType.PremiumSeasonLevel.ToString();
        string questTypeSeason = QuestBaseType.SeasonLevel.ToString();

        AccountWalletObj accountWalletObj = AxieSessionHelper.GetAccountWallet();

        // Claimed sequence for each quest type: quests with a sequence at or below this value
        // count as already claimed.
        int questTypeSeasonSeqClaim = AxieSessionHelper.GetSequenceClaimByType(questTypeSeason);
        int questTypePremiumSeqClaim = AxieSessionHelper.GetSequenceClaimByType(questTypePremium);

        int questTypeSeasonProgress = QuestHelper.GetCurrentProgress(questTypeSeason, accountWalletObj.AccountStat);
        int questTypePremiumProgress = QuestHelper.GetCurrentProgress(questTypePremium, accountWalletObj.AccountStat);

        bool seasonPassPaid = accountWalletObj.AccountStat.seasonPassEnabled > 0;

        List<QuestBaseObj> freeQuestBaseList = AxieDatabaseHelper.GetQuestBaseListByType(questTypeSeason);
        List<QuestBaseObj> premiumQuestBaseList = AxieDatabaseHelper.GetQuestBaseListByType(questTypePremium);
        
        seasonRewardNodeControllers = new List<SeasonRewardNodeController>();
        premiumSeasonRewardNodeControllers = new List<SeasonRewardNodeController>();
        seasonRewardCountNodeControllers = new List<SeasonRewardCountNodeController>();

        for (int i = 0; i < freeQuestBaseList.Count; ++i)
        {
            QuestBaseObj currQuestBaseRef = freeQuestBaseList[i];
            if (currQuestBaseRef != null)
            {
                SeasonRewardNodeController seasonReward = Instantiate(freeRewardNodePrefab, freeRewardsContentRoot.transform.position, freeRewardsContentRoot.transform.rotation, freeRewardsContentRoot.transform).GetComponent<SeasonRewardNodeController>();
                seasonReward.SetQuest(this, currQuestBaseRef, questTypeSeasonProgress, questTypeSeasonSeqClaim, false);
                
                seasonRewardNodeControllers.Add(seasonReward);

                // A quest is claimable when its sequence is above the claimed sequence and
                // progress has reached its requirement. Example: claimed sequence 2, progress 5,
                // and quests with sequences 3 and 4 requiring 5 and 7; only sequence 3 counts,
                // giving testNumber 1 and minLevel 5.
                if (questTypeSeasonSeqClaim < currQuestBaseRef.sequence && questTypeSeasonProgress >= currQuestBaseRef.required)
                {
                    if (minLevel > currQuestBaseRef.required)
                    {
                        minLevel = currQuestBaseRef.required;
                    }
                    testNumber++;
                }
            }
        }

        for (int i = 0; i < premiumQuestBaseList.Count; ++i)
        {
            QuestBaseObj currQuestBaseRef = premiumQuestBaseList[i];
            if (currQuestBaseRef != null)
            {
                SeasonRewardNodeController premiumSeasonRewardNode = Instantiate(eliteRewardNodePrefab, eliteRewardsContentRoot.transform.position, eliteRewardsContentRoot.transform.rotation, eliteRewardsContentRoot.transform).GetComponent<SeasonRewardNodeController>();
                // Premium nodes are built locked whenever the pass is not paid.
                premiumSeasonRewardNode.SetQuest(this, currQuestBaseRef, questTypePremiumProgress, questTypePremiumSeqClaim, !seasonPassPaid);

                premiumSeasonRewardNodeControllers.Add(premiumSeasonRewardNode);
     
                // Premium quests add to the count and the focus level only when the pass is paid,
                // so unpaid players get no badge for rewards they cannot claim.
                if (seasonPassPaid && questTypePremiumSeqClaim < currQuestBaseRef.sequence && questTypePremiumProgress >= currQuestBaseRef.required)
                {
                    if (minLevel > currQuestBaseRef.required)
                    {
                        minLevel = currQuestBaseRef.required;
                    }
                    testNumber++;
                }

                // One marker per premium quest, showing its required level, so the markers line up
                // with the premium row.
                SeasonRewardCountNodeController seasonRewardCountNode = Instantiate(sliderCountNodePrefab, sliderCountContentRoot.transform.position, sliderCountContentRoot.transform.rotation, sliderCountContentRoot.transform).GetComponent<SeasonRewardCountNodeController>();
                seasonRewardCountNode.SetCount(currQuestBaseRef.required);

                seasonRewardCountNodeControllers.Add(seasonRewardCountNode);
            }
        }

        SeasonEntryObj currSeasonEntry = GetCurrentSeasonEntry();
        RefreshSeasonPassImages(currSeasonEntry);

        if (currSeasonEntry != null)
        {
            System.DateTime endTime = DateUtil.UnixTimeStampToDateTime(currSeasonEntry.endDate);
            System.DateTime now = System.DateTime.Now;
            string diffString = DateUtil.GetDuration(endTime - now);

            seasonTimelineText.text = diffString;
        }
        else
        {
            seasonTimelineText.text = string.Empty;
        }

        // The mid slider spans quest indices 0 to count minus one and is filled to progress minus
        // one, floored at 0; for example, 30 premium quests and progress 5 give a maximum of 29
        // and a value of 4.
        int questTypePremiumSeasonLevelMax = premiumQuestBaseList.Count - 1;
        int questTypePremiumSeasonLevelProgress = (questTypeSeasonProgress > 0) ? questTypeSeasonProgress - 1 : 0;

        seasonLevelExpMidSlider.minValue = 0;
        seasonLevelExpMidSlider.maxValue = questTypePremiumSeasonLevelMax;
        seasonLevelExpMidSlider.value = questTypePremiumSeasonLevelProgress;

        //Text
        if (seasonPassPaid)
        {
            premiumSeasonLevelRoot.SetActive(true);
            premiumSeasonLevelText.text = questTypeSeasonProgress.ToString();
            int points = accountWalletObj.AccountStat.seasonPoint;

            // Required experience is looked up by the season-level progress value, and the
            // account's season points fill the bar against it.
            int expRequired = AxieDatabaseHelper.GetSeasonExpRequired(questTypeSeasonProgress);

            premiumSeasonLevelExpSlider.minValue = 0;
            premiumSeasonLevelExpSlider.maxValue = expRequired;
            premiumSeasonLevelExpSlider.value = points;
            premiumSeasonLevelExpText.text = points.ToString() + "/" + expRequired.ToString();

            // When paid, the premium level block is shown and the purchase prompt hidden; the else
            // branch does the reverse.
            seasonLevelRoot.SetActive(false);
            purchaseSeasonPassRoot.SetActive(false);
        }
        else
        {
            seasonLevelRoot.SetActive(true);
            seasonLevelText.text = questTypeSeasonProgress.ToString();
            int points = accountWalletObj.AccountStat.seasonPoint;
            int expRequired = AxieDatabaseHelper.GetSeasonExpRequired(questTypeSeasonProgress);

            seasonLevelExpSlider.minValue = 0;
            seasonLevelExpSlider.maxValue = expRequired;
            seasonLevelExpSlider.value = points;
            seasonLevelExpText.text = points.ToString() + "/" + expRequired.ToString();

            premiumSeasonLevelRoot.SetActive(false);
            purchaseSeasonPassRoot.SetActive(true);
        }

        if (testNumber > 0)
        {
            seasonRewardNotificationText.text = testNumber.ToString();
            seasonRewardNotificationRoot.SetActive(true);
            seasonRewardClaimQuestRoot.SetActive(true);

            claimAllCanvasGroup.alpha = 1.0f;
            claimAllCanvasGroup.interactable = true;

            // Scrolls to the lowest claimable requirement when something is claimable, and
            // otherwise to the current progress.
            FocusNode(minLevel);
        }
        else
        {
            seasonRewardNotificationRoot.SetActive(false);
            seasonRewardClaimQuestRoot.SetActive(false);

            claimAllCanvasGroup.alpha = 0.5f;
            claimAllCanvasGroup.interactable = false;

            FocusNode(questTypeSeasonProgress);
        }
    }

    public void FocusNode(int nodeIndex)
    {
        // Shifts the index down by 3, clamps it to 0..146, scales by 0.006858 and clamps to 0..1;
        // for example, index 10 gives 7 × 0.006858 ≈ 0.048, index 0 gives 0, and index 149 gives
        // ≈1.001, which clamps to 1.
        float normalizedPosIndex = Mathf.Clamp(Mathf.Clamp(nodeIndex - 3, 0, 146) * 0.006858f, 0, 1);
        ForceScrollRect(normalizedPosIndex);
    }

    public void ForceScrollRect(float posIndex)
    {
        // Forces a layout pass so the scroll rect works from the size of freshly instantiated
        // content when the normalized position is applied.
        Canvas.ForceUpdateCanvases();
        scrollRect.horizontalNormalizedPosition = posIndex;
    }

    public void PrintPosition()
    {
        Debug.Log(scrollRect.horizontalNormalizedPosition);
    }

    public void ClaimAllSeasonQuests()
    {
        MasterAudio.PlaySoundAndForget(SoundType.ButtonClick.ToString());
        // Shows the connecting overlay while the request runs; the result arrives in the callback
        // passed here.
        lobbyController.DisplayConnecting();
        APIHelper.ClaimAllSeasonQuests(AxieSessionHelper.GetAccountWallet().id, CheckClaimAllSeasonQuestsResponseAndDisplayObtainedResult);        
    }

    public void ClaimQuest(QuestBaseObj questBaseObj)
    {
        MasterAudio.PlaySoundAndForget(SoundType.ButtonClick.ToString());
        if (questBaseObj != null)
        {
            // Stored before the request so the callback can advance the claim record for this
            // quest's type.
            questBaseRef = questBaseObj;
            lobbyController.DisplayConnecting();
            APIHelper.ClaimQuest(AxieSessionHelper.GetAccountWallet().id, questBaseObj.id, CheckClaimQuestResponseAndDisplayObtainedResult);
        }
    }

    public void DisplayPurchaseSeasonPass()
    {
        MasterAudio.PlaySoundAndForget(SoundType.ButtonClick.ToString());
        // Opens the shop on the season pass offer type, with 1 as the second argument.
        shopController.DirectShowOfferByType(AxieFormulaHelper.GetSeasonPassType(), 1);
    }

    public void CheckClaimAllSeasonQuestsResponseAndDisplayObtainedResult()
    {
        //Update Inventory
        lobbyController.RefreshAccountAndReloadLobby();

        // The account and lobby reload is requested before the result check, so it runs on success
        // and failure alike; a result code of "0" means success and shows the obtained items.
        if (APIHelper.instance.claimAllSeasonQuestsResponse != null && APIHelper.instance.claimAllSeasonQuestsResponse.resultCode.Equals("0"))
        {
            GenericItemResponseData genericItemResponseData = APIHelper.instance.claimAllSeasonQuestsResponse.data;
            obtainedController.SetObtainedList(genericItemResponseData);
            obtainedController.DisplayObtainedPanel();
        }
        else
        {
            lobbyController.DisplayErrorPanel(APIHelper.instance.claimAllSeasonQuestsResponse.resultMessage, false);
        }
    }

    public void CheckClaimQuestResponseAndDisplayObtainedResult()
    {
        if (APIHelper.instance.claimQuestResponse != null && APIHelper.instance.claimQuestResponse.resultCode.Equals("0"))
        {
            GenericItemResponseData genericItemResponseData = APIHelper.instance.claimQuestResponse.data;

            // A single claim updates the session locally by applying the returned items and
            // advancing the claim record for the quest's type, then syncs the lobby UI instead of
            // fully reloading it.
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
}
