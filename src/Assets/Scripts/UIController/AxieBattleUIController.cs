/*
 * Drives the battle screen's UI from the shared battleState and the session mode reported by
 * AxieSessionHelper. LoadAxieImages and SyncStaticUI lay out each side once for the current mode.
 * LoadAxieImages also stores turn-indicator objects and mixer controllers back onto each
 * AxieState, and SetAxieTurnIndicator later reads them from there. Every frame, Update runs
 * SyncVariableUI, which copies resources, health, shields, gem-requirement bars and skill-cast
 * button state into the widgets. End-of-battle results are filled in by Prepare methods and shown
 * by Display methods, which activate the right panels and then endGamePanel. A popup shows stats,
 * part skills or meta traits for the AxieState chosen through SetPopupAxie and SetSkillView.
 */
using System.Collections.Generic;
using CartoonFX;


using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Holds inspector-assigned references to every battle widget and moves data into them. It keeps
/// little state of its own: skillViewIndex, currPopupAxie and isPopup. Nearly every list and array
/// is indexed by team slot, so each list's length has to cover the slots the battle state uses.
/// </summary>
public class AxieBattleUIController : MonoBehaviour
{
    /// <summary>
    /// Used only by PrepareEndGame, to list starter axies unlocked by clearing a stage for the
    /// first time.
    /// </summary>
    public ObtainedController obtainedController;
    /// <summary>
    /// Shared battle model. Update reads it every frame through SyncVariableUI, so it must be
    /// assigned and hold both players, with their resources and axies, before the first frame runs.
    /// </summary>
    public BattleState battleState;
    /// <summary>
    /// Selects the popup tab: 0 shows active skills, 1 passive, 2 trigger and 3 meta traits.
    /// RefreshPopupInfo also uses it as an index into focusedTabs and inactiveTabs, so it must stay
    /// below both counts.
    /// </summary>
    public int skillViewIndex = 0;

    public TextMeshProUGUI errorMessageText;
    public GameObject errorMessagePanel;

    /// <summary>
    /// RectTransform that SetSafeArea and SetNoSafeArea re-anchor to add or remove side insets.
    /// </summary>
    public RectTransform safeArea;

    public Sprite wildHuntIcon;
    public Sprite dojoIcon;

    public GameObject arenaBackgroundGroup;
    public GameObject dojoBackgroundGroup;
    public GameObject wildHuntBackgroundGroup;

    public GameObject retryButton;

    public GameObject playerBossPowerAura;
    public GameObject bossPowerAura;

    public GameObject player1TurnIndicator;

    public Axie player1ProfileAxie;
    public Image player1ProfileIcon;
    public AxieMixerController player1ProfileMixer;

    public TextMeshProUGUI player1Name;

    /// <summary>
    /// Player 1 per-slot panel objects. Entry i belongs to battleState.player1.axies[i], the same
    /// index LoadAxieImages uses to walk the team.
    /// </summary>
    public List<GameObject> player1AxiePanels;

    public List<GameObject> player1AxieTurnIndicators;

    public List<GameObject> player1AxiePanelTurnIndicators;

    /// <summary>
    /// Battlefield mixers for player 1. LoadAxieImages stores the mixer it fills on
    /// AxieState.mixerController, so other code can reach the axie's display through the state.
    /// </summary>
    public List<AxieMixerController> player1AxieMixers;
    public List<AxieMixerController> player1PanelAxieMixers;

    public List<Image> player1AxieImages;

    public List<Image> player1PanelAxieImages;
    public List<Image> player1PanelAxieClassIcons;
    public List<Image> player1PanelBackgroundFill;
    /// <summary>
    /// First and second primal-effect widgets per slot. A primal core with more than two effects
    /// still shows only the first two.
    /// </summary>
    public List<Image> player1PanelPrimal1EffectIcons;
    public List<Image> player1PanelPrimal2EffectIcons;

    public List<TextMeshProUGUI> player1PanelPrimal1FactorTexts;
    public List<TextMeshProUGUI> player1PanelPrimal2FactorTexts;

    public List<GameObject> player1PanelPrimal1Roots;
    public List<GameObject> player1PanelPrimal2Roots;

    public List<Image> player1PanelPrimalEnchantIcons;
    public List<TextMeshProUGUI> player1PanelPrimalEnchantTexts;
    public List<GameObject> player1PanelPrimalEnchantRoots;

    public List<TextMeshProUGUI> player1ResourceAmounts;

    public List<TextMeshProUGUI> player1PanelAxieLevels;
    public List<TextMeshProUGUI> player1PanelAxieSpiritGrades;
    public List<GameObject> player1PanelAxieSpiritGradeRoots;

    public TextMeshProUGUI player1HealthAmount;
    public Slider player1HealthSlider;

    /// <summary>
    /// Gem-requirement bars and amount labels per axie slot, one set each for moon, star and sun.
    /// SyncSkillReqNumbers fills them from resources[0], [1] and [2].
    /// </summary>
    public Slider[] player1MoonSkillSlider;
    public TextMeshProUGUI[] player1MoonSkillAmount;

    public Slider[] player1StarSkillSlider;
    public TextMeshProUGUI[] player1StarSkillAmount;

    public Slider[] player1SunSkillSlider;
    public TextMeshProUGUI[] player1SunSkillAmount;

    /// <summary>
    /// Ready glow, ready label and cast button per player 1 slot. SyncSkillCast turns these on only
    /// for the current axie whose skill is ready.
    /// </summary>
    public GameObject[] player1SkillSlotReadyGlow;
    public GameObject[] player1SkillSlotReadyText;

    public Button[] player1SkillCastButtons;

    public GameObject player1ShieldPanel;
    public TextMeshProUGUI player1ShieldText;

    public List<GameObject> player1AxieShadows;

    public GameObject player1BossShadow;

    /// <summary>
    /// Single large display used in place of the per-slot battlefield mixers when the session is
    /// dojo or spar dojo. Only slot 0 is shown in that case.
    /// </summary>
    public Image player1BossImage;
    public AxieMixerController player1BossMixer;

    public GameObject player1BossTurnIndicator;

    public GameObject player2TurnIndicator;

    public Axie player2ProfileAxie;
    public Image player2ProfileIcon;
    public AxieMixerController player2ProfileMixer;
    public AxieMixerController player2ProfileChimeraMixer;

    public TextMeshProUGUI player2Name;

    public List<GameObject> player2AxiePanels;

    public List<GameObject> player2AxieTurnIndicators;

    public List<GameObject> player2AxiePanelTurnIndicators;

    public List<Image> player2AxieImages;

    public List<AxieMixerController> player2AxieMixers;
    public List<AxieMixerController> player2PanelAxieMixers;
    /// <summary>
    /// Chimera mixers for player 2 slots, used in wild hunt, where the enemy image key is looked up
    /// as a ChimeraMap instead of being mixed as an axie.
    /// </summary>
    public List<AxieMixerController> player2ChimeraMixers;
    public List<AxieMixerController> player2PanelChimeraMixers;

    public List<Image> player2PanelAxieImages;
    public List<Image> player2PanelAxieClassIcons;
    public List<Image> player2PanelBackgroundFill;
    public List<Image> player2PanelPrimal1EffectIcons;
    public List<Image> player2PanelPrimal2EffectIcons;

    public List<TextMeshProUGUI> player2PanelPrimal1FactorTexts;
    public List<TextMeshProUGUI> player2PanelPrimal2FactorTexts;

    public List<GameObject> player2PanelPrimal1Roots;
    public List<GameObject> player2PanelPrimal2Roots;

    public List<Image> player2PanelPrimalEnchantIcons;
    public List<TextMeshProUGUI> player2PanelPrimalEnchantTexts;
    public List<GameObject> player2PanelPrimalEnchantRoots;

    public List<TextMeshProUGUI> player2ResourceAmounts;

    public List<TextMeshProUGUI> player2PanelAxieLevels;
    public List<TextMeshProUGUI> player2PanelAxieSpiritGrades;
    public List<GameObject> player2PanelAxieSpiritGradeRoots;

    public TextMeshProUGUI player2HealthAmount;
    public Slider player2HealthSlider;

    public Slider[] player2MoonSkillSlider;
    public TextMeshProUGUI[] player2MoonSkillAmount;

    public Slider[] player2StarSkillSlider;
    public TextMeshProUGUI[] player2StarSkillAmount;

    public Slider[] player2SunSkillSlider;
    public TextMeshProUGUI[] player2SunSkillAmount;

    public GameObject player2ShieldPanel;
    public TextMeshProUGUI player2ShieldText;

    public List<GameObject> player2AxieShadows;

    public GameObject player2BossShadow;

    public Image player2BossImage;
    public AxieMixerController player2BossMixer;

    public GameObject player2BossTurnIndicator;

    public GameObject player1ActionRoot;
    public GameObject player2ActionRoot;

    public GameObject actionPrefab;

    public GameObject comboRoot;
    public GameObject comboPrefab;

    public GameObject connectingPanel;

    public GameObject noMetaRoot;
    public GameObject metaRoot;
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI rankText;
    public Image metaImage;
    public Image affinityImage;

    public List<GameObject> traitRoots;
    public List<TextMeshProUGUI> traitTypeTexts;
    public List<TextMeshProUGUI> traitValueTexts;

    public List<GameObject> specialRoots;
    public List<TextMeshProUGUI> specialTypeTexts;
    public List<TextMeshProUGUI> specialValueTexts;

    public GameObject popupInfo;
    public GameObject skillRoot;
    public TextMeshProUGUI healthText;
    public TextMeshProUGUI speedText;
    public TextMeshProUGUI skillText;
    public TextMeshProUGUI moraleText;
    public TextMeshProUGUI damageText;
    public TextMeshProUGUI shieldingPowerText;
    public TextMeshProUGUI healingPowerText;
    public TextMeshProUGUI affinityRateText;
    public TextMeshProUGUI accuracyRateText;
    public TextMeshProUGUI dodgeRateText;
    public TextMeshProUGUI criticalRateText;
    public TextMeshProUGUI defenseRateText;
    public List<TextMeshProUGUI> partNames;
    public List<TextMeshProUGUI> partLevels;
    public List<Image> partImages;
    public List<GameObject> scrollRoots;
    public List<TextMeshProUGUI> skillDesc;
    public List<GameObject> focusedTabs;
    public List<GameObject> inactiveTabs;
    /// <summary>
    /// AxieState shown by the info popup. It must be set, through SetPopupAxie, before
    /// RefreshPopupInfo runs, because that method reads its stats and parts without a null check.
    /// </summary>
    public AxieState currPopupAxie;
    /// <summary>
    /// Set true when either the info popup or the game-mode popup opens, and false when either
    /// closes. Both popups share this one flag.
    /// </summary>
    public bool isPopup;

    public GameObject gameModePopupRoot;
    public List<GameObject> gameModeRoots;
    public List<TextMeshProUGUI> gameModeName;
    public List<TextMeshProUGUI> gameModeDesc;
    public List<Image> gameModeImages;

    public GameObject gameModesPanelRoot;
    public List<GameObject> gameModesPanelButtonRoots;
    public List<Image> gameModesPanelImages;

    public GameObject loadingPanel;
    public Slider loadingSlider;
    public TextMeshProUGUI loadingText;

    public CanvasGroup turnPanel;
    public TextMeshProUGUI turnText;

    /// <summary>
    /// Its isActive flag decides whether SyncSkillCast may enable any player 1 cast button.
    /// </summary>
    public AxieBattleInputController primaryInputController;

    public GameObject endGamePanel;
    public GameObject victoryPanel;

    public GameObject victoryRetryButton;
    public GameObject victoryNextButton;

    public TextMeshProUGUI[] axieLevelTexts;
    public TextMeshProUGUI[] expBarTexts;
    public TextMeshProUGUI[] expGainTexts;
    public TextMeshProUGUI rewardText;
    public TextMeshProUGUI expGainRewardText;
    public TextMeshProUGUI shardGainRewardText;
    public TextMeshProUGUI victoryStageText;
    public TextMeshProUGUI defeatStageText;
    public Slider[] expBarSliders;
    public Image[] axieImages;
    public AxieMixerController[] axieMixers;

    public GameObject defeatPanel;
    public GameObject expiredPanel;

    public TextMeshProUGUI winnerName;
    public TextMeshProUGUI loserName;
    public TextMeshProUGUI victoryDojoName;
    public GameObject victoryChallengeRootPanel;
    public GameObject victoryMasterSelectPanel;
    public GameObject victoryDojoPanel;
    public GameObject victoryDojoAxpPanel;
    public GameObject[] victoryDojoAxieRoots;
    public AxieMixerController[] dojoAxpAxieMixers;
    public TextMeshProUGUI[] dojoAxpBarTexts;
    public TextMeshProUGUI[] dojoAxpGainTexts;
    public Slider[] dojoAxpGainSliders;

    public GameObject[] masterSelectAxieRoots;
    public Image[] masterSelectAxieImages;
    public AxieMixerController[] masterSelectAxieMixers;
    public TextMeshProUGUI[] masterSelectAxieNames;
    public GameObject[] masterSelectAxieSelectedObjects;

    public TextMeshProUGUI victoryDojoPanelName;
    public Image victoryDojoImage;
    public TextMeshProUGUI victoryDojoPanelOwnerName;
    public TextMeshProUGUI victoryDojoPanelAxieName;
    public Image victoryDojoPanelAxieImage;
    public AxieMixerController victoryDojoPanelAxieMixer;
    public TextMeshProUGUI victoryDojoPanelAxieMastery;

    public GameObject defeatDojoPanel;
    public TextMeshProUGUI defeatDojoName;
    public GameObject victoryDojoExitButton;
    public GameObject sparEndPanel;

