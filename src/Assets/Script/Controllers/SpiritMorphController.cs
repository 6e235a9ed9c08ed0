/*
 * Drives a morph screen where the player steps through a list of axies, picks one of six parts and
 * browses owned scrolls whose part type matches that part, then sends a morph request. The fields
 * axieIndex, partIndex and scrollIndex are the shared state. Each navigation method changes one
 * index and then refreshes in a fixed order: axie or part display, then InitializeScrollList, then
 * RefreshScrollDisplay. That order matters because the scroll filter reads the current axie and
 * part, and the scroll display reads the filtered list. A morph goes from InitiateMorphPart
 * through a confirmation dialog to MorphPart, whose API callback CheckMorphPartResponseAndRefresh
 * reports success through obtainedController or failure through the lobby error panel.
 */
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public class SpiritMorphController : MonoBehaviour
{
    public GameObject spiritMorphPanel;
    public AxieLobbyController lobbyController;
    public ConfirmationController confirmationController;
    public ObtainedController obtainedController;

    public GameObject axieMorphEffect;

    public Image scrollImage;
    public Image[] partImages;
    public TextMeshProUGUI[] partLevelTexts;
    public GameObject[] partSelectedRoots;
    public Image axieCharacterImage;
    public AxieMixerController axieMixer;
    public TextMeshProUGUI axieLevelText;
    public TextMeshProUGUI axieNameText;

    public GameObject skillScrollRoot;
    public TextMeshProUGUI skillLevelText;
    public TextMeshProUGUI skillNameText;
    public Image skillImage;
    public Image skillResourceRequirementImage;
    public TextMeshProUGUI skillResourceRequirementText;
    public GameObject skillRoot;
    public GameObject skillActiveRoot;
    public GameObject skillPassiveRoot;
    public GameObject skillTriggerRoot;
    public TextMeshProUGUI skillActiveDescText;
    public TextMeshProUGUI skillPassiveDescText;
    public TextMeshProUGUI skillTriggerDescText;
    public Image axieClassImage;
    public TextMeshProUGUI spiritGradeText;
    public Image axieBaseAffinityImage;
    public TextMeshProUGUI morphPartCountText;

    /// <summary>
    /// These three sprites serve two purposes: the axie's base affinity icon and the gem type of a
    /// skill's resource requirement.
    /// </summary>
    public Sprite moonSprite;
    public Sprite sunSprite;
    public Sprite starSprite;

    /// <summary>
    /// Each list is indexed by part slot 0 to 5 and holds that slot's gem icon for one evolution
    /// stage.
    /// </summary>
    public List<Image> partStage1GemImages;
    public List<Image> partStage2GemImages;
    public List<Image> partStage3GemImages;

    /// <summary>
    /// These lists are indexed by part slot. RefreshPartDisplay turns the on root and the morph
    /// effect on for morphed parts, and sets every off root inactive.
    /// </summary>
    public List<GameObject> scrollOnRoots;
    public List<GameObject> scrollOffRoots;
    public List<GameObject> morphEffectRoots;

    public GameObject manageMorphRoot;
    public GameObject scrollSelectionRoot;
    public GameObject noScrollRoot;
    public GameObject partStatRoot;
    public Image partImage;
    public TextMeshProUGUI partNameText;
    public TextMeshProUGUI scrollCountText;
    public TextMeshProUGUI spiritStoneCountText;
    public Button morphButton;
    public CanvasGroup morphButtonGroup;
    public TextMeshProUGUI morphButtonText;

    /// <summary>
    /// All three index fields below point into these lists. axieList comes from the session, with
    /// or without starter axies. scrollList is a filtered copy rebuilt by InitializeScrollList, not
    /// the session's own list.
    /// </summary>
    public List<Axie> axieList;
    public List<AccountItemObj> scrollList;
    public int axieIndex;
    public int partIndex;
    public int scrollIndex;

    /// <summary>
    /// Starts from the first axie and first part. scrollIndex is reset inside InitializeScrollList,
    /// so it is not reset here. axieList must be non-empty, because RefreshAxieDisplay indexes it
    /// at once.
    /// </summary>
    public void InitializeSpiritMorphAxies()
    {
        if (AxieSessionHelper.GetShowStarterAxies())
        {
            axieList = AxieSessionHelper.GetAxieList();
        }
        else
        {
            axieList = AxieSessionHelper.GetAxieListWithoutStarterAxies();
        }

        axieIndex = 0;
        partIndex = 0;
        
        RefreshAxieDisplay();
        InitializeScrollList();
        RefreshScrollDisplay();
    }

    /// <summary>
    /// Unlike InitializeSpiritMorphAxies, this keeps axieIndex and partIndex. It therefore relies
    /// on axieIndex still lying inside the reloaded list, or the list indexer throws.
    /// </summary>
    public void ReloadAxieFromSession()
    {
        if (AxieSessionHelper.GetShowStarterAxies())
        {
            axieList = AxieSessionHelper.GetAxieList();
        }
        else
        {
            axieList = AxieSessionHelper.GetAxieListWithoutStarterAxies();
        }

        RefreshAxieDisplay();
        InitializeScrollList();
        RefreshScrollDisplay();
    }

    /// <summary>
    /// Wraps backwards. For example, with 4 axies, index 0 becomes 3. The part index is kept, so
    /// the same slot stays selected on the new axie.
    /// </summary>
    public void PrevAxie()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        axieIndex--;

        if (axieIndex < 0)
        {
            axieIndex = axieList.Count - 1;
        }

        RefreshAxieDisplay();
        InitializeScrollList();
        RefreshScrollDisplay();
    }

    /// <summary>
    /// Wraps forwards. For example, with 4 axies, index 3 becomes 0.
    /// </summary>
    public void NextAxie()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        axieIndex++;

        if (axieIndex >= axieList.Count)
        {
            axieIndex = 0;
        }

        RefreshAxieDisplay();
        InitializeScrollList();
        RefreshScrollDisplay();
    }

    /// <summary>
    /// selectedPartIndex is expected to be 0 to 5, matching the order of axie.parts and the slot
    /// arrays. Re-filtering the scrolls resets scrollIndex to 0.
    /// </summary>
    public void SelectPart(int selectedPartIndex)
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        
        partIndex = selectedPartIndex;
        RefreshPartDisplay();

        InitializeScrollList();
        RefreshScrollDisplay();
    }

    /// <summary>
    /// With an empty scrollList the index becomes -1. This does no harm, because
    /// RefreshScrollDisplay takes its no-scroll branch, and the next InitializeScrollList or
    /// NextScroll brings the index back to 0.
    /// </summary>
    public void PrevScroll()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        this.scrollIndex--;

        if (this.scrollIndex < 0)
        {
            this.scrollIndex = this.scrollList.Count - 1;
        }

        RefreshScrollDisplay();
    }

    public void NextScroll()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        this.scrollIndex++;

        if (this.scrollIndex >= this.scrollList.Count)
        {
            this.scrollIndex = 0;
        }

        RefreshScrollDisplay();
    }

    /// <summary>
    /// Keeps only the session scrolls whose Part metadata resolves to a PartBase with the same part
    /// type string as the selected part's type. For example, a scroll for a horn part survives only
    /// when the selected slot is a horn.
    /// </summary>
    public void InitializeScrollList()
    {
        this.scrollIndex = 0;
        // This local shadows the field, so the field is reached through this. from here on. The
        // field is replaced with a new empty list, never left null.
        List<AccountItemObj> scrollList = AxieSessionHelper.GetScrollList();
        this.scrollList = new List<AccountItemObj>();

        Axie axie = axieList[this.axieIndex];
        Part selectedPart = axie.parts[this.partIndex];

        if (scrollList.Count > 0)
        {
            foreach (AccountItemObj scroll in scrollList)
            {
                ItemMetadata partMetadata = scroll.ItemMetadatas.GetMetadataByName(ItemMetadataName.Part.ToString());
                PartBase partBase = AxieDatabaseHelper.GetPartBase(partMetadata.value);
                if (selectedPart.type.Equals(partBase.partType.ToString()))
                {
                    this.scrollList.Add(scroll);
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the scroll side of the screen from scrollList[scrollIndex]: the skill preview,
    /// scroll counter, spirit stone count and morph button state. The button states are MORPH, NO
    /// MORPH, MAXED, ON SALE and NO SCROLLS.
    /// </summary>
    public void RefreshScrollDisplay()
    {
        Axie axie = axieList[this.axieIndex];
        Part part = axie.parts[this.partIndex];
        // The skill preview uses the level of the axie's current part, the same value shown as
        // "Lv" on the slot, applied to the scroll's part.
        int evoLevel = part.level;

        if (this.scrollList != null && this.scrollList.Count > 0)
        {
            AccountItemObj scroll = scrollList[this.scrollIndex];
            ItemMetadata partMetadata = scroll.ItemMetadatas.GetMetadataByName(ItemMetadataName.Part.ToString());
            PartBase partBase = AxieDatabaseHelper.GetPartBase(partMetadata.value);
            AxieSkillBase axieSkillBase = AxieDatabaseHelper.GetAxieSkillBase(partBase, evoLevel);

            if (axieSkillBase != null)
            {
                string activeDesc = axieSkillBase.GetActiveSkillEffectDesc();
                string passiveDesc = axieSkillBase.GetPassiveSkillEffectDesc();
                string triggerDesc = axieSkillBase.GetTriggerSkillEffectDesc();

                // An empty description or the literal text "None" hides that section rather than
                // showing blank text. The same rule applies to passive and trigger descriptions.
                if (activeDesc.Length > 0 && !activeDesc.Equals("None"))
                {
                    this.skillActiveDescText.text = activeDesc;
                    this.skillActiveRoot.SetActive(true);
                }
                else
                {
                    this.skillActiveRoot.SetActive(false);
                }

                if (passiveDesc.Length > 0 && !passiveDesc.Equals("None"))
                {
                    this.skillPassiveDescText.text = passiveDesc;
                    this.skillPassiveRoot.SetActive(true);
                }
                else
                {
                    this.skillPassiveRoot.SetActive(false);
                }

                if (triggerDesc.Length > 0 && !triggerDesc.Equals("None"))
                {
                    this.skillTriggerDescText.text = triggerDesc;
                    this.skillTriggerRoot.SetActive(true);
                }
                else
                {
                    this.skillTriggerRoot.SetActive(false);
                }

                BoardModifier requirement = axieSkillBase.GetSkillRequirement();

                // Index 0 of gemModifiers maps to moon, 1 to star and 2 to sun, and only the first
                // positive entry is shown. For example, [0, 2, 1] shows the star icon with "2".
                if (requirement.gemModifiers[0] > 0)
                {
                    this.skillResourceRequirementImage.sprite = this.moonSprite;
                    this.skillResourceRequirementText.text = requirement.gemModifiers[0].ToString();
                    this.skillResourceRequirementImage.gameObject.SetActive(true);
                }
                else if (requirement.gemModifiers[1] > 0)
                {
                    this.skillResourceRequirementImage.sprite = this.starSprite;
                    this.skillResourceRequirementText.text = requirement.gemModifiers[1].ToString();
                    this.skillResourceRequirementImage.gameObject.SetActive(true);
                }
                else if (requirement.gemModifiers[2] > 0)
                {
                    this.skillResourceRequirementImage.sprite = this.sunSprite;
                    this.skillResourceRequirementText.text = requirement.gemModifiers[2].ToString();
                    this.skillResourceRequirementImage.gameObject.SetActive(true);
                }
                else
                {
                    this.skillResourceRequirementImage.gameObject.SetActive(false);
                    this.skillResourceRequirementText.text = "";
                }

                this.skillLevelText.text = "Lv " + evoLevel.ToString();
                this.skillNameText.text = partBase.partName;
                this.skillImage.sprite = partBase.image;
                this.skillRoot.SetActive(true);
            }
            else
            {
                this.skillRoot.SetActive(false);
            }

            // The part image and name come from the scroll's part and are set even when no skill
            // base was found.
            partImage.sprite = partBase.image;
            partNameText.text = partBase.partName;

            ItemBaseObj itemBase = AxieDatabaseHelper.GetItemBaseByName(scroll.ItemBase.name);

            this.scrollImage.sprite = ResourceHelper.LoadItemSprite(itemBase.imageUrl);
            // The counter is one-based, so index 0 of 3 scrolls reads "1/3".
            this.scrollCountText.text = (this.scrollIndex+1).ToString() + "/" + scrollList.Count.ToString();

            int spiritStoneCount = AxieSessionHelper.GetAccountItemQuantityByType(ItemBaseType.SpiritStone);
            int spiritStoneRequired = AxieDatabaseHelper.GetMorphPartSpiritStoneRequired();

            this.spiritStoneCountText.text = spiritStoneCount.ToString() + "/" + spiritStoneRequired.ToString();

            // A scroll that is on sale can be previewed but not used. Only items not on sale reach
            // the morph limit checks.
            if (!scroll.IsOnSale())
            {
                bool isAlreadyMorphed = StringUtil.IsNotBlank(part.morphPartId);
                int currentMorphPartCount = AxieDatabaseHelper.GetAxieMorphedPartCount(axie);
                int maxMorphPartCount = AxieDatabaseHelper.GetMorphPartCount(axie.spiritGrade, axie.tier);

                // Replacing an existing morph does not add to the count, so it is allowed even at
                // the cap. For example, with a cap of 2 and 2 morphed parts, a morphed slot shows
                // MORPH and an unmorphed slot shows MAXED.
                if ((currentMorphPartCount < maxMorphPartCount) || isAlreadyMorphed)
                {
                    this.morphButtonText.text = "MORPH";

                    // Without enough spirit stones the button keeps the MORPH label but is dimmed
                    // to 0.8 alpha and made non-interactive.
                    if (spiritStoneCount >= spiritStoneRequired)
                    {
                        this.morphButtonGroup.interactable = true;
                        this.morphButtonGroup.alpha = 1.0f;
                    }
                    else
                    {
                        this.morphButtonGroup.interactable = false;
                        this.morphButtonGroup.alpha = 0.8f;
                    }
                }
                else if (maxMorphPartCount <= 0)
                {
                    this.morphButtonText.text = "NO MORPH";
                    this.morphButtonGroup.interactable = false;
                    this.morphButtonGroup.alpha = 0.8f;
                }
                else
                {
                    this.morphButtonText.text = "MAXED";
                    this.morphButtonGroup.interactable = false;
                    this.morphButtonGroup.alpha = 0.8f;
                }

                noScrollRoot.SetActive(false);
                scrollSelectionRoot.SetActive(true);
                partStatRoot.SetActive(true);
            }
            else
            {
                this.morphButtonText.text = "ON SALE";
                this.morphButtonGroup.interactable = false;
                this.morphButtonGroup.alpha = 0.8f;
                noScrollRoot.SetActive(false);
                scrollSelectionRoot.SetActive(true);
                partStatRoot.SetActive(true);
            }
        }
        else
        {
            this.morphButtonText.text = "NO SCROLLS";
            this.morphButtonGroup.interactable = false;
            this.morphButtonGroup.alpha = 0.8f;
            this.skillRoot.SetActive(false);
            noScrollRoot.SetActive(true);
            scrollSelectionRoot.SetActive(false);
            partStatRoot.SetActive(false);
        }

        // manageMorphRoot is shown in every branch, so only its inner roots change between the
        // scroll and no-scroll layouts.
        manageMorphRoot.SetActive(true);

        // Runs after all texts and roots above are set, so the layout is measured with their final
        // sizes.
        ForceLayoutGroup(); 
    }

    public void RefreshAxieDisplay()
    {
        Axie axie = axieList[this.axieIndex];
        // The mixer's axie must be assigned before InitiateMix so that it renders the selected
        // axie.
        this.axieMixer.axie = axie;
        this.axieMixer.InitiateMix();

        this.axieNameText.text = axie.name;
        this.axieLevelText.text = axie.level.ToString();
        this.axieClassImage.sprite = axie.axieBase.classSprite;

        // If the affinity matches none of the three types, the image keeps whatever sprite it had
        // before.
        if (axie.axieBase.baseAffinity.Equals(AxieGemType.Moon))
        {
            this.axieBaseAffinityImage.sprite = this.moonSprite;
        }
        else if (axie.axieBase.baseAffinity.Equals(AxieGemType.Sun))
        {
            this.axieBaseAffinityImage.sprite = this.sunSprite;
        }
        else if (axie.axieBase.baseAffinity.Equals(AxieGemType.Star))
        {
            this.axieBaseAffinityImage.sprite = this.starSprite;
        }

        this.spiritGradeText.text = axie.spiritGrade.ToString();

        int currentMorphPartCount = AxieDatabaseHelper.GetAxieMorphedPartCount(axie);
        int maxMorphPartCount = AxieDatabaseHelper.GetMorphPartCount(axie.spiritGrade, axie.tier);

        // A cap of zero or less shows "No Morph" instead of a count such as "1/3".
        if (maxMorphPartCount <= 0)
        {
            this.morphPartCountText.text = "No Morph";
        }
        else
        {
            this.morphPartCountText.text = currentMorphPartCount.ToString() + "/" + maxMorphPartCount.ToString();
        }

        // Called last so the slot highlight and gems follow the new axie at the current partIndex.
        RefreshPartDisplay();
    }

    public void RefreshPartDisplay()
    {
        Axie axie = axieList[this.axieIndex];

        // Assumes each axie has at least six parts and that every slot array and list has six
        // entries.
        for (int i=0; i<6; i++)
        {
            Part part = axie.parts[i];
            int evoLevel = part.evoLevel;

            this.partLevelTexts[i].text = "Lv " + part.level.ToString();
            this.partImages[i].sprite = part.partBase.image;

            if (i == this.partIndex)
            {
                this.partSelectedRoots[i].SetActive(true);
            }
            else
            {
                this.partSelectedRoots[i].SetActive(false);
            }

            // Lit gems use the part's class sprite, and unlit gems use the sprite for
            // AxieClass.None.
            Sprite enabledGemSprite = AxieDatabaseHelper.GetPartGemSprite(part.partBase.partClass);
            Sprite disabledGemSprite = AxieDatabaseHelper.GetPartGemSprite(AxieClass.None);

            // evoLevel 3 lights all three gems and 2 lights the first two. Any other value, 1 or
            // otherwise, lights only the first.
            if (evoLevel == 3)
            {
                this.partStage1GemImages[i].sprite = enabledGemSprite;
                this.partStage2GemImages[i].sprite = enabledGemSprite;
                this.partStage3GemImages[i].sprite = enabledGemSprite;
            }
            else if (evoLevel == 2)
            {
                this.partStage1GemImages[i].sprite = enabledGemSprite;
                this.partStage2GemImages[i].sprite = enabledGemSprite;
                this.partStage3GemImages[i].sprite = disabledGemSprite;
            }
            else
            {
                this.partStage1GemImages[i].sprite = enabledGemSprite;
                this.partStage2GemImages[i].sprite = disabledGemSprite;
                this.partStage3GemImages[i].sprite = disabledGemSprite;
            }

            bool isMorphed = StringUtil.IsNotBlank(part.morphPartId);
            this.morphEffectRoots[i].SetActive(isMorphed);
            this.scrollOnRoots[i].SetActive(isMorphed);
            this.scrollOffRoots[i].SetActive(false);
        }
    }

    /// <summary>
    /// Disabling the layout groups, forcing a canvas update, recalculating, fitting and re-enabling
    /// resizes both roots immediately instead of on the next layout pass. Both objects need a
    /// VerticalLayoutGroup and a ContentSizeFitter, or GetComponent returns null and these calls
    /// throw.
    /// </summary>
    public void ForceLayoutGroup()
    {
        this.skillScrollRoot.GetComponent<VerticalLayoutGroup>().enabled = false;
        this.manageMorphRoot.GetComponent<VerticalLayoutGroup>().enabled = false;

        Canvas.ForceUpdateCanvases();
        this.skillScrollRoot.GetComponent<VerticalLayoutGroup>().CalculateLayoutInputVertical();
        this.manageMorphRoot.GetComponent<VerticalLayoutGroup>().CalculateLayoutInputVertical();

        this.skillScrollRoot.GetComponent<ContentSizeFitter>().SetLayoutVertical();
        this.manageMorphRoot.GetComponent<ContentSizeFitter>().SetLayoutVertical();

        this.skillScrollRoot.GetComponent<VerticalLayoutGroup>().enabled = true;
        this.manageMorphRoot.GetComponent<VerticalLayoutGroup>().enabled = true;
    }

    public void DisplaySpiritMorphPanel()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        spiritMorphPanel.SetActive(true);
    }

    public void CloseSpiritMorphPanel()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        this.HideSpiritMorphPanel();
    }

    /// <summary>
    /// The same hide as CloseSpiritMorphPanel, without the click sound, for callers that close the
    /// panel themselves.
    /// </summary>
    public void HideSpiritMorphPanel()
    {
        spiritMorphPanel.SetActive(false);
    }

    /// <summary>
    /// Only the dialog text differs between replacing a morph and making a new one. Both paths pass
    /// MorphPart as the confirm action and null for the other.
    /// </summary>
    public void InitiateMorphPart()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        Axie axie = axieList[this.axieIndex];
        Part part = axie.parts[this.partIndex];

        if (StringUtil.IsNotBlank(part.morphPartId))
        {
            this.confirmationController.GetConfirmation("Confirm Replace Morph?", MorphPart, null);
        }
        else
        {
            this.confirmationController.GetConfirmation("Confirm Morph?", MorphPart, null);
        }
    }

    public void MorphPart()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        // The connecting indicator and morph effect stay up until the API callback runs.
        this.lobbyController.DisplayConnecting();

        this.axieMorphEffect.SetActive(true);

        // The request names the wallet, the axie and the scroll item. partIndex is not sent, so
        // the part is identified only through the scroll.
        MorphPartRequest request = new MorphPartRequest();
        MorphPartRequestData data = new MorphPartRequestData();
        data.accountWalletId = AxieSessionHelper.GetAccountWallet().id;
        data.axieId = axieList[this.axieIndex].id;
        data.accountItemId = scrollList[this.scrollIndex].id;
        request.data = data;

        APIHelper.MorphPart(request, this.CheckMorphPartResponseAndRefresh);
    }

    /// <summary>
    /// Reads scrollList[scrollIndex] again, so the selection must stay unchanged while the request
    /// is pending. The lobby refresh runs before the result check, in both the success and failure
    /// cases.
    /// </summary>
    public void CheckMorphPartResponseAndRefresh()
    {
        this.axieMorphEffect.SetActive(false);

        lobbyController.RefreshAccountAndReloadLobby();

        // Success means a non-null response with resultCode "0". Every other case goes to the
        // error panel.
        if (APIHelper.instance.morphPartResponse != null && APIHelper.instance.morphPartResponse.resultCode.Equals("0"))
        {
            this.obtainedController.ResetObtainedList();   
            this.obtainedController.SetTitle("PART MORPHED");

            string axiePartId = scrollList[this.scrollIndex].ItemMetadatas.GetMetadataByName(ItemMetadataName.Part.ToString()).value;
            PartBase partBase = AxieDatabaseHelper.GetPartBase(axiePartId);
            string resourceName = partBase.partName;

            Axie tmp = axieList[this.axieIndex];

            this.obtainedController.SetAxieLevelObtained(tmp, resourceName);

            //Update Axie session
            AxieSessionHelper.UpdateAxieMorphIdInList(tmp.id, partBase.partType.ToString(), axiePartId);

            this.obtainedController.DisplayObtainedPanel();
        }
        else
        {
            // In this branch the connecting indicator is hidden here, before the error panel
            // opens.
            this.lobbyController.HideConnecting();

            this.lobbyController.DisplayErrorPanel(APIHelper.instance.morphPartResponse.resultMessage, false);
        }
    }

}
