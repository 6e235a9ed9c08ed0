/*
 * Drives the spirit temple screen, where the player steps through their axies and raises one
 * axie's spirit grade. InitiateSpiritTemple loads the axie list and picks the selected index.
 * RefreshSpiritTemplePanel then redraws the portrait and the refine panel, and PrevAxie and
 * NextAxie move the index and redraw. RefineSpirit sends the request, remembers the axie in
 * refiningAxie and hands CheckRefineSpiritResponseAndUpdateExtData to APIHelper as the completion
 * callback. That callback reloads the lobby and, on success, shows the obtained panel and raises
 * the local axie's grade. fromAxieState and toAxieState are shared scratch states that every
 * refresh reuses.
 */
using UnityEngine;
using TMPro;
using DarkTonic.MasterAudio;

public class SpiritTempleController: MonoBehaviour
{
    public GameObject spiritTemplePanel;
    public EditTeamController editTeamController;
    public AxieLobbyController lobbyController;
    public ObtainedController obtainedController;
    public AxieMixerController axieMixer;
    public UnityEngine.UI.Image axieClassImage;
    public UnityEngine.UI.Image axieBorderImage;
    public TextMeshProUGUI axieLevelText;
    public TextMeshProUGUI axieNameText;
    public TextMeshProUGUI axieSpiritGradeText;
    public GameObject axieRebornEffect;
    public GameObject statPanel;

    public TextMeshProUGUI spiritStoneCountText;
    public TextMeshProUGUI shardCountText;
    public CanvasGroup rebornButtonGroup;
    public TextMeshProUGUI rebornButtonText;

    public TextMeshProUGUI fromSpiritGradeText;
    public TextMeshProUGUI toSpiritGradeText;
    public TextMeshProUGUI fromHealthText;
    public TextMeshProUGUI toHealthText;
    public TextMeshProUGUI fromSpeedText;
    public TextMeshProUGUI toSpeedText;
    public TextMeshProUGUI fromSkillText;
    public TextMeshProUGUI toSkillText;
    public TextMeshProUGUI fromMoraleText;
    public TextMeshProUGUI toMoraleText;
    public TextMeshProUGUI fromMorphText;
    public TextMeshProUGUI toMorphText;
    public Color normalColor;
    public Color positiveColor;

    /// <summary>
    /// Axies the temple cycles through; InitiateSpiritTemple replaces it, and selectedAxieIndex
    /// must stay a valid index into it.
    /// </summary>
    public System.Collections.Generic.List<Axie> axieList;
    public int selectedAxieIndex;
    public Axie selectedAxie;
    /// <summary>
    /// Axie sent in the last refine request; InitiateSpiritTemple uses its id to reselect that axie
    /// in the reloaded list and then clears it.
    /// </summary>
    public Axie refiningAxie;

    /// <summary>
    /// Stat calculators for the current grade and the next grade; RefreshRefineInfo reassigns their
    /// axie before each calculation.
    /// </summary>
    public AxieState fromAxieState;
    public AxieState toAxieState;

    public void InitiateAndDisplaySpiritTemple(){
        InitiateSpiritTemple();
        DisplaySpiritTemple();
    }
    /// <summary>
    /// Rebuilds axieList according to the starter-axie setting, so it must run before any
    /// navigation or refresh. It expects at least one axie, since index 0 is read whether or not
    /// refiningAxie matched.
    /// </summary>
    public void InitiateSpiritTemple() {
        if (AxieSessionHelper.GetShowStarterAxies()) {
            axieList = AxieSessionHelper.GetAxieList();
        } else {
            axieList = AxieSessionHelper.GetAxieListWithoutStarterAxies();
        }
        selectedAxieIndex = 0;
        if (refiningAxie != null) {
            // The loop does not break, so with duplicate ids the last match wins; if no id
            // matches, the index stays 0.
            for (int i = 0; i < axieList.Count; i++) {
                if (axieList[i].id.Equals(refiningAxie.id)) {
                    selectedAxieIndex =  i;
                }
            }
            refiningAxie = null;
        }
        selectedAxie = axieList[selectedAxieIndex];
        RefreshSpiritTemplePanel();
    }