    public CanvasGroup wildHuntVictoryNextButton;
    public CanvasGroup wildHuntVictoryRetryButton;
    public CanvasGroup wildHuntDefeatRetryButton;
    public TextMeshProUGUI timerText;

    public GameObject wildHuntVictoryAutoRetryButtonGroup;
    public Slider wildHuntVictoryAutoRetrySlider;
    public TextMeshProUGUI wildHuntVictoryAutoText;
    public GameObject wildHuntAutoNextButton;
    public GameObject wildHuntVictoryAutoRetryAddButton;
    public GameObject wildHuntVictoryAutoRetryMinusButton;

    public GameObject wildHuntDefeatAutoRetryButtonGroup;
    public Slider wildHuntDefeatAutoRetrySlider;
    public TextMeshProUGUI wildHuntDefeatAutoText;
    public GameObject wildHuntDefeatAutoRetryAddButton;
    public GameObject wildHuntDefeatAutoRetryMinusButton;

    public GameObject arenaVictoryAutoRetryButtonGroup;
    public Slider arenaVictoryAutoRetrySlider;
    public TextMeshProUGUI arenaVictoryAutoText;
    public GameObject arenaVictoryAutoRetryAddButton;
    public GameObject arenaVictoryAutoRetryMinusButton;

    public GameObject arenaDefeatAutoRetryButtonGroup;
    public Slider arenaDefeatAutoRetrySlider;
    public TextMeshProUGUI arenaDefeatAutoText;
    public GameObject arenaDefeatAutoRetryAddButton;
    public GameObject arenaDefeatAutoRetryMinusButton;

    /// <summary>
    /// Label colours for the auto-retry counter: autoOnColor when a retry count is shown,
    /// autoOffColor for "Off" or for the no-resource message.
    /// </summary>
    public Color autoOffColor;
    public Color autoOnColor;

    public CanvasGroup autoBattleButtonGroup;
    public Image autoBattleImage;
    public Image autoBattleButtonImage;
    public Sprite autoBattleButtonOnSprite;
    public Sprite autoBattleButtonOffSprite;

    public CanvasGroup blitzModeButtonGroup;
    public GameObject blitzModeButtonOn;
    public GameObject blitzModeButtonOff;

    public GameObject arenaVictoryPanel;
    public GameObject arenaDefeatPanel;
    public TextMeshProUGUI arenaVictoryOffTeamPointGainText;
    public TextMeshProUGUI arenaVictoryDefTeamPointLossText;
    public TextMeshProUGUI arenaVictoryOffTeamPointText;
    public TextMeshProUGUI arenaVictoryDefTeamPointText;
    public TextMeshProUGUI arenaVictoryOffTeamPlayerNameText;
    public TextMeshProUGUI arenaVictoryDefTeamPlayerNameText;
    public AxieMixerController arenaVictoryOffTeamAxieMixer;
    public AxieMixerController arenaVictoryDefTeamAxieMixer;
    public Image arenaVictoryOffTeamProfileIcon;
    public Image arenaVictoryDefTeamProfileIcon;
    public GameObject arenaVictoryAxpPanel;
    public AxieMixerController[] arenaVictoryAxpAxieMixers;
    public TextMeshProUGUI[] arenaVictoryAxpBarTexts;
    public TextMeshProUGUI[] arenaVictoryAxpGainTexts;
    public Slider[] arenaVictoryAxpGainSliders;

    public TextMeshProUGUI arenaDefeatOffTeamPointLossText;
    public TextMeshProUGUI arenaDefeatDefTeamPointGainText;
    public TextMeshProUGUI arenaDefeatOffTeamPointText;
    public TextMeshProUGUI arenaDefeatDefTeamPointText;
    public TextMeshProUGUI arenaDefeatOffTeamPlayerNameText;
    public TextMeshProUGUI arenaDefeatDefTeamPlayerNameText;
    public AxieMixerController arenaDefeatOffTeamAxieMixer;
    public AxieMixerController arenaDefeatDefTeamAxieMixer;
    public Image arenaDefeatOffTeamProfileIcon;
    public Image arenaDefeatDefTeamProfileIcon;
    public GameObject arenaDefeatAxpPanel;
    public AxieMixerController[] arenaDefeatAxpAxieMixers;
    public TextMeshProUGUI[] arenaDefeatAxpBarTexts;
    public TextMeshProUGUI[] arenaDefeatAxpGainTexts;
    public Slider[] arenaDefeatAxpGainSliders;

    /// <summary>
    /// Parallel lists for the turn-order strip. The count of turnDisplayAxieImages sets how many
    /// slots InitializeTurnDisplay visits, so the other lists need at least that many entries.
    /// </summary>
    public List<Image> turnDisplayAxieImages;
    public List<AxieMixerController> turnDisplayAxieMixers;
    public List<AxieMixerController> turnDisplayChimeraMixers;
    public List<Image> turnDisplayAxieFrameImages;
    public List<GameObject> turnDisplayAxieRoots;
    public List<GameObject> turnDisplayAxieIndicators;
    public List<GameObject> turnDisplayTurnSeparators;

    /// <summary>
    /// Frame sprites that mark which side owns each axie in the turn-order strip.
    /// </summary>
    public Sprite turnDisplayAxieFramePlayer1Sprite;
    public Sprite turnDisplayAxieFramePlayer2Sprite;

    /// <summary>
    /// Stretches safeArea across its whole parent with anchors (0,0) to (1,1), then pulls the left
    /// and right edges in by 100 units each. On a 1920-unit-wide parent the area ends up 1720 wide.
    /// </summary>
    public void SetSafeArea()
    {
        safeArea.anchorMin = new Vector2(0, 0);
        safeArea.anchorMax = new Vector2(1, 1);
        safeArea.offsetMin = new Vector2(100, 0);
        safeArea.offsetMax = new Vector2(-100, 0);
    }

    /// <summary>
    /// Same full-parent stretch as SetSafeArea but with zero offsets, so the area fills the parent
    /// exactly.
    /// </summary>
    public void SetNoSafeArea()
    {
        safeArea.anchorMin = new Vector2(0, 0);
        safeArea.anchorMax = new Vector2(1, 1);
        safeArea.offsetMin = new Vector2(0, 0);
        safeArea.offsetMax = new Vector2(0, 0);
    }

    /// <summary>
    /// Sets the message text before activating the panel. The panel then stays visible until
    /// HideErrorMessage is called.
    /// </summary>
    public void DisplayErrorMessage(string errorMessage) 
    {
        errorMessageText.text = errorMessage;
        errorMessagePanel.SetActive(true);
    }

    public void HideErrorMessage()
    {
        errorMessagePanel.SetActive(false);
    }

    /// <summary>
    /// Fills the turn-order strip from turnSequenceAxieList. The loop runs over the UI slots, not
    /// over the list: slots past the list's end are hidden, and list entries past the slot count
    /// are ignored. For example, with 6 slots and 4 axies, slots 4 and 5 are deactivated. It
    /// finishes by marking slot 0 as the current turn.
    /// </summary>
    public void InitializeTurnDisplay(List<AxieState> turnSequenceAxieList)
    {
        int count = turnSequenceAxieList.Count;
        for(int i = 0; i < turnDisplayAxieImages.Count; i++)
        {
            if(i < count)
            {
                AxieState state = turnSequenceAxieList[i];

                // Monsters have no axie mix. Their image key is resolved to a ChimeraMap and sent
                // to the chimera mixer instead of the axie mixer.
                if (state.axie.isMonster)
                {
                    ChimeraMap chimera = AxieDatabaseHelper.GetChimera(state.axie.image);
                    turnDisplayChimeraMixers[i].chimera = chimera;
                    turnDisplayChimeraMixers[i].InitiateMix();
                }
                else
                {
                    turnDisplayAxieMixers[i].axie = state.axie;
                    turnDisplayAxieMixers[i].InitiateMix();
                }

                // Player 1 is matched by Equals on the owning PlayerState; anything else gets the
                // player 2 frame sprite.
                if (battleState.player1.Equals(state.playerState))
                {
                    // Adds 180 degrees to the frame's current Y rotation, which mirrors player 1
                    // frames horizontally. The change is applied to whatever rotation the frame
                    // already has.
                    Vector3 euler = turnDisplayAxieFrameImages[i].rectTransform.rotation.eulerAngles;
                    euler = new Vector3(euler.x, euler.y + 180, euler.z);
                    turnDisplayAxieFrameImages[i].rectTransform.rotation = Quaternion.Euler(euler);
                    turnDisplayAxieFrameImages[i].sprite = turnDisplayAxieFramePlayer1Sprite;
                }
                else
                {
                    turnDisplayAxieFrameImages[i].sprite = turnDisplayAxieFramePlayer2Sprite;
                }

                turnDisplayAxieRoots[i].SetActive(true);
            }
            else
            {
                turnDisplayAxieRoots[i].SetActive(false);
            }
        }

        SetCurrentTurnIndicator(0);
    }

    /// <summary>
    /// Hides every separator and indicator, then shows only the pair at turnSequence. That index
    /// must be valid for both turnDisplayTurnSeparators and turnDisplayAxieIndicators.
    /// </summary>
    public void SetCurrentTurnIndicator(int turnSequence)
    {
        foreach (GameObject turnSep in turnDisplayTurnSeparators)
        {
            turnSep.SetActive(false);
        }

        foreach (GameObject ind in turnDisplayAxieIndicators)
        {
            ind.SetActive(false);
        }

        turnDisplayTurnSeparators[turnSequence].SetActive(true);
        turnDisplayAxieIndicators[turnSequence].SetActive(true);
    }

    /// <summary>
    /// Three visual states. Disabled shows the off graphic at half alpha and blocks input, then
    /// returns early. Otherwise the on or off graphic follows isBlitz, at full alpha and
    /// interactable.
    /// </summary>
    public void UpdateBlitzMode(bool isDisabled, bool isBlitz)
    {
        if (isDisabled)
        {
            blitzModeButtonOff.SetActive(true);
            blitzModeButtonOn.SetActive(false);
            blitzModeButtonGroup.alpha = 0.5f;
            blitzModeButtonGroup.interactable = false;
            return;
        }
        if (isBlitz)
        {
            blitzModeButtonOff.SetActive(false);
            blitzModeButtonOn.SetActive(true);
        }
        else
        {
            blitzModeButtonOff.SetActive(true);
            blitzModeButtonOn.SetActive(false);
        }
        blitzModeButtonGroup.alpha = 1.0f;
        blitzModeButtonGroup.interactable = true;
    }

    /// <summary>
    /// Picks the auto-retry widgets for the current result. Arena sessions use the arena victory or
    /// defeat set and say "No Plates" when out of resource. Every other session uses the wild hunt
    /// set and says "No Energy". The label then shows the retry count, "Off" or the no-resource
    /// text.
    /// </summary>
    public void UpdateAutoRetry(bool isVictory, bool hasResource, bool isAutoRetryEnabled, bool isAutoRetry, int autoRetryCount)
    {
        TextMeshProUGUI autoText;
        GameObject autoButtonGroup;
        string textWhenNoResource;
        GameObject minusBtn;
        GameObject addBtn;

        if (AxieSessionHelper.IsArena())
        {
            if (isVictory)
            {
                autoText = arenaVictoryAutoText;
                autoButtonGroup = arenaVictoryAutoRetryButtonGroup;
                minusBtn = arenaVictoryAutoRetryMinusButton;
                addBtn = arenaVictoryAutoRetryAddButton;
            }
            else
            {
                autoText = arenaDefeatAutoText;
                autoButtonGroup = arenaDefeatAutoRetryButtonGroup;
                minusBtn = arenaDefeatAutoRetryMinusButton;
                addBtn = arenaDefeatAutoRetryAddButton;
            }
            textWhenNoResource = "No Plates";
        }
        else
        {
            if (isVictory)
            {
                autoText = wildHuntVictoryAutoText;
                autoButtonGroup = wildHuntVictoryAutoRetryButtonGroup;
                minusBtn = wildHuntVictoryAutoRetryMinusButton;
                addBtn = wildHuntVictoryAutoRetryAddButton;
            }
            else
            {
                autoText = wildHuntDefeatAutoText;
                autoButtonGroup = wildHuntDefeatAutoRetryButtonGroup;
                minusBtn = wildHuntDefeatAutoRetryMinusButton;
                addBtn = wildHuntDefeatAutoRetryAddButton;
            }
            textWhenNoResource = "No Energy";
        }

        // When auto retry is enabled the group is shown. The plus and minus buttons appear only
        // while auto retry is on and a resource remains. For example, hasResource true,
        // isAutoRetry true and count 3 shows "3" in autoOnColor.
        if (isAutoRetryEnabled)
        {
            if (hasResource)
            {
                if (isAutoRetry)
                {
                    autoText.text = autoRetryCount.ToString();
                    autoText.color = autoOnColor;
                    minusBtn.SetActive(true);
                    addBtn.SetActive(true);
                }
                else
                {
                    autoText.text = "Off";
                    autoText.color = autoOffColor;
                    minusBtn.SetActive(false);
                    addBtn.SetActive(false);
                }
            }
            else
            {
                autoText.text = textWhenNoResource;
                autoText.color = autoOffColor;
                minusBtn.SetActive(false);
                addBtn.SetActive(false);
            }

            // wildHuntAutoNextButton is toggled together with the group in every mode, arena
            // included.
            wildHuntAutoNextButton.SetActive(true);
            autoButtonGroup.SetActive(true);
        }
        else
        {
            wildHuntAutoNextButton.SetActive(false);
            autoButtonGroup.SetActive(false);
        }
    }

