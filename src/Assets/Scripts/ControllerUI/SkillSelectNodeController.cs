using UnityEngine;
using DarkTonic.MasterAudio;

// One skill choice of a part in the skill selection; its card is drawn like a skill index card.
// Ambered skills (not reached yet by the part) cannot be chosen.
public class SkillSelectNodeController : MonoBehaviour
{
    public SkillIndexNodeController skillCard;
    public GameObject selectedFrame;
    public GameObject amberRoot;
    public GameObject selectButtonRoot;

    public SkillSelectController skillSelectController;
    public int partIndex;
    public int skillIndex;
    public int levelIndex;
    public bool isAmbered;

    public void SetSkillBase(SkillSelectController skillSelectController, AxieSkillBase axieSkillBase, AxieClass axieClass, string partName, int partIndex, int skillIndex, int evoLevel, int levelIndex, bool isSelected, bool isAmbered)
    {
        this.skillSelectController = skillSelectController;
        this.partIndex = partIndex;
        this.skillIndex = skillIndex;
        this.levelIndex = levelIndex;
        this.isAmbered = isAmbered;

        skillCard.SetSkillBase(null, axieSkillBase, axieClass, axieSkillBase.partBase, partName, skillIndex, evoLevel, levelIndex);
        amberRoot.SetActive(isAmbered);
        ResetSelected(isSelected);
    }

    public void ResetSelected(bool selected)
    {
        selectedFrame.SetActive(selected);
        selectButtonRoot.SetActive(!selected && !isAmbered);
    }

    public void SelectSkill()
    {
        skillSelectController.SelectSkill(skillIndex, levelIndex, partIndex);
    }
}