    public void DisplayAxieDetail() {
        editTeamController.OpenAxieDetailSingle(selectedAxie.id);
    }

    /// <summary>
    /// Fills the refine panel by computing stats twice, once for the current grade and once for a
    /// clone one grade higher, and showing the difference.
    /// </summary>
    public void RefreshRefineInfo() {
        // current info
        int currentLevel = selectedAxie.level;
        int currentSpiritGrade = selectedAxie.spiritGrade;
        int currentTier = selectedAxie.tier;
        int maxSpiritGrade = AxieDatabaseHelper.GetMaxSpiritGrade();

        int accountSpiritShardAmount = AxieSessionHelper.GetAccountWallet().shardAmount;
        int accountSpiritStoneAmount = AxieSessionHelper.GetAccountItemQuantityByType(ItemBaseType.SpiritStone);

        // At the max grade there is no next cost or next stat. The counts show without a required
        // amount, the button is locked as MAXED, and every delta reads 0 with the next grade equal
        // to the current one.
        if (currentSpiritGrade >= maxSpiritGrade) {
            spiritStoneCountText.text = accountSpiritStoneAmount.ToString();
            shardCountText.text = accountSpiritShardAmount.ToString();
            rebornButtonText.text = "MAXED";
            rebornButtonGroup.interactable = false;
            rebornButtonGroup.alpha = 0.8f;

            Axie fromAxie = selectedAxie.Clone();
            
            fromAxieState.axie = fromAxie;
            int fromMorphCount = AxieDatabaseHelper.GetMorphPartCount(fromAxie.spiritGrade, fromAxie.tier);
            fromAxieState.CalculateStats(new StatModifier());
            
            fromSpiritGradeText.text = fromAxie.spiritGrade.ToString();
            fromHealthText.text = fromAxieState.finalHealth.ToString();
            fromSpeedText.text = fromAxieState.finalSpeed.ToString();
            fromSkillText.text = fromAxieState.finalSkill.ToString();
            fromMoraleText.text = fromAxieState.finalMorale.ToString();
            fromMorphText.text = fromMorphCount.ToString();

            toSpiritGradeText.text = fromAxie.spiritGrade.ToString();
            toHealthText.text = "0";
            toHealthText.color = normalColor;
            toSkillText.text = "0";
            toSkillText.color = normalColor;
            toSpeedText.text = "0";
            toSpeedText.color = normalColor;
            toMoraleText.text = "0";
            toMoraleText.color = normalColor;
            toMorphText.text = "0";
            toMorphText.color = normalColor;

            statPanel.SetActive(true);

            // Returning here keeps the next-grade cost lookups and comparisons below from running
            // at the max grade.
            return;
        }
        int nextSpiritStoneAmount = AxieDatabaseHelper.GetSpiritStoneRequired(currentSpiritGrade, currentTier);
        int nextSpiritShardAmount = AxieDatabaseHelper.GetSpiritShardRequired(currentSpiritGrade);
        // Counts read as held/required, for example 3/5 when 3 stones are held and 5 are needed.
        spiritStoneCountText.text = accountSpiritStoneAmount.ToString() + "/" + nextSpiritStoneAmount.ToString();
        shardCountText.text = accountSpiritShardAmount.ToString() + "/" + nextSpiritShardAmount.ToString();
        // The level check comes first, so an axie below max level shows the level message even
        // when the materials suffice. The button is enabled only when the level is at max and both
        // the stone and shard amounts reach their requirement.
        if (currentLevel < AxieDatabaseHelper.GetMaxLevel()) {
            rebornButtonText.text = "Lv 50 Required";
            rebornButtonGroup.interactable = false;
            rebornButtonGroup.alpha = 0.8f;
        } else if (accountSpiritStoneAmount >= nextSpiritStoneAmount && accountSpiritShardAmount >= nextSpiritShardAmount) {
            rebornButtonText.text = "REBORN";
            rebornButtonGroup.interactable = true;
            rebornButtonGroup.alpha = 1f; 
        } else {
            rebornButtonText.text = "REBORN";
            rebornButtonGroup.interactable = false;
            rebornButtonGroup.alpha = 0.8f;
        }

        // Both sides work on clones, and only the second has its grade raised, so selectedAxie
        // keeps its own grade.
        Axie fromAxieClone = selectedAxie.Clone();
        Axie toAxieClone = selectedAxie.Clone();
        toAxieClone.spiritGrade++;

        // afterMorphCount holds the morph part count at the current grade and beforeMorphCount the
        // count at the next grade, so morphBonus below is next minus current.
        int afterMorphCount = AxieDatabaseHelper.GetMorphPartCount(fromAxieClone.spiritGrade, fromAxieClone.tier);
        int beforeMorphCount = AxieDatabaseHelper.GetMorphPartCount(toAxieClone.spiritGrade, toAxieClone.tier);
        
        fromAxieState.axie = fromAxieClone;
        toAxieState.axie = toAxieClone;
        fromAxieState.CalculateStats(new StatModifier());
        toAxieState.CalculateStats(new StatModifier());

        fromSpiritGradeText.text = fromAxieClone.spiritGrade.ToString();
        fromHealthText.text = fromAxieState.finalHealth.ToString();
        fromSpeedText.text = fromAxieState.finalSpeed.ToString();
        fromSkillText.text = fromAxieState.finalSkill.ToString();
        fromMoraleText.text = fromAxieState.finalMorale.ToString();
        fromMorphText.text = afterMorphCount.ToString();

        // Each bonus is the next-grade stat minus the current-grade stat; for example, health 120
        // at the next grade against 100 now gives 20, shown as +20 in positiveColor.
        int healthBonus = toAxieState.finalHealth - fromAxieState.finalHealth;
        int skillBonus = toAxieState.finalSkill - fromAxieState.finalSkill;
        int speedBonus = toAxieState.finalSpeed - fromAxieState.finalSpeed;
        int moraleBonus = toAxieState.finalMorale - fromAxieState.finalMorale;
        int morphBonus = beforeMorphCount - afterMorphCount;


        toSpiritGradeText.text = toAxieClone.spiritGrade.ToString();
        // Zero and negative bonuses are printed as they are in normalColor, and a negative value
        // keeps its own minus sign.
        if (healthBonus > 0) {
            toHealthText.text = "+" + healthBonus.ToString();
            toHealthText.color = positiveColor;
        } else {
            toHealthText.text = healthBonus.ToString();
            toHealthText.color = normalColor;
        }

        if (skillBonus > 0) {
            toSkillText.text = "+" + skillBonus.ToString();
            toSkillText.color = positiveColor;
        } else {
            toSkillText.text = skillBonus.ToString();
            toSkillText.color = normalColor;
        }

        if (speedBonus > 0) {
            toSpeedText.text = "+" + speedBonus.ToString();
            toSpeedText.color = positiveColor;
        } else{ 
            toSpeedText.text = speedBonus.ToString();
            toSpeedText.color = normalColor;
        }

        if (moraleBonus > 0) {
            toMoraleText.text = "+" + moraleBonus.ToString();
            toMoraleText.color = positiveColor;
        } else {
            toMoraleText.text = moraleBonus.ToString();
            toMoraleText.color = normalColor;
        }

        if (morphBonus > 0) {
            toMorphText.text = "+" + morphBonus.ToString();
            toMorphText.color = positiveColor;
        } else {
            toMorphText.text = morphBonus.ToString();
            toMorphText.color = normalColor;
        }

        statPanel.SetActive(true);
    }

