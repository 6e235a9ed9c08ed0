/*
 * InitiateAxieUIList binds one slot of the list and draws it. The skills, core and meta are read
 * from the team being edited in the session helper, not from the axie's battle state. Each Refresh
 * method can be rerun alone after its selection changes. The selections receive the slot index, so
 * their choice lands on the same slot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DarkTonic.MasterAudio;

// The equipment of one axie of the team being edited: the skill chosen per part, its primal core and its meta.
// It opens the skill, primal core and meta selections, which call back RefreshAxieUI / RefreshPrimalCore / RefreshMeta.
public class AxieEquipmentController : MonoBehaviour
{
    public GameObject axieEquipmentRoot;
    public SkillSelectController skillSelectController;
    public PrimalCoreSelectController primalCoreSelectController;
    public MetaSelectController metaSelectController;

    public AxieMixerController axieMixer;
    public TextMeshProUGUI axieNameText;
    public Image[] partImages;
    public TextMeshProUGUI[] partNameTexts;
    public TextMeshProUGUI[] partLevelTexts;
    public Image primalCoreImage;
    public Image metaImage;

    public List<AxieState> axieStates;
    public int slotIndex;
    /// <summary>
    /// Set by RefreshAxieUI; OpenSkillSelect and OpenMetaSelect read it, so RefreshAxieUI must have
    /// run before either is opened.
    /// </summary>
    public Axie axieRef;

    public void InitiateAxieUIList(List<AxieState> axieStates, int index)
    {
        this.axieStates = axieStates;
        slotIndex = index;
        RefreshAxieUI();
        RefreshPrimalCore();
        RefreshMeta();
    }

    public void RefreshAxieUI()
    {
        axieRef = axieStates[slotIndex].axie;
        axieMixer.axie = axieRef;
        axieMixer.InitiateMix();
        axieNameText.text = axieRef.name;

        for (int i = 0; i < axieRef.parts.Length; i++)
        {
            Part part = axieRef.parts[i];
            // The stored text is read as two single digits that are passed as the part's two
            // selection indexes; for example, "12" gives 1 and 2. It needs at least two digit
            // characters.
            string skillData = AxieSessionHelper.GetCurrentEditTeamSkillBySlotAndPartIndex(slotIndex, i);
            part.SetSkillSelection(int.Parse(skillData.Substring(0, 1)), int.Parse(skillData.Substring(1, 1)));

            // The skill base depends on whether the axie is a monster; its name and level fill the
            // part's labels.
            AxieSkillBase axieSkillBase = part.GetAxieSkillBase(axieRef.isMonster);
            partImages[i].sprite = part.partBase.image;
            partNameTexts[i].text = axieSkillBase.partName;
            partLevelTexts[i].text = "Lv " + axieSkillBase.level;
        }
    }

    public void RefreshPrimalCore()
    {
        // The list is indexed by slot; a null entry hides the icon instead of loading a sprite.
        PrimalCoreObj primalCore = AxieSessionHelper.GetCurrentEditTeamPrimalCores()[slotIndex];
        if (primalCore != null)
        {
            primalCoreImage.sprite = ResourceHelper.LoadPrimalSprite(primalCore.primalCoreBase.name);
        }
        primalCoreImage.gameObject.SetActive(primalCore != null);
    }

    public void RefreshMeta()
    {
        // Same slot indexing as the cores; a null entry hides the meta icon.
        MetaObj meta = AxieSessionHelper.GetCurrentEditTeamMetas()[slotIndex];
        if (meta != null)
        {
            metaImage.sprite = ResourceHelper.LoadMetaSprite(meta.accountItemObj.ItemBase.name);
        }
        metaImage.gameObject.SetActive(meta != null);
    }

    public void OpenSkillSelect(int partIndex)
    {
        // The part passed comes from axieRef, so the axie drawn last is the one edited.
        skillSelectController.InitiateSkillSelection(slotIndex, partIndex, axieRef.parts[partIndex]);
    }

    public void OpenPrimalCoreSelect()
    {
        primalCoreSelectController.InitializePrimalCoreSelection(slotIndex);
        primalCoreSelectController.DisplayPrimalCoreSelect();
    }

    public void OpenMetaSelect()
    {
        metaSelectController.InitializeMetaSelection(slotIndex, axieRef);
        metaSelectController.DisplayMetaSelect();
    }

    public void DisplayAxieEquipmentPanel()
    {
        axieEquipmentRoot.SetActive(true);
    }

    public void CloseAxieEquipmentPanel()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        axieEquipmentRoot.SetActive(false);
    }
}