    /// <summary>
    /// Sets the auto-battle button to disabled, on or off. Disabled and off both use the off sprite
    /// and half alpha on autoBattleImage. On uses the on sprite at full alpha. Only the disabled
    /// state makes the CanvasGroup non-interactable.
    /// </summary>
    public void UpdateAutoBattle(bool isDisabled, bool isAuto)
    {
        if (isDisabled)
        {
            autoBattleButtonImage.sprite = autoBattleButtonOffSprite;
            autoBattleButtonGroup.alpha = 0.5f;
            autoBattleButtonGroup.interactable = false;

            // Color is a struct, so the new colour is built field by field. It copies r, g and b
            // from the image's current colour and replaces only alpha, then assigns the whole
            // value back.
            Color autoBtnImgColor;
            autoBtnImgColor.r = autoBattleImage.color.r;
            autoBtnImgColor.g = autoBattleImage.color.g;
            autoBtnImgColor.b = autoBattleImage.color.b;
            autoBtnImgColor.a = 0.5f;
            autoBattleImage.color = autoBtnImgColor;

            return;
        }

        if (isAuto)
        {
            autoBattleButtonImage.sprite = autoBattleButtonOnSprite;
            autoBattleButtonGroup.alpha = 1.0f;
            autoBattleButtonGroup.interactable = true;

            Color autoBtnImgColor;
            autoBtnImgColor.r = autoBattleImage.color.r;
            autoBtnImgColor.g = autoBattleImage.color.g;
            autoBtnImgColor.b = autoBattleImage.color.b;
            autoBtnImgColor.a = 1.0f;
            autoBattleImage.color = autoBtnImgColor;
        }
        else
        {
            autoBattleButtonImage.sprite = autoBattleButtonOffSprite;
            autoBattleButtonGroup.alpha = 1.0f;
            autoBattleButtonGroup.interactable = true;

            Color autoBtnImgColor;
            autoBtnImgColor.r = autoBattleImage.color.r;
            autoBtnImgColor.g = autoBattleImage.color.g;
            autoBtnImgColor.b = autoBattleImage.color.b;
            autoBtnImgColor.a = 0.5f;
            autoBattleImage.color = autoBtnImgColor;
        }
    }

    /// <summary>
    /// Builds an "MM:SS" string, adding a leading zero to values below 10. For example, (5, 7)
    /// gives "05:07" and (12, 30) gives "12:30". Values of 100 or more keep all their digits, so
    /// (125, 3) gives "125:03".
    /// </summary>
    public void SetTimerText(int minutes, int seconds)
    {
        string timer = "";
        if(minutes >= 10)
        {
            timer += minutes.ToString();
        }
        else
        {
            timer += "0" + minutes.ToString();
        }

        timer += ":";

        if(seconds >= 10)
        {
            timer += seconds.ToString();
        }
        else
        {
            timer += "0" + seconds.ToString();
        }

        timerText.text = timer;
    }

    /// <summary>
    /// Fades the whole turn banner through its CanvasGroup alpha; 0 hides it visually without
    /// deactivating it.
    /// </summary>
    public void SetTurnIndicatorAlpha(float alpha)
    {
        turnPanel.alpha = alpha;
    }

    /// <summary>
    /// The two side-level turn indicators are exclusive: this method and
    /// DisplayPlayer2TurnIndicator each show one and hide the other.
    /// </summary>
    public void DisplayPlayer1TurnIndicator()
    {
        player1TurnIndicator.SetActive(true);
        player2TurnIndicator.SetActive(false);
    }

    public void DisplayPlayer2TurnIndicator()
    {
        player1TurnIndicator.SetActive(false);
        player2TurnIndicator.SetActive(true);
    }

    public void SetTurnIndicatorText(string indicatorText)
    {
        turnText.text = indicatorText;
    }

    public void DisplayConnectingPanel()
    {
        connectingPanel.SetActive(true);
    }

    public void HideConnectingPanel()
    {
        connectingPanel.SetActive(false);
    }

    /// <summary>
    /// Only fills the winner and loser names; no panel is activated here.
    /// </summary>
    public void PreparePVPEndGame(string winner, string loser)
    {
        winnerName.text = winner;
        loserName.text = loser;
    }

    /// <summary>
    /// Shows the expired panel inside endGamePanel, activating the inner panel first and then the
    /// outer one.
    /// </summary>
    public void DisplayExpiredEndGame()
    {
        expiredPanel.SetActive(true);
        endGamePanel.SetActive(true);
    }

