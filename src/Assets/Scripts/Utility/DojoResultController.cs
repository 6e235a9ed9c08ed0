/*
 * Shows the result of a completed training request. It reads the training axie, part and gym from
 * the session, and the training response stored on APIHelper.instance. It then fills two skill
 * panels: index 0 shows the part before training and index 1 shows it after, together with the
 * earned exp and the retrain button state. InitializeDojoResult needs a successful response to be
 * stored already, and DisplayDojoResult only reveals the panel. DojoSelectionController calls them
 * in that order. The method ends with a forced layout pass so the panel heights follow whichever
 * description rows were shown or hidden.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class DojoResultController : MonoBehaviour
{
    public GameObject dojoResultPanel;
    public PartSelectController partSelectController;
    public AxieLobbyController lobbyController;

    [Header("Prefab Components")]
    public Image axieImage;
    public AxieMixerController axieMixer;
    public TextMeshProUGUI axieNameText;
    public Sprite moonSprite;
    public Sprite sunSprite;
    public Sprite starSprite;

    [Header("Gym Info")]
    public TextMeshProUGUI gymNameText;
    public TextMeshProUGUI gymExpText;
    public TextMeshProUGUI gymBonusExpText;

    [Header("Skill Info")]
    public TextMeshProUGUI[] skillLevelTexts;
    public TextMeshProUGUI[] skillNameTexts;
    public Slider[] skillExpBarSliders;
    public TextMeshProUGUI[] skillExpBarTexts;
    public Image[] skillResourceRequirementImages;
    public TextMeshProUGUI[] skillResourceRequirementTexts;
    public GameObject[] skillActiveRoots;
    public GameObject[] skillPassiveRoots;
    public GameObject[] skillTriggerRoots;
    public TextMeshProUGUI[] skillActiveDescTexts;
    public TextMeshProUGUI[] skillPassiveDescTexts;
    public TextMeshProUGUI[] skillTriggerDescTexts;
    public VerticalLayoutGroup skillGroupVerticalLayoutGroup;
    public VerticalLayoutGroup oldSkillVerticalLayoutGroup;
    public VerticalLayoutGroup newSkillVerticalLayoutGroup;
    public ContentSizeFitter skillGroupContentSizeFitter;
    public ContentSizeFitter oldSkillContentSizeFitter;
    public ContentSizeFitter newSkillContentSizeFitter;

    [Header("Buttons")]
    public TextMeshProUGUI retrainText;
    public CanvasGroup retrainButtonGroup;

    public void InitializeDojoResult()
    {
        Axie axieRef = AxieSessionHelper.GetTrainingAxie();
        Part partRef = AxieSessionHelper.GetTrainingPart();
        GymObj gymRef = AxieSessionHelper.GetTrainingGym();

        // This expects initiateTrainingResponse and its data to be present.
        // DojoSelectionController only calls this method after the result code "0" check passes.
        InitiateTrainingResponseData initiateTrainingResponseData = APIHelper.instance.initiateTrainingResponse.data;
        TrainingSessionObj trainingSessionObj = initiateTrainingResponseData.trainingSession;
        AxiePartExtDataObj oldAxiePartExtData = initiateTrainingResponseData.oldAxiePartExtData;
        AxiePartExtDataObj newAxiePartExtData = initiateTrainingResponseData.newAxiePartExtData;

        axieMixer.axie = axieRef;
        axieMixer.InitiateMix();
        axieNameText.text = axieRef.name;

        gymNameText.text = gymRef.name;
        gymExpText.text = "+" + trainingSessionObj.expReward.ToString();
        gymBonusExpText.text = "+" + trainingSessionObj.bonusExpReward.ToString();

        // The part base is the morph part when morphPartId is not blank and evoLevelIndex is 4. In
        // every other case SkillDescHelper derives the id from the part id and evoLevelIndex. Both
        // panels use this one base, so only the level differs between them; the name in panel 1
        // also comes from oldSkillBase.
        int maxSkillLevel = AxieDatabaseHelper.GetMaxPartLevel();
        PartBase oldSkillBase = AxieDatabaseHelper.GetPartBase(
            StringUtil.IsNotBlank(partRef.morphPartId) && partSelectController.evoLevelIndex == 4
            ? partRef.morphPartId
            : SkillDescHelper.GetPartId(partRef.id, partSelectController.evoLevelIndex));

        // Skill stats are taken at the level stored in the pre-training part data.
        AxieSkillBase oldSkill = AxieDatabaseHelper.GetAxieSkillBase(oldSkillBase, oldAxiePartExtData.level);
        skillLevelTexts[0].text = "Lv " + oldSkill.level.ToString();
        skillNameTexts[0].text = oldSkillBase.partName;
        // At or above the maximum level, the bar is drawn full (range 0 to 1, value 1) with a
        // "MAXED" label instead of an exp fraction.
        if (oldSkill.level >= maxSkillLevel)
        {
            skillExpBarSliders[0].minValue = 0;
            skillExpBarSliders[0].maxValue = 1;
            skillExpBarSliders[0].value = 1;
            skillExpBarTexts[0].text = "MAXED";
        }
        else
        {
            // The exp requirement is looked up with level - 1, so a level-3 skill uses entry 2.
            // Holding 40 exp against a requirement of 100 shows "40/100".
            int maxSkillExp = AxieDatabaseHelper.GetPartExpRequired(oldSkill.level - 1);
            skillExpBarSliders[0].minValue = 0;
            skillExpBarSliders[0].maxValue = maxSkillExp;
            skillExpBarSliders[0].value = oldAxiePartExtData.exp;
            skillExpBarTexts[0].text = oldAxiePartExtData.exp.ToString() + "/" + maxSkillExp.ToString();
        }

        string activeDescText = oldSkill.GetActiveSkillEffectDesc();
        string passiveDescText = oldSkill.GetPassiveSkillEffectDesc();
        string triggerDescText = oldSkill.GetTriggerSkillEffectDesc();

        // A description row appears only when its text is non-empty and is not the literal "None".
        // Otherwise its root is hidden, so the row takes no space after the layout pass.
        if (activeDescText.Length > 0 && !activeDescText.Equals("None"))
        {
            skillActiveDescTexts[0].text = activeDescText;
            skillActiveRoots[0].SetActive(true);
        }
        else
        {
            skillActiveRoots[0].SetActive(false);
        }
        if (passiveDescText.Length > 0 && !passiveDescText.Equals("None"))
        {
            skillPassiveDescTexts[0].text = passiveDescText;
            skillPassiveRoots[0].SetActive(true);
        }
        else
        {
            skillPassiveRoots[0].SetActive(false);
        }
        if (triggerDescText.Length > 0 && !triggerDescText.Equals("None"))
        {
            skillTriggerDescTexts[0].text = triggerDescText;
            skillTriggerRoots[0].SetActive(true);
        }
        else
        {
            skillTriggerRoots[0].SetActive(false);
        }

        // The requirement icon shows the first positive gem count in the order 0 moon, 1 star, 2
        // sun, and only one is shown. For example, counts {0, 2, 3} show the star icon with "2".
        // When no count is positive, the icon is hidden and the text is cleared.
        BoardModifier oldReq = oldSkill.GetSkillRequirement();
        if (oldReq.gemModifiers[0] > 0)
        {
            skillResourceRequirementImages[0].sprite = moonSprite;
            skillResourceRequirementTexts[0].text = oldReq.gemModifiers[0].ToString();
            skillResourceRequirementImages[0].gameObject.SetActive(true);
        }
        else if (oldReq.gemModifiers[1] > 0)
        {
            skillResourceRequirementImages[0].sprite = starSprite;
            skillResourceRequirementTexts[0].text = oldReq.gemModifiers[1].ToString();
            skillResourceRequirementImages[0].gameObject.SetActive(true);
        }
        else if (oldReq.gemModifiers[2] > 0)
        {
            skillResourceRequirementImages[0].sprite = sunSprite;
            skillResourceRequirementTexts[0].text = oldReq.gemModifiers[2].ToString();
            skillResourceRequirementImages[0].gameObject.SetActive(true);
        }
        else
        {
            skillResourceRequirementImages[0].gameObject.SetActive(false);
            skillResourceRequirementTexts[0].text = "";
        }

        // The post-training panel uses the same part base at the new level from the response.
        AxieSkillBase newSkill = AxieDatabaseHelper.GetAxieSkillBase(oldSkillBase, newAxiePartExtData.level);
        skillLevelTexts[1].text = "Lv " + newSkill.level.ToString();
        skillNameTexts[1].text = oldSkillBase.partName;

        // This follows the same bar rules as panel 0, using the post-training exp.
        if (newSkill.level >= maxSkillLevel)
        {
            skillExpBarSliders[1].minValue = 0;
            skillExpBarSliders[1].maxValue = 1;
            skillExpBarSliders[1].value = 1;
            skillExpBarTexts[1].text = "MAXED";
        }
        else
        {
            int maxSkillExp = AxieDatabaseHelper.GetPartExpRequired(newSkill.level - 1);
            skillExpBarSliders[1].minValue = 0;
            skillExpBarSliders[1].maxValue = maxSkillExp;
            skillExpBarSliders[1].value = newAxiePartExtData.exp;
            skillExpBarTexts[1].text = newAxiePartExtData.exp.ToString() + "/" + maxSkillExp.ToString();
        }

        activeDescText = newSkill.GetActiveSkillEffectDesc();
        passiveDescText = newSkill.GetPassiveSkillEffectDesc();
        triggerDescText = newSkill.GetTriggerSkillEffectDesc();

        if (activeDescText.Length > 0 && !activeDescText.Equals("None"))
        {
            skillActiveDescTexts[1].text = activeDescText;
            skillActiveRoots[1].SetActive(true);
        }
        else
        {
            skillActiveRoots[1].SetActive(false);
        }
        if (passiveDescText.Length > 0 && !passiveDescText.Equals("None"))
        {
            skillPassiveDescTexts[1].text = passiveDescText;
            skillPassiveRoots[1].SetActive(true);
        }
        else
        {
            skillPassiveRoots[1].SetActive(false);
        }
        if (triggerDescText.Length > 0 && !triggerDescText.Equals("None"))
        {
            skillTriggerDescTexts[1].text = triggerDescText;
            skillTriggerRoots[1].SetActive(true);
        }
        else
        {
            skillTriggerRoots[1].SetActive(false);
        }

        // The icon choice uses the same moon, star, sun priority as panel 0.
        BoardModifier newReq = newSkill.GetSkillRequirement();
        if (newReq.gemModifiers[0] > 0)
        {
            skillResourceRequirementImages[1].sprite = moonSprite;
            skillResourceRequirementTexts[1].text = newReq.gemModifiers[0].ToString();
            skillResourceRequirementImages[1].gameObject.SetActive(true);
        }
        else if (newReq.gemModifiers[1] > 0)
        {
            skillResourceRequirementImages[1].sprite = starSprite;
            skillResourceRequirementTexts[1].text = newReq.gemModifiers[1].ToString();
            skillResourceRequirementImages[1].gameObject.SetActive(true);
        }
        else if (newReq.gemModifiers[2] > 0)
        {
            skillResourceRequirementImages[1].sprite = sunSprite;
            skillResourceRequirementTexts[1].text = newReq.gemModifiers[2].ToString();
            skillResourceRequirementImages[1].gameObject.SetActive(true);
        }
        else
        {
            skillResourceRequirementImages[1].gameObject.SetActive(false);
            skillResourceRequirementTexts[1].text = "";
        }

        // Retraining costs the gym's shardCost. The button is dimmed and disabled when the cost
        // exceeds the wallet's shards or the new level has already reached the maximum. A cost of
        // 10 with exactly 10 shards leaves it enabled.
        int shardCount = gymRef.gymBaseObj.shardCost;
        retrainText.text = "RETRAIN " + shardCount.ToString();
        if (shardCount > AxieSessionHelper.GetAccountWallet().shardAmount || newSkill.level >= maxSkillLevel)
        {
            retrainButtonGroup.interactable = false;
            retrainButtonGroup.alpha = 0.5f;
        }
        else
        {
            retrainButtonGroup.interactable = true;
            retrainButtonGroup.alpha = 1f;
        }

        // This runs after all rows are toggled so the sizes reflect the final visibility.
        ForceRecalculate();
    }

    /// <summary>
    /// Temporarily disables the three layout groups and forces a canvas update. It then computes
    /// their vertical layout input and applies the three content size fitters in order from the
    /// skill group down to the old and new panels. Finally it re-enables the groups so later
    /// changes lay out normally again.
    /// </summary>
    public void ForceRecalculate()
    {
        skillGroupVerticalLayoutGroup.enabled = false;
        oldSkillVerticalLayoutGroup.enabled = false;
        newSkillVerticalLayoutGroup.enabled = false;
        Canvas.ForceUpdateCanvases();
        skillGroupVerticalLayoutGroup.CalculateLayoutInputVertical();
        oldSkillVerticalLayoutGroup.CalculateLayoutInputVertical();
        newSkillVerticalLayoutGroup.CalculateLayoutInputVertical();
        skillGroupContentSizeFitter.SetLayoutVertical();
        oldSkillContentSizeFitter.SetLayoutVertical();
        newSkillContentSizeFitter.SetLayoutVertical();
        skillGroupVerticalLayoutGroup.enabled = true;
        oldSkillVerticalLayoutGroup.enabled = true;
        newSkillVerticalLayoutGroup.enabled = true;
    }

    //Front End
    public void DisplayDojoResult()
    {
        // This only reveals the panel and does not refresh its content, so InitializeDojoResult
        // must already have run.
        dojoResultPanel.SetActive(true);
    }

    /// <summary>
    /// Plays the click sound and hides the panel, the same as HideDojoResult.
    /// </summary>
    public void InitiateHideDojoResult()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("ButtonClick");
        dojoResultPanel.SetActive(false);
    }

    public void HideDojoResult()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("ButtonClick");
        dojoResultPanel.SetActive(false);
    }
}
