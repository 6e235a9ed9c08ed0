/*
 * Fills one skill card from a skill record. The card shows the level text, part image and name, up
 * to three evolution gems in the class's gem sprite, the active, passive and trigger description
 * sections, and one gem requirement badge. SetSkillBase does all of this in a single call, which
 * SkillIndexController makes right after creating the card from its prefab.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SkyMavis.AxieMixer;

using DarkTonic.MasterAudio;

public class SkillIndexNodeController : MonoBehaviour
{

    #region Variables
    public TextMeshProUGUI skillLevelText;

    public Image partImage;

    public TextMeshProUGUI skillNameText;

    public Image skillEvoGem1Image;
    public Image skillEvoGem2Image;
    public Image skillEvoGem3Image;

    public Image skillReqImage;
    public TextMeshProUGUI skillReqText;

    public GameObject skillActiveRoot;
    public GameObject skillPassiveRoot;
    public GameObject skillTriggerRoot;

    public TextMeshProUGUI skillActiveDescText;
    public TextMeshProUGUI skillPassiveDescText;
    public TextMeshProUGUI skillTriggerDescText;

    public VerticalLayoutGroup skillVerticalLayoutGroup;

    /// <summary>
    /// Badge sprites chosen by which gemModifiers entry is positive: index 0 gives moon, 1 gives
    /// star and 2 gives sun.
    /// </summary>
    public Sprite moonSprite;
    public Sprite sunSprite;
    public Sprite starSprite;

    public int partIndex;

    public int skillIndex;

    public int levelIndex;
    public int evoLevel;

    public AxieSkillBase axieSkillBaseRef;

    public SkillIndexController skillIndexController;

    #endregion

    /// <summary>
    /// The level text comes from the skill record's own level, not from the levelIndex argument,
    /// which is only stored.
    /// </summary>
    public void SetSkillBase(SkillIndexController skillIndexController, AxieSkillBase axieSkillBase, AxieClass axieClass, PartBase partBase, string partName, int skillIndex, int evoLevel, int levelIndex)
    {
        this.skillIndexController = skillIndexController;
        this.skillIndex = skillIndex;
        this.levelIndex = levelIndex;
        this.evoLevel = evoLevel;

        axieSkillBaseRef = axieSkillBase;

        skillLevelText.text = "Lv " + axieSkillBaseRef.level.ToString();

        partImage.sprite = partBase.image;
        skillNameText.text = partName;

        Sprite noneSprite = AxieDatabaseHelper.GetPartGemSprite(AxieClass.None);
        Sprite gemSprite = AxieDatabaseHelper.GetPartGemSprite(axieClass);

        // Gem count follows evoLevel: 3 fills all three gems, 2 fills the first two, and any other
        // value, including 1 or 0, fills only the first. Unfilled gems get the sprite for
        // AxieClass.None.
        if (evoLevel == 3)
        {
            skillEvoGem1Image.sprite = gemSprite;
            skillEvoGem2Image.sprite = gemSprite;
            skillEvoGem3Image.sprite = gemSprite;

        }
        else if (evoLevel == 2)
        {
            skillEvoGem1Image.sprite = gemSprite;
            skillEvoGem2Image.sprite = gemSprite;
            skillEvoGem3Image.sprite = noneSprite;
        }
        else
        {
            skillEvoGem1Image.sprite = gemSprite;
            skillEvoGem2Image.sprite = noneSprite;
            skillEvoGem3Image.sprite = noneSprite;
        }

        if (axieSkillBaseRef != null)
        {
            string activeEffectDesc = axieSkillBaseRef.GetActiveSkillEffectDesc();
            string passiveEffectDesc = axieSkillBaseRef.GetPassiveSkillEffectDesc();
            string triggerEffectDesc = axieSkillBaseRef.GetTriggerSkillEffectDesc();

            // A section shows only when its description is non-empty and not the literal "None".
            // Otherwise its root is deactivated, and the vertical layout skips inactive children.
            if (activeEffectDesc.Length > 0 && !activeEffectDesc.Equals("None"))
            {
                skillActiveDescText.text = activeEffectDesc;
                skillActiveRoot.SetActive(true);
            } else
            {
                skillActiveRoot.SetActive(false);
            }

            if (passiveEffectDesc.Length > 0 && !passiveEffectDesc.Equals("None"))
            {
                skillPassiveDescText.text = passiveEffectDesc;
                skillPassiveRoot.SetActive(true);
            } else
            {
                skillPassiveRoot.SetActive(false);
            }

            if (triggerEffectDesc.Length > 0 && !triggerEffectDesc.Equals("None"))
            {
                skillTriggerDescText.text = triggerEffectDesc;
                skillTriggerRoot.SetActive(true);
            } else
            {
                skillTriggerRoot.SetActive(false);
            }

            // Only the first positive requirement is shown, checked in moon, star, sun order;
            // modifiers {0, 2, 1} show the star sprite with "2". gemModifiers must hold at least
            // three entries.
            BoardModifier boardModifier = axieSkillBaseRef.GetSkillRequirement();
            if (boardModifier.gemModifiers[0] > 0)
            {
                skillReqImage.sprite = moonSprite;
                skillReqText.text = boardModifier.gemModifiers[0].ToString();
                skillReqImage.gameObject.SetActive(true);
            } 
            else if (boardModifier.gemModifiers[1] > 0)
            {
                skillReqImage.sprite = starSprite;
                skillReqText.text = boardModifier.gemModifiers[1].ToString();
                skillReqImage.gameObject.SetActive(true);
            } else if (boardModifier.gemModifiers[2] > 0)
            {
                skillReqImage.sprite = sunSprite;
                skillReqText.text = boardModifier.gemModifiers[2].ToString();
                skillReqImage.gameObject.SetActive(true);
            }
            else
            {
                skillReqText.text = "";
                skillReqImage.gameObject.SetActive(false);
            }
        }
    }
}
