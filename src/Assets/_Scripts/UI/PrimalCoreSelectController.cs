/*
 * Builds and manages a scrollable list of primal cores that can be assigned to one slot of the
 * team being edited. RefreshPrimalCoreSelection destroys the old nodes, reads the cores from
 * AxieSessionHelper, and creates one node for each non-null core. It shows only the nodes that
 * match the current effect filter, then updates each node's state and displays the panel.
 * Selecting or clearing a core writes an id, or the string "null", into the session's edit team at
 * slotIndex. It then refreshes the node states, the equipment controller and the team controller's
 * primal core effects. Each node calls back here with the list index it was built with.
 */
using DarkTonic.MasterAudio;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PrimalCoreSelectController : MonoBehaviour
{
    [Header("Root")]
    public GameObject primalCoreSelectRoot;

    [Header("Scroll")]
    public ScrollRect scrollRect;

    [Header("Content")]
    public GameObject primalCoreContentRoot;

    [Header("Prefab")]
    public GameObject primalCoreSelectPrefab;

    [Header("Filter")]
    public TextMeshProUGUI effectFilterText;
    /// <summary>
    /// This index is used both for the label in GetPrimalEffectFilters() and for the effect type
    /// from GetPrimalEffectFilterValue.
    /// </summary>
    public int filterEffectIndex;

    //collections
    public List<PrimalCoreSelectNodeController> primalCoreSelectNodeControllers; //all active nodes
    public List<PrimalCoreObj> primalCoreList;

    //refs
    public EditTeamController editTeamController;
    public AxieEquipmentController axieEquipmentController;
    /// <summary>
    /// The team slot being edited, used as an index into GetCurrentEditTeamPrimalCoreIds().
    /// </summary>
    public int slotIndex = 0;

    //initialize selection
    public void InitializePrimalCoreSelection(int slotIndex)
    {
        //reset filter
        filterEffectIndex = 0;
        RefreshFilterText();
        RefreshPrimalCoreSelection(slotIndex);
    }

    //refresh
    public void RefreshPrimalCoreSelection(int slotIndex)
    {
        // The slot is stored so that later filter changes, selections and deselections apply to
        // the same slot.
        this.slotIndex = slotIndex;

        //remove all nodes
        RemoveAllNodes();

        //get primal cores from session
        primalCoreList = AxieSessionHelper.GetPrimalCoreList();
        primalCoreSelectNodeControllers = new List<PrimalCoreSelectNodeController>();

        //showing all
        PrimalEffectType effectTypeFilter = AxieDatabaseHelper.GetPrimalEffectFilterValue(filterEffectIndex);

        //create nodes
        for (int i = 0; i < primalCoreList.Count; i++)
        {
            PrimalCoreObj primalCore = primalCoreList[i];

            //check for null
            if (primalCore != null)
            {
                GameObject newPrimalCoreSelectNode = Instantiate(primalCoreSelectPrefab, primalCoreContentRoot.transform.position, primalCoreContentRoot.transform.rotation, primalCoreContentRoot.transform); //create new node
                PrimalCoreSelectNodeController primalCoreSelectNodeController = newPrimalCoreSelectNode.GetComponent<PrimalCoreSelectNodeController>();
                // The node receives i, its position in primalCoreList, and later passes it back to
                // SelectPrimalCore.
                primalCoreSelectNodeController.SetPrimalCore(this, primalCore, i); //initialize clickable button

                primalCoreSelectNodeControllers.Add(primalCoreSelectNodeController); //add to selection list
                // Nodes start hidden and are shown only if they pass the filter below.
                newPrimalCoreSelectNode.SetActive(false); //hide by default

                //check valid filter
                if (!effectTypeFilter.Equals(PrimalEffectType.None))
                {
                    bool hasPrimalEffect = false;
                    // A core with a null effect list is never shown while a real filter is active.
                    if (primalCore.primalEffectBases != null)
                    {
                        foreach (PrimalEffectBaseObj primalEffectBase in primalCore.primalEffectBases)
                        {
                            if (effectTypeFilter.Equals(primalEffectBase.GetEffectType()))
                            {
                                hasPrimalEffect = true;
                                break;
                            }
                        }
                    }

                    //only display matching effects
                    if (hasPrimalEffect) newPrimalCoreSelectNode.SetActive(true);
                }
                else
                {
                    newPrimalCoreSelectNode.SetActive(true);
                }
            }
        }

        // Node states are set only after every node exists, because RefreshSelectionStatus reads
        // primalCoreSelectNodeControllers by index.
        RefreshSelectionStatus(); //update selections

        DisplayPrimalCoreSelect(); //display panel

        ForceScrollRectMin(); //update scroll rect
    }

    /// <summary>
    /// The cases are checked in order. A core already in this slot shows selected with remove.
    /// Otherwise, a core on sale shows only the on-sale state. Any other core shows in-use if its
    /// id sits in another team slot, and equip if it does not. For example, with team ids {"a",
    /// "b", "null"} and slotIndex 0, core "b" shows in-use and core "c" shows equip.
    /// </summary>
    public void RefreshSelectionStatus()
    {
        //note: selection status accounts for if primal core is actively used or unused in team

        //get temp team
        List<string> currentTeamSlots = AxieSessionHelper.GetCurrentEditTeamPrimalCoreIds();
        string primalCoreSlotId = currentTeamSlots[slotIndex];

        //iterate through collection
        for (int i = 0; i < primalCoreList.Count; i++)
        {
            PrimalCoreObj primalCore = primalCoreList[i];
            string primalCoreId = primalCore.accountItemObj.id;

            //check if currently selected slot id
            if (primalCoreId.Equals(primalCoreSlotId))
            {
                primalCoreSelectNodeControllers[i].SetSelected(true);
                primalCoreSelectNodeControllers[i].SetRemove(true);
                primalCoreSelectNodeControllers[i].SetEquip(false);
                primalCoreSelectNodeControllers[i].SetInUse(false);
                primalCoreSelectNodeControllers[i].SetOnSale(false);
            }
            else if (primalCore.accountItemObj.IsOnSale())
            {
                //item on sale
                primalCoreSelectNodeControllers[i].SetOnSale(true);
                primalCoreSelectNodeControllers[i].SetSelected(false);
                primalCoreSelectNodeControllers[i].SetRemove(false);
                primalCoreSelectNodeControllers[i].SetInUse(false);
                primalCoreSelectNodeControllers[i].SetEquip(false);
            }
            else
            {
                //check for in use
                bool isInUse = currentTeamSlots.Contains(primalCoreId);

                primalCoreSelectNodeControllers[i].SetSelected(false);
                primalCoreSelectNodeControllers[i].SetRemove(false);
                primalCoreSelectNodeControllers[i].SetInUse(isInUse);
                primalCoreSelectNodeControllers[i].SetEquip(!isInUse);
                primalCoreSelectNodeControllers[i].SetOnSale(false);
            }
        }
    }

    //force update for scroll rect
    public void ForceScrollRectMin()
    {
        Canvas.ForceUpdateCanvases();
        scrollRect.content.GetComponent<GridLayoutGroup>().CalculateLayoutInputVertical();
        scrollRect.content.GetComponent<ContentSizeFitter>().SetLayoutVertical();
        scrollRect.verticalNormalizedPosition = 1;
    }

    //remove all nodes
    public void RemoveAllNodes()
    {
        if (primalCoreSelectNodeControllers != null)
        {
            foreach (PrimalCoreSelectNodeController primalCoreSelectNodeController in primalCoreSelectNodeControllers)
                DestroyImmediate(primalCoreSelectNodeController.gameObject); //destroy immediate
        }
    }

    //effect filter
    public void RefreshFilterText()
    {
        effectFilterText.text = AxieDatabaseHelper.GetPrimalEffectFilters()[filterEffectIndex];
    }

    /// <summary>
    /// Wraps to the last filter. For example, with 4 filters, index 0 becomes 3. The list is then
    /// rebuilt with the new filter.
    /// </summary>
    public void PrevEffectFilter()
    {
        filterEffectIndex--;
        if (filterEffectIndex < 0) filterEffectIndex = AxieDatabaseHelper.GetPrimalEffectFilters().Length - 1; //check for lower bounds
        RefreshFilterText();
        RefreshPrimalCoreSelection(slotIndex); //refresh
    }

    /// <summary>
    /// Wraps to the first filter. For example, with 4 filters, index 3 becomes 0.
    /// </summary>
    public void NextEffectFilter()
    {
        filterEffectIndex++;
        if (filterEffectIndex >= AxieDatabaseHelper.GetPrimalEffectFilters().Length) filterEffectIndex = 0; //check for upper bounds
        RefreshFilterText();
        RefreshPrimalCoreSelection(slotIndex); //refresh
    }

    //selection
    public void SelectPrimalCore(int primalCoreIndex)
    {
        //play sound
        MasterAudio.PlaySoundAndForget("ButtonClick");

        //update session
        AxieSessionHelper.SetCurrentEditTeamPrimalCore(slotIndex, primalCoreList[primalCoreIndex].accountItemObj.id);

        //update display
        RefreshSelectionStatus();
        axieEquipmentController.RefreshPrimalCore(); //ensure equipment controller refreshes primal core
        editTeamController.ReloadPrimalCoreEffects(); //refresh primal core effects
    }

    /// <summary>
    /// Clears the slot by writing the literal string "null" as its id.
    /// </summary>
    public void DeselectSlot()
    {
        //play sound
        MasterAudio.PlaySoundAndForget("ButtonClick");

        //update session
        AxieSessionHelper.SetCurrentEditTeamPrimalCore(slotIndex, "null");

        //update display
        RefreshSelectionStatus();
        axieEquipmentController.RefreshPrimalCore(); //ensure equipment controller refreshes primal core
        editTeamController.ReloadPrimalCoreEffects(); //refresh primal core effects
    }

    //panel display
    public void DisplayPrimalCoreSelect()
    {
        //play sound
        MasterAudio.PlaySoundAndForget("ButtonClick");

        primalCoreSelectRoot.SetActive(true);
    }

    public void ClosePrimalCoreSelect()
    {
        //play sound
        MasterAudio.PlaySoundAndForget("ButtonClick");

        HidePrimalCoreSelect();
    }

    public void HidePrimalCoreSelect()
    {
        primalCoreSelectRoot.SetActive(false);
    }
}