    /// <summary>
    /// Redraws the portrait first and then the refine panel; both read selectedAxie, so callers set
    /// it beforehand.
    /// </summary>
    public void RefreshSpiritTemplePanel() {
        RefreshAxieInfo();
        RefreshRefineInfo();
    }

    /// <summary>
    /// Hands selectedAxie to the mixer and rebuilds it, then sets the border colour, class icon,
    /// name, level and grade labels.
    /// </summary>
    public void RefreshAxieInfo() {
        axieMixer.axie = selectedAxie;
        axieMixer.InitiateMix();
        axieBorderImage.color = selectedAxie.axieBase.baseColor;
        axieClassImage.sprite = selectedAxie.axieBase.classSprite;
        axieNameText.text = selectedAxie.name;
        axieLevelText.text = selectedAxie.level.ToString();
        axieSpiritGradeText.text = selectedAxie.spiritGrade.ToString();
    }

    /// <summary>
    /// Wraps from the first axie to the last: with 3 axies, index 0 becomes 2.
    /// </summary>
    public void PrevAxie() {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        if (selectedAxieIndex - 1 < 0) {
            selectedAxieIndex = axieList.Count - 1;
        } else {
            selectedAxieIndex--;
        }
        selectedAxie = axieList[selectedAxieIndex];
        RefreshSpiritTemplePanel();
    }
    
