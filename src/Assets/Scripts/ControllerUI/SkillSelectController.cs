/*
 * Lets the player choose which skill a part uses on a team slot, and at which level.
 * AxieSessionHelper stores the choice as a string per slot and part. Its first digit is the skill
 * index and its second the level, and 0 means falling back to the part's own evoLevel or level.
 * InitiateSkillSelection reads that choice, RefreshSkillSelection builds up to three cards (first
 * stage, second stage and morph variant) for the level in view, and SelectSkill writes a new
 * choice and updates the equipment and team views.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;
using TMPro;
using SkyMavis.AxieMixer;

using DarkTonic.MasterAudio;

public class SkillSelectController : MonoBehaviour
{

    #region Variables

    public GameObject skillSelectRoot;

    public ScrollRect scrollRect;
    public GameObject skillSelectContentRoot;
    public GameObject skillSelectPrefab;

    /// <summary>
    /// One canvas group per level button. RefreshLevelSelection enables only levels up to the
    /// part's level, leaving out the one in view.
    /// </summary>
    public CanvasGroup[] levelSelectCanvasGroups;

    public GameObject[] levelSelectedRoots;

    /// <summary>
    /// Cards keyed by (int)SkillIndex First, Second or Morph, rebuilt by each
    /// RefreshSkillSelection; RefreshSelectionStatus looks up the highlighted card by these keys.
    /// </summary>
    public Dictionary<int, SkillSelectNodeController> skillSelectNodeControllerMap;

    public EditTeamController editTeamController;
    public AxieEquipmentController axieEquipmentController;

    /// <summary>
    /// viewLevelIndex is the level whose skill text is shown, while selectedLevelIndex and
    /// selectedSkillIndex mirror the stored choice. The two differ while the player browses other
    /// levels.
    /// </summary>
    public int viewLevelIndex;
    public int selectedLevelIndex;
    public int selectedSkillIndex;
    /// <summary>
    /// True when the part has a morph id and the stored skill index is 0 or Morph, so an unset
    /// choice on a morphing part selects the morph card.
    /// </summary>
    public bool useMorphPart;

    public int slotIndex;
    public int partIndex;
    public Part partRef;

    #endregion

    /// <summary>
    /// Must run before the other methods, because they read partRef and slotIndex. Only the first
    /// two characters of the stored string are read, so each index is a single digit. "23" selects
    /// skill 2 at level 3, while "00" falls back to part.evoLevel and part.level.
    /// </summary>
    public void InitiateSkillSelection(int slotIndex, int partIndex, Part part)
    {
        this.slotIndex = slotIndex;
        this.partIndex = partIndex;
        partRef = part;

        string skillAndLevelIndex = AxieSessionHelper.GetCurrentEditTeamSkillBySlotAndPartIndex(this.slotIndex, this.partIndex);
        int skillIndex = int.Parse(skillAndLevelIndex.Substring(0, 1));
        int levelIndex = int.Parse(skillAndLevelIndex.Substring(1, 1));

        useMorphPart = StringUtil.IsNotBlank(partRef.morphPartId) && (skillIndex == 0 || skillIndex == (int) SkillIndex.Morph);

        selectedSkillIndex = skillIndex > 0 ? skillIndex : part.evoLevel;
        selectedLevelIndex = levelIndex > 0 ? levelIndex : part.level;
        // The view starts at the selected level, so the chosen card shows as selected on opening.
        viewLevelIndex = selectedLevelIndex;
        RefreshSkillSelection();

        RefreshLevelSelection();

        DisplaySkillSelect();
    }

    /// <summary>
    /// Rebuilds the cards for viewLevelIndex. A stage card appears only when
    /// SkillDescHelper.GetPartId gives an id found in the database, and the morph card only when
    /// the part has a morph id.
    /// </summary>
    public void RefreshSkillSelection()
    {
        skillSelectContentRoot.SetActive(false);

        RemoveAllNodes();
        skillSelectNodeControllerMap = new Dictionary<int, SkillSelectNodeController>();

        bool isPartMorphing = StringUtil.IsNotBlank(partRef.morphPartId);
        int partLevel = partRef.level;

        string skillPartId1 = SkillDescHelper.GetPartId(partRef.id, 1);
        string skillPartId2 = SkillDescHelper.GetPartId(partRef.id, 2);

        PartBase skillPartBase1 = AxieDatabaseHelper.GetPartBase(skillPartId1);
        PartBase skillPartBase2 = AxieDatabaseHelper.GetPartBase(skillPartId2);

        if (skillPartBase1 != null)
        {
            AxieSkillBase skillPartBase1AxieSkill = AxieDatabaseHelper.GetAxieSkillBase(skillPartBase1, viewLevelIndex);
            AxieClass axieClass = skillPartBase1.partClass;

            // The first-stage card is highlighted only when no morph skill is in use, it is the
            // stored skill, and the view level equals the stored level.
            bool isItemSelected = !useMorphPart && (selectedSkillIndex == (int) SkillIndex.First && viewLevelIndex == selectedLevelIndex);
            // Levels above the part's own level are shown ambered, e.g. a level 2 part viewed at
            // level 3.
            bool isAmbered = viewLevelIndex > partLevel;

            GameObject skillSelectObject = Instantiate(skillSelectPrefab, skillSelectContentRoot.transform.position, skillSelectContentRoot.transform.rotation, skillSelectContentRoot.transform);
            SkillSelectNodeController skillSelectNodeController = skillSelectObject.GetComponent<SkillSelectNodeController>();
            skillSelectNodeController.SetSkillBase(this, skillPartBase1AxieSkill, axieClass, skillPartBase1.partName, partIndex, (int) SkillIndex.First, 1, viewLevelIndex, isItemSelected, isAmbered);
            skillSelectNodeControllerMap.Add((int) SkillIndex.First, skillSelectNodeController);
            skillSelectObject.SetActive(true);
        }

        if (skillPartBase2 != null)
        {
            AxieSkillBase skillPartBase2AxieSkill = AxieDatabaseHelper.GetAxieSkillBase(skillPartBase2, viewLevelIndex);
            AxieClass axieClass = skillPartBase2.partClass;

            bool isItemSelected = !useMorphPart && (selectedSkillIndex == (int) SkillIndex.Second && viewLevelIndex == selectedLevelIndex);
            // The second stage is also ambered whenever the part's evoLevel is 1 or lower,
            // whatever the level in view.
            bool isAmbered = !(partRef.evoLevel > 1) || viewLevelIndex > partLevel;

            GameObject skillSelectObject = Instantiate(skillSelectPrefab, skillSelectContentRoot.transform.position, skillSelectContentRoot.transform.rotation, skillSelectContentRoot.transform);
            SkillSelectNodeController skillSelectNodeController = skillSelectObject.GetComponent<SkillSelectNodeController>();
            skillSelectNodeController.SetSkillBase(this, skillPartBase2AxieSkill, axieClass, skillPartBase2.partName, partIndex, (int) SkillIndex.Second, 2, viewLevelIndex, isItemSelected, isAmbered);
            skillSelectNodeControllerMap.Add((int) SkillIndex.Second, skillSelectNodeController);
            skillSelectObject.SetActive(true);
        }

        // Inside this branch isPartMorphing is true, so the morph card is never ambered. It is
        // highlighted whenever useMorphPart is set, regardless of the level in view, and its evo
        // level is read from the morph id.
        if (StringUtil.IsNotBlank(partRef.morphPartId))
        {
            PartBase skillPartBaseMorph = AxieDatabaseHelper.GetPartBase(partRef.morphPartId);
            int skillMorphEvoLevel = SkillDescHelper.GetEvoLevel(partRef.morphPartId);

            AxieSkillBase skillPartBaseMorphAxieSkill = AxieDatabaseHelper.GetAxieSkillBase(skillPartBaseMorph, viewLevelIndex);
            AxieClass axieClass = skillPartBaseMorph.partClass;

            bool isItemSelected = useMorphPart;
            bool isAmbered = !isPartMorphing;

            GameObject skillSelectObject = Instantiate(skillSelectPrefab, skillSelectContentRoot.transform.position, skillSelectContentRoot.transform.rotation, skillSelectContentRoot.transform);
            SkillSelectNodeController skillSelectNodeController = skillSelectObject.GetComponent<SkillSelectNodeController>();
            skillSelectNodeController.SetSkillBase(this, skillPartBaseMorphAxieSkill, axieClass, skillPartBaseMorph.partName, partIndex, (int)SkillIndex.Morph, skillMorphEvoLevel, viewLevelIndex, isItemSelected, isAmbered);
            skillSelectNodeControllerMap.Add((int)SkillIndex.Morph, skillSelectNodeController);
            skillSelectObject.SetActive(true);
        }

        skillSelectContentRoot.SetActive(true);
    }

    /// <summary>
    /// Changes only what is viewed; the stored choice stays the same until SelectSkill.
    /// </summary>
    public void SelectLevel(int levelIndex)
    {
        viewLevelIndex = levelIndex;
        RefreshSkillSelection();

        RefreshLevelSelection();
    }

    /// <summary>
    /// Settles the layout now and scrolls to the top, which is 1 on ScrollRect's normalized scale.
    /// </summary>
    public void ForceScrollRectMin()
    {
        Canvas.ForceUpdateCanvases();
        scrollRect.content.GetComponent<VerticalLayoutGroup>().CalculateLayoutInputVertical();
        scrollRect.content.GetComponent<ContentSizeFitter>().SetLayoutVertical();

        scrollRect.verticalNormalizedPosition = 1;
    }

    /// <summary>
    /// DestroyImmediate removes old cards at once so only the new ones are laid out; the map is
    /// replaced by the caller right after.
    /// </summary>
    public void RemoveAllNodes()
    {
        if (skillSelectNodeControllerMap != null)
        {
            foreach (int index in skillSelectNodeControllerMap.Keys)
            {
                DestroyImmediate(skillSelectNodeControllerMap[index].gameObject);
            }
        }
    }

    /// <summary>
    /// Stores the choice under this.slotIndex and the given partIndex, then updates the highlight
    /// and the other views. RefreshSelectionStatus reads it back with this.partIndex, so the two
    /// part indices are expected to match.
    /// </summary>
    public void SelectSkill(int skillIndex, int levelIndex, int partIndex)
    {
        MasterAudio.PlaySoundAndForget("ButtonClick", 1.0f);

        AxieSessionHelper.SetCurrentEditTeamSkill(this.slotIndex, partIndex, skillIndex, levelIndex);

        RefreshSelectionStatus();
        axieEquipmentController.RefreshAxieUI();
        editTeamController.ReloadTeamSkills();
    }

    /// <summary>
    /// Works out the selection the same way InitiateSkillSelection does, then highlights the card
    /// keyed by selectedSkillIndex. Unlike RefreshSkillSelection, it ignores which level is in
    /// view. The map must contain that key, or the indexer throws.
    /// </summary>
    public void RefreshSelectionStatus()
    {
        DeselectAll();
        string skillAndLevelIndex = AxieSessionHelper.GetCurrentEditTeamSkillBySlotAndPartIndex(this.slotIndex, this.partIndex);
        int skillIndex = int.Parse(skillAndLevelIndex.Substring(0, 1));
        int levelIndex = int.Parse(skillAndLevelIndex.Substring(1, 1));

        useMorphPart = StringUtil.IsNotBlank(partRef.morphPartId) && (skillIndex == 0 || skillIndex == (int) SkillIndex.Morph);
        selectedSkillIndex = skillIndex > 0 ? skillIndex : partRef.evoLevel;
        selectedLevelIndex = levelIndex > 0 ? levelIndex : partRef.level;

        skillSelectNodeControllerMap[selectedSkillIndex].ResetSelected(true);
    }

    /// <summary>
    /// For a level 2 part viewed at level 1: button 0 is disabled because it is current, button 1
    /// is enabled, and buttons from 2 on are disabled at 0.8 alpha.
    /// </summary>
    public void RefreshLevelSelection()
    {
        int partLevel = partRef.level;
        int activeIndex = viewLevelIndex - 1;

        for (int i = 0; i < levelSelectCanvasGroups.Length; i++)
        {
            if (i < partLevel && activeIndex != i)
            {
                levelSelectCanvasGroups[i].interactable = true;
                levelSelectCanvasGroups[i].alpha = 1f;
            }
            else
            {
                levelSelectCanvasGroups[i].interactable = false;
                levelSelectCanvasGroups[i].alpha = 0.8f;
            }
        }

        for (int i = 0; i < levelSelectedRoots.Length; i++)
        {
            if (activeIndex == i)
            {
                levelSelectedRoots[i].SetActive(true);
            } else {
                levelSelectedRoots[i].SetActive(false);
            }
        }
    }

    public void DeselectAll()
    {
        if (skillSelectNodeControllerMap.Keys != null)
        {
            foreach (int index in skillSelectNodeControllerMap.Keys)
            {
                skillSelectNodeControllerMap[index].ResetSelected(false);
            }
        }
    }

    /// <summary>
    /// Plays the click sound before showing the panel; HideSkillSelect is the silent form that
    /// CloseSkillSelect uses after its own click.
    /// </summary>
    public void DisplaySkillSelect()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick", 1.0f);
        skillSelectRoot.SetActive(true);
    }

    public void CloseSkillSelect()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick", 1.0f);
        HideSkillSelect();
    }

    public void HideSkillSelect()
    {
        skillSelectRoot.SetActive(false);
    }
}
