/*
 * Drives one land-explore slot, switching its panels, texts and buttons between five cases: an
 * empty slot, a picked but unsent axie, a running scout, a finished scout awaiting exploration,
 * and an exploration to continue. SetEmptySession, SetSessionAxie and SetSession each set the
 * visible state for one case. SetSession picks its case from the session's explored flag, its
 * completeDate, and whether the axie and the land are found. While isScouting is true, Update runs
 * RefreshDuration every frame; it counts down and, once the end passes, swaps speed scout for
 * reveal. The button handlers forward to the owning LandExploreController.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LandExploreNodeController : MonoBehaviour
{
    /// <summary>
    /// Owning controller. SetEmptySession and SetSession assign it, and RefreshDuration,
    /// SetSessionAxie and the button handlers dereference it, so one of those two setters has to
    /// run first.
    /// </summary>
    public LandExploreController landExploreController;

    public GameObject landMask;
    public Image landImage;
    public GameObject timerRoot;
    public GameObject statusRoot;
    public GameObject mapStatsRoot;

    public TextMeshProUGUI statusText;
    public TextMeshProUGUI timerText;
    public TextMeshProUGUI timerStatusText;
    public TextMeshProUGUI mapSizeStatText;
    public TextMeshProUGUI healthText;
    public TextMeshProUGUI staminaText;
    public TextMeshProUGUI scoutEnergyRequiredText;
    public TextMeshProUGUI energyRequiredText;
    public TextMeshProUGUI honorPlatesRequiredText;
    public TextMeshProUGUI speedScoutGemCostText;
    public TextMeshProUGUI missingAxieText;

    public AxieMixerController axieMixer;
    public GameObject axieMixerRoot;
    public GameObject placeholderAxieRoot;
    public GameObject missingAxieRoot;

    public GameObject selectButton;
    public GameObject revealButton;
    public GameObject reloadButton;
    public GameObject cancelButton;
    public GameObject scoutButton;
    public GameObject rescoutButton;
    public GameObject speedScoutButton;
    public GameObject exploreButton;
    public GameObject exploreHonorPlatesButton;
    public GameObject continueButton;
    public CanvasGroup scoutButtonCanvasGroup;
    public CanvasGroup rescoutButtonCanvasGroup;
    public CanvasGroup exploreButtonCanvasGroup;
    public CanvasGroup exploreHonorPlatesButtonCanvasGroup;
    /// <summary>
    /// Session shown by this node. Only SetSession assigns it, and RefreshDuration reads its
    /// completeDate as a Unix timestamp.
    /// </summary>
    public ScoutSessionObj sessionRef;
    /// <summary>
    /// Holds the axie whose explore stats are shown. Every setter dereferences it without a null
    /// check, so it must be set before any of them run.
    /// </summary>
    public AxieState selectedAxieRef;

    /// <summary>
    /// True only while a scout is counting down. Update keys its per-frame refresh on it, and
    /// RefreshDuration clears it once the end time passes.
    /// </summary>
    public bool isScouting;
    public bool isEmpty;
    /// <summary>
    /// These are the components of the remaining time, not totals. TimeSpan.Hours drops whole days,
    /// so 1 day 2 h 5 min left gives hours 2 and minutes 5.
    /// </summary>
    public int hours;
    public int minutes;
    public int seconds;

    /// <summary>
    /// The refresh is skipped while the controller's stopRefreshing is set. isScouting is tested
    /// first, so the controller is not touched for idle slots.
    /// </summary>
    private void Update()
    {
        if (isScouting && !landExploreController.stopRefreshing)
        {
            RefreshDuration();
        }
    }

    /// <summary>
    /// Recomputes the countdown from the wall clock on each call rather than decrementing a
    /// counter, so skipped frames do not make it drift.
    /// </summary>
    public void RefreshDuration()
    {
        DateTime currentDate = DateTime.Now;
        DateTime scoutEndDate = DateUtil.UnixTimeStampToDateTime(sessionRef.completeDate);
        // The test is inclusive: at the exact end moment the timer shows a zero duration, and the
        // switch to reveal happens on a later call.
        if (scoutEndDate >= currentDate)
        {
            TimeSpan duration = scoutEndDate - currentDate;
            hours = duration.Hours;
            minutes = duration.Minutes;
            seconds = duration.Seconds;
            String durationText = DateUtil.GetDuration(duration);
            timerText.text = durationText;
        }
        else
        {
            timerText.text = "";
            // Clearing isScouting stops Update from calling this again, so the reveal switch and
            // RefreshMassButtons run from Update only once per scout.
            isScouting = false;
            speedScoutButton.SetActive(false);
            revealButton.SetActive(true);
            landExploreController.RefreshMassButtons();
        }
    }

    public void RefreshLandExplore()
    {
        landExploreController.InitializeLandExplore();
    }

    /// <summary>
    /// Shows the slot as free: the status prompt, the placeholder axie and only the select button.
    /// It also clears the selected axie, so stat reads start from no axie.
    /// </summary>
    public void SetEmptySession(LandExploreController landExploreController)
    {
        isEmpty = true;

        selectedAxieRef.axie = null;
        statusRoot.SetActive(true);
        statusText.text = "Send Axie to Scout";
        mapStatsRoot.SetActive(false);
        this.landExploreController = landExploreController;
        placeholderAxieRoot.SetActive(true);
        selectButton.SetActive(true);
        scoutButton.SetActive(false);
        rescoutButton.SetActive(false);
        speedScoutButton.SetActive(false);
        exploreButton.SetActive(false);
        exploreHonorPlatesButton.SetActive(false);
        continueButton.SetActive(false);
    }

    /// <summary>
    /// Previews a chosen axie before it is sent: idle animation, unknown map size, and the stamina
    /// and health already stored on selectedAxieRef. This method does not compute those values.
    /// </summary>
    public void SetSessionAxie(Axie axie)
    {
        selectedAxieRef.axie = axie;
        axieMixer.axie = axie;
        axieMixer.defaultAnimation = "action/idle/normal";
        axieMixer.InitiateMix();
        axieMixerRoot.SetActive(true);

        mapSizeStatText.text = "?";
        staminaText.text = selectedAxieRef.finalExploreStamina.ToString();
        healthText.text = selectedAxieRef.finalExploreHealth.ToString();
        mapStatsRoot.SetActive(true);

        placeholderAxieRoot.SetActive(false);

        // Select stays visible next to scout, so the choice can still be changed before sending.
        selectButton.SetActive(true);
        scoutButton.SetActive(true);
        rescoutButton.SetActive(false);
        speedScoutButton.SetActive(false);
        exploreButton.SetActive(false);
        exploreHonorPlatesButton.SetActive(false);
        continueButton.SetActive(false);
        scoutEnergyRequiredText.text = landExploreController.scoutEnergyRequired.ToString();

        // When energy falls short, scout and rescout stay visible but are made non-interactable
        // and dimmed to 0.8 alpha. The check is inclusive, so 10 energy against a requirement of
        // 10 enables them.
        if (AxieSessionHelper.GetAvailableEnergy() >= landExploreController.scoutEnergyRequired)
        {
            scoutButtonCanvasGroup.interactable = true;
            scoutButtonCanvasGroup.alpha = 1.0f;
            rescoutButtonCanvasGroup.interactable = true;
            rescoutButtonCanvasGroup.alpha = 1.0f;
        }
        else
        {
            scoutButtonCanvasGroup.interactable = false;
            scoutButtonCanvasGroup.alpha = 0.8f;
            rescoutButtonCanvasGroup.interactable = false;
            rescoutButtonCanvasGroup.alpha = 0.8f;
        }
    }

    /// <summary>
    /// Returns false when there is no session or the session's axie is not found, and true
    /// otherwise. Each branch sets the panels and buttons for the case it handles.
    /// </summary>
    public Boolean SetSession(LandExploreController landExploreController, ScoutSessionObj sessionRef)
    {
        if (sessionRef == null)
        {
            SetEmptySession(landExploreController);
            return false;
        }
        else
        {
            this.landExploreController = landExploreController;
            this.sessionRef = sessionRef;
            String axieId = sessionRef.scoutAxieId;
            Axie axie = AxieSessionHelper.GetAxieById(axieId);
            
            // Assigned before branching, so a missing axie leaves the mixer holding null.
            axieMixer.axie = axie;

            // explored 0 means the scout phase. The branch then splits on whether completeDate is
            // still ahead.
            if (sessionRef.explored == 0)
            {
                //Scouting...
                DateTime currentDate = DateTime.Now;
                DateTime scoutEndDate = DateUtil.UnixTimeStampToDateTime(sessionRef.completeDate);
                if (scoutEndDate >= currentDate)
                {
                    isScouting = true;
                    List<String> accessoryList = sessionRef.GetAccessoryList();
                    // When the axie cannot be found, its stats show as "?", reload and cancel
                    // replace speed scout, and the stored axie id is printed.
                    if (axie == null)
                    {
                        staminaText.text = "?";
                        healthText.text = "?";
                        placeholderAxieRoot.SetActive(true);
                        missingAxieRoot.SetActive(true);
                        missingAxieText.text = "Missing Axie\n#" + axieId;
                        speedScoutButton.SetActive(false);
                        reloadButton.SetActive(true);
                        cancelButton.SetActive(true);
                    }
                    else
                    {
                        selectedAxieRef.axie = axie;
                        AxieBase axieBase = axie.axieBase;
                        // Fills selectedAxieRef's final stamina, health and energy requirement.
                        // The inputs are the controller's energy requirement, the axie's base
                        // stamina and heart, and the session's accessories. The texts below read
                        // those results.
                        selectedAxieRef.CalculateExploreStats(landExploreController.energyRequired,
                            axieBase.baseStamina, axieBase.baseHeart, accessoryList);

                        staminaText.text = selectedAxieRef.finalExploreStamina.ToString();
                        healthText.text = selectedAxieRef.finalExploreHealth.ToString();

                        axieMixer.defaultAnimation = "action/run";
                        axieMixer.InitiateMix();
                        axieMixerRoot.SetActive(true);

                        placeholderAxieRoot.SetActive(false);
                        missingAxieRoot.SetActive(false);
                        speedScoutButton.SetActive(true);
                        reloadButton.SetActive(false);
                        cancelButton.SetActive(false);
                    }
                    landMask.SetActive(false);
                    statusRoot.SetActive(false);
                    mapSizeStatText.text = "?";
                    mapStatsRoot.SetActive(true);

                    // Fills the timer text at once instead of waiting for the next Update.
                    RefreshDuration();
                    timerStatusText.text = "Scouting...";
                    timerRoot.SetActive(true);

                    speedScoutGemCostText.text = AxieFormulaHelper.GetSpeedScoutGemCost().ToString();

                    selectButton.SetActive(false);
                    scoutButton.SetActive(false);
                    rescoutButton.SetActive(false);
                    exploreButton.SetActive(false);
                    exploreHonorPlatesButton.SetActive(false);
                    continueButton.SetActive(false);

                }
                else
                {
                    // Scout finished: the axie idles, and the choices are rescout or explore, paid
                    // with energy or with honor plates.
                    List<String> accessoryList = sessionRef.GetAccessoryList();
                    if (axie == null)
                    {
                        //missing axie
                        staminaText.text = "?";
                        healthText.text = "?";
                        placeholderAxieRoot.SetActive(true);
                        missingAxieRoot.SetActive(true);
                        missingAxieText.text = "Missing Axie\n#" + axieId;
                        reloadButton.SetActive(true);
                        cancelButton.SetActive(true);
                        rescoutButton.SetActive(false);
                        exploreButton.SetActive(false);
                        exploreHonorPlatesButton.SetActive(false);

                    }
                    else
                    {
                        selectedAxieRef.axie = axie;
                        AxieBase axieBase = axie.axieBase;
                        selectedAxieRef.CalculateExploreStats(landExploreController.energyRequired,
                            axieBase.baseStamina, axieBase.baseHeart, accessoryList);

                        staminaText.text = selectedAxieRef.finalExploreStamina.ToString();
                        healthText.text = selectedAxieRef.finalExploreHealth.ToString();

                        axieMixer.defaultAnimation = "action/idle/normal";
                        axieMixer.InitiateMix();
                        axieMixerRoot.SetActive(true);

                        placeholderAxieRoot.SetActive(false);
                        missingAxieRoot.SetActive(false);
                        reloadButton.SetActive(false);
                        cancelButton.SetActive(false);
                        rescoutButton.SetActive(true);
                        exploreButton.SetActive(true);
                        exploreHonorPlatesButton.SetActive(true);

                        // Both cost texts show finalExploreEnergyRequired, so the honor-plate cost
                        // shown equals the energy cost.
                        energyRequiredText.text = selectedAxieRef.finalExploreEnergyRequired.ToString();
                        honorPlatesRequiredText.text = selectedAxieRef.finalExploreEnergyRequired.ToString();

                        // With no explores left, both explore buttons are dimmed. Otherwise each
                        // is gated on its own resource against the same requirement: a requirement
                        // of 5 with 3 energy and 7 AuthBadge items dims explore and enables the
                        // honor-plate button.
                        if (AxieSessionHelper.GetAvailableExploreCount() > 0)
                        {
                            if (AxieSessionHelper.GetAvailableEnergy() >= selectedAxieRef.finalExploreEnergyRequired)
                            {
                                exploreButtonCanvasGroup.interactable = true;
                                exploreButtonCanvasGroup.alpha = 1.0f;
                            }
                            else
                            {
                                exploreButtonCanvasGroup.interactable = false;
                                exploreButtonCanvasGroup.alpha = 0.8f;
                            }

                            if (AxieSessionHelper.GetAccountItemQuantityByType(ItemBaseType.AuthBadge) >= selectedAxieRef.finalExploreEnergyRequired)
                            {
                                exploreHonorPlatesButtonCanvasGroup.interactable = true;
                                exploreHonorPlatesButtonCanvasGroup.alpha = 1.0f;
                            }
                            else
                            {
                                exploreHonorPlatesButtonCanvasGroup.interactable = false;
                                exploreHonorPlatesButtonCanvasGroup.alpha = 0.8f;
                            }
                        }
                        else
                        {
                            exploreButtonCanvasGroup.interactable = false;
                            exploreButtonCanvasGroup.alpha = 0.8f;
                            exploreHonorPlatesButtonCanvasGroup.interactable = false;
                            exploreHonorPlatesButtonCanvasGroup.alpha = 0.8f;
                        }
                    }

                    // Cleared so Update does not run the countdown for a finished scout.
                    isScouting = false;
                    // Looks up the land revealed by the scout. A null result sends the slot to the
                    // fallback below, which still shows it as scouting.
                    LandBaseObj landBase = AxieDatabaseHelper.GetLandBaseByKey(sessionRef.landKeys);
                    if (landBase != null)
                    {
                        landMask.SetActive(false);
                        SetLandImage(ResourceHelper.LoadLandSprite(landBase.imageUrl));
                        statusRoot.SetActive(true);
                        timerRoot.SetActive(false);

                        statusText.text = landBase.name;
                        mapSizeStatText.text = landBase.xCount.ToString() + "x" + landBase.yCount.ToString();
                        mapStatsRoot.SetActive(true);

                        selectButton.SetActive(false);
                        scoutButton.SetActive(false);
                        speedScoutButton.SetActive(false);
                        continueButton.SetActive(false);
                    }
                    else
                    {
                        // Land not found: the slot shows "Scouting..." with "?? Minutes" and the
                        // speed-scout button. Stats are filled only when the axie is found.
                        landMask.SetActive(false);
                        statusRoot.SetActive(false);
                        mapStatsRoot.SetActive(false);

                        this.landExploreController = landExploreController;

                        if (axie != null)
                        {
                            selectedAxieRef.axie = axie;
                            AxieBase axieBase = axie.axieBase;
                            selectedAxieRef.CalculateExploreStats(landExploreController.energyRequired,
                                axieBase.baseStamina, axieBase.baseHeart, accessoryList);

                            staminaText.text = selectedAxieRef.finalExploreStamina.ToString();
                            healthText.text = selectedAxieRef.finalExploreHealth.ToString();
                        }

                        mapSizeStatText.text = "?";
                        mapStatsRoot.SetActive(true);

                        axieMixer.defaultAnimation = "action/run";
                        axieMixer.InitiateMix();

                        scoutButton.SetActive(false);
                        rescoutButton.SetActive(false);
                        speedScoutButton.SetActive(false);
                        exploreButton.SetActive(false);
                        exploreHonorPlatesButton.SetActive(false);
                        continueButton.SetActive(false);
                        selectButton.SetActive(false);
                        scoutButton.SetActive(false);
                        speedScoutGemCostText.text = AxieFormulaHelper.GetSpeedScoutGemCost().ToString();
                        speedScoutButton.SetActive(true);
                        continueButton.SetActive(false);
                        timerStatusText.text = "Scouting...";
                        timerText.text = "?? Minutes";
                        timerRoot.SetActive(true);

                        // isScouting stays false, so Update never calls RefreshDuration here. That
                        // call would replace "?? Minutes", because the end time has already
                        // passed.
                        isScouting = false;
                    }
                    
                }
            }
            else
            {
                // A non-zero explored means an exploration has already started, so continue is the
                // action offered.
                List<String> accessoryList = sessionRef.GetAccessoryList();
                if (axie == null)
                {
                    //missing axie
                    staminaText.text = "?";
                    healthText.text = "?";
                    placeholderAxieRoot.SetActive(true);
                    missingAxieRoot.SetActive(true);
                    missingAxieText.text = "Missing Axie\n#" + axieId;
                    reloadButton.SetActive(true);
                    cancelButton.SetActive(true);
                    continueButton.SetActive(false);
                }
                else
                {
                    selectedAxieRef.axie = axie;
                    AxieBase axieBase = axie.axieBase;
                    // Stats are still calculated to fill selectedAxieRef, but the stamina and
                    // health shown come from exploreSession.cachedData instead of the computed
                    // final values.
                    selectedAxieRef.CalculateExploreStats(landExploreController.energyRequired,
                        axieBase.baseStamina, axieBase.baseHeart, accessoryList);

                    staminaText.text = sessionRef.exploreSession.cachedData.stamina.ToString();
                    healthText.text = sessionRef.exploreSession.cachedData.health.ToString();

                    axieMixer.defaultAnimation = "action/idle/normal";
                    axieMixer.InitiateMix();
                    axieMixerRoot.SetActive(true);

                    placeholderAxieRoot.SetActive(false);
                    missingAxieRoot.SetActive(false);
                    reloadButton.SetActive(false);
                    cancelButton.SetActive(false);
                    continueButton.SetActive(true);
                }
                isScouting = false;
                LandBaseObj landBase = AxieDatabaseHelper.GetLandBaseByKey(sessionRef.landKeys);
                landMask.SetActive(false);
                SetLandImage(ResourceHelper.LoadLandSprite(landBase.imageUrl));
                statusRoot.SetActive(true);
                timerRoot.SetActive(false);
                mapSizeStatText.text = landBase.xCount.ToString() + "x" + landBase.yCount.ToString();
                mapStatsRoot.SetActive(true);
                statusText.text = landBase.name;

                selectButton.SetActive(false);
                scoutButton.SetActive(false);
                rescoutButton.SetActive(false);
                speedScoutButton.SetActive(false);
                exploreButton.SetActive(false);
                exploreHonorPlatesButton.SetActive(false);
            }

            // The result reports only whether the axie was found. A missing axie returns false
            // even though its session was displayed.
            if (axie == null)
                return false;
            else
                return true;
        }
    }

    /// <summary>
    /// Both callers in this class hide landMask first, so this call is what turns it back on once a
    /// land image exists. Slots without a land image keep it hidden.
    /// </summary>
    public void SetLandImage(Sprite sprite)
    {
        landImage.sprite = sprite;
        landMask.SetActive(true);
    }

    public void DisplayAxieSelection()
    {
        landExploreController.DisplayAxieSelection();
    }

    public void InitiateScouting()
    {
        landExploreController.InitiateScouting();
    }

    /// <summary>
    /// These handlers pass this node so the controller can act on the pressed slot.
    /// DisplayAxieSelection and InitiateScouting pass nothing.
    /// </summary>
    public void CancelSession()
    {
        landExploreController.CancelSession(this);
    }

    public void InitiateRescouting()
    {
        landExploreController.AttemptInitiateRescouting(this);
    }

    public void InitiateSpeedScout()
    {
        landExploreController.AttemptInitiateSpeedScout(this);
    }

    /// <summary>
    /// useHonorPlates is passed through unchanged. SetSession gates the plain explore button on
    /// energy and the honor-plate one on AuthBadge quantity.
    /// </summary>
    public void InitiateExplore(bool useHonorPlates)
    {
        landExploreController.InitiateExplore(this, useHonorPlates);
    }

    public void ContinueExplore()
    {
        landExploreController.ContinueExplore(this);
    }
}