    /// <summary>
    /// Wraps from the last axie to the first: with 3 axies, index 2 becomes 0.
    /// </summary>
    public void NextAxie() {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        if (selectedAxieIndex + 1 >= axieList.Count) {
            selectedAxieIndex = 0;
        } else {
            selectedAxieIndex++;
        }
        selectedAxie = axieList[selectedAxieIndex];
        RefreshSpiritTemplePanel();
    }

    /// <summary>
    /// Shows the connecting overlay and the reborn effect, and stores refiningAxie so the axie can
    /// be reselected after the reload. It then sends the request with the response handler as its
    /// callback.
    /// </summary>
    public void RefineSpirit() {
        GenericAxieRequest request = new GenericAxieRequest();
        request.data = new GenericAxieRequestData(AxieSessionHelper.GetAccountWallet().id, selectedAxie.id);

        lobbyController.DisplayConnecting();
        axieRebornEffect.SetActive(true);
        refiningAxie = selectedAxie; 
        APIHelper.RefineSpirit(request, CheckRefineSpiritResponseAndUpdateExtData);
    }

    /// <summary>
    /// Runs when the refine call completes; the effect is hidden and the lobby refreshed whatever
    /// the result.
    /// </summary>
    public void CheckRefineSpiritResponseAndUpdateExtData() {
        axieRebornEffect.SetActive(false);
        lobbyController.RefreshAccountAndReloadLobby();
        // Only a response whose resultCode is "0" counts as success; otherwise the connecting
        // overlay is hidden and the response's resultMessage appears in the error panel.
        if (APIHelper.instance.refineSpiritResponse != null && APIHelper.instance.refineSpiritResponse.resultCode.Equals("0")) {
            obtainedController.ResetObtainedList();
            obtainedController.SetTitle("SPIRIT UPGRADED");

            // The label is built from the grade before the increment below, so an axie at grade 2
            // reads Spirit Grade 3, its grade after the increment.
            string axieObtainedText = "Spirit Grade " + (selectedAxie.spiritGrade+1).ToString();
            obtainedController.SetAxieLevelObtained(selectedAxie, axieObtainedText);
            obtainedController.DisplayObtainedPanel();
            // The local axie moves to the new grade and its level resets to 1 before the lobby's
            // axie data is refreshed.
            selectedAxie.spiritGrade++;
            selectedAxie.level = 1;
            lobbyController.RefreshAxieData();
        } else {
            lobbyController.HideConnecting();
            lobbyController.DisplayErrorPanel(APIHelper.instance.refineSpiritResponse.resultMessage, false);
        }
    }

    public void DisplaySpiritTemple() {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        spiritTemplePanel.SetActive(true);
    }

    /// <summary>
    /// Button handler that plays the click sound; HideSpiritTemple closes the panel without it.
    /// </summary>
    public void CloseSpiritTemple() {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        HideSpiritTemple();
    }

    public void HideSpiritTemple() {
        spiritTemplePanel.SetActive(false);
    }
    
}
