/*
 * One card in the axie selection list. SetAxie stores the controller and the axie, then renders
 * the axie through the mixer. It fills in the name, level, spirit grade, class icon and card
 * color, and sets the button to an enabled "SELECT" or a dimmed "OCCUPIED". A click forwards the
 * stored axie id to the controller.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine.UI;

public class DojoAxieSelectNodeController : MonoBehaviour
{
    public DojoAxieSelectController dojoAxieSelectController;

    public GameObject rootObject;

    public AxieMixerController axieMixer;
    public Image axieClassImage;
    public Image axieCardBaseImage;
    public TextMeshProUGUI axieName;
    public TextMeshProUGUI axieLevel;
    public TextMeshProUGUI axieSpiritGrade;
    public TextMeshProUGUI selectButtonText;
    public CanvasGroup selectButtonGroup;

    public Axie axieRef;

    #region Mono Behaviour
    public void SelectAxie()
    {
        dojoAxieSelectController.SelectAxie(axieRef.id);
    }
    #endregion

    public void SetAxie(DojoAxieSelectController controller, Axie axie, bool selectable)
    {
        dojoAxieSelectController = controller;
        axieRef = axie;

        // The mixer needs the axie before InitiateMix builds the visual from it.
        axieMixer.axie = axie;
        axieMixer.InitiateMix();

        axieName.text = axieRef.name;
        axieLevel.text = axieRef.level.ToString();
        axieSpiritGrade.text = axieRef.spiritGrade.ToString();

        axieClassImage.sprite = axieRef.axieBase.classSprite;
        axieCardBaseImage.color = axieRef.axieBase.baseColor;

        if (selectable)
        {
            selectButtonGroup.alpha = 1.0f;
            selectButtonGroup.interactable = true;
            selectButtonText.text = "SELECT";
        }
        else
        {
            // Dimmed to 0.7 and made non-interactable, so the CanvasGroup blocks the button from
            // calling SelectAxie for occupied axies.
            selectButtonGroup.alpha = 0.7f;
            selectButtonGroup.interactable = false;
            selectButtonText.text = "OCCUPIED";
        }
    }
}
