/*
 * Renders one gym entry in the dojo list and reports clicks back to its owning
 * DojoSelectionController. SetGym stores the controller, the gym and its list index, and fills the
 * labels, the star grade, the trainer portrait and the background from that gym. DisplayNode then
 * starts the trainer render and reveals the node only if the gym's level matches the controller's
 * current filter. SetGym has to run before DisplayNode, because DisplayNode reads gymRef and
 * dojoSelectionController.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class DojoNodeController : MonoBehaviour
{
    public DojoSelectionController dojoSelectionController;

    [Header("Prefab Components")]
    public Sprite starOnSprite;
    public Sprite starOffSprite;

    public GameObject rootPanel;
    public GameObject selectedFrame;

    public Image dojoBackgroundImage;
    public TextMeshProUGUI dojoNameText;
    public TextMeshProUGUI dojoExpText;
    public Image[] trainerStarImages;
    public TextMeshProUGUI ownerNameText;
    public TextMeshProUGUI trainerAxieNameText;
    public TextMeshProUGUI trainerMasteryText;
    public Image trainerImage;
    public AxieMixerController trainerMixer;

    public bool selected;

    public GymObj gymRef;
    public int gymIndex;

    public void SetSelected(bool selected)
    {
        this.selected = selected;
        selectedFrame.SetActive(selected);
    }

    public void HideNode()
    {
        rootPanel.SetActive(false);
    }

    public void DisplayNode()
    {
        trainerMixer.axie = gymRef.trainer;
        trainerMixer.InitiateMix();

        // selectedIndex is the zero-based filter tab and gym levels start at 1, so tab 0 reveals
        // level-1 gyms. On a mismatch the root panel's active state is left as it was.
        if (dojoSelectionController.selectedIndex + 1 == gymRef.level)
        {
            rootPanel.SetActive(true);
        }
    }

    public void SetGym(DojoSelectionController dojoSelectionController, GymObj gymObj, int index)
    {
        this.dojoSelectionController = dojoSelectionController;

        gymRef = gymObj;
        gymIndex = index;
        // Each node starts unframed when it is bound to a gym.
        SetSelected(false);

        Axie axieRef = AxieSessionHelper.GetTrainingAxie();
        Part ringRef = AxieSessionHelper.GetTrainingPart();

        Axie trainerAxie = gymObj.trainer;
        // The grade compares the session's training axie and part with this gym's trainer, and
        // sets how many stars are lit.
        int gradeRef = TrainingHelper.GetTrainingGrade(axieRef, ringRef, trainerAxie);

        dojoNameText.text = gymObj.name;
        // For example, expReward 50 and bonusExpReward 20 give "+50 EXP (+20 Max)".
        dojoExpText.text = "+" + gymObj.gymBaseObj.expReward.ToString() + " EXP (+" + gymObj.gymBaseObj.bonusExpReward.ToString() + " Max)";

        // There are four fixed star slots, so trainerStarImages needs at least four entries. A
        // grade of 2 lights slots 0 and 1, a grade of 4 or more lights all four, and a grade of 0
        // or less lights none.
        for (int i = 0; i < 4; i++)
        {
            if (i < gradeRef)
            {
                trainerStarImages[i].sprite = starOnSprite;
            }
            else
            {
                trainerStarImages[i].sprite = starOffSprite;
            }
        }

        ownerNameText.text = gymObj.ownerAccount.nickname;
        trainerAxieNameText.text = trainerAxie.name;

        trainerMasteryText.text = trainerAxie.mastery.ToString();
        trainerImage.sprite = gymRef.trainer.imageSprite;

        dojoBackgroundImage.sprite = ResourceHelper.LoadDojoSprite(gymObj.image);
    }

    public void SelectGym()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("ButtonClick");
        // The controller frames the matching node and fills its trainer detail panel for this gym.
        dojoSelectionController.SelectGym(gymRef);
    }
}
