/*
 * Runs the meta picker for one equipment slot of an axie on the edit-team screen.
 * RefreshMetaSelection rebuilds one node per session meta. It shows only the metas whose affinity
 * matches the axie's base affinity and, when the effect filter is not None, that also have a trait
 * or special of that type. RefreshSelectionStatus then sets each node's buttons from the team's
 * meta ids held in AxieSessionHelper. Selecting or clearing a meta writes the slot's id to the
 * session and then refreshes the node states, the equipment view and the team effects. The effect
 * filter cycles with wrap-around, and each change rebuilds the list.
 */
using DarkTonic.MasterAudio;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using System.Linq;

public class MetaSelectController : MonoBehaviour
{
    public GameObject metaSelectRoot;
    public ScrollRect scrollRect;
    public GameObject metaContentRoot;
    public GameObject metaSelectPrefab;

    public TextMeshProUGUI effectFilterText;

    /// <summary>
    /// This is an index into GetMetaEffectFilters, which supplies the label.
    /// GetMetaEffectFilterValue maps the same index to a MetaTraitType. InitializeMetaSelection
    /// resets it to 0.
    /// </summary>
    public int filterEffectIndex;
    public List<MetaSelectNodeController> metaSelectNodeControllers;

    public List<MetaObj> metaList;

    public EditTeamController editTeamController;
    public AxieEquipmentController axieEquipmentController;
    /// <summary>
    /// This is the position in the list returned by GetCurrentEditTeamMetaIds that this picker
    /// reads and writes.
    /// </summary>
    public int slotIndex;
    public Axie axieRef;



    /// <summary>
    /// This is the entry point when the picker opens. PrevEffectFilter and NextEffectFilter rebuild
    /// the list without resetting the filter.
    /// </summary>
    public void InitializeMetaSelection(int slotIndex, Axie axieRef)
    {
        this.filterEffectIndex = 0;
        RefreshFilterText();
        RefreshMetaSelection(slotIndex, axieRef);
    }

    public void RefreshMetaSelection(int slotIndex, Axie axieRef)
    {
        this.axieRef = axieRef;

        this.slotIndex = slotIndex;

        // The old nodes must be destroyed before the list is replaced below, because
        // RemoveAllNodes walks the old list.
        RemoveAllNodes();
        this.metaList = AxieSessionHelper.GetMetaList();

        this.metaSelectNodeControllers = new List<MetaSelectNodeController>();

        MetaTraitType effectFilter = AxieDatabaseHelper.GetMetaEffectFilterValue(filterEffectIndex);
        for (int i = 0; i < metaList.Count; i++)
        {
            MetaObj meta = metaList[i];
            if (meta != null)
            {
                MetaBaseObj metaBaseObj = meta.metaBaseObj;
                AxieGemType axieGemType = axieRef.axieBase.baseAffinity;
                // Enum.Parse throws if the meta base affinity string is not an AxieGemType name.
                AxieGemType metaGemType = (AxieGemType)System.Enum.Parse(typeof(AxieGemType), metaBaseObj.affinity);
                
                GameObject metaSelectPrefabObject = Instantiate(this.metaSelectPrefab, metaContentRoot.transform.position, metaContentRoot.transform.rotation, metaContentRoot.transform);
                MetaSelectNodeController metaSelectNodeController = metaSelectPrefabObject.GetComponent<MetaSelectNodeController>();
                metaSelectNodeController.SetMeta(this, meta, i);


                metaSelectNodeControllers.Add(metaSelectNodeController);
                // Every non-null meta gets a node, created hidden. Only metas that pass the
                // affinity and effect checks are made active, so the node list still holds the
                // hidden ones.
                metaSelectPrefabObject.SetActive(false);

                if(axieGemType.Equals(metaGemType))
                {
                    if(!effectFilter.Equals(MetaTraitType.None))
                    {
                        // Traits and specials are both searched, and a match in either one is
                        // enough. For example, with a filter for X, a meta with no X trait but an
                        // X special is shown.
                        bool hasEffect = false;

                        if(meta.traits != null)
                        {
                            foreach (MetaTraitObj traitObj in meta.traits)
                            {
                                if (effectFilter.Equals(traitObj.GetMetaTraitType()))
                                {
                                    hasEffect = true;
                                    break;
                                }
                            }
                        }

                        if(meta.specials != null)
                        {
                            foreach (MetaTraitObj traitObj in meta.specials)
                            {
                                if (effectFilter.Equals(traitObj.GetMetaTraitType()))
                                {
                                    hasEffect = true;
                                    break;
                                }
                            }
                        }

                        if(hasEffect)
                        {
                            metaSelectPrefabObject.SetActive(true);
                        }
                    }
                    else
                    {
                        metaSelectPrefabObject.SetActive(true);
                    }
                }
            }
        }

        // The node list must be filled before the status pass, which indexes it. The layout reset
        // runs last so it can see the nodes that were just activated.
        RefreshSelectionStatus();

        DisplayMetaSelect();
        ForceScrollRectMin();
    }

