/*
 * Drives a browsable skill catalogue that shows one skill card at a time. The filter indices and
 * the view level live in public fields. Every change to them goes through RefreshSkillIndex, which
 * rereads the filter labels, destroys the old card, rebuilds filteredAxieSkillBaseList and creates
 * a card for the entry at viewPartIndex. The list is rebuilt from partBaseList in a fixed order:
 * stage first, then class, part type, active effect, passive effect, trigger event, trigger effect
 * and name. InitiateSkillIndex must run first, because it loads partBaseList and resets the
 * indices that the label lookups use.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SkyMavis.AxieMixer;

using DarkTonic.MasterAudio;

public class SkillIndexController : MonoBehaviour
{

    #region Variables

    /// <summary>
    /// Panel shown by DisplaySkillIndex and hidden by HideSkillIndex.
    /// </summary>
    public GameObject skillIndexRoot;

    public ScrollRect scrollRect;
    public GameObject skillIndexContentRoot;
    public GameObject skillIndexPrefab;

    /// <summary>
    /// One highlight object per level button; RefreshLevelSelection shows only the one at
    /// viewLevelIndex - 1.
    /// </summary>
    public GameObject[] levelSelectedRoots;

    public TextMeshProUGUI classFilterText;
    public TextMeshProUGUI partTypeFilterText;
    public TextMeshProUGUI stageFilterText;
    public TextMeshProUGUI activeFilterText;
    public TextMeshProUGUI passiveFilterText;

    public TextMeshProUGUI triggerEventFilterText;
    public TextMeshProUGUI triggerEffectFilterText;

    public TextMeshProUGUI skillCountText;

    public TMP_InputField filterNameInput;

    /// <summary>
    /// Holds the card built by RefreshSkillIndex under key 1, so that RemoveAllNodes can destroy it
    /// on the next refresh. It is null until the first refresh.
    /// </summary>
    public Dictionary<int, SkillIndexNodeController> skillIndexNodeControllerMap;

    /// <summary>
    /// Positions in the label arrays returned by AxieDatabaseHelper's Get...Filters methods. The
    /// matching Get...FilterValue method turns the same index into the value a filter step compares
    /// against. Each Prev/Next pair keeps its index inside its array's length by wrapping around.
    /// </summary>
    public int filterClassIndex;
    public int filterPartIndex;
    public int filterStageIndex;
    public int filterActiveIndex;
    public int filterPassiveIndex;

    public int filterTriggerEventIndex;
    public int filterTriggerEffectIndex;

    /// <summary>
    /// One-based skill level passed to GetAxieSkillBase; RefreshLevelSelection maps it onto the
    /// zero-based highlight array.
    /// </summary>
    public int viewLevelIndex;
    /// <summary>
    /// Zero-based position of the displayed card in filteredAxieSkillBaseList.
    /// </summary>
    public int viewPartIndex;

    /// <summary>
    /// Loaded once by InitiateSkillIndex; every filter pass starts again from this list, not from
    /// the previous result.
    /// </summary>
    public List<PartBase> partBaseList;

    /// <summary>
    /// Replaced on each FilterSkillBaseList call; each filter step assigns a new list instead of
    /// removing entries in place.
    /// </summary>
    public List<AxieSkillBase> filteredAxieSkillBaseList;

    #endregion

    #region Main Methods

    /// <summary>
    /// Sets up the catalogue: level view 1 and card position 0. The label refresh must come after
    /// the index reset, because it uses the indices directly as array positions.
    /// </summary>
    public void InitiateSkillIndex()
    {
        partBaseList = AxieDatabaseHelper.GetOriginalPartBaseList();

        filterClassIndex = 0;
        filterPartIndex = 0;
        filterStageIndex = 0;
        filterActiveIndex = 0;
        filterPassiveIndex = 0;
        filterTriggerEventIndex = 0;
        filterTriggerEffectIndex = 0;

        viewLevelIndex = 1;
        viewPartIndex = 0;

        RefreshFilterText();
        RefreshSkillIndex();

        // The highlight is refreshed after the card so it matches the viewLevelIndex set above.
        RefreshLevelSelection();
    }

    /// <summary>
    /// Each label is read straight from the helper's array, so an index outside that array's bounds
    /// throws; the Prev/Next methods keep every index in range.
    /// </summary>
    public void RefreshFilterText()
    {
        classFilterText.text = AxieDatabaseHelper.GetPartClassFilters()[filterClassIndex];
        partTypeFilterText.text = AxieDatabaseHelper.GetPartTypeFilters()[filterPartIndex];
        stageFilterText.text = AxieDatabaseHelper.GetPartStageFilters()[filterStageIndex];
        activeFilterText.text = AxieDatabaseHelper.GetActiveFilters()[filterActiveIndex];
        passiveFilterText.text = AxieDatabaseHelper.GetPassiveFilters()[filterPassiveIndex];
        triggerEventFilterText.text = AxieDatabaseHelper.GetTriggerEventFilters()[filterTriggerEventIndex];
        triggerEffectFilterText.text = AxieDatabaseHelper.GetTriggerEffectFilters()[filterTriggerEffectIndex];
    }

    /// <summary>
    /// InitiateListByStage creates a fresh list from partBaseList, and each later step narrows what
    /// the step before it left, so the stage step has to stay first.
    /// </summary>
    public void FilterSkillBaseList()
    {
        InitiateListByStage();
        FilterListByClass();
        FilterListByType();
        FilterListByActive();
        FilterListByPassive();
        FilterListByTriggerEvent();
        FilterListByTriggerEffect();
        FilterListBySkillName();

        // Keeps the shown position valid after narrowing. For example, viewing entry 5 when the
        // list now has 3 entries falls back to 0. An empty list also sets it to 0.
        if (viewPartIndex >= filteredAxieSkillBaseList.Count)
        {
            viewPartIndex = 0;
        }
        RefreshFilteredSkillCount();
    }

    /// <summary>
    /// Shows the one-based position over the total; viewPartIndex 2 with 12 entries gives "[3/12]".
    /// A missing or empty list clears the text.
    /// </summary>
    public void RefreshFilteredSkillCount()
    {
        if (filteredAxieSkillBaseList != null && filteredAxieSkillBaseList.Count > 0)
        {
            skillCountText.text = "[" + (viewPartIndex + 1).ToString() + "/" + filteredAxieSkillBaseList.Count.ToString() + "]";
        }
        else
        {
            skillCountText.text = "";
        }
    }

    /// <summary>
    /// Builds the starting list from every part base that is not marked "Chimera". For each one it
    /// asks SkillDescHelper.GetPartId for the stage-1 and/or stage-2 variant id, then adds the
    /// skill at viewLevelIndex for each variant found in the database.
    /// </summary>
    public void InitiateListByStage()
    {
        filteredAxieSkillBaseList = new List<AxieSkillBase>();

        int partStageFilterValue = AxieDatabaseHelper.GetPartStageFilterValue(filterStageIndex);

        foreach (PartBase partBase in partBaseList)
        {
            // A null specialType counts as not Chimera, so parts without a special type pass.
            if (partBase.specialType == null || !partBase.specialType.Equals("Chimera"))
            {
                // A stage filter value of 0 runs both blocks, 1 runs only this one and 2 only the
                // next. Any other value runs neither and leaves the list empty.
                if (partStageFilterValue == 0 || partStageFilterValue == 1)
                {
                    PartBase partBase1 = AxieDatabaseHelper.GetPartBase(SkillDescHelper.GetPartId(partBase.partId, 1));
                    // Variant ids with no database entry are skipped rather than added as null.
                    if (partBase1 != null)
                    {
                        AxieSkillBase partBaseAxieSkill = AxieDatabaseHelper.GetAxieSkillBase(partBase1, viewLevelIndex);
                        filteredAxieSkillBaseList.Add(partBaseAxieSkill);
                    }
                }
                if (partStageFilterValue == 0 || partStageFilterValue == 2)
                {
                    PartBase partBase2 = AxieDatabaseHelper.GetPartBase(SkillDescHelper.GetPartId(partBase.partId, 2));
                    if (partBase2 != null)
                    {
                        AxieSkillBase partBase2AxieSkill = AxieDatabaseHelper.GetAxieSkillBase(partBase2, viewLevelIndex);
                        filteredAxieSkillBaseList.Add(partBase2AxieSkill);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Keeps only skills whose part class equals the selected class. When the selected value is
    /// AxieClass.None, the list passes through unchanged and the new list is discarded.
    /// </summary>
    public void FilterListByClass()
    {
        List<AxieSkillBase> newAxieSkillBaseList = new List<AxieSkillBase>();
        AxieClass filterClassValue = AxieDatabaseHelper.GetPartClassFilterValue(filterClassIndex);

        if (!filterClassValue.Equals(AxieClass.None))
        {
            foreach (AxieSkillBase axieSkillBase in filteredAxieSkillBaseList)
            {
                AxieClass axieClass = axieSkillBase.partBase.partClass;
                if (filterClassValue.Equals(axieClass))
                {
                    newAxieSkillBaseList.Add(axieSkillBase);
                }
            }

            filteredAxieSkillBaseList = newAxieSkillBaseList;
        }
    }

    /// <summary>
    /// Keeps only skills whose part type equals the selected type; PartType.None leaves the list
    /// unchanged.
    /// </summary>
    public void FilterListByType()
    {
        List<AxieSkillBase> newAxieSkillBaseList = new List<AxieSkillBase>();
        PartType filterTypeValue = AxieDatabaseHelper.GetPartTypeFilterValue(filterPartIndex);

        if (!filterTypeValue.Equals(PartType.None))
        {
            foreach (AxieSkillBase axieSkillBase in filteredAxieSkillBaseList)
            {
                PartType partType = axieSkillBase.partBase.partType;
                if (filterTypeValue.Equals(partType))
                {
                    newAxieSkillBaseList.Add(axieSkillBase);
                }
            }

            filteredAxieSkillBaseList = newAxieSkillBaseList;
        }
    }

    /// <summary>
    /// Keeps skills with an active effect of the selected type. When a type is selected, skills
    /// whose activeEffects is null drop out; ActiveSkillEffectType.None leaves the list unchanged.
    /// </summary>
    public void FilterListByActive()
    {
        List<AxieSkillBase> newAxieSkillBaseList = new List<AxieSkillBase>();
        ActiveSkillEffectType filterActiveValue = AxieDatabaseHelper.GetActiveFilterValue(filterActiveIndex);

        if (!filterActiveValue.Equals(ActiveSkillEffectType.None))
        {
            foreach (AxieSkillBase axieSkillBase in filteredAxieSkillBaseList)
            {
                if (axieSkillBase.activeEffects != null)
                {
                    foreach (ActiveSkillEffectBase activeSkillEffectBase in axieSkillBase.activeEffects)
                    {
                        ActiveSkillEffectType activeEffectType = activeSkillEffectBase.activeEffectType;
                        if (filterActiveValue.Equals(activeEffectType))
                        {
                            newAxieSkillBaseList.Add(axieSkillBase);
                        }
                    }
                }
            }

            filteredAxieSkillBaseList = newAxieSkillBaseList;
        }
    }

    /// <summary>
    /// Same pattern as the active filter, applied to passiveEffects and PassiveSkillEffectType.
    /// </summary>
    public void FilterListByPassive()
    {
        List<AxieSkillBase> newAxieSkillBaseList = new List<AxieSkillBase>();
        PassiveSkillEffectType filterPassiveValue = AxieDatabaseHelper.GetPassiveFilterValue(filterPassiveIndex);

        if (!filterPassiveValue.Equals(PassiveSkillEffectType.None))
        {
            foreach (AxieSkillBase axieSkillBase in filteredAxieSkillBaseList)
            {
                if (axieSkillBase.passiveEffects != null)
                {
                    foreach (PassiveSkillEffectBase passiveSkillEffectBase in axieSkillBase.passiveEffects)
                    {
                        PassiveSkillEffectType activeEffectType = passiveSkillEffectBase.passiveEffectType;
                        if (filterPassiveValue.Equals(activeEffectType))
                        {
                            newAxieSkillBaseList.Add(axieSkillBase);
                        }
                    }
                }
            }

            filteredAxieSkillBaseList = newAxieSkillBaseList;
        }
    }

    /// <summary>
    /// Matches on the event side of each trigger effect; skills without trigger effects drop out
    /// when an event is selected.
    /// </summary>
    public void FilterListByTriggerEvent()
    {
        List<AxieSkillBase> newAxieSkillBaseList = new List<AxieSkillBase>();
        TriggerEventType filterTriggerEventValue = AxieDatabaseHelper.GetTriggerEventFilterValue(filterTriggerEventIndex);

        if (!filterTriggerEventValue.Equals(TriggerEventType.None))
        {
            foreach (AxieSkillBase axieSkillBase in filteredAxieSkillBaseList)
            {
                if (axieSkillBase.triggerEffects != null)
                {
                    foreach (TriggerSkillEffectBase triggerSkillEffectBase in axieSkillBase.triggerEffects)
                    {
                        TriggerEventType triggerEventType = triggerSkillEffectBase.triggerEventType;
                        if (filterTriggerEventValue.Equals(triggerEventType))
                        {
                            newAxieSkillBaseList.Add(axieSkillBase);
                        }
                    }
                }
            }

            filteredAxieSkillBaseList = newAxieSkillBaseList;
        }
    }
    public void FilterListByTriggerEffect()
    {
        List<AxieSkillBase> newAxieSkillBaseList = new List<AxieSkillBase>();
        // Trigger effects are compared with the active effect enum, because triggerEffectType is
        // an ActiveSkillEffectType.
        ActiveSkillEffectType filterTriggerEffectValue = AxieDatabaseHelper.GetTriggerEffectFilterValue(filterTriggerEffectIndex);

        if (!filterTriggerEffectValue.Equals(ActiveSkillEffectType.None))
        {
            foreach (AxieSkillBase axieSkillBase in filteredAxieSkillBaseList)
            {
                if (axieSkillBase.triggerEffects != null)
                {
                    foreach (TriggerSkillEffectBase triggerSkillEffectBase in axieSkillBase.triggerEffects)
                    {
                        ActiveSkillEffectType triggerEffectType = triggerSkillEffectBase.triggerEffectType;
                        if (filterTriggerEffectValue.Equals(triggerEffectType))
                        {
                            newAxieSkillBaseList.Add(axieSkillBase);
                        }
                    }
                }
            }

            filteredAxieSkillBaseList = newAxieSkillBaseList;
        }
    }

    /// <summary>
    /// Case-insensitive substring match on the part name; "orn" keeps a part named "Horn". Empty
    /// input leaves the list unchanged.
    /// </summary>
    public void FilterListBySkillName()
    {
        if (filterNameInput.text.Length > 0)
        {
            List<AxieSkillBase> newAxieSkillBaseList = new List<AxieSkillBase>();

            foreach (AxieSkillBase axieSkillBase in filteredAxieSkillBaseList)
            {

                if (axieSkillBase.partBase.partName.ToLower().Contains(filterNameInput.text.ToLower()))
                {
                    newAxieSkillBaseList.Add(axieSkillBase);
                }

            }

            filteredAxieSkillBaseList = newAxieSkillBaseList;
        }
    }

    /// <summary>
    /// Restarts at the first match, because the old position means nothing in the newly filtered
    /// list.
    /// </summary>
    public void FilterNameValueChanged()
    {
        viewPartIndex = 0;
        RefreshSkillIndex();
    }

    /// <summary>
    /// Full rebuild: labels, removal of the old card, a new map, refiltering, and then one card for
    /// viewPartIndex. When nothing matches, the content root stays inactive and no card is shown.
    /// </summary>
    public void RefreshSkillIndex()
    {
        RefreshFilterText();
        // Kept hidden during the rebuild and turned on again below only when there is a match.
        skillIndexContentRoot.SetActive(false);

        RemoveAllNodes();
        skillIndexNodeControllerMap = new Dictionary<int, SkillIndexNodeController>();

        FilterSkillBaseList();
        if (filteredAxieSkillBaseList.Count > 0)
        {
            // Only this entry is shown; FilterSkillBaseList has already reset an index that ran
            // past the end.
            AxieSkillBase axieSkillBase = filteredAxieSkillBaseList[viewPartIndex];
            AxieClass axieClass = axieSkillBase.partBase.partClass;

            GameObject skillIndexObject = Instantiate(skillIndexPrefab, skillIndexContentRoot.transform.position, skillIndexContentRoot.transform.rotation, skillIndexContentRoot.transform);
            SkillIndexNodeController skillIndexNodeController = skillIndexObject.GetComponent<SkillIndexNodeController>();
            // The evo level read from the part id is passed as both the node's skillIndex and its
            // evoLevel argument.
            skillIndexNodeController.SetSkillBase(this,
                                                    axieSkillBase,
                                                    axieClass,
                                                    axieSkillBase.partBase,
                                                    axieSkillBase.partBase.partName,
                                                    SkillDescHelper.GetEvoLevel(axieSkillBase.partBase.partId),
                                                    SkillDescHelper.GetEvoLevel(axieSkillBase.partBase.partId),
                                                    viewLevelIndex);
            // Key 1 is fixed, since at most one card exists at a time.
            skillIndexNodeControllerMap.Add(1, skillIndexNodeController);
            skillIndexObject.SetActive(true);

            skillIndexContentRoot.SetActive(true);
            // Scrolls to the top after layout so the new card is seen from its start.
            ForceScrollRectMax();
        }
    }

    /// <summary>
    /// Activates only the highlight at viewLevelIndex - 1; level 2 activates element 1 and hides
    /// the rest. A level outside the array's range hides all of them.
    /// </summary>
    public void RefreshLevelSelection()
    {
        int activeIndex = viewLevelIndex - 1;

        for (int i = 0; i < levelSelectedRoots.Length; i++)
        {
            if (activeIndex == i)
            {
                levelSelectedRoots[i].SetActive(true);
            }
            else
            {
                levelSelectedRoots[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Changes only the level; the filters and viewPartIndex stay, so the same position is shown
    /// again at the new level.
    /// </summary>
    public void SelectLevel(int levelIndex)
    {
        viewLevelIndex = levelIndex;
        RefreshSkillIndex();

        RefreshLevelSelection();
    }

    /// <summary>
    /// Steps back with wraparound: from 0 it goes to the last entry, e.g. 11 in a list of 12. The
    /// position is computed against the current list, before RefreshSkillIndex filters it again.
    /// </summary>
    public void PrevPart()
    {
        viewPartIndex = viewPartIndex - 1;
        if (viewPartIndex < 0)
        {
            viewPartIndex = filteredAxieSkillBaseList.Count - 1;
        }
        RefreshSkillIndex();
    }

    /// <summary>
    /// Steps forward and wraps from the last entry back to 0.
    /// </summary>
    public void NextPart()
    {
        viewPartIndex = viewPartIndex + 1;
        if (viewPartIndex >= filteredAxieSkillBaseList.Count)
        {
            viewPartIndex = 0;
        }
        RefreshSkillIndex();
    }

    /// <summary>
    /// Clears every filter, including the name text, and shows the first entry; viewLevelIndex is
    /// left as it is.
    /// </summary>
    public void ResetFilters()
    {
        filterClassIndex = 0;
        filterPartIndex = 0;
        filterStageIndex = 0;
        filterActiveIndex = 0;
        filterPassiveIndex = 0;
        filterTriggerEventIndex = 0;
        filterTriggerEffectIndex = 0;
        filterNameInput.text = "";
        viewPartIndex = 0;
        RefreshSkillIndex();
    }

    /// <summary>
    /// Each Prev/Next filter method moves its index by one and wraps around the helper's label
    /// array. With 5 labels, Prev from 0 gives 4 and Next from 4 gives 0. viewPartIndex is then
    /// reset to 0, because the list is filtered again.
    /// </summary>
    public void PrevClassFilter()
    {
        filterClassIndex--;
        if (filterClassIndex < 0)
        {
            filterClassIndex = AxieDatabaseHelper.GetPartClassFilters().Length - 1;
        }
        viewPartIndex = 0;
        RefreshSkillIndex();
    }

    public void NextClassFilter()
    {
        filterClassIndex++;
        if (filterClassIndex >= AxieDatabaseHelper.GetPartClassFilters().Length)
        {
            filterClassIndex = 0;
        }
        viewPartIndex = 0;
        RefreshSkillIndex();
    }

    public void PrevTypeFilter()
    {
        filterPartIndex--;
        if (filterPartIndex < 0)
        {
            filterPartIndex = AxieDatabaseHelper.GetPartTypeFilters().Length - 1;
        }
        viewPartIndex = 0;
        RefreshSkillIndex();
    }

    public void NextTypeFilter()
    {
        filterPartIndex++;
        if (filterPartIndex >= AxieDatabaseHelper.GetPartTypeFilters().Length)
        {
            filterPartIndex = 0;
        }
        viewPartIndex = 0;
        RefreshSkillIndex();
    }

    public void PrevStageFilter()
    {
        filterStageIndex--;
        if (filterStageIndex < 0)
        {
            filterStageIndex = AxieDatabaseHelper.GetPartStageFilters().Length - 1;
        }
        viewPartIndex = 0;
        RefreshSkillIndex();
    }

    public void NextStageFilter()
    {
        filterStageIndex++;
        if (filterStageIndex >= AxieDatabaseHelper.GetPartStageFilters().Length)
        {
            filterStageIndex = 0;
        }
        viewPartIndex = 0;
        RefreshSkillIndex();
    }

    public void PrevActiveFilter()
    {
        filterActiveIndex--;
        if (filterActiveIndex < 0)
        {
            filterActiveIndex = AxieDatabaseHelper.GetActiveFilters().Length - 1;
        }
        viewPartIndex = 0;
        RefreshSkillIndex();
    }

    public void NextActiveFilter()
    {
        filterActiveIndex++;
        if (filterActiveIndex >= AxieDatabaseHelper.GetActiveFilters().Length)
        {
            filterActiveIndex = 0;
        }
        viewPartIndex = 0;
        RefreshSkillIndex();
    }

    public void PrevPassiveFilter()
    {
        filterPassiveIndex--;
        if (filterPassiveIndex < 0)
        {
            filterPassiveIndex = AxieDatabaseHelper.GetPassiveFilters().Length - 1;
        }
        viewPartIndex = 0;
        RefreshSkillIndex();
    }

    public void NextPassiveFilter()
    {
        filterPassiveIndex++;
        if (filterPassiveIndex >= AxieDatabaseHelper.GetPassiveFilters().Length)
        {
            filterPassiveIndex = 0;
        }
        viewPartIndex = 0;
        RefreshSkillIndex();
    }

    public void PrevTriggerEventFilter()
    {
        filterTriggerEventIndex--;
        if (filterTriggerEventIndex < 0)
        {
            filterTriggerEventIndex = AxieDatabaseHelper.GetTriggerEventFilters().Length - 1;
        }
        viewPartIndex = 0;
        RefreshSkillIndex();
    }

    public void NextTriggerEventFilter()
    {
        filterTriggerEventIndex++;
        if (filterTriggerEventIndex >= AxieDatabaseHelper.GetTriggerEventFilters().Length)
        {
            filterTriggerEventIndex = 0;
        }
        viewPartIndex = 0;
        RefreshSkillIndex();
    }

    public void PrevTriggerEffectFilter()
    {
        filterTriggerEffectIndex--;
        if (filterTriggerEffectIndex < 0)
        {
            filterTriggerEffectIndex = AxieDatabaseHelper.GetTriggerEffectFilters().Length - 1;
        }
        viewPartIndex = 0;
        RefreshSkillIndex();
    }

    public void NextTriggerEffectFilter()
    {
        filterTriggerEffectIndex++;
        if (filterTriggerEffectIndex >= AxieDatabaseHelper.GetTriggerEffectFilters().Length)
        {
            filterTriggerEffectIndex = 0;
        }
        viewPartIndex = 0;
        RefreshSkillIndex();
    }
    #endregion

    #region Utility Methods

    /// <summary>
    /// Forcing the canvas update and the layout and size-fitter passes makes the content's new
    /// height available in this frame, so the position set next applies to the current content. On
    /// ScrollRect's normalized scale, 1 is the top. The content needs both a VerticalLayoutGroup
    /// and a ContentSizeFitter, or GetComponent returns null.
    /// </summary>
    public void ForceScrollRectMax()
    {
        Canvas.ForceUpdateCanvases();
        scrollRect.content.GetComponent<VerticalLayoutGroup>().CalculateLayoutInputVertical();
        scrollRect.content.GetComponent<ContentSizeFitter>().SetLayoutVertical();

        scrollRect.verticalNormalizedPosition = 1;

        // Turning the scroll view off and on runs its disable and enable handling, so it updates
        // against the new layout.
        scrollRect.gameObject.SetActive(false);
        scrollRect.gameObject.SetActive(true);
    }

    /// <summary>
    /// DestroyImmediate removes cards at once instead of at the end of the frame, so the rebuilt
    /// card is the only child when the layout is recalculated. The map itself is not cleared here;
    /// callers replace it right after.
    /// </summary>
    public void RemoveAllNodes()
    {
        if (skillIndexNodeControllerMap != null)
        {
            foreach (int index in skillIndexNodeControllerMap.Keys)
            {
                DestroyImmediate(skillIndexNodeControllerMap[index].gameObject);
            }
        }
    }

    /// <summary>
    /// Plays the click sound before showing the panel; HideSkillIndex is the silent form that
    /// CloseSkillIndex uses after its own click.
    /// </summary>
    public void DisplaySkillIndex()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick", 1.0f);
        skillIndexRoot.SetActive(true);
    }

    public void CloseSkillIndex()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick", 1.0f);
        HideSkillIndex();
    }

    public void HideSkillIndex()
    {
        skillIndexRoot.SetActive(false);
    }

    #endregion
}
