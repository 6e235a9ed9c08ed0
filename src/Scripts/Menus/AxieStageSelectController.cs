/*
 * Builds and runs the stage-select screen. InitializeStageSelect creates stage nodes and group
 * tabs from the latest cleared stage and must run before any method that reads stageNodeMap or
 * stageGroupNodeMap. Selecting a group filters the visible nodes and then selects a stage in that
 * group. SelectStage moves the focus highlight, fills and shows the popup, and stores the stage in
 * the session. The auto-retry count is also kept in the session through AxieSessionHelper: every
 * change goes through RefreshAutoRetry, which clamps the count to available energy, saves it and
 * redraws the controls.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AxieStageSelectController : MonoBehaviour {
    public AxieLobbyController axieLobbyController;

    public GameObject stageSelectRoot;
    public GameObject popupRoot;

    public GameObject stageMapContentRoot;
    public GameObject stageGroupMapContentRoot;
    public ScrollRect scrollRect;
    public ScrollRect stageGroupScrollRect;
    public GameObject stageNodePrefab;
    public GameObject stageGroupNodePrefab;

    public Dictionary<int, AxieStageNodeController> stageNodeMap;
    public Dictionary<int, AxieStageGroupNodeController> stageGroupNodeMap;
    public AxieStageNodeController focusedStageNode;
    public AxieStageGroupNodeController focusedStageGroupNode;
    public AxieStageGroupNodeController defaultStageGroupNode;

    public TextMeshProUGUI stageName;
    public GameObject[] monsterFrames;
    public Image[] monsterImages;
    public AxieMixerController[] monsterMixers;
    public TextMeshProUGUI[] monsterNames;
    public TextMeshProUGUI[] monsterLevels;
    public Image[] monsterFrameBaseImages;
    public Image[] monsterClassImages;
    public TextMeshProUGUI expAmount;
    public TextMeshProUGUI shardAmount;
    public GameObject unlockAxieReward;

    public CanvasGroup battleButtonCanvasGroup;
    public GameObject autoRetryButtonGroup;
    public TextMeshProUGUI autoText;
    public GameObject autoRetryAddButton;
    public GameObject autoRetryMinusButton;
    public Color autoOffColor;
    public Color autoOnColor;

    public void AddAutoRetry( ) {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        // Energy is capped at 100 here, so the count can never go above 100 through this button.
        int availableEnergy = Mathf.Clamp(AxieSessionHelper.GetAvailableEnergy(), 0, 100);
        int autoRetryCount = AxieSessionHelper.GetAutoRetry();
        // The step grows with the count: +1 below 15, +5 from 15 to 49, +10 from 50 up. For
        // example, 14→15, 15→20, 50→60. With 55 energy, 50 becomes 55 after the clamp.
        if ( autoRetryCount >= 50 ) {
            autoRetryCount += 10;
        } else if ( autoRetryCount >= 15 && autoRetryCount < 50 ) {
            autoRetryCount += 5;
        } else {
            autoRetryCount += 1;
        }
        autoRetryCount = Mathf.Clamp(autoRetryCount, 0, availableEnergy);
        RefreshAutoRetry(autoRetryCount);
    }

    public void MinusAutoRetry( ) {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        int autoRetryCount = AxieSessionHelper.GetAutoRetry();
        // This mirrors the add steps: −10 above 50, −5 from 16 to 50, −1 otherwise, except that 2
        // jumps straight to 0. For example, 60→50, 20→15, 16→11, 2→0, and 0→−1 is clamped back to
        // 0.
        if ( autoRetryCount > 50 ) {
            autoRetryCount -= 10;
        } else if ( autoRetryCount > 15 && autoRetryCount <= 50 ) {
            autoRetryCount -= 5;
        } else if ( autoRetryCount == 2 ) {
            autoRetryCount = 0;
        } else {
            autoRetryCount -= 1;
        }
        // Only the 0..100 range is enforced here; RefreshAutoRetry then clamps the count to the
        // current energy.
        autoRetryCount = Mathf.Clamp(autoRetryCount, 0, 100);
        RefreshAutoRetry(autoRetryCount);
    }

    public void ToggleAutoRetry( ) {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        int autoRetryCount = AxieSessionHelper.GetAutoRetry();
        // Any positive count switches off to 0; from 0 the count switches on at 10, or at the
        // available energy if that is lower (for example 4 energy gives 4).
        if ( autoRetryCount > 0 ) {
            autoRetryCount = 0;
        } else {
            int availableEnergy = AxieSessionHelper.GetAvailableEnergy();
            autoRetryCount = Mathf.Clamp(autoRetryCount + 10, 0, availableEnergy);
        }
        RefreshAutoRetry(autoRetryCount);
    }

    public void RefreshAutoRetry(int autoRetryCount) {
        AccountStatObj accountStat = AxieSessionHelper.GetAccountWallet().AccountStat;
        int availableEnergy = AxieSessionHelper.GetAvailableEnergy();
        // isAutoRetry is derived before the clamp, but a positive count with positive energy still
        // clamps to at least 1, so the flag and the saved count agree.
        bool hasResource = availableEnergy > 0;
        bool isAutoRetryEnabled = accountStat.autoBattlePremiumEnabled > 0;
        bool isAutoRetry = hasResource && autoRetryCount > 0;
        autoRetryCount = Mathf.Clamp(autoRetryCount, 0, availableEnergy);
        AxieSessionHelper.SetAutoRetry(autoRetryCount);
        UpdateAutoRetry(hasResource, isAutoRetryEnabled, isAutoRetry, autoRetryCount);
    }

    /// <summary>
    /// Lowers the stored count by one but not below zero, without redrawing the auto-retry
    /// controls.
    /// </summary>
    public void ConsumeAutoRetry( ) {
        int autoRetryCount = AxieSessionHelper.GetAutoRetry();
        if ( autoRetryCount > 0 ) {
            autoRetryCount -= 1;
        }

        AxieSessionHelper.SetAutoRetry(autoRetryCount);
    }

    public void UpdateAutoRetry(bool hasResource, bool isAutoRetryEnabled, bool isAutoRetry, int autoRetryCount) {
        // The whole group shows only when the account's premium auto-battle stat is positive and
        // energy is available. Within it, a positive count shows the number in the on colour with
        // +/− buttons, and zero shows "Off" with the buttons hidden.
        if ( isAutoRetryEnabled ) {
            if ( hasResource ) {
                if ( isAutoRetry ) {
                    autoText.text = $"{autoRetryCount}";
                    autoText.color = autoOnColor;
                    autoRetryMinusButton.SetActive(true);
                    autoRetryAddButton.SetActive(true);
                } else {
                    autoText.text = "Off";
                    autoText.color = autoOffColor;
                    autoRetryMinusButton.SetActive(false);
                    autoRetryAddButton.SetActive(false);
                }
                autoRetryButtonGroup.SetActive(true);
            } else {
                autoRetryButtonGroup.SetActive(false);
            }
        } else {
            autoRetryButtonGroup.SetActive(false);
        }
    }

    public void RefreshStartButton( ) {
        // This only enables the button; when the default team is not valid, the button keeps
        // whatever state it already had.
        if ( AxieSessionHelper.GetDefaultTeam().isValid ) {
            battleButtonCanvasGroup.interactable = true;
            battleButtonCanvasGroup.alpha = 1;
        }
    }

    public void InitializeStageSelect( ) {
        stageNodeMap = new Dictionary<int, AxieStageNodeController>();
        stageGroupNodeMap = new Dictionary<int, AxieStageGroupNodeController>();

        int stageLevelCleared = AxieSessionHelper.GetAccountWallet().AccountStat.latestStageCleared;
        int maxStageLevel = AxieDatabaseHelper.GetMaxStageLevel();
        // Nodes are created for stages 1 through cleared+2. For example, with 5 cleared, stages
        // 1–7 are built, and stage 7 (greater than 6) is passed as locked. Stage levels with no
        // database entry are skipped.
        for ( int i = 0 ; i < stageLevelCleared + 2 ; i++ ) {
            int axieStageLevel = i + 1;
            AxieStage axieStage = AxieDatabaseHelper.GetAxieStage(axieStageLevel);
            if ( axieStage != null ) {
                bool isActive = axieStageLevel > stageLevelCleared + 1;
                // In practice isEnd becomes true for stages at or beyond the maximum stage level.
                bool isEnd = axieStageLevel >= maxStageLevel || i == stageLevelCleared + 2;
                AxieStageNodeController stageGo = Instantiate(stageNodePrefab, stageMapContentRoot.transform.position,
                    stageMapContentRoot.transform.rotation, stageMapContentRoot.transform)
                    .GetComponent<AxieStageNodeController>();
                stageGo.SetStage(this, axieStage, isActive, isEnd);

                // Nodes are keyed by stage number, and FilterByStageGroup expects these keys to
                // run 1..Count without gaps.
                stageNodeMap.Add(axieStageLevel, stageGo);
            }
        }

        // stageGroupCount is used as the number of stages per group. For example, with 30 stages,
        // groups of 10 and 12 cleared: unlocked is 13, full is ceil(3)=3, and maxStageGroup is
        // min(ceil(1.3)+1, 3)=3. That gives tabs starting at 1, 11 and 21, and 21 is locked
        // because it is greater than 13.
        int stageGroupCount = AxieDatabaseHelper.GetStageGroupCount();
        int unlockedStageCount = Mathf.Min(stageLevelCleared + 1, maxStageLevel);
        int fullUnlockedStageGroupCount = (int)Mathf.Ceil((float)maxStageLevel / stageGroupCount);
        int maxStageGroup = (int)Mathf.Min((int)Mathf.Ceil((float)unlockedStageCount / stageGroupCount) + 1, fullUnlockedStageGroupCount);
        // The default tab has start 0 and covers 1..max. It begins selected and focused, and is
        // stored under key 0, which SelectStageGroup checks to mean "all stages".
        defaultStageGroupNode.SetStageGroup(this, 0, maxStageLevel, true, false);
        focusedStageGroupNode = defaultStageGroupNode;
        stageGroupNodeMap.Add(0, defaultStageGroupNode);
        for ( int i = 0 ; i < maxStageGroup ; i++ ) {
            int stageStart = (i * stageGroupCount) + 1;
            int stageEnd = stageStart + stageGroupCount - 1;
            bool isLocked = stageStart > stageLevelCleared + 1;
            AxieStageGroupNodeController stageGroup = Instantiate(stageGroupNodePrefab, stageGroupMapContentRoot.transform.position,
                stageGroupMapContentRoot.transform.rotation, stageGroupMapContentRoot.transform)
                .GetComponent<AxieStageGroupNodeController>();
            stageGroup.SetStageGroup(this, stageStart, stageEnd, false, isLocked);
            stageGroupNodeMap.Add(stageStart, stageGroup);
        }

        // The filter runs before the scroll so the layout is measured with only the visible nodes.
        FilterByStageGroup();
        ForceScrollRectMax();
    }

    public void FilterByStageGroup( ) {
        if ( focusedStageGroupNode != null ) {
            int stageStart = focusedStageGroupNode.stageStart;
            int stageEnd = focusedStageGroupNode.stageEnd;

            // For the default group's range of 0..max, every node stays visible.
            for ( int i = 0 ; i < stageNodeMap.Count ; i++ ) {
                int stageNo = i + 1;
                if ( stageNo >= stageStart && stageNo <= stageEnd ) {
                    stageNodeMap[stageNo].gameObject.SetActive(true);
                } else {
                    stageNodeMap[stageNo].gameObject.SetActive(false);
                }
            }
        }
    }

    public void ForceScrollRectMax( ) {
        // The canvas and layout are rebuilt first so the normalized position applies to the
        // content's current width; 1 scrolls to the right end and 0 to the left.
        Canvas.ForceUpdateCanvases();
        scrollRect.content.GetComponent<HorizontalLayoutGroup>().CalculateLayoutInputHorizontal();
        scrollRect.content.GetComponent<ContentSizeFitter>().SetLayoutHorizontal();
        scrollRect.horizontalNormalizedPosition = 1;
    }

    public void ForceScrollRectMin( ) {
        Canvas.ForceUpdateCanvases();
        scrollRect.content.GetComponent<HorizontalLayoutGroup>().CalculateLayoutInputHorizontal();
        scrollRect.content.GetComponent<ContentSizeFitter>().SetLayoutHorizontal();
        scrollRect.horizontalNormalizedPosition = 0;
    }

    public void DisplayStageSelect( ) {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        // The old highlight is cleared and the stored auto-retry count is clamped again to current
        // energy before the screen is shown and the next stage is focused.
        RemoveCurrentFocusStage();
        int autoRetryCount = AxieSessionHelper.GetAutoRetry();
        RefreshAutoRetry(autoRetryCount);
        stageSelectRoot.SetActive(true);
        FocusLatestStage();
    }

    public void FocusLatestStage( ) {
        // The next playable stage is cleared+1, capped at the maximum stage. For example, with 30
        // of 30 cleared it stays on stage 30. The result is used directly as a stageNodeMap key.
        int latestStageCleared = Mathf.Clamp(AxieSessionHelper.GetAccountWallet().AccountStat.latestStageCleared + 1, 0, AxieDatabaseHelper.GetMaxStageLevel());
        AxieStageNodeController focusStageNode = stageNodeMap[latestStageCleared];
        SelectStage(focusStageNode.stageRef);

        ForceScrollRectMax();
    }

    public void CloseStageSelect( ) {
        this.stageSelectRoot.SetActive(false);
        // HideStageSelect also plays the click sound, so closing through this method plays it.
        HideStageSelect();
    }

    public void HideStageSelect( ) {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        this.stageSelectRoot.SetActive(false);
    }

    public void SelectStageGroup(int stageStart) {
        AxieStageGroupNodeController axieStageGroupController = stageGroupNodeMap[stageStart];

        // Clicks on locked groups are ignored. Otherwise the old group and stage are cleared
        // first, which hides the popup and clears the session stage, before the new tab is marked
        // and the nodes are filtered.
        if ( !axieStageGroupController.locked ) {
            DeselectStageGroup();
            DeselectStage();
            axieStageGroupController.SetSelected(true);
            focusedStageGroupNode = axieStageGroupController;
            ForceScrollRectMin();
            FilterByStageGroup();
            // The default group focuses the next playable stage and scrolls back to the right end;
            // any other group selects its first stage.
            if ( axieStageGroupController.stageStart == 0 ) {
                FocusLatestStage();
            } else {
                SelectStage(stageNodeMap[axieStageGroupController.stageStart].stageRef);
            }
        }
    }

    public void DeselectStageGroup( ) {
        // focusedStageGroupNode must be non-null here; InitializeStageSelect sets it to the
        // default tab.
        focusedStageGroupNode.SetSelected(false);
        focusedStageGroupNode = null;
    }

    /// <summary>
    /// The highlight, popup and start button are all updated before the chosen stage is written to
    /// the session.
    /// </summary>
    public void SelectStage(AxieStage stage) {
        RemoveCurrentFocusStage();
        FocusStage(stage);
        PopulateStagePopup(stage);
        DisplayStagePopup();
        RefreshStartButton();

        AxieSessionHelper.SetAxieStage(stage);
    }

    public void DeselectStage( ) {
        RemoveCurrentFocusStage();
        // Clearing the session stage with null leaves no stage selected until the next SelectStage
        // call.
        HideStagePopup();
        AxieSessionHelper.SetAxieStage(null);
    }

    public void FocusStage(AxieStage stage) {
        if ( focusedStageNode != null ) {
            RemoveCurrentFocusStage();
        }

        AxieStageNodeController stageNodeController = stageNodeMap.GetValueOrDefault(stage.stageNo);
        stageNodeController.SetFocus(true);
        focusedStageNode = stageNodeController;
    }

    public void RemoveCurrentFocusStage( ) {
        if ( focusedStageNode != null ) {
            focusedStageNode.SetFocus(false);
            focusedStageNode = null;
        }
    }

    public void PopulateStagePopup(AxieStage axieStage) {
        List<Axie> monsters = axieStage.monsters;
        stageName.text = "STAGE " + axieStage.stageNo;
        expAmount.text = $"{axieStage.totalExp}";
        shardAmount.text = $"{axieStage.shardReward}";

        List<StarterAxieObj> unlockStarterAxies = AxieDatabaseHelper.GetStarterAxieListByStageUnlock(axieStage.stageNo);
        int latestStageCleared = AxieSessionHelper.GetAccountWallet().AccountStat.latestStageCleared;
        // The unlock reward shows only when some starter axie unlocks at this stage and the stage
        // hasn't been cleared yet.
        if ( unlockStarterAxies.Count > 0 && (latestStageCleared < axieStage.stageNo) ) {
            unlockAxieReward.SetActive(true);
        } else {
            unlockAxieReward.SetActive(false);
        }

        // All three frames are hidden first and then one is shown per monster, so each monster
        // array needs at least as many entries as the stage has monsters.
        for ( int i = 0 ; i < 3 ; i++ ) {
            monsterFrames[i].SetActive(false);
        }

        for ( int i = 0 ; i < monsters.Count ; i++ ) {
            Axie monster = monsters[i];
            monsterFrames[i].SetActive(true);
            // Monster portraits are built through the chimera mix, looked up by the monster's
            // image key, rather than through the axie mix.
            monsterMixers[i].chimera = AxieDatabaseHelper.GetChimera(monster.image);
            monsterMixers[i].mixerType = MixerType.Chimera;
            monsterMixers[i].InitiateMix();
            monsterFrameBaseImages[i].color = monster.axieBase.baseColor;
            monsterNames[i].text = monster.name;
            monsterLevels[i].text = monster.level.ToString();
            monsterClassImages[i].sprite = monster.axieBase.classSprite;
        }
    }

    public void DisplayStagePopup( ) {
        // Because SelectStage calls this method, each stage selection plays the click sound.
        MasterAudio.PlaySoundAndForget("ButtonClick");
        this.popupRoot.SetActive(true);
    }

    public void HideStagePopup( ) {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        this.popupRoot.SetActive(false);
    }

    public void InitiateBattle( ) {
        // The battle start is handed to the lobby controller; the chosen stage has already been
        // stored in the session by SelectStage.
        axieLobbyController.AttemptInitiateBattle();
    }
}
