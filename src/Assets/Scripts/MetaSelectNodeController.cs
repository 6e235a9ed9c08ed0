/*
 * One entry in the meta picker. SetMeta fills the name, rank, image, affinity gem, and trait and
 * special rows from a MetaObj, and stores the owning controller and the node's index.
 * MetaSelectController.RefreshSelectionStatus then drives the Set* toggles. The Equip and Remove
 * handlers call back into the controller with the stored index, or ask it to clear the slot.
 */
using DarkTonic.MasterAudio;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MetaSelectNodeController : MonoBehaviour
{
    public Image frameImage;
    public Image metaImage;
    public Image affinityImage;

    public Sprite selectedFrameSprite;
    public Sprite normalFrameSprite;

    public TextMeshProUGUI rankText;
    public TextMeshProUGUI nameText;

    /// <summary>
    /// These three lists are parallel: entry i of each belongs to row i. Each list needs at least
    /// as many entries as the meta has traits. The special lists follow the same rule for specials.
    /// </summary>
    public List<GameObject> traitRoots;
    public List<TextMeshProUGUI> traitTypeTexts;
    public List<TextMeshProUGUI> traitValueTexts;

    public List<GameObject> specialRoots;
    public List<TextMeshProUGUI> specialTypeTexts;
    public List<TextMeshProUGUI> specialValueTexts;

    public GameObject onSaleButton;
    public GameObject inUseButton;
    public GameObject equipButton;
    public GameObject removeButton;

    public int index;

    public bool isSelected;
    public bool isUsed;

    public Meta metaRef;

    public MetaSelectController metaSelectController;

    public void SetMeta(MetaSelectController metaSelectController, MetaObj meta, int metaIndex)
    {
        ItemBaseObj itemBaseObj = meta.accountItemObj.ItemBase;
        MetaBaseObj metaBaseObj = meta.metaBaseObj;

        nameText.text = itemBaseObj.name;
        rankText.text = AxieDatabaseHelper.GetItemRankName(itemBaseObj.rank);
        // The image is loaded by the item base name, as MetaForgeNodeController does with the meta
        // base name.
        metaImage.sprite = ResourceHelper.LoadMetaSprite(itemBaseObj.name);

        affinityImage.sprite = ResourceHelper.LoadGemSprite(metaBaseObj.affinity);
        
        // Rows are only switched on, never off, so rows past the trait count keep their prefab
        // state. The controller builds a fresh node on every refresh.
        if(meta.traits != null && meta.traits.Count > 0)
        {            
            for (int i = 0; i < meta.traits.Count; i++)
            {
                MetaTraitObj traitObj = meta.traits[i];
                MetaTraitType metaTraitType = traitObj.GetMetaTraitType();
                MetaTraitBaseObj traitBaseObj = metaBaseObj.FindMetaTraitBase(metaTraitType);

                traitTypeTexts[i].text = MetaDescHelper.GetMetaTraitName(metaTraitType);
                // The description text is used as a format string: {0} is this trait's factor, and
                // {1} and {2} are the min and max from the base trait of the same type in the meta
                // base.
                traitValueTexts[i].text = string.Format(MetaDescHelper.GetMetaTraitDesc(metaTraitType), traitObj.factor, traitBaseObj.minFactor, traitBaseObj.maxFactor);
                traitRoots[i].SetActive(true);
            }
        }

        if(meta.specials != null && meta.specials.Count > 0)
        {        
            for (int i = 0; i < meta.specials.Count; i++)
            {
                MetaTraitObj specialObj = meta.specials[i];
                MetaTraitType metaTraitType = specialObj.GetMetaTraitType();
                MetaTraitBaseObj traitBaseObj = metaBaseObj.FindMetaTraitBase(metaTraitType);

                specialTypeTexts[i].text = MetaDescHelper.GetMetaTraitName(metaTraitType);
                // Specials use the same format and the same base-trait lookup as traits.
                specialValueTexts[i].text = string.Format(MetaDescHelper.GetMetaTraitDesc(metaTraitType), specialObj.factor, traitBaseObj.minFactor, traitBaseObj.maxFactor);
                specialRoots[i].SetActive(true);
            }
        }

        this.frameImage.gameObject.SetActive(true);
        this.metaImage.gameObject.SetActive(true);

        this.isSelected = false;
        this.metaSelectController = metaSelectController;
        // The index must equal this meta's position in the controller's metaList, because
        // SelectMeta passes it back as metaIndex.
        this.index = metaIndex;
    }

    /// <summary>
    /// Selection only swaps the frame sprite. isSelected mirrors the value passed in.
    /// </summary>
    public void SetSelected(bool isSelected)
    {
        this.isSelected = isSelected;
        if (isSelected)
        {
            frameImage.sprite = this.selectedFrameSprite;
        }
        else
        {
             frameImage.sprite = this.normalFrameSprite;
        }
    }

    public void SetRemove(bool isRemovable)
    {
        this.removeButton.SetActive(isRemovable);
    }

    public void SetOnSale(bool isOnSale)
    {
        this.onSaleButton.SetActive(isOnSale);
    }

    public void SetInUse(bool isInUse)
    {
        this.inUseButton.SetActive(isInUse);
    }

    public void SetEquip(bool isEquippable)
    {
        this.equipButton.SetActive(isEquippable);
    }

    public void SelectMeta()
    {
        // The controller writes the session and then refreshes every node, including this one.
        this.metaSelectController.SelectMeta(this.index);
    }

    public void DeselectSlot()
    {
        // This clears the slot the controller is editing, not a specific meta.
        this.metaSelectController.DeselectSlot();
    }
}