    public void RefreshSelectionStatus()
    {
        List<string> currentMetaRefData = AxieSessionHelper.GetCurrentEditTeamMetaIds();
        // This is the meta id currently in this slot.
        string currMetaRefString = currentMetaRefData[slotIndex];

        for (int i = 0; i < metaList.Count; i++)
        {
            MetaObj meta = metaList[i];
            string currMetaId = meta.accountItemObj.id;
            
            // The meta in this slot shows the selected frame and the Remove button only.
            if(currMetaId.Equals(currMetaRefString))
            {
                metaSelectNodeControllers[i].SetSelected(true);
                metaSelectNodeControllers[i].SetRemove(true);
                metaSelectNodeControllers[i].SetEquip(false);
                metaSelectNodeControllers[i].SetInUse(false);
                metaSelectNodeControllers[i].SetOnSale(false);
            }
            else
            {
                // An on-sale meta that is not in this slot gets every button off, so it cannot be
                // equipped from here.
                if(meta.accountItemObj.IsOnSale())
                {
                    metaSelectNodeControllers[i].SetSelected(false);
                    metaSelectNodeControllers[i].SetRemove(false);
                    metaSelectNodeControllers[i].SetInUse(false);
                    metaSelectNodeControllers[i].SetEquip(false);
                    metaSelectNodeControllers[i].SetOnSale(false);
                }
                else
                {
                    // The case where this slot holds the id was handled above, so a match here
                    // means another slot already uses this meta. It then shows In Use instead of
                    // Equip.
                    bool alreadyInUse = currentMetaRefData.Contains(currMetaId);
                    metaSelectNodeControllers[i].SetSelected(false);
                    metaSelectNodeControllers[i].SetRemove(false);
                    metaSelectNodeControllers[i].SetInUse(alreadyInUse);
                    metaSelectNodeControllers[i].SetEquip(!alreadyInUse);
                    metaSelectNodeControllers[i].SetOnSale(false);
                }
            }
        }
    }

    public void ForceScrollRectMin()
    {
        // Layout is recalculated at once so that the content size includes the nodes just
        // activated. Then the view jumps to horizontal position 0, the left edge, and the scroll
        // view object is toggled off and on.
        Canvas.ForceUpdateCanvases();
        scrollRect.content.GetComponent<HorizontalLayoutGroup>().CalculateLayoutInputHorizontal();
        scrollRect.content.GetComponent<ContentSizeFitter>().SetLayoutHorizontal();
        scrollRect.content.GetComponent<ContentSizeFitter>().SetLayoutVertical();
        scrollRect.horizontalNormalizedPosition = 0;
        scrollRect.gameObject.SetActive(false);
        scrollRect.gameObject.SetActive(true);
    }

    public void RemoveAllNodes()
    {
        if(this.metaSelectNodeControllers != null)
        {
            foreach (MetaSelectNodeController metaSelectNodeController in this.metaSelectNodeControllers)
            {
                // DestroyImmediate removes the nodes now, not at the end of the frame, so the
                // layout pass in the same refresh does not count them.
                DestroyImmediate(metaSelectNodeController.gameObject);
            }
        }
    }

    public void RefreshFilterText()
    {
        this.effectFilterText.text = AxieDatabaseHelper.GetMetaEffectFilters()[filterEffectIndex];
    }

    public void PrevEffectFilter()
    {
        // The index wraps from the first filter to the last. For example, 0 becomes Length - 1.
        this.filterEffectIndex--;
        if(filterEffectIndex < 0)
        {
            filterEffectIndex = AxieDatabaseHelper.GetMetaEffectFilters().Length - 1;
        }

        RefreshFilterText();
        RefreshMetaSelection(this.slotIndex, this.axieRef);
    }

    public void NextEffectFilter()
    {
        this.filterEffectIndex++;
        // The index wraps from the last filter back to the first. For example, with 5 filters, 4
        // becomes 0.
        if (filterEffectIndex >= AxieDatabaseHelper.GetMetaEffectFilters().Length)
        {
            filterEffectIndex = 0;
        }

        RefreshFilterText();
        RefreshMetaSelection(this.slotIndex, this.axieRef);
    }

    public void SelectMeta(int metaIndex)
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        // metaIndex is the node's position i in metaList, which SetMeta received when the node was
        // built.
        AxieSessionHelper.SetCurrentEditTeamMeta(slotIndex, metaList[metaIndex].accountItemObj.id);
        RefreshSelectionStatus();
        this.axieEquipmentController.RefreshMeta();
        this.editTeamController.ReloadMetaEffects();
    }

    public void DeselectSlot()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        // The string "null" is stored in the slot as its id, in place of a meta id.
        AxieSessionHelper.SetCurrentEditTeamMeta(slotIndex, "null");
        RefreshSelectionStatus();
        this.axieEquipmentController.RefreshMeta();
        this.editTeamController.ReloadMetaEffects();
    }

    public void DisplayMetaSelect()
    {
        // Every refresh calls this, including filter changes, so the click sound for Prev and Next
        // comes from here.
        MasterAudio.PlaySoundAndForget("ButtonClick");
        this.metaSelectRoot.SetActive(true);
    }

    public void CloseMetaSelect()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        HideMetaSelect();
    }

    /// <summary>
    /// This is the silent close. CloseMetaSelect adds the click sound.
    /// </summary>
    public void HideMetaSelect()
    {
        this.metaSelectRoot.SetActive(false);
    }
}
