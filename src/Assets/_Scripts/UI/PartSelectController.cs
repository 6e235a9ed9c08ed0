/*
 * Drives the part selection screen. It loads a list of axies from AxieSessionHelper, shows one
 * axie at a time with its six parts, and lists the skill rows of the selected part from its
 * current level up to the maximum part level. Every method shares four fields: axieList,
 * axieIndex, partIndex and evoLevelIndex. The filter buttons set evoLevelIndex to 1, 2 or 4, where
 * 4 means morph. Each navigation or filter handler updates those fields and then refreshes;
 * RefreshAxieDisplay ends in RefreshPartDisplay, and that ends in ForceScrollRectMax.
 * ConfirmPartSelection stores the chosen axie and part in the session and hands control to the
 * dojo selection controller.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DarkTonic.MasterAudio;

public class PartSelectController : MonoBehaviour
{
    [Header("Panel")]
    public GameObject partSelectPanel;

    [Header("Canvas")]
    public DojoSelectionController dojoSelectionController;

    [Header("Part")]
    public Image[] partImages;
    public TextMeshProUGUI[] partLevelTexts;
    public GameObject[] partSelectedRoots;

    [Header("Axie")]
    public Image axieCharacterImage;
    public AxieMixerController axieMixer;
    public TextMeshProUGUI axieLevelText;
    public TextMeshProUGUI axieNameText;

    [Header("Skill")]
    public ScrollRect skillScrollRect;
    public VerticalLayoutGroup skillVerticalLayoutGroup;
    /// <summary>
    /// The skill arrays are indexed by skill level minus one, so each needs at least
    /// AxieDatabaseHelper.GetMaxPartLevel() entries.
    /// </summary>
    public GameObject[] skillRoots;
    public CanvasGroup[] skillGroups;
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

    [Header("Axie Class")]
    public Image axieClassImage;
    public Image axieBaseAffinityImage;
    /// <summary>
    /// The three affinity sprites are also reused as skill resource icons: gemModifiers index 0
    /// shows moon, index 1 shows star and index 2 shows sun.
    /// </summary>
    public Sprite moonSprite;
    public Sprite sunSprite;
    public Sprite starSprite;

    [Header("Button")]
    public Button trainButton;

    [Header("Evo Filter")]
    public List<Image> partStage1GemImages;
    public List<Image> partStage2GemImages;
    public List<Image> partStage3GemImages;

    [Header("Scroll Root")]
    public List<GameObject> partScrollOnRoots;
    public List<GameObject> partScrollOffRoots;

    [Header("Filter")]
    public GameObject evoLevel1FilterFocused;
    public GameObject evoLevel1FilterSelect;
    public GameObject evoLevel2FilterFocused;
    public GameObject evoLevel2FilterSelect;
    public GameObject evoLevelMorphFilterFocused;
    public GameObject evoLevelMorphFilterSelect;

    //variables
    public List<Axie> axieList; //list of axies
    public int axieIndex; //which axie user selected
    public int partIndex; //which part user selected
    /// <summary>
    /// Only 1, 2 and 4 are assigned here. A value of 1 or 2 goes to SkillDescHelper.GetPartId, and
    /// 4 selects the part's morphPartId.
    /// </summary>
    public int evoLevelIndex = 1; //which evo level the user has selected

    //functions
    public void InitializeAndDisplayPartSelectionAxies()
    {
        //initialize axies for part selection
        InitializePartSelectionAxies();
        // The axie data and displays are filled before the panel is made active.
        DisplayPartSelectPanel();
    }

    /// <summary>
    /// If axieList comes back empty, the axieList[0] lookup in RefreshAxieDisplay throws.
    /// </summary>
    public void InitializePartSelectionAxies()
    {
        //get axies from axie session helper
        if (AxieSessionHelper.GetShowStarterAxies())
            axieList = AxieSessionHelper.GetAxieList();
        else
            axieList = AxieSessionHelper.GetAxieListWithoutStarterAxies();

        // The indices are reset because the freshly loaded list may hold different axies than the
        // last one shown.
        axieIndex = 0; //reset to 0
        partIndex = 0; //reset to 0
        evoLevelIndex = 1; //reset to 1
        RefreshAxieDisplay(); //refresh axie display
    }

    /// <summary>
    /// Unlike InitializePartSelectionAxies, this keeps axieIndex, partIndex and evoLevelIndex, so
    /// the same positions are shown against the reloaded list.
    /// </summary>
    public void ReloadAxieFromSession()
    {
        //reload part list
        if (AxieSessionHelper.GetShowStarterAxies())
            axieList = AxieSessionHelper.GetAxieList();
        else
            axieList = AxieSessionHelper.GetAxieListWithoutStarterAxies();

        RefreshAxieDisplay(); //refresh axie display
    }

    /// <summary>
    /// The selected part is read first only to decide whether the morph filter button should be
    /// offered.
    /// </summary>
    public void SelectPart1EvoFilter()
    {
        //get part
        Part selectedPart = axieList[axieIndex].parts[partIndex];

        //play sound
        MasterAudio.PlaySoundAndForget("ButtonClick");

        //turn off evo level buttons
        evoLevelIndex = 1;
        // Level 1 becomes focused and level 2 becomes clickable.
        evoLevel1FilterFocused.SetActive(true);
        evoLevel1FilterSelect.SetActive(false);
        evoLevel2FilterFocused.SetActive(false);
        evoLevel2FilterSelect.SetActive(true);

        //check morph
        if (StringUtil.IsNotBlank(selectedPart.morphPartId))
        {
            evoLevelMorphFilterFocused.SetActive(false);
            evoLevelMorphFilterSelect.SetActive(true);
        }
        else
        {
            evoLevelMorphFilterFocused.SetActive(false);
            evoLevelMorphFilterSelect.SetActive(false);
        }

        RefreshPartDisplay(); //refresh
    }

    /// <summary>
    /// Mirrors SelectPart1EvoFilter with the roles of level 1 and level 2 swapped.
    /// </summary>
    public void SelectPart2EvoFilter()
    {
        Part selectedPart = axieList[axieIndex].parts[partIndex];

        //play sound
        MasterAudio.PlaySoundAndForget("ButtonClick");

        //turn off evo level buttons
        evoLevelIndex = 2;
        evoLevel1FilterFocused.SetActive(false);
        evoLevel1FilterSelect.SetActive(true);
        evoLevel2FilterFocused.SetActive(true);
        evoLevel2FilterSelect.SetActive(false);

        //check morph
        if (StringUtil.IsNotBlank(selectedPart.morphPartId))
        {
            evoLevelMorphFilterFocused.SetActive(false);
            evoLevelMorphFilterSelect.SetActive(true);
        }
        else
        {
            evoLevelMorphFilterFocused.SetActive(false);
            evoLevelMorphFilterSelect.SetActive(false);
        }

        RefreshPartDisplay(); //refresh
    }

    /// <summary>
    /// The part's morph id is not checked here. If the active part has none, RefreshPartDisplay
    /// switches back to level 1.
    /// </summary>
    public void SelectPartMorphFilter()
    {
        //play sound
        MasterAudio.PlaySoundAndForget("ButtonClick");

        //turn off evo level buttons
        evoLevelIndex = 4;
        evoLevel1FilterFocused.SetActive(false);
        evoLevel1FilterSelect.SetActive(true);
        evoLevel2FilterFocused.SetActive(false);
        evoLevel2FilterSelect.SetActive(true);
        evoLevelMorphFilterFocused.SetActive(true);
        evoLevelMorphFilterSelect.SetActive(false);

        RefreshPartDisplay(); //refresh
    }

    /// <summary>
    /// Wraps to the last axie. For example, with 3 axies, index 0 becomes -1 and then 2. partIndex
    /// and evoLevelIndex carry over to the new axie.
    /// </summary>
    public void PrevAxie()
    {
        //play sound
        MasterAudio.PlaySoundAndForget("ButtonClick");

        axieIndex--;
        if (axieIndex < 0) axieIndex = axieList.Count - 1;

        RefreshAxieDisplay(); //refresh
    }

    /// <summary>
    /// Wraps to the first axie. For example, with 3 axies, index 2 becomes 3 and then 0.
    /// </summary>
    public void NextAxie()
    {
        //play sound
        MasterAudio.PlaySoundAndForget("ButtonClick");

        axieIndex++;
        if (axieIndex >= axieList.Count) axieIndex = 0;

        RefreshAxieDisplay(); //refresh
    }

    /// <summary>
    /// The index is stored without a range check. RefreshPartDisplay uses it to look up the active
    /// part and to mark which of the six slots is selected.
    /// </summary>
    public void SelectPart(int selectedPartIndex)
    {
        //play sound
        MasterAudio.PlaySoundAndForget("ButtonClick");

        partIndex = selectedPartIndex; //set part index
        RefreshPartDisplay(); //refresh
    }

    public void RefreshAxieDisplay()
    {
        Axie selectedAxie = axieList[axieIndex];

        // The mixer must hold the new axie before InitiateMix is called, so the mix is built from
        // the right data.
        axieMixer.axie = selectedAxie; //update reference
        axieMixer.InitiateMix(); //refresh

        axieNameText.text = selectedAxie.name; //update name
        axieLevelText.text = selectedAxie.level.ToString(); //update level

        axieClassImage.sprite = selectedAxie.axieBase.classSprite; //update class
        // An affinity other than Moon, Sun or Star leaves the sprite from the previous axie in
        // place.
        if (selectedAxie.axieBase.baseAffinity.Equals(AxieGemType.Moon)) axieBaseAffinityImage.sprite = moonSprite;
        else if (selectedAxie.axieBase.baseAffinity.Equals(AxieGemType.Sun)) axieBaseAffinityImage.sprite = sunSprite;
        else if (selectedAxie.axieBase.baseAffinity.Equals(AxieGemType.Star)) axieBaseAffinityImage.sprite = starSprite;

        RefreshPartDisplay(); //refresh
    }

    public void RefreshPartDisplay()
    {
        Axie selectedAxie = axieList[axieIndex]; //get axie

        //iterate through parts of selected axies
        for (int i = 0; i < 6; i++)
        {
            Part selectedPart = selectedAxie.parts[i]; //get part image

            //check for morph
            bool isMorph = StringUtil.IsNotBlank(selectedPart.morphPartId);

            //get
            int evoLevel = selectedPart.evoLevel;

            partLevelTexts[i].text = "Lv " + selectedPart.level.ToString();
            partImages[i].sprite = selectedPart.partBase.image; //display part image

            //check
            if (i == partIndex) partSelectedRoots[i].SetActive(true);
            else partSelectedRoots[i].SetActive(false);

            //update evo gem sprites
            Sprite classSprite = AxieDatabaseHelper.GetPartGemSprite(selectedPart.partBase.partClass);
            // The None-class gem sprite fills the stages a part has not reached yet.
            Sprite noneSprite = AxieDatabaseHelper.GetPartGemSprite(AxieClass.None);
            // Gems fill from stage 1 upward. For example, evoLevel 2 gives class, class, none. Any
            // value other than 2 or 3, including 1 and 0, fills only stage 1.
            if (evoLevel == 3)
            {
                partStage1GemImages[i].sprite = classSprite;
                partStage2GemImages[i].sprite = classSprite;
                partStage3GemImages[i].sprite = classSprite;
            }
            else if (evoLevel == 2)
            {
                partStage1GemImages[i].sprite = classSprite;
                partStage2GemImages[i].sprite = classSprite;
                partStage3GemImages[i].sprite = noneSprite;
            }
            else
            {
                partStage1GemImages[i].sprite = classSprite;
                partStage2GemImages[i].sprite = noneSprite;
                partStage3GemImages[i].sprite = noneSprite;
            }

            //check morph
            if (isMorph)
            {
                partScrollOnRoots[i].SetActive(true);
                partScrollOffRoots[i].SetActive(false);
            }
            else
            {
                // Parts without a morph hide both scroll roots, so the off root is never turned on
                // here.
                partScrollOnRoots[i].SetActive(false);
                partScrollOffRoots[i].SetActive(false);
            }
        }

        //get skills of active part
        Part activePart = selectedAxie.parts[partIndex];
        bool isActivePartMorph = StringUtil.IsNotBlank(activePart.morphPartId);

        //fall back to evo level 1 when the active part has no morph
        if (!isActivePartMorph && evoLevelIndex == 4)
        {
            evoLevelIndex = 1;
            evoLevel1FilterFocused.SetActive(true);
            evoLevel1FilterSelect.SetActive(false);
            evoLevel2FilterFocused.SetActive(false);
            evoLevel2FilterSelect.SetActive(true);
            evoLevelMorphFilterFocused.SetActive(false);
            evoLevelMorphFilterSelect.SetActive(false);
        }

        int maxPartLevel = AxieDatabaseHelper.GetMaxPartLevel();
        int activeLevel = activePart.level;

        // i is zero-based, so row i shows skill level i + 1.
        for (int i = 0; i < maxPartLevel; i++)
        {
            // Rows below the part's current level are hidden. For example, with level 3 and a max
            // of 5, rows 0 and 1 are hidden, row 2 is current, and rows 3 and 4 are upcoming.
            int displayLevel = activeLevel - 1;
            //check - showing from current level onward
            if (i >= displayLevel)
            {
                /** Iterate through list of skill roots **/
                //get active part
                PartBase activePartBase = AxieDatabaseHelper.GetPartBase(isActivePartMorph && evoLevelIndex == 4 ? activePart.morphPartId : SkillDescHelper.GetPartId(activePart.id, evoLevelIndex));

                // A null skill leaves this row's objects untouched, so the row keeps whatever
                // state an earlier refresh gave it.
                AxieSkillBase skill = AxieDatabaseHelper.GetAxieSkillBase(activePartBase, i + 1);

                //check for skill
                if (skill != null)
                {
                    //check progression
                    if (i == displayLevel)
                    {
                        //active
                        skillGroups[i].alpha = 1;

                        //check max
                        if (i >= maxPartLevel - 1)
                        {
                            skillExpBarSliders[i].minValue = 0;
                            skillExpBarSliders[i].maxValue = 1;
                            skillExpBarSliders[i].value = 1;
                            skillExpBarTexts[i].text = "MAXED";

                            //disable
                            trainButton.gameObject.SetActive(false);
                        }
                        else
                        {
                            // The bar runs from 0 to GetPartExpRequired(i) and is filled with the
                            // part's current exp. For example, 40 exp against 100 required reads
                            // "40/100". The train button is then shown.
                            Part requestedSelectedPart = activePart;

                            //update exp bar
                            int expRequired = AxieDatabaseHelper.GetPartExpRequired(i);
                            skillExpBarSliders[i].minValue = 0;
                            skillExpBarSliders[i].maxValue = expRequired;
                            skillExpBarSliders[i].value = requestedSelectedPart.exp;
                            skillExpBarTexts[i].text = requestedSelectedPart.exp.ToString() + "/" + expRequired.ToString();

                            //activate train button
                            trainButton.gameObject.SetActive(true);
                        }

                    }
                    else
                    {
                        //upcoming levels
                        skillGroups[i].alpha = 0.5f;

                        //check max
                        if (i >= maxPartLevel - 1)
                        {
                            skillExpBarSliders[i].minValue = 0;
                            skillExpBarSliders[i].maxValue = 1;
                            skillExpBarSliders[i].value = 1;
                            skillExpBarTexts[i].text = "MAX";
                        }
                        else
                        {
                            //update exp bar
                            int expRequired = AxieDatabaseHelper.GetPartExpRequired(i);
                            skillExpBarSliders[i].minValue = 0;
                            skillExpBarSliders[i].maxValue = 1;
                            skillExpBarSliders[i].value = 0;
                            skillExpBarTexts[i].text = 0.ToString() + "/" + expRequired.ToString();
                        }
                    }

                    //check for skill effects, only show those that have descriptions
                    string activeEffect = skill.GetActiveSkillEffectDesc();
                    string passiveEffect = skill.GetPassiveSkillEffectDesc();
                    string triggerEffect = skill.GetTriggerSkillEffectDesc();
                    if (activeEffect.Length > 0 && !activeEffect.Equals("None"))
                    {
                        skillActiveDescTexts[i].text = activeEffect;
                        skillActiveRoots[i].SetActive(true);
                    }
                    else skillActiveRoots[i].SetActive(false);

                    if (passiveEffect.Length > 0 && !passiveEffect.Equals("None"))
                    {
                        skillPassiveDescTexts[i].text = passiveEffect;
                        skillPassiveRoots[i].SetActive(true);
                    }
                    else skillPassiveRoots[i].SetActive(false);

                    if (triggerEffect.Length > 0 && !triggerEffect.Equals("None"))
                    {
                        skillTriggerDescTexts[i].text = triggerEffect;
                        skillTriggerRoots[i].SetActive(true);
                    }
                    else skillTriggerRoots[i].SetActive(false);

                    //update resource requirement
                    BoardModifier boardModifier = skill.GetSkillRequirement();
                    if (boardModifier.gemModifiers[0] > 0)
                    {
                        skillResourceRequirementImages[i].sprite = moonSprite;
                        skillResourceRequirementTexts[i].text = boardModifier.gemModifiers[0].ToString();
                        skillResourceRequirementImages[i].gameObject.SetActive(true);
                    }
                    else if (boardModifier.gemModifiers[1] > 0)
                    {
                        skillResourceRequirementImages[i].sprite = starSprite;
                        skillResourceRequirementTexts[i].text = boardModifier.gemModifiers[1].ToString();
                        skillResourceRequirementImages[i].gameObject.SetActive(true);
                    }
                    else if (boardModifier.gemModifiers[2] > 0)
                    {
                        skillResourceRequirementImages[i].sprite = sunSprite;
                        skillResourceRequirementTexts[i].text = boardModifier.gemModifiers[2].ToString();
                        skillResourceRequirementImages[i].gameObject.SetActive(true);
                    }
                    else //none requirement
                    {
                        skillResourceRequirementImages[i].gameObject.SetActive(false);
                        skillResourceRequirementTexts[i].text = "";
                    }

                    skillLevelTexts[i].text = "Lv " + (i + 1).ToString();
                    // The name comes from the part base resolved for the chosen filter, so the
                    // morph filter shows the morph part's name.
                    skillNameTexts[i].text = activePartBase.partName;

                    //activate
                    skillRoots[i].SetActive(true);
                }
            }
            else
            {
                skillRoots[i].SetActive(false);
            }
        }

        //check morph selection
        if (isActivePartMorph && evoLevelIndex != 4)
        {
            evoLevelMorphFilterFocused.SetActive(false);
            evoLevelMorphFilterSelect.SetActive(true);
        }

        ForceScrollRectMax(); //force scroll rect
    }

    /// <summary>
    /// The layout group is switched off and a canvas update is forced. The content's layout and
    /// size fitter are then recomputed so its height matches the rows just shown or hidden. A
    /// normalized position of 1 scrolls to the top before the group is switched back on. The
    /// content must carry a VerticalLayoutGroup and a ContentSizeFitter, or GetComponent returns
    /// null.
    /// </summary>
    public void ForceScrollRectMax()
    {
        //reset canvas
        skillVerticalLayoutGroup.enabled = false;
        Canvas.ForceUpdateCanvases();
        skillScrollRect.content.GetComponent<VerticalLayoutGroup>().CalculateLayoutInputVertical();
        skillScrollRect.content.GetComponent<ContentSizeFitter>().SetLayoutVertical();
        skillScrollRect.verticalNormalizedPosition = 1;
        skillVerticalLayoutGroup.enabled = true;
    }

    public void DisplayPartSelectPanel()
    {
        //play sound
        MasterAudio.PlaySoundAndForget("ButtonClick");

        //display panel
        partSelectPanel.SetActive(true);
    }

    /// <summary>
    /// Plays the click sound and then hides the panel; HidePartSelectPanel hides it without any
    /// sound.
    /// </summary>
    public void ClosePartSelectPanel()
    {
        //play sound
        MasterAudio.PlaySoundAndForget("ButtonClick");

        HidePartSelectPanel();
    }

    public void HidePartSelectPanel()
    {
        partSelectPanel.SetActive(false);
    }

    /// <summary>
    /// Stores the axie and its part in the session before dojo selection starts.
    /// </summary>
    public void ConfirmPartSelection()
    {
        //get
        Axie curAxie = axieList[axieIndex];
        Part curPart = curAxie.parts[partIndex];

        //play sound
        MasterAudio.PlaySoundAndForget("ButtonClick");

        //store in session
        AxieSessionHelper.SetTrainingAxie(curAxie);
        AxieSessionHelper.SetTrainingPart(curPart);

        //begin dojo selection
        dojoSelectionController.InitializeDojoSelection();
    }
}
