/*
 * Shows one axie card and sends its enlist, delist and details buttons to the enlist controller by
 * the card's index. SetAxie stores the axie and index, builds its look and picks which of the two
 * buttons shows. The card never changes the enlisted state itself; SetSelected only swaps the
 * buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DarkTonic.MasterAudio;

// One axie card of the enlist screen: enlist it, delist it or open its details.
public class AxieCraftSelectionController : MonoBehaviour
{
    public EnlistAxieController enlistAxieController;

    public AxieMixerController axieMixer;
    public Image axieClassImage;
    public TextMeshProUGUI axieNameText;
    public GameObject enlistButtonRoot;
    public GameObject delistButtonRoot;

    public Axie axieRef;
    public int axieIndex;

    public void SetAxie(Axie axie, int index, bool enlisted)
    {
        axieRef = axie;
        axieIndex = index;

        axieMixer.axie = axie;
        axieMixer.InitiateMix();
        axieClassImage.sprite = axie.axieBase.classSprite;
        axieNameText.text = axie.name;

        SetSelected(enlisted);
    }

    public void SetSelected(bool selected)
    {
        // Exactly one button is active: enlist when the axie is not selected, delist when it is.
        enlistButtonRoot.SetActive(!selected);
        delistButtonRoot.SetActive(selected);
    }

    public void EnlistAxie()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        // This passes the index given in SetAxie, so that index must still match the enlist
        // controller's list.
        enlistAxieController.EnlistAxie(axieIndex);
    }

    public void DelistAxie()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        enlistAxieController.DelistAxie(axieIndex);
    }

    public void OpenAxieDetail()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        enlistAxieController.OpenAxieDetailByIndex(axieIndex);
    }
}
