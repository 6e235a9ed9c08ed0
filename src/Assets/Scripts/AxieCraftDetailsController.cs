/*
 * Fills and toggles a details panel for one axie. The mixer rebuilds the axie's look, and the
 * class sprite, name, part images and part names come from its base data.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DarkTonic.MasterAudio;

// The details of an axie of the enlist screen: its look, class and parts.
public class AxieCraftDetailsController : MonoBehaviour
{
    public GameObject axieCraftDetailsRoot;
    public AxieMixerController axieMixer;
    public Image axieClassImage;
    public TextMeshProUGUI axieNameText;
    public Image[] partImages;
    public TextMeshProUGUI[] partNameTexts;

    public void InitializeAxie(Axie axie)
    {
        axieMixer.axie = axie;
        axieMixer.InitiateMix();
        axieClassImage.sprite = axie.axieBase.classSprite;
        axieNameText.text = axie.name;

        // The loop runs over the axie's parts, so both UI arrays need at least that many entries.
        // Extra slots keep whatever they showed before.
        for (int i = 0; i < axie.parts.Length; i++)
        {
            partImages[i].sprite = axie.parts[i].partBase.image;
            partNameTexts[i].text = axie.parts[i].partBase.partName;
        }
    }

    public void DisplayAxieCraftDetailsPanel()
    {
        axieCraftDetailsRoot.SetActive(true);
    }

    public void CloseAxieCraftDetailsPanel()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        axieCraftDetailsRoot.SetActive(false);
    }
}