    /// <summary>
    /// On victory, asks axieBattleController to prepare the dojo master result before showing the
    /// victory dojo panel with the gym name. On defeat, only the defeat dojo panel and its name are
    /// set.
    /// </summary>
    public void PrepareChallengeEndGame(bool isVictory, GymObj gymObj, AxieBattleController axieBattleController)
    {
        if (isVictory)
        {
            axieBattleController.PrepareDojoMasterResult();
            victoryDojoName.text = gymObj.name;
            victoryDojoPanel.SetActive(true);
        }
        else
        {
            defeatDojoName.text = gymObj.name;
            defeatDojoPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Fills the victory dojo panel with the gym's sprite and name, the wallet nickname, and the
    /// master axie's mix, name and mastery. It then shows one axp row per entry in axpInfoList.
    /// </summary>
    public void PrepareVictoryDojoPanel(GymObj gymObj, Axie masterAxie, AccountWalletObj accountWallet, List<AxpInfoObj> axpInfoList)
    {
        victoryDojoImage.sprite = ResourceHelper.LoadDojoSprite(gymObj.image);
        victoryDojoPanelName.text = gymObj.name;
        victoryDojoPanelOwnerName.text = accountWallet.nickname;
        victoryDojoPanelAxieMixer.axie = masterAxie;
        victoryDojoPanelAxieMixer.InitiateMix();
        victoryDojoPanelAxieName.text = masterAxie.name;
        victoryDojoPanelAxieMastery.text = masterAxie.mastery.ToString();

        victoryDojoExitButton.SetActive(true);

        // All axie rows are hidden first, so a shorter axpInfoList than the previous one leaves no
        // stale rows. A null or empty list leaves every row hidden.
        foreach(GameObject root in victoryDojoAxieRoots)
        {
            root.SetActive(false);
        }

        // count is both the row index and the array index. axpInfoList must not hold more entries
        // than victoryDojoAxieRoots and the dojoAxp arrays, and each axieId must resolve through
        // AxieSessionHelper.GetAxieById.
        if (axpInfoList != null && axpInfoList.Count > 0)
        {
            int count = 0;
            foreach (AxpInfoObj info in axpInfoList)
            {
                Axie axie = AxieSessionHelper.GetAxieById(info.axieId);
                dojoAxpAxieMixers[count].axie = axie;
                dojoAxpAxieMixers[count].InitiateMix();
                // Starter axies show "N/A", with no gain text and a slider forced full by setting
                // its range to 0..1 and its value to 1.
                if (AxieDatabaseHelper.IsStarterAxie(axie.id))
                {
                    dojoAxpBarTexts[count].text = "N/A";
                    dojoAxpGainTexts[count].text = "";
                    dojoAxpGainSliders[count].minValue = 0;
                    dojoAxpGainSliders[count].maxValue = 1;
                    dojoAxpGainSliders[count].value = 1;
                }
                else
                {
                    // The bar shows the total after the gain. For example, currentAxp 40,
                    // gainedAxp 15 and axpCap 100 give "55/100", "+15" and a slider at 55 of 100.
                    int axp = info.currentAxp + info.gainedAxp;
                    dojoAxpBarTexts[count].text = axp.ToString() + "/" + info.axpCap.ToString();
                    dojoAxpGainTexts[count].text = "+" + info.gainedAxp.ToString();
                    dojoAxpGainSliders[count].minValue = 0;
                    dojoAxpGainSliders[count].maxValue = info.axpCap;
                    dojoAxpGainSliders[count].value = axp;
                }

                victoryDojoAxieRoots[count].SetActive(true);
                count++;
            }
        }
    }

    /// <summary>
    /// Fills the wild hunt style result panel. On victory it sets exp bars for player 1's first
    /// three axies, the reward texts, the stage label, and possibly an unlock popup. On defeat only
    /// the defeat stage label is set. hasEnergy is an int here and is used as the reward multiplier
    /// shown in the title.
    /// </summary>
    public void PrepareEndGame(bool isVictory, List<AxieExtDataObj> newAxieExtDataList, int totalExpGain, int shardReward, int stageNo, int latestClearedStageNo, int hasEnergy)
    {
        if (isVictory)
        {
            int maxLevel = AxieDatabaseHelper.GetMaxLevel();

            // Always reads exactly three axies, so battleState.player1.axies and the axieMixers,
            // exp and level arrays must each hold at least three entries.
            for (int i = 0; i < 3; i++)
            {
                string axieId = battleState.player1.axies[i].axie.id;
                axieMixers[i].axie = battleState.player1.axies[i].axie;
                axieMixers[i].InitiateMix();
                int level = battleState.player1.axies[i].axie.level;
                // The bar's maximum is GetExpRequired(level - 1). For a level 5 axie that is
                // GetExpRequired(4).
                int expReq = AxieDatabaseHelper.GetExpRequired(level - 1);
                int exp = battleState.player1.axies[i].axie.exp;

                // If the server data has an entry with the same axieId, its level and exp replace
                // the pre-battle values, so the bar shows the result after the battle. The first
                // match wins.
                for (int j = 0; j < newAxieExtDataList.Count; j++)
                {
                    if (newAxieExtDataList[j].axieId.Equals(axieId))
                    {
                        level = newAxieExtDataList[j].level;
                        expReq = AxieDatabaseHelper.GetExpRequired(level - 1);
                        exp = newAxieExtDataList[j].exp;
                        break;
                    }
                }

                // At or above GetMaxLevel the bar is forced full and reads "MAXED" with no gain.
                // Otherwise it shows exp out of expReq with "+" and totalExpGain, the same gain
                // for all three axies.
                if (level >= maxLevel)
                {
                    expBarSliders[i].minValue = 0;
                    expBarSliders[i].maxValue = 1;
                    expBarSliders[i].value = 1;
                    expBarTexts[i].text = "MAXED";
                    expGainTexts[i].text = "";
                }
                else
                {
                    expBarSliders[i].minValue = 0;
                    expBarSliders[i].maxValue = expReq;
                    expBarSliders[i].value = exp;
                    expBarTexts[i].text = exp.ToString() + "/" + expReq.ToString();
                    expGainTexts[i].text = "+" + totalExpGain.ToString();
                }


                axieLevelTexts[i].text = level.ToString();
            }

            // A multiplier above 1 is added to the title. For example, 3 gives "REWARDS (x3)"; 0
            // or 1 gives plain "REWARDS".
            if (hasEnergy > 1)
            {
                rewardText.text = "REWARDS (x" + hasEnergy + ")";
            }
            else
            {
                rewardText.text = "REWARDS";
            }
            
            expGainRewardText.text = totalExpGain.ToString();
            shardGainRewardText.text = shardReward.ToString();
            victoryStageText.text = "Stage " + stageNo;

            // The unlock popup appears only when this stage unlocks starter axies and stageNo is
            // above latestClearedStageNo, that is, on a first clear. The obtained list is reset
            // before any axie is added.
            List<StarterAxieObj> unlockAxieList = AxieDatabaseHelper.GetStarterAxieListByStageUnlock(stageNo);

            if (unlockAxieList.Count > 0 && latestClearedStageNo < stageNo)
            {
                obtainedController.ResetObtainedList();
                obtainedController.SetTitle("UNLOCKED AXIE");

                foreach(StarterAxieObj unlockAxieObj in unlockAxieList)
                {
                    obtainedController.SetAxieLevelObtained(unlockAxieObj.axie, unlockAxieObj.axie.name);
                }

                obtainedController.DisplayObtainedPanel();
            }
        }
        else
        {
            defeatStageText.text = "Stage " + stageNo;
        }
    }

    /// <summary>
    /// Fills the arena victory or defeat panel for both teams. Each team shows its nickname, the
    /// net point change, the final points and its profile icon, and the axp rows follow. Profiles
    /// come from AxieSessionHelper, not from the parameters.
    /// </summary>
    public void PrepareEndArena(bool isVictory, ArenaPointAuditMiniObj offTeamInit, ArenaPointAuditMiniObj defTeamInit, ArenaPointAuditObj offTeamArenaResult, ArenaPointAuditObj defTeamArenaResult, List<AxpInfoObj> axpInfoList)
    {
        AccountWalletMiniObj offPlayerWalletObj = AxieSessionHelper.GetOffArenaProfile().AccountWallet;
        AccountWalletMiniObj defPlayerWalletObj = AxieSessionHelper.GetDefArenaProfile().AccountWallet;

        if (isVictory)
        {

            //OffTeam player info
            arenaVictoryOffTeamPlayerNameText.text = offPlayerWalletObj.nickname;
            // The net change adds the two audits' deltas. For example, an init audit from 1000 to
            // 990 (-10) and a result audit from 990 to 1020 (+30) give +20, shown as "+20". A
            // negative total keeps its own minus sign, and zero shows "0".
            int initOffPointGain = offTeamInit.toPoint - offTeamInit.fromPoint;
            int calcOffPointGain = (offTeamArenaResult.toPoint - offTeamArenaResult.fromPoint) + initOffPointGain;
            arenaVictoryOffTeamPointGainText.text = calcOffPointGain > 0 ? "+" + calcOffPointGain : "" + calcOffPointGain;
            arenaVictoryOffTeamPointText.text = offTeamArenaResult.toPoint.ToString();
            arenaVictoryOffTeamProfileIcon.sprite = ResourceHelper.LoadProfileIconSprite(offPlayerWalletObj.profileIconId);

            //DefTeam player info
            arenaVictoryDefTeamPlayerNameText.text = defPlayerWalletObj.nickname;
            int initDefPointLoss = defTeamInit.toPoint - defTeamInit.fromPoint;
            int calcDefPointLoss = (defTeamArenaResult.toPoint - defTeamArenaResult.fromPoint) + initDefPointLoss;
            arenaVictoryDefTeamPointLossText.text = calcDefPointLoss > 0 ? "+" + calcDefPointLoss : "" + calcDefPointLoss;
            arenaVictoryDefTeamPointText.text = defTeamArenaResult.toPoint.ToString();
            arenaVictoryDefTeamProfileIcon.sprite = ResourceHelper.LoadProfileIconSprite(defPlayerWalletObj.profileIconId);

            // Same row fill as the dojo panel, but the rows are not hidden first. The arena arrays
            // must be at least as long as axpInfoList.
            if (axpInfoList != null && axpInfoList.Count > 0)
            {
                int count = 0;
                foreach(AxpInfoObj info in axpInfoList)
                {
                    Axie axie = AxieSessionHelper.GetAxieById(info.axieId);
                    arenaVictoryAxpAxieMixers[count].axie = axie;
                    arenaVictoryAxpAxieMixers[count].InitiateMix();
                    if (AxieDatabaseHelper.IsStarterAxie(axie.id))
                    {
                        arenaVictoryAxpBarTexts[count].text = "N/A";
                        arenaVictoryAxpGainTexts[count].text = "";
                        arenaVictoryAxpGainSliders[count].minValue = 0;
                        arenaVictoryAxpGainSliders[count].maxValue = 1;
                        arenaVictoryAxpGainSliders[count].value = 1;
                    }
                    else
                    {
                        int axp = info.currentAxp + info.gainedAxp;
                        arenaVictoryAxpBarTexts[count].text = axp.ToString() + "/" + info.axpCap.ToString();
                        arenaVictoryAxpGainTexts[count].text = "+" + info.gainedAxp.ToString();
                        arenaVictoryAxpGainSliders[count].minValue = 0;
                        arenaVictoryAxpGainSliders[count].maxValue = info.axpCap;
                        arenaVictoryAxpGainSliders[count].value = axp;
                    }

                    count++;
                }
            }
        }
        else
        {
            //OffTeam player info
            arenaDefeatOffTeamPlayerNameText.text = offPlayerWalletObj.nickname;
            // The defeat branch uses the same arithmetic as the victory branch, writing into the
            // defeat widgets. The offensive team's net change goes to the "loss" label and the
            // defensive team's to the "gain" label.
            int initOffPointGain = offTeamInit.toPoint - offTeamInit.fromPoint;
            int calcOffPointGain = (offTeamArenaResult.toPoint - offTeamArenaResult.fromPoint) + initOffPointGain;
            arenaDefeatOffTeamPointLossText.text = calcOffPointGain > 0 ? "+" + calcOffPointGain : "" + calcOffPointGain;
            arenaDefeatOffTeamPointText.text = offTeamArenaResult.toPoint.ToString();
            arenaDefeatOffTeamProfileIcon.sprite = ResourceHelper.LoadProfileIconSprite(offPlayerWalletObj.profileIconId);

            //DefTeam player info
            arenaDefeatDefTeamPlayerNameText.text = defPlayerWalletObj.nickname;
            int initDefPointLoss = defTeamInit.toPoint - defTeamInit.fromPoint;
            int calcDefPointLoss = (defTeamArenaResult.toPoint - defTeamArenaResult.fromPoint) + initDefPointLoss;
            arenaDefeatDefTeamPointGainText.text = calcDefPointLoss > 0 ? "+" + calcDefPointLoss : "" + calcDefPointLoss;
            arenaDefeatDefTeamPointText.text = defTeamArenaResult.toPoint.ToString();
            arenaDefeatDefTeamProfileIcon.sprite = ResourceHelper.LoadProfileIconSprite(defPlayerWalletObj.profileIconId);

            if (axpInfoList != null && axpInfoList.Count > 0)
            {
                int count = 0;
                foreach(AxpInfoObj info in axpInfoList)
                {
                    Axie axie = AxieSessionHelper.GetAxieById(info.axieId);
                    arenaDefeatAxpAxieMixers[count].axie = axie;
                    arenaDefeatAxpAxieMixers[count].InitiateMix();
                    if (AxieDatabaseHelper.IsStarterAxie(axie.id))
                    {
                        arenaDefeatAxpBarTexts[count].text = "N/A";
                        arenaDefeatAxpGainTexts[count].text = "";
                        arenaDefeatAxpGainSliders[count].minValue = 0;
                        arenaDefeatAxpGainSliders[count].maxValue = 1;
                        arenaDefeatAxpGainSliders[count].value = 1;
                    }
                    else
                    {
                        int axp = info.currentAxp + info.gainedAxp;
                        arenaDefeatAxpBarTexts[count].text = axp.ToString() + "/" + info.axpCap.ToString();
                        arenaDefeatAxpGainTexts[count].text = "+" + info.gainedAxp.ToString();
                        arenaDefeatAxpGainSliders[count].minValue = 0;
                        arenaDefeatAxpGainSliders[count].maxValue = info.axpCap;
                        arenaDefeatAxpGainSliders[count].value = axp;
                    }

                    count++;
                }
            }
        }
    }

    /// <summary>
    /// Shows countdown progress on the auto-retry slider that matches the mode and result. The
    /// range is reset on every call to 0..maxTimer. For example, currTimer 2.5 with maxTimer 5
    /// fills it halfway.
    /// </summary>
    public void UpdateAutoRetrySlider(bool isVictory, float currTimer, float maxTimer)
    {
        Slider slider;

        if (AxieSessionHelper.IsArena())
        {
            if (isVictory)
            {
                slider = arenaVictoryAutoRetrySlider;
            }
            else
            {
                slider = arenaDefeatAutoRetrySlider;
            }
        }
        else
        {
            if (isVictory)
            {
                slider = wildHuntVictoryAutoRetrySlider;
            }
            else
            {
                slider = wildHuntDefeatAutoRetrySlider;
            }
        }

        slider.maxValue = maxTimer;
        slider.minValue = 0;
        slider.value = currTimer;
    }

    /// <summary>
    /// Shows the wild hunt victory or defeat panel and its buttons, then endGamePanel. It also
    /// restores the three wild hunt retry and next CanvasGroups to full alpha and interactable,
    /// whichever panel is shown.
    /// </summary>
    public void DisplayEndGame(bool isVictory, bool hasEnergy, bool isAutoRetryEnabled, bool isAutoRetry, int autoRetryCount)
    {
        if (isVictory)
        {
            victoryPanel.SetActive(true);

            int currStage = AxieSessionHelper.GetAxieStage().stageNo;
            int maxMarketStage = AxieDatabaseHelper.GetMaxStageLevel();

            // Stages below 8 show no next or retry button and hide the wild hunt auto-retry group.
            // From stage 8 on, retry is shown and next appears only while the current stage is
            // below GetMaxStageLevel. For example, stage 8 of 20 shows next, and stage 20 of 20
            // does not.
            if (currStage >= 8)
            {
                if (currStage < maxMarketStage)
                {
                    victoryNextButton.SetActive(true);
                }
                else
                {
                    victoryNextButton.SetActive(false);
                }

                UpdateAutoRetry(isVictory, hasEnergy, isAutoRetryEnabled, isAutoRetry, autoRetryCount);
                victoryRetryButton.SetActive(true);
            }
            else
            {
                victoryNextButton.SetActive(false);
                victoryRetryButton.SetActive(false);
                wildHuntVictoryAutoRetryButtonGroup.SetActive(false);
            }

            defeatPanel.SetActive(false);
        }
        else
        {
            // Defeat always refreshes the auto-retry widgets, whatever the stage.
            UpdateAutoRetry(isVictory, hasEnergy, isAutoRetryEnabled, isAutoRetry, autoRetryCount);
            victoryPanel.SetActive(false);
            defeatPanel.SetActive(true);
        }

        endGamePanel.SetActive(true);

        wildHuntVictoryRetryButton.alpha = 1.0f;
        wildHuntVictoryRetryButton.interactable = true;
        wildHuntVictoryNextButton.alpha = 1.0f;
        wildHuntVictoryNextButton.interactable = true;
        wildHuntDefeatRetryButton.alpha = 1.0f;
        wildHuntDefeatRetryButton.interactable = true;
    }

    /// <summary>
    /// The spar result has no victory or defeat split; its panel is shown inside endGamePanel.
    /// </summary>
    public void DisplayEndSpar()
    {
        sparEndPanel.SetActive(true);
        endGamePanel.SetActive(true);
    }

    /// <summary>
    /// A challenge victory opens the master-selection step inside the victory root.
    /// DisplayEndChallengeDojo later swaps it for the dojo result panels. Defeat shows only the
    /// defeat dojo panel.
    /// </summary>
    public void DisplayEndChallenge(bool isVictory)
    {
        if (isVictory)
        {
            victoryMasterSelectPanel.SetActive(true);
            defeatDojoPanel.SetActive(false);
            victoryChallengeRootPanel.SetActive(true);
        }
        else
        {
            victoryChallengeRootPanel.SetActive(false);
            defeatDojoPanel.SetActive(true);
        }

        endGamePanel.SetActive(true);
    }

    /// <summary>
    /// Same as DisplayEndChallenge, but a victory skips master selection and goes straight to the
    /// dojo result panels.
    /// </summary>
    public void DisplayEndChallengeSolo(bool isVictory)
    {
        if (isVictory)
        {
            defeatDojoPanel.SetActive(false);
            victoryChallengeRootPanel.SetActive(true);
            DisplayEndChallengeDojo();
        }
        else
        {
            victoryChallengeRootPanel.SetActive(false);
            defeatDojoPanel.SetActive(true);
        }

        endGamePanel.SetActive(true);
    }

    /// <summary>
    /// Activates the arena result and axp panels for the outcome, then refreshes auto retry with
    /// hasPlates as the resource flag. The opposite outcome's panels are not deactivated here.
    /// </summary>
    public void DisplayEndArena(bool isVictory, bool hasPlates, bool isAutoRetryEnabled, bool isAutoRetry, int autoRetryCount)
    {
        if (isVictory)
        {
            arenaVictoryPanel.SetActive(true);
            arenaVictoryAxpPanel.SetActive(true);
        }
        else{
            arenaDefeatPanel.SetActive(true);
            arenaDefeatAxpPanel.SetActive(true);
        }
        UpdateAutoRetry(isVictory, hasPlates, isAutoRetryEnabled, isAutoRetry, autoRetryCount);
        endGamePanel.SetActive(true);
    }

    /// <summary>
    /// Exactly one of the first three master-selection markers ends up active. index must be 0, 1
    /// or 2.
    /// </summary>
    public void SetMasterAxieSelected(int index)
    {
        for(int i = 0; i < 3; i++)
        {
            masterSelectAxieSelectedObjects[i].SetActive(false);
        }

        masterSelectAxieSelectedObjects[index].SetActive(true);
    }

    /// <summary>
    /// Replaces master selection with the dojo result and axp panels. It is also called directly by
    /// DisplayEndChallengeSolo.
    /// </summary>
    public void DisplayEndChallengeDojo()
    {
        victoryMasterSelectPanel.SetActive(false);
        victoryDojoPanel.SetActive(true);
        victoryDojoAxpPanel.SetActive(true);
    }

    /// <summary>
    /// Changing the tab redraws the popup at once, which also reopens it, because RefreshPopupInfo
    /// always ends by showing popupInfo.
    /// </summary>
    public void SetSkillView(int index)
    {
        skillViewIndex = index;
        RefreshPopupInfo();
    }

    /// <summary>
    /// Sets the axie first so that RefreshPopupInfo reads the new state; the popup is shown as a
    /// result.
    /// </summary>
    public void SetPopupAxie(AxieState axieState)
    {
        currPopupAxie = axieState;
        RefreshPopupInfo();
    }

    public void DisplayGameModePanel()
    {
        gameModesPanelRoot.SetActive(true);
    }

    public void HideGameModePanel()
    {
        gameModesPanelRoot.SetActive(false);
    }

    /// <summary>
    /// Shares isPopup with the info popup, so closing either one clears the flag.
    /// </summary>
    public void DisplayGameModePopup()
    {
        isPopup = true;
        gameModePopupRoot.SetActive(true);
    }

    public void HideGameModePopup()
    {
        isPopup = false;
        gameModePopupRoot.SetActive(false);
    }

    /// <summary>
    /// Shows one game-mode entry, in both the popup and the panel, for each item in modeBaseList. A
    /// null or empty list leaves all entries as they were.
    /// </summary>
    public void RefreshGameModes(List<ModeBaseObj> modeBaseList)
    {
        if (modeBaseList != null && modeBaseList.Count > 0)
        {
            for (int i = 0; i < gameModeRoots.Count; i++)
            {
                gameModeRoots[i].SetActive(false);
            }

            for (int i = 0; i < gameModesPanelButtonRoots.Count; i++)
            {
                gameModesPanelButtonRoots[i].SetActive(false);
            }

            // All roots are hidden first, then the first modeBaseList.Count entries are filled and
            // shown. The name, image, description and panel image lists must be at least that
            // long.
            for (int i = 0; i < modeBaseList.Count; i++)
            {
                ModeBaseObj obj = modeBaseList[i];
                Sprite modeSprite = ResourceHelper.LoadModeSprite(obj.type);
                gameModeName[i].text = obj.name;
                gameModeImages[i].sprite = modeSprite;
                gameModeDesc[i].text = obj.desc;
                gameModesPanelImages[i].sprite = modeSprite;
                gameModeRoots[i].SetActive(true);
                gameModesPanelButtonRoots[i].SetActive(true);
            }
        }
    }


    /// <summary>
    /// Does the same as HideGameModePopup: it clears isPopup and hides the popup root.
    /// </summary>
    public void CloseModePopup()
    {
        isPopup = false;
        gameModePopupRoot.SetActive(false);
    }

    /// <summary>
    /// Redraws the info popup for currPopupAxie under the current skillViewIndex. It sets the tab
    /// highlight, the stats and percentages, each part's name, level, image and scroll marker, and
    /// either the skill text or the meta section. It always ends with the popup open.
    /// </summary>
    public void RefreshPopupInfo()
    {
        // Every tab is set inactive and then only the selected one is flipped, so exactly one tab
        // shows as focused.
        for (int i = 0; i < focusedTabs.Count; i++)
        {
            focusedTabs[i].SetActive(false);
        }

        for (int i = 0; i < inactiveTabs.Count; i++)
        {
            inactiveTabs[i].SetActive(true);
        }

        focusedTabs[skillViewIndex].SetActive(true);
        inactiveTabs[skillViewIndex].SetActive(false);

        healthText.text = currPopupAxie.finalHealth.ToString();
        speedText.text = currPopupAxie.finalSpeed.ToString();
        skillText.text = currPopupAxie.finalSkill.ToString();
        moraleText.text = currPopupAxie.finalMorale.ToString();
        damageText.text = currPopupAxie.damagePower.ToString();
        shieldingPowerText.text = currPopupAxie.shieldingPower.ToString();
        healingPowerText.text = currPopupAxie.healingPower.ToString();
        // Rates are fractions formatted as whole percentages. For example, 0.256 is shown as "26%"
        // and 1.0 as "100%".
        accuracyRateText.text = string.Format("{0:0%}", currPopupAxie.accuracyFactor);
        dodgeRateText.text = string.Format("{0:0%}", currPopupAxie.dodgeFactor);
        affinityRateText.text = string.Format("{0:0%}", currPopupAxie.skillAffinity);
        criticalRateText.text = string.Format("{0:0%}", currPopupAxie.criticalFactor);
        defenseRateText.text = string.Format("{0:0%}", currPopupAxie.defenseFactor);

        // The part lists are indexed by part position, so partNames, partLevels, partImages,
        // scrollRoots and skillDesc need at least parts.Length entries.
        Part[] parts = currPopupAxie.axie.parts;

        for (int i = 0; i < parts.Length; i++)
        {
            AxieSkillBase axieSkillBase = parts[i].GetAxieSkillBase(currPopupAxie.axie.isMonster);

            partNames[i].text = axieSkillBase.partName;
            partLevels[i].text = "Lv " + axieSkillBase.level;
            partImages[i].sprite = parts[i].partBase.image;
            // The scroll marker appears only when the part has a non-blank morphPartId and its
            // skillIndex is 0 or 4. Any other part has the marker hidden.
            bool isMorph = StringUtil.IsNotBlank(parts[i].morphPartId);
            int skillIndex = parts[i].skillIndex;
            if (isMorph && (skillIndex == 0 || skillIndex == 4))
            {
                scrollRoots[i].SetActive(true);
            }
            else
            {
                scrollRoots[i].SetActive(false);
            }
            // Tabs 0 to 2 write the matching effect description into the part's text and show the
            // skill section instead of the meta sections. With no parts, the section toggles are
            // not changed at all.
            if (skillViewIndex == 0) { 
                skillDesc[i].text = axieSkillBase.GetActiveSkillEffectDesc();
                skillRoot.SetActive(true);
                metaRoot.SetActive(false);
                noMetaRoot.SetActive(false);
            }
            else if (skillViewIndex == 1)
            {
                skillDesc[i].text = axieSkillBase.GetPassiveSkillEffectDesc();
                skillRoot.SetActive(true);
                metaRoot.SetActive(false);
                noMetaRoot.SetActive(false);
            }
            else if (skillViewIndex == 2)
            {
                skillDesc[i].text = axieSkillBase.GetTriggerSkillEffectDesc();
                skillRoot.SetActive(true);
                metaRoot.SetActive(false);
                noMetaRoot.SetActive(false);
            }
            else if (skillViewIndex == 3)
            {
                // Tab 3 does not depend on the part index, so the same meta layout is rebuilt on
                // each iteration. The meta section is shown only when the axie has a meta with at
                // least one trait; otherwise the no-meta section is shown.
                Meta meta = currPopupAxie.axie.meta;
                if (meta != null && meta.metaObj != null && meta.metaObj.traits != null && meta.metaObj.traits.Count > 0)
                {
                    ItemBaseObj itemBaseObj = meta.metaObj.accountItemObj.ItemBase;
                    MetaBaseObj metaBaseObj = meta.metaObj.metaBaseObj;

                    nameText.text = metaBaseObj.name;
                    rankText.text = AxieDatabaseHelper.GetItemRankName(itemBaseObj.rank);
                    metaImage.sprite = ResourceHelper.LoadMetaSprite(metaBaseObj.name);
                    affinityImage.sprite = ResourceHelper.LoadGemSprite(metaBaseObj.affinity);

                    // All trait and special rows are hidden before filling, so a meta with fewer
                    // entries leaves no rows from an earlier axie.
                    for (int j = 0; j < traitRoots.Count; j++)
                    {
                        traitRoots[j].SetActive(false);
                    }

                    for (int j = 0; j < specialRoots.Count; j++)
                    {
                        specialRoots[j].SetActive(false);
                    }

                    if (meta.metaObj.traits != null && meta.metaObj.traits.Count > 0)
                    {
                        for (int j = 0; j < meta.metaObj.traits.Count; j++)
                        {
                            MetaTraitObj traitObj = meta.metaObj.traits[j];
                            MetaTraitType type = traitObj.GetMetaTraitType();
                            MetaTraitBaseObj typeBase = metaBaseObj.FindMetaTraitBase(type);

                            traitTypeTexts[j].text = MetaDescHelper.GetMetaTraitName(type);
                            // The description template is formatted with factor, minFactor and
                            // maxFactor as arguments 0, 1 and 2. traits.Count must not exceed the
                            // trait row lists.
                            traitValueTexts[j].text = string.Format(MetaDescHelper.GetMetaTraitDesc(type), traitObj.factor, typeBase.minFactor, typeBase.maxFactor);

                            traitRoots[j].SetActive(true);
                        }
                    }

                    // Specials fill their own rows the same way. A null or empty specials list
                    // leaves every special row hidden.
                    if (meta.metaObj.specials != null && meta.metaObj.specials.Count > 0)
                    {
                        for (int j = 0; j < meta.metaObj.specials.Count; j++)
                        {
                            MetaTraitObj traitObj = meta.metaObj.specials[j];
                            MetaTraitType type = traitObj.GetMetaTraitType();
                            MetaTraitBaseObj typeBase = metaBaseObj.FindMetaTraitBase(type);

                            specialTypeTexts[j].text = MetaDescHelper.GetMetaTraitName(type);
                            specialValueTexts[j].text = string.Format(MetaDescHelper.GetMetaTraitDesc(type), traitObj.factor, typeBase.minFactor, typeBase.maxFactor);

                            specialRoots[j].SetActive(true);
                        }
                    }

                    skillRoot.SetActive(false);
                    metaRoot.SetActive(true);
                    noMetaRoot.SetActive(false);
                }
                else
                {
                    skillRoot.SetActive(false);
                    metaRoot.SetActive(false);
                    noMetaRoot.SetActive(true);
                }
            }
        }
        isPopup = true;
        popupInfo.SetActive(true);
    }

    public void ClosePopupInfo()
    {
        isPopup = false;
        popupInfo.SetActive(false);
    }

    /// <summary>
    /// Spawns a combo particle text at comboRoot only while player 1 is the current player. For
    /// example, a counter of 3 shows "COMBO 3". The spawned object is not kept or destroyed here.
    /// </summary>
    public void RefreshCombo()
    {
        if(battleState.currentPlayer == battleState.player1)
        {
            GameObject comboTrail = Instantiate(comboPrefab, comboRoot.transform.position, comboRoot.transform.rotation);
            comboTrail.GetComponent<CFXR_ParticleText_Runtime>().GenerateText("COMBO "+battleState.comboCounter.ToString());
        }
    }

    /// <summary>
    /// Spawns floating action text on the side of the given player. It checks reference equality
    /// with player1, and anything else goes to player 2's side.
    /// </summary>
    public void DisplayAction(string text, PlayerState playerState)
    {
        GameObject newAction;
        if (playerState == battleState.player1)
        {
            newAction = Instantiate(actionPrefab, player1ActionRoot.transform.position, player1ActionRoot.transform.rotation);
        }
        else
        {
            newAction = Instantiate(actionPrefab, player2ActionRoot.transform.position, player2ActionRoot.transform.rotation);
        }
        newAction.GetComponent<CFXR_ParticleText_Runtime>().GenerateText(text);
    }

    /// <summary>
    /// Same spawn, but the side follows battleState.currentPlayer.
    /// </summary>
    public void DisplayAction(string text)
    {
        GameObject newAction;
        if (battleState.currentPlayer == battleState.player1)
        {
            newAction = Instantiate(actionPrefab, player1ActionRoot.transform.position, player1ActionRoot.transform.rotation);
        }
        else
        {
            newAction = Instantiate(actionPrefab, player2ActionRoot.transform.position, player2ActionRoot.transform.rotation);
        }
        newAction.GetComponent<CFXR_ParticleText_Runtime>().GenerateText(text);
    }

    /// <summary>
    /// Same spawn, but the side follows battleState.targetPlayer, so the text appears over the side
    /// being acted on.
    /// </summary>
    public void DisplayEnemyAction(string text)
    {
        GameObject newAction;
        if (battleState.targetPlayer == battleState.player1)
        {
            newAction = Instantiate(actionPrefab, player1ActionRoot.transform.position, player1ActionRoot.transform.rotation);
        }
        else
        {
            newAction = Instantiate(actionPrefab, player2ActionRoot.transform.position, player2ActionRoot.transform.rotation);
        }
        newAction.GetComponent<CFXR_ParticleText_Runtime>().GenerateText(text);
    }

    /// <summary>
    /// Builds both sides' battlefield and panel displays for the session mode. Dojo and spar dojo
    /// use only slot 0 with the boss mixer. Other modes walk every slot. For each filled slot it
    /// stores turnIndicator, panelTurnIndicator and mixerController on the AxieState, which
    /// SetAxieTurnIndicator and other users of those fields depend on.
    /// </summary>
    public void LoadAxieImages()
    {
        int player1AxieIndex = 0;

        // In dojo modes only player 1's first AxieState is read; any further slots are left
        // untouched.
        if (AxieSessionHelper.IsDojo() || AxieSessionHelper.IsSparDojo())
        {
            AxieState state = battleState.player1.axies[player1AxieIndex];

            if (!state.hasAxie)
            {
                player1AxiePanels[player1AxieIndex].SetActive(false);
                player1BossTurnIndicator.SetActive(false);
                player1AxiePanelTurnIndicators[player1AxieIndex].SetActive(false);
            }
            else
            {
                // The boss turn indicator stands in for the slot indicator, so
                // SetAxieTurnIndicator drives the boss marker for this axie.
                state.turnIndicator = player1BossTurnIndicator;
                state.panelTurnIndicator = player1AxiePanelTurnIndicators[player1AxieIndex];

                player1BossMixer.axie = state.axie;
                player1BossMixer.InitiateMix();
                state.mixerController = player1BossMixer;

                player1PanelAxieMixers[player1AxieIndex].axie = state.axie;
                player1PanelAxieMixers[player1AxieIndex].InitiateMix();

                player1PanelAxieClassIcons[player1AxieIndex].sprite = state.axie.axieBase.classSprite;
                player1PanelAxieClassIcons[player1AxieIndex].enabled = true;
                player1PanelAxieLevels[player1AxieIndex].text = state.axie.level.ToString();
                // The spirit grade badge is shown only for grades above 0.
                if (state.axie.spiritGrade > 0)
                {
                    player1PanelAxieSpiritGrades[player1AxieIndex].text = state.axie.spiritGrade.ToString();
                    player1PanelAxieSpiritGradeRoots[player1AxieIndex].SetActive(true);
                }
                else
                {
                    player1PanelAxieSpiritGradeRoots[player1AxieIndex].SetActive(false);
                }
                player1PanelBackgroundFill[player1AxieIndex].color = state.axie.axieBase.baseColor;

                // Both primal slots are hidden before filling, so an axie with one effect never
                // shows a second one left over from earlier.
                player1PanelPrimal1Roots[player1AxieIndex].SetActive(false);
                player1PanelPrimal2Roots[player1AxieIndex].SetActive(false);

                if (state.axie.primalCore != null && state.axie.primalCore.primalCoreObj.GetPrimalEffectBases().Count > 0) // load primal information here
                {
                    List<PrimalEffectBaseObj> primalEffects = state.axie.primalCore.primalCoreObj.GetPrimalEffectBases();
                    for (int j = 0; j < primalEffects.Count; j++)
                    {
                        PrimalEffectType primalEffectType = primalEffects[j].GetEffectType();

                        // Effect 0 goes to slot 1 and effect 1 to slot 2. Each gets its type's
                        // icon and its factor formatted with that type's format string.
                        if (j == 0)
                        {
                            player1PanelPrimal1EffectIcons[player1AxieIndex].sprite = ResourceHelper.LoadEffectSprite(primalEffectType.ToString());
                            player1PanelPrimal1FactorTexts[player1AxieIndex].text = string.Format(PrimalCoreDescHelper.GetPrimalEffectFactorFormat(primalEffectType), primalEffects[j].factor);
                            player1PanelPrimal1Roots[player1AxieIndex].SetActive(true);
                        }
                        else if (j == 1)
                        {
                            player1PanelPrimal2EffectIcons[player1AxieIndex].sprite = ResourceHelper.LoadEffectSprite(primalEffectType.ToString());
                            player1PanelPrimal2FactorTexts[player1AxieIndex].text = string.Format(PrimalCoreDescHelper.GetPrimalEffectFactorFormat(primalEffectType), primalEffects[j].factor);
                            player1PanelPrimal2Roots[player1AxieIndex].SetActive(true);
                        }
                    }

                    // The enchant badge is hidden, then shown only when an enchant base exists
                    // with a non-blank id. Its factor is shown through a plain "{0}" format.
                    player1PanelPrimalEnchantRoots[player1AxieIndex].SetActive(false);
                    PrimalCoreObj primalCoreObj = state.axie.primalCore.primalCoreObj;
                    if (primalCoreObj.primalEnchantBase != null && StringUtil.IsNotBlank(primalCoreObj.primalEnchantBase.id))
                    {
                        player1PanelPrimalEnchantIcons[player1AxieIndex].sprite = ResourceHelper.LoadEnchantSprite(primalCoreObj.primalEnchantBase.type.ToString());
                        player1PanelPrimalEnchantTexts[player1AxieIndex].text = string.Format("{0}", primalCoreObj.primalEnchantBase.factor);
                        player1PanelPrimalEnchantRoots[player1AxieIndex].SetActive(true);
                    }
                }
                else
                {
                    // With no primal effects, slot 1 shows a Damage effect with factor 0.3 through
                    // the Damage format. The enchant badge is not changed in this case.
                    PrimalEffectType primalEffectType = PrimalEffectType.Damage;
                    player1PanelPrimal1EffectIcons[player1AxieIndex].sprite = ResourceHelper.LoadEffectSprite(primalEffectType.ToString());
                    player1PanelPrimal1FactorTexts[player1AxieIndex].text = string.Format(PrimalCoreDescHelper.GetPrimalEffectFactorFormat(primalEffectType), 0.3f);
                    player1PanelPrimal1Roots[player1AxieIndex].SetActive(true);
                }

                // Both turn markers start hidden; SetAxieTurnIndicator turns them on later.
                player1AxiePanels[player1AxieIndex].SetActive(true);
                player1BossTurnIndicator.SetActive(false);
                player1AxiePanelTurnIndicators[player1AxieIndex].SetActive(false);
            }
        }
        else
        {
            // player1AxieIndex advances for every state, filled or empty, so UI slot i always
            // matches axies[i].
            foreach (AxieState state in battleState.player1.axies)
            {
                if (!state.hasAxie)
                {
                    // An empty slot hides its shadow, panel and both turn markers, and gets no
                    // indicator references. SetAxieTurnIndicator skips it because those fields
                    // stay null.
                    player1AxieShadows[player1AxieIndex].SetActive(false);
                    player1AxiePanels[player1AxieIndex].SetActive(false);
                    player1AxieTurnIndicators[player1AxieIndex].SetActive(false);
                    player1AxiePanelTurnIndicators[player1AxieIndex].SetActive(false);
                }
                else
                {
                    state.turnIndicator = player1AxieTurnIndicators[player1AxieIndex];
                    state.panelTurnIndicator = player1AxiePanelTurnIndicators[player1AxieIndex];

                    player1AxieMixers[player1AxieIndex].axie = state.axie;
                    player1AxieMixers[player1AxieIndex].InitiateMix();
                    state.mixerController = player1AxieMixers[player1AxieIndex];

                    player1PanelAxieMixers[player1AxieIndex].axie = state.axie;
                    player1PanelAxieMixers[player1AxieIndex].InitiateMix();

                    player1PanelAxieClassIcons[player1AxieIndex].sprite = state.axie.axieBase.classSprite;
                    player1PanelAxieClassIcons[player1AxieIndex].enabled = true;
                    player1PanelAxieLevels[player1AxieIndex].text = state.axie.level.ToString();
                    if (state.axie.spiritGrade > 0)
                    {
                        player1PanelAxieSpiritGrades[player1AxieIndex].text = state.axie.spiritGrade.ToString();
                        player1PanelAxieSpiritGradeRoots[player1AxieIndex].SetActive(true);
                    }
                    else
                    {
                        player1PanelAxieSpiritGradeRoots[player1AxieIndex].SetActive(false);
                    }
                    player1PanelBackgroundFill[player1AxieIndex].color = state.axie.axieBase.baseColor;

                    player1PanelPrimal1Roots[player1AxieIndex].SetActive(false);
                    player1PanelPrimal2Roots[player1AxieIndex].SetActive(false);

                    if (state.axie.primalCore != null && state.axie.primalCore.primalCoreObj != null && state.axie.primalCore.primalCoreObj.GetPrimalEffectBases().Count > 0) // load primal information here
                    {
                        List<PrimalEffectBaseObj> primalEffects = state.axie.primalCore.primalCoreObj.GetPrimalEffectBases();
                        for (int j = 0; j < primalEffects.Count; j++)
                        {
                            PrimalEffectType primalEffectType = primalEffects[j].GetEffectType();

                            if (j == 0)
                            {
                                player1PanelPrimal1EffectIcons[player1AxieIndex].sprite = ResourceHelper.LoadEffectSprite(primalEffectType.ToString());
                                player1PanelPrimal1FactorTexts[player1AxieIndex].text = string.Format(PrimalCoreDescHelper.GetPrimalEffectFactorFormat(primalEffectType), primalEffects[j].factor);
                                player1PanelPrimal1Roots[player1AxieIndex].SetActive(true);
                            }
                            else if (j == 1)
                            {
                                player1PanelPrimal2EffectIcons[player1AxieIndex].sprite = ResourceHelper.LoadEffectSprite(primalEffectType.ToString());
                                player1PanelPrimal2FactorTexts[player1AxieIndex].text = string.Format(PrimalCoreDescHelper.GetPrimalEffectFactorFormat(primalEffectType), primalEffects[j].factor);
                                player1PanelPrimal2Roots[player1AxieIndex].SetActive(true);
                            }
                        }

                        player1PanelPrimalEnchantRoots[player1AxieIndex].SetActive(false);
                        PrimalCoreObj primalCoreObj = state.axie.primalCore.primalCoreObj;
                        if (primalCoreObj.primalEnchantBase != null && StringUtil.IsNotBlank(primalCoreObj.primalEnchantBase.id))
                        {
                            player1PanelPrimalEnchantIcons[player1AxieIndex].sprite = ResourceHelper.LoadEnchantSprite(primalCoreObj.primalEnchantBase.type.ToString());
                            player1PanelPrimalEnchantTexts[player1AxieIndex].text = string.Format("{0}", primalCoreObj.primalEnchantBase.factor);
                            player1PanelPrimalEnchantRoots[player1AxieIndex].SetActive(true);
                        }
                    }
                    else
                    {
                        PrimalEffectType primalEffectType = PrimalEffectType.Damage;
                        player1PanelPrimal1EffectIcons[player1AxieIndex].sprite = ResourceHelper.LoadEffectSprite(primalEffectType.ToString());
                        player1PanelPrimal1FactorTexts[player1AxieIndex].text = string.Format(PrimalCoreDescHelper.GetPrimalEffectFactorFormat(primalEffectType), 0.3f);
                        player1PanelPrimal1Roots[player1AxieIndex].SetActive(true);
                    }

                    player1AxiePanels[player1AxieIndex].SetActive(true);
                    player1AxieTurnIndicators[player1AxieIndex].SetActive(false);
                }

                player1AxieIndex++;
            }
        }

        
        // Player 2 is laid out by mode. Dojo modes use the boss display and hide retry. Wild hunt
        // uses chimera mixers and enables retry. Arena and spar arena use axie mixers and hide
        // retry. Any other mode leaves player 2 untouched.
        if (AxieSessionHelper.IsDojo() || AxieSessionHelper.IsSparDojo())
        {
            retryButton.SetActive(false);

            int player2AxieIndex = 0;
            AxieState state = battleState.player2.axies[player2AxieIndex];
            if (!state.hasAxie)
            {
                player2AxiePanels[player2AxieIndex].SetActive(false);
                player2BossTurnIndicator.SetActive(false);
                player2AxiePanelTurnIndicators[player2AxieIndex].SetActive(false);
            }
            else
            {
                state.turnIndicator = player2BossTurnIndicator;
                state.panelTurnIndicator = player2AxiePanelTurnIndicators[player2AxieIndex];

                player2BossMixer.axie = state.axie;
                player2BossMixer.InitiateMix();
                state.mixerController = player2BossMixer;

                player2PanelAxieMixers[player2AxieIndex].axie = state.axie;
                player2PanelAxieMixers[player2AxieIndex].InitiateMix();

                player2PanelAxieClassIcons[player2AxieIndex].sprite = state.axie.axieBase.classSprite;
                player2PanelAxieClassIcons[player2AxieIndex].enabled = true;
                player2PanelAxieLevels[player2AxieIndex].text = state.axie.level.ToString();
                if (state.axie.spiritGrade > 0)
                {
                    player2PanelAxieSpiritGrades[player2AxieIndex].text = state.axie.spiritGrade.ToString();
                    player2PanelAxieSpiritGradeRoots[player2AxieIndex].SetActive(true);
                }
                else
                {
                    player2PanelAxieSpiritGradeRoots[player2AxieIndex].SetActive(false);
                }
                player2PanelBackgroundFill[player2AxieIndex].color = state.axie.axieBase.baseColor;

                player2PanelPrimal1Roots[player2AxieIndex].SetActive(false);
                player2PanelPrimal2Roots[player2AxieIndex].SetActive(false);

                if (state.axie.primalCore != null && state.axie.primalCore.primalCoreObj.GetPrimalEffectBases().Count > 0) // load primal information here
                {
                    List<PrimalEffectBaseObj> primalEffects = state.axie.primalCore.primalCoreObj.GetPrimalEffectBases();
                    for (int j = 0; j < primalEffects.Count; j++)
                    {
                        PrimalEffectType primalEffectType = primalEffects[j].GetEffectType();

                        if (j == 0)
                        {
                            player2PanelPrimal1EffectIcons[player2AxieIndex].sprite = ResourceHelper.LoadEffectSprite(primalEffectType.ToString());
                            player2PanelPrimal1FactorTexts[player2AxieIndex].text = string.Format(PrimalCoreDescHelper.GetPrimalEffectFactorFormat(primalEffectType), primalEffects[j].factor);
                            player2PanelPrimal1Roots[player2AxieIndex].SetActive(true);
                        }
                        else if (j == 1)
                        {
                            player2PanelPrimal2EffectIcons[player2AxieIndex].sprite = ResourceHelper.LoadEffectSprite(primalEffectType.ToString());
                            player2PanelPrimal2FactorTexts[player2AxieIndex].text = string.Format(PrimalCoreDescHelper.GetPrimalEffectFactorFormat(primalEffectType), primalEffects[j].factor);
                            player2PanelPrimal2Roots[player2AxieIndex].SetActive(true);
                        }
                    }

                    player2PanelPrimalEnchantRoots[player2AxieIndex].SetActive(false);
                    PrimalCoreObj primalCoreObj = state.axie.primalCore.primalCoreObj;
                    if (primalCoreObj.primalEnchantBase != null && StringUtil.IsNotBlank(primalCoreObj.primalEnchantBase.id))
                    {
                        player2PanelPrimalEnchantIcons[player2AxieIndex].sprite = ResourceHelper.LoadEnchantSprite(primalCoreObj.primalEnchantBase.type.ToString());
                        player2PanelPrimalEnchantTexts[player2AxieIndex].text = string.Format("{0}", primalCoreObj.primalEnchantBase.factor);
                        player2PanelPrimalEnchantRoots[player2AxieIndex].SetActive(true);
                    }
                }
                else
                {
                    PrimalEffectType primalEffectType = PrimalEffectType.Damage;
                    player2PanelPrimal1EffectIcons[player2AxieIndex].sprite = ResourceHelper.LoadEffectSprite(primalEffectType.ToString());
                    player2PanelPrimal1FactorTexts[player2AxieIndex].text = string.Format(PrimalCoreDescHelper.GetPrimalEffectFactorFormat(primalEffectType), 0.3f);
                    player2PanelPrimal1Roots[player2AxieIndex].SetActive(true);
                }

                player2AxiePanels[player2AxieIndex].SetActive(true);
                player2BossTurnIndicator.SetActive(false);
                player2AxiePanelTurnIndicators[player2AxieIndex].SetActive(false);
            }
        }
        else if (AxieSessionHelper.IsWildHunt())
        {
            // Retry is reset to full alpha and interactable before being shown, since its
            // CanvasGroup may have been dimmed by earlier use.
            CanvasGroup retryCanvasGrp = retryButton.GetComponent<CanvasGroup>();
            retryCanvasGrp.alpha = 1.0f;
            retryCanvasGrp.interactable = true;
            retryButton.SetActive(true);

            int player2AxieIndex = 0;
            foreach (AxieState state in battleState.player2.axies)
            {
                if (!state.hasAxie)
                {
                    player2AxiePanels[player2AxieIndex].SetActive(false);
                    player2AxieTurnIndicators[player2AxieIndex].SetActive(false);
                    player2AxiePanelTurnIndicators[player2AxieIndex].SetActive(false);
                }
                else
                {
                    state.turnIndicator = player2AxieTurnIndicators[player2AxieIndex];
                    state.panelTurnIndicator = player2AxiePanelTurnIndicators[player2AxieIndex];

                    // The chimera is looked up once from the axie's image key and shared by the
                    // battlefield and panel mixers. The battlefield chimera mixer becomes the
                    // state's mixerController.
                    ChimeraMap chimera = AxieDatabaseHelper.GetChimera(state.axie.image);
                    player2ChimeraMixers[player2AxieIndex].chimera = chimera;
                    player2ChimeraMixers[player2AxieIndex].InitiateMix();
                    state.mixerController = player2ChimeraMixers[player2AxieIndex];


                    player2PanelChimeraMixers[player2AxieIndex].chimera = chimera;
                    player2PanelChimeraMixers[player2AxieIndex].InitiateMix();

                    player2PanelAxieClassIcons[player2AxieIndex].sprite = state.axie.axieBase.classSprite;
                    player2PanelAxieClassIcons[player2AxieIndex].enabled = true;
                    player2PanelAxieLevels[player2AxieIndex].text = state.axie.level.ToString();
                    if (state.axie.spiritGrade > 0)
                    {
                        player2PanelAxieSpiritGrades[player2AxieIndex].text = state.axie.spiritGrade.ToString();
                        player2PanelAxieSpiritGradeRoots[player2AxieIndex].SetActive(true);
                    }
                    else
                    {
                        player2PanelAxieSpiritGradeRoots[player2AxieIndex].SetActive(false);
                    }
                    player2PanelBackgroundFill[player2AxieIndex].color = state.axie.axieBase.baseColor;

                    player2PanelPrimal1Roots[player2AxieIndex].SetActive(false);
                    player2PanelPrimal2Roots[player2AxieIndex].SetActive(false);

                    if (state.axie.primalCore != null && state.axie.primalCore.primalCoreObj.GetPrimalEffectBases().Count > 0) // load primal information here
                    {
                        List<PrimalEffectBaseObj> primalEffects = state.axie.primalCore.primalCoreObj.GetPrimalEffectBases();
                        for (int j = 0; j < primalEffects.Count; j++)
                        {
                            PrimalEffectType primalEffectType = primalEffects[j].GetEffectType();

                            if (j == 0)
                            {
                                player2PanelPrimal1EffectIcons[player2AxieIndex].sprite = ResourceHelper.LoadEffectSprite(primalEffectType.ToString());
                                player2PanelPrimal1FactorTexts[player2AxieIndex].text = string.Format(PrimalCoreDescHelper.GetPrimalEffectFactorFormat(primalEffectType), primalEffects[j].factor);
                                player2PanelPrimal1Roots[player2AxieIndex].SetActive(true);
                            }
                            else if (j == 1)
                            {
                                player2PanelPrimal2EffectIcons[player2AxieIndex].sprite = ResourceHelper.LoadEffectSprite(primalEffectType.ToString());
                                player2PanelPrimal2FactorTexts[player2AxieIndex].text = string.Format(PrimalCoreDescHelper.GetPrimalEffectFactorFormat(primalEffectType), primalEffects[j].factor);
                                player2PanelPrimal2Roots[player2AxieIndex].SetActive(true);
                            }
                        }

                        player2PanelPrimalEnchantRoots[player2AxieIndex].SetActive(false);
                        PrimalCoreObj primalCoreObj = state.axie.primalCore.primalCoreObj;
                        if (primalCoreObj.primalEnchantBase != null && StringUtil.IsNotBlank(primalCoreObj.primalEnchantBase.id))
                        {
                            player2PanelPrimalEnchantIcons[player2AxieIndex].sprite = ResourceHelper.LoadEnchantSprite(primalCoreObj.primalEnchantBase.type.ToString());
                            player2PanelPrimalEnchantTexts[player2AxieIndex].text = string.Format("{0}", primalCoreObj.primalEnchantBase.factor);
                            player2PanelPrimalEnchantRoots[player2AxieIndex].SetActive(true);
                        }
                    }
                    else
                    {
                        PrimalEffectType primalEffectType = PrimalEffectType.Damage;
                        player2PanelPrimal1EffectIcons[player2AxieIndex].sprite = ResourceHelper.LoadEffectSprite(primalEffectType.ToString());
                        player2PanelPrimal1FactorTexts[player2AxieIndex].text = string.Format(PrimalCoreDescHelper.GetPrimalEffectFactorFormat(primalEffectType), 0.3f);
                        player2PanelPrimal1Roots[player2AxieIndex].SetActive(true);
                    }

                    player2AxiePanels[player2AxieIndex].SetActive(true);
                    player2AxieTurnIndicators[player2AxieIndex].SetActive(false);
                    player2AxiePanelTurnIndicators[player2AxieIndex].SetActive(false);
                }

                player2AxieIndex++;
            }
        }
        else if (AxieSessionHelper.IsArena() || AxieSessionHelper.IsSparArena())
        {
            // Arena opponents are real axies, so both player 2 mixers are filled with the axie
            // itself, as for player 1.
            retryButton.SetActive(false);

            int player2AxieIndex = 0;
            foreach (AxieState state in battleState.player2.axies)
            {
                if (!state.hasAxie)
                {
                    player2AxiePanels[player2AxieIndex].SetActive(false);
                    player2AxieTurnIndicators[player2AxieIndex].SetActive(false);
                    player2AxiePanelTurnIndicators[player2AxieIndex].SetActive(false);
                }
                else
                {
                    state.turnIndicator = player2AxieTurnIndicators[player2AxieIndex];
                    state.panelTurnIndicator = player2AxiePanelTurnIndicators[player2AxieIndex];

                    player2AxieMixers[player2AxieIndex].axie = state.axie;
                    player2AxieMixers[player2AxieIndex].InitiateMix();
                    state.mixerController = player2AxieMixers[player2AxieIndex];

                    player2PanelAxieMixers[player2AxieIndex].axie = state.axie;
                    player2PanelAxieMixers[player2AxieIndex].InitiateMix();

                    player2PanelAxieClassIcons[player2AxieIndex].sprite = state.axie.axieBase.classSprite;
                    player2PanelAxieClassIcons[player2AxieIndex].enabled = true;
                    player2PanelAxieLevels[player2AxieIndex].text = state.axie.level.ToString();
                    if (state.axie.spiritGrade > 0)
                    {
                        player2PanelAxieSpiritGrades[player2AxieIndex].text = state.axie.spiritGrade.ToString();
                        player2PanelAxieSpiritGradeRoots[player2AxieIndex].SetActive(true);
                    }
                    else
                    {
                        player2PanelAxieSpiritGradeRoots[player2AxieIndex].SetActive(false);
                    }
                    player2PanelBackgroundFill[player2AxieIndex].color = state.axie.axieBase.baseColor;

                    player2PanelPrimal1Roots[player2AxieIndex].SetActive(false);
                    player2PanelPrimal2Roots[player2AxieIndex].SetActive(false);

                    if (state.axie.primalCore != null && state.axie.primalCore.primalCoreObj.GetPrimalEffectBases().Count > 0) // load primal information here
                    {
                        List<PrimalEffectBaseObj> primalEffects = state.axie.primalCore.primalCoreObj.GetPrimalEffectBases();
                        for (int j = 0; j < primalEffects.Count; j++)
                        {
                            PrimalEffectType primalEffectType = primalEffects[j].GetEffectType();

                            if (j == 0)
                            {
                                player2PanelPrimal1EffectIcons[player2AxieIndex].sprite = ResourceHelper.LoadEffectSprite(primalEffectType.ToString());
                                player2PanelPrimal1FactorTexts[player2AxieIndex].text = string.Format(PrimalCoreDescHelper.GetPrimalEffectFactorFormat(primalEffectType), primalEffects[j].factor);
                                player2PanelPrimal1Roots[player2AxieIndex].SetActive(true);
                            }
                            else if (j == 1)
                            {
                                player2PanelPrimal2EffectIcons[player2AxieIndex].sprite = ResourceHelper.LoadEffectSprite(primalEffectType.ToString());
                                player2PanelPrimal2FactorTexts[player2AxieIndex].text = string.Format(PrimalCoreDescHelper.GetPrimalEffectFactorFormat(primalEffectType), primalEffects[j].factor);
                                player2PanelPrimal2Roots[player2AxieIndex].SetActive(true);
                            }
                        }

                        player2PanelPrimalEnchantRoots[player2AxieIndex].SetActive(false);
                        PrimalCoreObj primalCoreObj = state.axie.primalCore.primalCoreObj;
                        if (primalCoreObj.primalEnchantBase != null && StringUtil.IsNotBlank(primalCoreObj.primalEnchantBase.id))
                        {
                            player2PanelPrimalEnchantIcons[player2AxieIndex].sprite = ResourceHelper.LoadEnchantSprite(primalCoreObj.primalEnchantBase.type.ToString());
                            player2PanelPrimalEnchantTexts[player2AxieIndex].text = string.Format("{0}", primalCoreObj.primalEnchantBase.factor);
                            player2PanelPrimalEnchantRoots[player2AxieIndex].SetActive(true);
                        }
                    }
                    else
                    {
                        PrimalEffectType primalEffectType = PrimalEffectType.Damage;
                        player2PanelPrimal1EffectIcons[player2AxieIndex].sprite = ResourceHelper.LoadEffectSprite(primalEffectType.ToString());
                        player2PanelPrimal1FactorTexts[player2AxieIndex].text = string.Format(PrimalCoreDescHelper.GetPrimalEffectFactorFormat(primalEffectType), 0.3f);
                        player2PanelPrimal1Roots[player2AxieIndex].SetActive(true);
                    }

                    player2AxiePanels[player2AxieIndex].SetActive(true);
                    player2AxieTurnIndicators[player2AxieIndex].SetActive(false);
                    player2AxiePanelTurnIndicators[player2AxieIndex].SetActive(false);
                }

                player2AxieIndex++;
            }
        }
    }

    /// <summary>
    /// Walks both teams and turns each stored indicator on only for the state that Equals
    /// currentAxie. States whose indicator fields were never assigned by LoadAxieImages are
    /// skipped. A currentAxie from neither team hides every marker.
    /// </summary>
    public void SetAxieTurnIndicator(AxieState currentAxie)
    {
        foreach (AxieState state in battleState.player1.axies)
        {
            if (state.turnIndicator != null)
            {
                if (state.Equals(currentAxie))
                {
                    state.turnIndicator.SetActive(true);
                }
                else
                {
                    state.turnIndicator.SetActive(false);
                }
            }

            if (state.panelTurnIndicator != null)
            {
                if (state.Equals(currentAxie))
                {
                    state.panelTurnIndicator.SetActive(true);
                }
                else
                {
                    state.panelTurnIndicator.SetActive(false);
                }
            }
        }

        foreach (AxieState state in battleState.player2.axies)
        {
            if (state.turnIndicator != null)
            {
                if (state.Equals(currentAxie))
                {
                    state.turnIndicator.SetActive(true);
                }
                else
                {
                    state.turnIndicator.SetActive(false);
                }
            }

            if (state.panelTurnIndicator != null)
            {
                if (state.Equals(currentAxie))
                {
                    state.panelTurnIndicator.SetActive(true);
                }
                else
                {
                    state.panelTurnIndicator.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Hides the loading panel once count reaches maxCount. Otherwise it shows progress. For
    /// example, 3 of 4 sets the slider to 3 and reads "Loading... 75%". A maxCount of 0 with a
    /// count of 0 or more takes the hide path, so no division by zero happens.
    /// </summary>
    public void SyncLoadingUI(int count, int maxCount)
    {
        if (count >= maxCount)
        {
            loadingPanel.SetActive(false);
        }
        else
        {
            loadingPanel.SetActive(true);
            loadingSlider.maxValue = maxCount;
            loadingSlider.minValue = 0;
            loadingSlider.value = count;
            loadingText.text = "Loading... " + string.Format("{0:0%}", count / ((float)maxCount));
        }
    }

    
    /// <summary>
    /// Called every frame by Update. The order is resources, health, gem requirements, then cast
    /// buttons, and each step reads battleState directly.
    /// </summary>
    public void SyncVariableUI()
    {
        SyncResourcesNumbers();
        SyncHealthNumbers();
        SyncSkillReqNumbers();
        SyncSkillCast();
    }

    /// <summary>
    /// Writes each resource count into the label at the same index. Each player's resources array
    /// must not be longer than its label list.
    /// </summary>
    private void SyncResourcesNumbers()
    {
        int count;

        for (int i = 0; i < battleState.player1.resources.Length; i++)
        {
            count = battleState.player1.resources[i];

            player1ResourceAmounts[i].text = count.ToString();
        }

        for (int i = 0; i < battleState.player2.resources.Length; i++)
        {
            count = battleState.player2.resources[i];

            player2ResourceAmounts[i].text = count.ToString();
        }
    }

    /// <summary>
    /// The shield panel appears only while the shield is above 0. The health bar is rebuilt from 0
    /// to maxHealth each frame, with the label reading current/max, for example "120/300".
    /// </summary>
    private void SyncHealthNumbers()
    {
        //player 1
        if (battleState.player1.currentShield > 0)
        {
            player1ShieldPanel.SetActive(true);
            player1ShieldText.text = battleState.player1.currentShield.ToString();
        }
        else
        {
            player1ShieldPanel.SetActive(false);
        }
        player1HealthAmount.text = battleState.player1.currentHealth.ToString() + "/" + battleState.player1.maxHealth.ToString();
        player1HealthSlider.minValue = 0;
        player1HealthSlider.maxValue = battleState.player1.maxHealth;
        player1HealthSlider.value = battleState.player1.currentHealth;
        
        //player 2
        if (battleState.player2.currentShield > 0)
        {
            player2ShieldPanel.SetActive(true);
            player2ShieldText.text = battleState.player2.currentShield.ToString();
        }
        else
        {
            player2ShieldPanel.SetActive(false);
        }
        player2HealthAmount.text = battleState.player2.currentHealth.ToString() + "/" + battleState.player2.maxHealth.ToString();
        player2HealthSlider.minValue = 0;
        player2HealthSlider.maxValue = battleState.player2.maxHealth;
        player2HealthSlider.value = battleState.player2.currentHealth;
    }

    /// <summary>
    /// Draws each axie's moon, star and sun bars against its real-time gem requirement. Resources
    /// 0, 1 and 2 are the team's moon, star and sun counts, and gemModifiers 0, 1 and 2 are the
    /// matching requirements.
    /// </summary>
    private void SyncSkillReqNumbers()
    {
        int player1MoonCount = battleState.player1.resources[0];
        int player1StarCount = battleState.player1.resources[1];
        int player1SunCount = battleState.player1.resources[2];

        for (int i = 0; i < battleState.player1.axies.Count; i++)
        {
            AxieState state = battleState.player1.axies[i];

            int reqMoonCount = state.realTimeSkillRequirement.gemModifiers[0];
            int reqStarCount = state.realTimeSkillRequirement.gemModifiers[1];
            int reqSunCount = state.realTimeSkillRequirement.gemModifiers[2];

            // The bar gets an extra 10 percent of the requirement, rounded, added to both its
            // maximum and its value, so it shows some fill even at zero gems. For example, a
            // requirement of 30 adds 3, giving a maximum of 33. Holding 12 sets the bar to 15 of
            // 33, and holding 30 or more fills it at 33.
            int moonReductionAmount = Mathf.RoundToInt(reqMoonCount * 0.1f);
            int starReductionAmount = Mathf.RoundToInt(reqStarCount * 0.1f);
            int sunReductionAmount = Mathf.RoundToInt(reqSunCount * 0.1f);

            int moonMaxValue = reqMoonCount + moonReductionAmount;
            int starMaxValue = reqStarCount + starReductionAmount;
            int sunMaxValue = reqSunCount + sunReductionAmount;

            player1MoonSkillSlider[i].minValue = 0;
            player1MoonSkillSlider[i].maxValue = moonMaxValue;
            // A requirement of 0 hides the bar, clears its label and parks it full at 1 of 1.
            if (reqMoonCount == 0)
            {
                player1MoonSkillSlider[i].gameObject.SetActive(false);
                player1MoonSkillAmount[i].text = "";

                player1MoonSkillSlider[i].maxValue = 1;
                player1MoonSkillSlider[i].value = 1;
            }
            else
            {
                player1MoonSkillSlider[i].gameObject.SetActive(true);
                // Both branches write the same "have/need" label, for example "12/30". Only the
                // slider value differs: it is capped at the maximum once the requirement is met.
                if (player1MoonCount >= reqMoonCount)
                {
                    player1MoonSkillAmount[i].text = player1MoonCount.ToString() + "/" + reqMoonCount.ToString();
                    player1MoonSkillSlider[i].value = moonMaxValue;
                }
                else
                {
                    player1MoonSkillAmount[i].text = player1MoonCount.ToString() + "/" + reqMoonCount.ToString();
                    player1MoonSkillSlider[i].value = player1MoonCount + moonReductionAmount;
                }
            }

            player1StarSkillSlider[i].minValue = 0;
            player1StarSkillSlider[i].maxValue = starMaxValue;
            if (reqStarCount == 0)
            {
                player1StarSkillSlider[i].gameObject.SetActive(false);
                player1StarSkillAmount[i].text = "";

                player1StarSkillSlider[i].maxValue = 1;
                player1StarSkillSlider[i].value = 1;
            }
            else
            {
                player1StarSkillSlider[i].gameObject.SetActive(true);
                if (player1StarCount >= reqStarCount)
                {
                    player1StarSkillAmount[i].text = player1StarCount.ToString() + "/" + reqStarCount.ToString();
                    player1StarSkillSlider[i].value = starMaxValue;
                }
                else
                {
                    player1StarSkillAmount[i].text = player1StarCount.ToString() + "/" + reqStarCount.ToString();
                    player1StarSkillSlider[i].value = player1StarCount + starReductionAmount;
                }
            }

            player1SunSkillSlider[i].minValue = 0;
            player1SunSkillSlider[i].maxValue = sunMaxValue;
            if (reqSunCount == 0)
            {
                player1SunSkillSlider[i].gameObject.SetActive(false);
                player1SunSkillAmount[i].text = "";

                player1SunSkillSlider[i].maxValue = 1;
                player1SunSkillSlider[i].value = 1;
            }
            else
            {
                player1SunSkillSlider[i].gameObject.SetActive(true);
                if (player1SunCount >= reqSunCount)
                {
                    player1SunSkillAmount[i].text = player1SunCount.ToString() + "/" + reqSunCount.ToString();
                    player1SunSkillSlider[i].value = sunMaxValue;
                }
                else
                {
                    player1SunSkillAmount[i].text = player1SunCount.ToString() + "/" + reqSunCount.ToString();
                    player1SunSkillSlider[i].value = player1SunCount + sunReductionAmount;
                }
            }
        }

        // Player 2's bars use the same rules with player 2's resources and slider arrays.
        int player2MoonCount = battleState.player2.resources[0];
        int player2StarCount = battleState.player2.resources[1];
        int player2SunCount = battleState.player2.resources[2];

        for (int i = 0; i < battleState.player2.axies.Count; i++)
        {
            AxieState state = battleState.player2.axies[i];

            int reqMoonCount = state.realTimeSkillRequirement.gemModifiers[0];
            int reqStarCount = state.realTimeSkillRequirement.gemModifiers[1];
            int reqSunCount = state.realTimeSkillRequirement.gemModifiers[2];

            int moonReductionAmount = Mathf.RoundToInt(reqMoonCount * 0.1f);
            int starReductionAmount = Mathf.RoundToInt(reqStarCount * 0.1f);
            int sunReductionAmount = Mathf.RoundToInt(reqSunCount * 0.1f);

            int moonMaxValue = reqMoonCount + moonReductionAmount;
            int starMaxValue = reqStarCount + starReductionAmount;
            int sunMaxValue = reqSunCount + sunReductionAmount;

            player2MoonSkillSlider[i].minValue = 0;
            player2MoonSkillSlider[i].maxValue = moonMaxValue;
            if (reqMoonCount == 0)
            {
                player2MoonSkillSlider[i].gameObject.SetActive(false);
                player2MoonSkillAmount[i].text = "";

                player2MoonSkillSlider[i].maxValue = 1;
                player2MoonSkillSlider[i].value = 1;
            }
            else
            {
                player2MoonSkillSlider[i].gameObject.SetActive(true);
                if (player2MoonCount >= reqMoonCount)
                {
                    player2MoonSkillAmount[i].text = player2MoonCount.ToString() + "/" + reqMoonCount.ToString();
                    player2MoonSkillSlider[i].value = moonMaxValue;
                }
                else
                {
                    player2MoonSkillAmount[i].text = player2MoonCount.ToString() + "/" + reqMoonCount.ToString();
                    player2MoonSkillSlider[i].value = player2MoonCount + moonReductionAmount;
                }
            }

            player2StarSkillSlider[i].minValue = 0;
            player2StarSkillSlider[i].maxValue = starMaxValue;
            if (reqStarCount == 0)
            {
                player2StarSkillSlider[i].gameObject.SetActive(false);
                player2StarSkillAmount[i].text = "";

                player2StarSkillSlider[i].maxValue = 1;
                player2StarSkillSlider[i].value = 1;
            }
            else
            {
                player2StarSkillSlider[i].gameObject.SetActive(true);
                if (player2StarCount >= reqStarCount)
                {
                    player2StarSkillAmount[i].text = player2StarCount.ToString() + "/" + reqStarCount.ToString();
                    player2StarSkillSlider[i].value = starMaxValue;
                }
                else
                {
                    player2StarSkillAmount[i].text = player2StarCount.ToString() + "/" + reqStarCount.ToString();
                    player2StarSkillSlider[i].value = player2StarCount + starReductionAmount;
                }
            }

            player2SunSkillSlider[i].minValue = 0;
            player2SunSkillSlider[i].maxValue = sunMaxValue;
            if (reqSunCount == 0)
            {
                player2SunSkillSlider[i].gameObject.SetActive(false);
                player2SunSkillAmount[i].text = "";

                player2SunSkillSlider[i].maxValue = 1;
                player2SunSkillSlider[i].value = 1;
            }
            else
            {
                player2SunSkillSlider[i].gameObject.SetActive(true);
                if (player2SunCount >= reqSunCount)
                {
                    player2SunSkillAmount[i].text = player2SunCount.ToString() + "/" + reqSunCount.ToString();
                    player2SunSkillSlider[i].value = sunMaxValue;
                }
                else
                {
                    player2SunSkillAmount[i].text = player2SunCount.ToString() + "/" + reqSunCount.ToString();
                    player2SunSkillSlider[i].value = player2SunCount + sunReductionAmount;
                }
            }
        }
    }

    /// <summary>
    /// Sets names, profile icons and the background for the session mode. Player 1's icon always
    /// comes from the session profile icon id. Player 2's icon comes from the wild hunt sprite, the
    /// defending arena profile, the session wallet for spar arena, or the dojo sprite. In any other
    /// mode, player 2's icon and the backgrounds are left unchanged.
    /// </summary>
    public void SyncStaticUI()
    {
        player1Name.text = battleState.player1.playerName;
        player2Name.text = battleState.player2.playerName;

        List<ProfileIconBaseObj> profileIconList = AxieDatabaseHelper.GetGlobalProfileIconList();
        string profileIconId = AxieSessionHelper.GetProfileIconId();
        player1ProfileIcon.sprite = ResourceHelper.LoadProfileIconSprite(profileIconId);

        if (AxieSessionHelper.IsWildHunt())
        {
            ChimeraMap chimera = AxieDatabaseHelper.GetChimera(battleState.player2.axies[0].axie.image);
            player2ProfileIcon.sprite = wildHuntIcon;
        }
        else if (AxieSessionHelper.IsArena())
        {
            string profileId = AxieSessionHelper.GetDefArenaProfile().AccountWallet.profileIconId;
            player2ProfileIcon.sprite = ResourceHelper.LoadProfileIconSprite(profileId);
        }
        else if (AxieSessionHelper.IsSparArena())
        {
            string profileId = AxieSessionHelper.GetAccountWallet().profileIconId;
            player2ProfileIcon.sprite = ResourceHelper.LoadProfileIconSprite(profileId);
        }
        else if (AxieSessionHelper.IsDojo() || AxieSessionHelper.IsSparDojo())
        {
            player2ProfileIcon.sprite = dojoIcon;
        }

        // Exactly one background group is active for each recognised mode: dojo for dojo and spar
        // dojo, wild hunt, or arena for arena and spar arena.
        if (AxieSessionHelper.IsDojo() || AxieSessionHelper.IsSparDojo())
        {
            dojoBackgroundGroup.SetActive(true);
            wildHuntBackgroundGroup.SetActive(false);
            arenaBackgroundGroup.SetActive(false);
        }
        else if (AxieSessionHelper.IsWildHunt())
        {
            dojoBackgroundGroup.SetActive(false);
            wildHuntBackgroundGroup.SetActive(true);
            arenaBackgroundGroup.SetActive(false);
        }
        else if (AxieSessionHelper.IsArena() || AxieSessionHelper.IsSparArena())
        {
            dojoBackgroundGroup.SetActive(false);
            wildHuntBackgroundGroup.SetActive(false);
            arenaBackgroundGroup.SetActive(true);
        }
    }

    /// <summary>
    /// Enables a player 1 cast button only while input is active, that slot's skill is ready, and
    /// the slot is battleState.currentAxie. Every other slot, and every slot while input is
    /// inactive, gets its glow, label and button turned off.
    /// </summary>
    private void SyncSkillCast()
    {
        if (primaryInputController.isActive)
        {
            for (int i = 0; i < battleState.player1.axies.Count; i++)
            {
                // battleState.currentAxie is dereferenced whenever input is active, so it must be
                // set during any frame in which primaryInputController.isActive is true.
                if (battleState.player1.axies[i].skillReady && battleState.currentAxie.Equals(battleState.player1.axies[i]))
                {
                    player1SkillSlotReadyGlow[i].SetActive(true);
                    player1SkillSlotReadyText[i].SetActive(true);
                    player1SkillCastButtons[i].interactable = true;
                }
                else
                {
                    player1SkillSlotReadyGlow[i].SetActive(false);
                    player1SkillSlotReadyText[i].SetActive(false);
                    player1SkillCastButtons[i].interactable = false;
                }
            }
        }
        else
        {
            for (int i = 0; i < battleState.player1.axies.Count; i++)
            {
                player1SkillSlotReadyGlow[i].SetActive(false);
                player1SkillSlotReadyText[i].SetActive(false);
                player1SkillCastButtons[i].interactable = false;
            }
        }
    }

    /// <summary>
    /// Refreshes every variable widget each frame rather than on change, so the UI follows
    /// battleState as long as this component is enabled.
    /// </summary>
    private void Update()
    {
        SyncVariableUI();
    }
}
