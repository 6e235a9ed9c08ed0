/*
 * Fills one entry of the primal core list and forwards its button clicks to the owning
 * PrimalCoreSelectController. SetPrimalCore draws the frame, image, grade, one effect row for each
 * effect base, the optional enchant and the name. It also records the owner and the core's list
 * index. The Set* flag methods only toggle their matching objects, and the owner's
 * RefreshSelectionStatus calls them after every change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PrimalCoreSelectNodeController : MonoBehaviour
{
    [Header("Frame")]
    public Image primalCoreFrameImage;
    public Image primalCoreImage;
    public GameObject selectedFrame;

    //grade
    public TextMeshProUGUI gradeText;

    [Header("Effects")]
    public List<Image> effectTypeImages;
    public List<TextMeshProUGUI> primalCoreFactorTexts;
    public List<GameObject> primalCoreEffectRoots;

    [Header("Name")]
    public TextMeshProUGUI primalCoreNameText;

    [Header("Enchant")]
    public Image enchantTypeImage;
    public TextMeshProUGUI enchantFactorText;
    public GameObject enchantRoot;

    [Header("State")]
    public GameObject onSaleButton;
    public GameObject inUseButton;
    public GameObject equipButton;
    public GameObject removeButton;

    //data
    public int index;
    public bool isSelected;
    public bool isUsed;

    //refs
    public PrimalCoreObj primalCoreRef;
    public PrimalCoreSelectController primalCoreSelectController;

    //functions
    public void SetPrimalCore(PrimalCoreSelectController primalCoreSelectController, PrimalCoreObj primalCore, int primalCoreIndex)
    {
        //get
        ItemBaseObj itemBaseObj = primalCore.accountItemObj.ItemBase;
        PrimalCoreBaseObj primalCoreBase = primalCore.primalCoreBase;
        List<PrimalEffectBaseObj> primalEffectBases = primalCore.GetPrimalEffectBases();
        int grade = primalCore.grade;

        //display
        primalCoreFrameImage.sprite = AxieDatabaseHelper.GetItemRankSprite(itemBaseObj.rank);
        primalCoreImage.sprite = ResourceHelper.LoadPrimalSprite(primalCoreBase.name); //by name reference
        // Positive grades get a plus sign. For example, grade 3 reads "+3", and 0 or below reads
        // "0".
        gradeText.text = grade > 0 ? "+" + grade.ToString() : "0"; //"grade number"

        //check for any active effects
        for (int i = 0; i < primalCoreEffectRoots.Count; i++)
        {
            primalCoreEffectRoots[i].SetActive(false); //reset active root
        }

        // Effect i fills row i, so the image, text and root lists need at least as many entries as
        // the core has effects.
        for (int i = 0; i < primalEffectBases.Count; i++)
        {
            PrimalEffectType primalEffectType = primalEffectBases[i].GetEffectType();

            //update
            effectTypeImages[i].sprite = ResourceHelper.LoadEffectSprite(primalEffectType.ToString());
            // Each effect type supplies its own format string for the factor value.
            primalCoreFactorTexts[i].text = String.Format(PrimalCoreDescHelper.GetPrimalEffectFactorFormat(primalEffectType), primalEffectBases[i].factor);

            //activate
            primalCoreEffectRoots[i].SetActive(true);
        }

        enchantRoot.SetActive(false); //hide by default
        // The enchant row appears only when an enchant base exists and its id is not blank.
        if (primalCore.primalEnchantBase != null && StringUtil.IsNotBlank(primalCore.primalEnchantBase.id))
        {
            enchantTypeImage.sprite = ResourceHelper.LoadEnchantSprite(primalCore.primalEnchantBase.type.ToString());
            enchantFactorText.text = String.Format("{0}", primalCore.primalEnchantBase.factor);
            enchantRoot.SetActive(true); //display active
        }

        primalCoreNameText.text = primalCoreBase.name; //update name

        // This starts unselected; the owner's RefreshSelectionStatus sets the real state through
        // SetSelected.
        isSelected = false;

        //set selection node
        this.primalCoreSelectController = primalCoreSelectController;
        index = primalCoreIndex;
    }

    //flags
    public void SetSelected(bool isSelected)
    {
        this.isSelected = isSelected;

        selectedFrame.SetActive(isSelected);
    }

    public void SetRemove(bool isRemovable)
    {
        removeButton.SetActive(isRemovable);
    }

    public void SetOnSale(bool isOnSale)
    {
        onSaleButton.SetActive(isOnSale);
    }

    public void SetInUse(bool isInUse)
    {
        inUseButton.SetActive(isInUse);
    }

    public void SetEquip(bool isEquippable)
    {
        equipButton.SetActive(isEquippable);
    }

    /// <summary>
    /// Button handler that passes the stored index to the owner.
    /// </summary>
    public void SelectPrimalCore()
    {
        primalCoreSelectController.SelectPrimalCore(index);
    }

    /// <summary>
    /// Button handler that clears the owner's current slot, not just this core.
    /// </summary>
    public void DeselectSlot()
    {
        primalCoreSelectController.DeselectSlot();
    }
}
