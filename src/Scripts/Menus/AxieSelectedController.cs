/*
 * Drives one team slot card in the edit-team screen, which shows either the axie placed there or
 * an empty placeholder. SetSelection fills the card from an Axie and sets `selected`.
 * RemoveSelection turns the card back to the placeholder. SetPrimalCore always stores the core,
 * but it draws the effect and enchant rows only while `selected` is true. SetSelection then
 * redraws a stored core that has a non-empty base id, so a core given before the axie still
 * appears. The button handlers act only when `selected` is true and pass the slot's axie or state
 * to editTeamController.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AxieSelectedController : MonoBehaviour {
    public EditTeamController editTeamController;

    public GameObject axieEmptyPanel;
    public GameObject axieRootPanel;
    public GameObject removeButton;

    public Image axieImage;
    public AxieMixerController axieMixer;
    public Image axieClassImage;
    public Image axieCardBaseImage;
    public TextMeshProUGUI axieName;
    public TextMeshProUGUI axieLevel;
    public TextMeshProUGUI axieSpiritGrade;

    public List<Image> primalEffectImages;
    public List<TextMeshProUGUI> primalCoreFactorTexts;
    public List<GameObject> primalCoreEffectRoots;
    public Image primalCoreImage;
    public GameObject primalCoreImageRoot;

    public Image enchantTypeImage;
    public TextMeshProUGUI enchantFactorText;
    public GameObject enchantRoot;

    public bool selected;
    public Axie axieRef;
    public AxieState axieStateRef;
    public PrimalCoreObj primalCoreRef;
    public MetaObj metaRef;
    public int axieIndex;
    public int slotIndex;

    public Axie GetAxie( ) {
        return axieRef;
    }

    public AxieState GetAxieState( ) {
        return axieStateRef;
    }

    public void RemoveSelection( ) {
        // Only the visuals and the flag are reset; axieRef, axieStateRef and primalCoreRef keep
        // their old values, and the button handlers rely on `selected` alone to ignore them.
        selected = false;

        axieEmptyPanel.SetActive(true);
        axieRootPanel.SetActive(false);
        removeButton.SetActive(false);

        enchantRoot.SetActive(false);
        for ( int i = 0 ; i < primalCoreEffectRoots.Count ; i++ ) {
            primalCoreEffectRoots[i].SetActive(false);
        }
    }

    public void SetPrimalCore(PrimalCoreObj primalCore) {
        primalCoreRef = primalCore;
        // Every effect row is hidden first, so a core with fewer effects than the previously shown
        // one leaves no stale rows visible.
        for ( int i = 0 ; i < primalCoreEffectRoots.Count ; i++ ) {
            primalCoreEffectRoots[i].SetActive(false);
        }

        // While no axie is selected the core is only stored here; SetSelection draws it later.
        if ( selected ) {
            if ( primalCore != null ) {
                List<PrimalEffectBaseObj> effectBases = primalCore.GetPrimalEffectBases();
                PrimalCoreBaseObj primalCoreBase = primalCore.primalCoreBase;
                // Effect i is written to row i of all three lists, so each list must hold at least
                // as many entries as the core has effects.
                for ( int i = 0 ; i < effectBases.Count ; i++ ) {
                    PrimalEffectType effectType = effectBases[i].GetEffectType();
                    primalEffectImages[i].sprite = ResourceHelper.LoadEffectSprite(effectType.ToString());
                    primalCoreFactorTexts[i].text = string.Format(PrimalCoreDescHelper.GetPrimalEffectFactorFormat(effectType), effectBases[i].factor);
                    primalCoreEffectRoots[i].SetActive(true);
                }

                // The enchant row is hidden before the check so that an enchant from a previously
                // shown core does not remain when this core has none.
                enchantRoot.SetActive(false);
                if ( primalCore.primalEnchantBase != null
                    && StringUtil.IsNotBlank(primalCore.primalEnchantBase.id) ) {
                    enchantTypeImage.sprite = ResourceHelper.LoadEnchantSprite(primalCore.primalEnchantBase.type.ToString());
                    enchantFactorText.text = string.Format("{0}", primalCore.primalEnchantBase.factor);
                    enchantRoot.SetActive(true);
                }
            } else {
                // With no core, the first row shows a Damage effect at factor 0.3, which "{0:0%}"
                // renders as "30%". The enchant row is left as it was in this branch.
                PrimalEffectType effectType = PrimalEffectType.Damage;
                primalEffectImages[0].sprite = ResourceHelper.LoadEffectSprite(effectType.ToString());
                primalCoreFactorTexts[0].text = string.Format("{0:0%}", 0.3f);
                primalCoreEffectRoots[0].SetActive(true);
            }
        }
    }

    public void SetMeta(MetaObj metaObj) {
        metaRef = metaObj;
    }


    public void SetSelection(Axie axie, int axieIndex) {
        // axieStateRef must already be assigned, because the shared state object is updated in
        // place with the new axie.
        axieStateRef.axie = axie;
        axieRef = axie;
        this.axieIndex = axieIndex;
        selected = true;

        axieEmptyPanel.SetActive(false);

        axieImage.sprite = axieRef.imageSprite;

        axieMixer.axie = axie;
        axieMixer.InitiateMix();

        axieName.text = axieRef.name;
        axieLevel.text = axieRef.level.ToString();
        axieSpiritGrade.text = axieRef.spiritGrade.ToString();
        axieClassImage.sprite = axieRef.axieBase.classSprite;
        axieCardBaseImage.color = axieRef.axieBase.baseColor;

        axieRootPanel.SetActive(true);
        removeButton.SetActive(true);

        // The stored core is redrawn only when its base exists and has a non-empty id; otherwise
        // the effect rows keep whatever they last showed.
        if ( primalCoreRef != null
            && primalCoreRef.primalCoreBase != null
            && primalCoreRef.primalCoreBase.id != "" ) {
            SetPrimalCore(primalCoreRef);
        }
    }

    /// <summary>
    /// Re-reads the image, name, level, class icon and base colour from the current axieRef, and
    /// does nothing for an empty slot.
    /// </summary>
    public void RefreshAxie( ) {
        if ( selected && axieRef != null ) {
            axieImage.sprite = axieRef.imageSprite;
            axieName.text = axieRef.name;
            
            axieLevel.text = axieRef.level.ToString();
            axieClassImage.sprite = axieRef.axieBase.classSprite;
            axieCardBaseImage.color = axieRef.axieBase.baseColor;
        }
    }

    public void RemoveSelectedAxie( ) {
        // The click sound plays even when the slot is empty, but the removal request is sent only
        // for a selected slot.
        MasterAudio.PlaySoundAndForget("ButtonClick");

        if ( selected ) {
            editTeamController.RemoveAxie(axieRef, true);
        }
    }

    public void ViewDetail( ) {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        if ( selected ) {
            editTeamController.OpenAxieDetailSelected(axieStateRef);
        }
    }

    public void ViewEquipment( ) {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        if ( selected ) {
            editTeamController.OpenAxieEquipment(axieStateRef);
        }
    }
}
