/*
 * Shows one axie from a list at a time. RefreshAxieUI recalculates that axie's stats with an empty
 * modifier, writes the values and rates, and draws each part's image, skill name and level. Prev
 * and Next move the index and redraw. Their buttons show only when the neighbouring entry exists
 * and isn't null.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DarkTonic.MasterAudio;

// The axie card opened from the team screen: one axie of a list at a time, with its parts' skills and stats.
public class AxieDetailsController : MonoBehaviour
{
    public GameObject axieDetailsRoot;
    public AxieMixerController axieMixer;
    public Image axieClassImage;
    public TextMeshProUGUI axieNameText;
    public TextMeshProUGUI axieLevelText;
    public TextMeshProUGUI axieSpiritGradeText;
    public TextMeshProUGUI maxHealthText;
    public TextMeshProUGUI damageText;
    public TextMeshProUGUI dodgeRateText;
    public TextMeshProUGUI accRateText;
    public TextMeshProUGUI critRateText;
    public TextMeshProUGUI defenseRateText;
    public Image[] partImages;
    public TextMeshProUGUI[] partNameTexts;
    public TextMeshProUGUI[] partLevelTexts;
    public GameObject prevButtonRoot;
    public GameObject nextButtonRoot;

    public List<AxieState> axieStates;
    public int axieIndex;

    public void InitiateAxieUIList(List<AxieState> axieStates, int index, bool isSelectable)
    {
        this.axieStates = axieStates;
        axieIndex = index;
        RefreshAxieUI();
    }

    public void RefreshAxieUI()
    {
        AxieState axieState = axieStates[axieIndex];
        Axie axie = axieState.axie;

        axieMixer.axie = axie;
        axieMixer.InitiateMix();
        axieClassImage.sprite = axie.axieBase.classSprite;
        axieNameText.text = axie.name;
        axieLevelText.text = axie.level.ToString();
        axieSpiritGradeText.text = axie.spiritGrade.ToString();

        // CalculateStats runs on the shared AxieState, so its stat fields are overwritten with
        // values computed without any modifier.
        axieState.CalculateStats(new StatModifier());
        axieState.CalculateBattlePower();
        maxHealthText.text = axieState.maxHealth.ToString();
        damageText.text = axieState.damagePower.ToString();
        // The "#%" format multiplies by 100 and shows no decimals; for example, 0.25 is shown as
        // "25%".
        dodgeRateText.text = axieState.dodgeFactor.ToString("#%");
        accRateText.text = axieState.accuracyFactor.ToString("#%");
        critRateText.text = axieState.criticalFactor.ToString("#%");
        defenseRateText.text = axieState.defenseFactor.ToString("#%");

        for (int i = 0; i < axie.parts.Length; i++)
        {
            Part part = axie.parts[i];
            AxieSkillBase axieSkillBase = part.GetAxieSkillBase(axie.isMonster);
            partImages[i].sprite = part.partBase.image;
            partNameTexts[i].text = axieSkillBase.partName;
            partLevelTexts[i].text = "Lv " + axieSkillBase.level;
        }

        // A missing or null neighbour hides its button, which is what keeps PrevAxie and NextAxie
        // inside the list.
        prevButtonRoot.SetActive(axieIndex > 0 && axieStates[axieIndex - 1] != null);
        nextButtonRoot.SetActive(axieIndex < axieStates.Count - 1 && axieStates[axieIndex + 1] != null);
    }

    public void PrevAxie()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        // There is no bounds check here; the index stays valid only because the button is hidden
        // at the first entry.
        axieIndex = axieIndex - 1;
        RefreshAxieUI();
    }

    public void NextAxie()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        axieIndex = axieIndex + 1;
        RefreshAxieUI();
    }

    public void DisplayAxieDetailsPanel()
    {
        axieDetailsRoot.SetActive(true);
    }

    public void CloseAxieDetailsPanel()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        // Closing by button plays the click sound; HideAxieDetailsPanel hides the panel without
        // it.
        HideAxieDetailsPanel();
    }

    public void HideAxieDetailsPanel()
    {
        axieDetailsRoot.SetActive(false);
    }
}
