/*
 * Drives one card in the list of axies that can be added to a team. SetAxie binds an axie and its
 * index to the card and to a shared AxieState. SetSelectable switches both the flag and the
 * button's interactability. A click forwards the axie to editTeamController only when the card is
 * selectable, while the detail view opens in every case.
 */
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AxieSelectionController : MonoBehaviour {
    public EditTeamController editTeamController;
    public Button rootButton;
    public GameObject rootObject;

    public Image axieImage;
    public AxieMixerController axieMixer;
    public Image axieClassImage;
    public Image axieCardBaseImage;
    public TextMeshProUGUI axieName;
    public TextMeshProUGUI axieLevel;
    public TextMeshProUGUI axieSpiritGrade;

    public bool selected;
    public bool selectable;
    public Axie axieRef;
    public AxieState axieStateRef;
    public int axieIndex;

    public void SetSelected(bool selected) {
        this.selected = selected;
    }

    public void SetActive(bool active) {
        rootObject.SetActive(active);
    }

    public void SetSelectable(bool selectable) {
        this.selectable = selectable;
        rootButton.interactable = selectable;
    }

    public void SetAxie(Axie axie, int axieIndex) {
        // axieStateRef must already be assigned; the index is kept both in the shared state and on
        // this card.
        axieStateRef.axie = axie;
        axieStateRef.axieIndex = axieIndex;

        // Rebinding a card always clears its selected flag.
        SetSelected(false);

        this.axieIndex = axieIndex;
        axieRef = axie;

        // The portrait image sprite is not set here; only RefreshAxie assigns axieImage.
        axieMixer.axie = axie;
        axieMixer.InitiateMix();

        axieName.text = axieRef.name;
        axieLevel.text = axieRef.level.ToString();
        axieSpiritGrade.text = axieRef.spiritGrade.ToString();
        axieClassImage.sprite = axieRef.axieBase.classSprite;
        axieCardBaseImage.color = axieRef.axieBase.baseColor;
    }

    public void RefreshAxie( ) {
        if ( axieRef != null ) {
            axieImage.sprite = axieRef.imageSprite;
            axieName.text = axieRef.name;
            axieSpiritGrade.text = axieRef.spiritGrade.ToString();
            axieLevel.text = axieRef.level.ToString();
            axieClassImage.sprite = axieRef.axieBase.classSprite;
            axieCardBaseImage.color = axieRef.axieBase.baseColor;
        }
    }

    public void SelectCharacter( ) {
        // A card that isn't selectable ignores the click without playing a sound.
        if ( selectable ) {
            MasterAudio.PlaySoundAndForget("ButtonClick");
            editTeamController.SelectAxie(axieRef, axieIndex, true);
        }
    }

    public void ViewDetail( ) {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        // The detail view opens whether or not the card is selectable, and receives the flag so it
        // can decide what to offer.
        editTeamController.OpenAxieDetailSelection(axieStateRef, selectable);
    }
}
