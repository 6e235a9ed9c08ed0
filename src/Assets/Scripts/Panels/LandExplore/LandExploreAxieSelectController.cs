using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine.UI;

/// <summary>
/// Lets the player page through axies for a new scouting session. The shown axie is written into
/// the shared AxieState, so that state always matches the last axie displayed, not only one that
/// was selected.
/// </summary>
public class LandExploreAxieSelectController : MonoBehaviour
{
    // REFS
    public LandExploreController landExploreController;
    public GameObject landExploreAxieSelectPanel;
    public AxieMixerController axieMixer;
    public TextMeshProUGUI exploreEnergyText, staminaText, healthText, axieName;
    public CanvasGroup selectCanvasGroup;
    public GameObject noAccessoriesText;
    public List<GameObject> accessoryRoots;
    public List<TextMeshProUGUI> accessoryNames, accessoryStatNames, accessoryStatValues;
    public List<Image> accessoryImages, accessoryStatImages;

    public List<Axie> axies;
    public int axieIndex;
    public AxieState axieState;

    public void InitiateAxieUIList(List<Axie> axies, int defaultIndex, AxieState axieState)
    {
        this.axieState = axieState;
        this.axies = axies;
        PopulateAxieUI(defaultIndex);
        DisplayLandExploreAxieSelectPanel();
    }

    /// <summary>
    /// An axie counts as busy when any listed scout session carries its id. With no matching
    /// session it is idle.
    /// </summary>
    public bool IsCurrentAxieIdle(string axieId)
    {
        foreach (ScoutSessionObj sessionObj in landExploreController.sessionList)
        {
            if (sessionObj.scoutAxieId.Equals(axieId))
            {
                return false;
            }
        }

        return true;
    }

    public void PopulateAxieUI(int index)
    {
        axieIndex = index;

        Axie axie = axies[index];

        // Set before CalculateExploreStats so the state and its computed stats describe the same
        // axie. The texts below read its initial and delta fields.
        axieState.axie = axie;

        AxieBase axieBase = axie.axieBase;

        axieState.CalculateExploreStats(landExploreController.energyRequired, axieBase.baseStamina, axieBase.baseHeart);
        
        bool axieIdle = IsCurrentAxieIdle(axie.id);

        axieMixer.axie = axie;
        axieMixer.InitiateMix();

        axieName.text = axie.name;

        string exploreEnergyRequirementStr = axieState.initialExploreEnergyRequired.ToString();

        // The reduction is appended only when positive. For example, 5 required with 2 reduced
        // shows "5(-2)".
        if(axieState.deltaExploreEnergyReduction > 0)
        {
            exploreEnergyRequirementStr += "(-" + axieState.deltaExploreEnergyReduction.ToString() + ")";
        }

        exploreEnergyText.text = exploreEnergyRequirementStr;

        string staminaStr = axieState.initialExploreStamina.ToString();
            
        if (axieState.deltaExploreStamina > 0)
        {
            staminaStr += "(+" + axieState.deltaExploreStamina.ToString() + ")";
        }
        
        staminaText.text = staminaStr;
        
        string healthStr = axieState.initialExploreHealth.ToString();
        
        if (axieState.deltaExploreHealth > 0)
        {
            healthStr += "(+" + axieState.deltaExploreHealth.ToString() + ")";
        }
        
        healthText.text = healthStr;
        
        // Every slot is hidden first so slots filled for a previously shown axie do not stay
        // visible.
        for (int i = 0; i < accessoryRoots.Count; i++)
        {
            accessoryRoots[i].SetActive(false);
        }

        if(axie.equipmentInstances != null && axie.equipmentInstances.Length > 0)
        {
            // Equipment i fills UI slot i in every accessory list.
            for(int i = 0; i < axie.equipmentInstances.Length; i++)
            {
                AccessoryBaseObj accessoryBaseObj = AxieDatabaseHelper.GetAccessoryBaseByKey(axie.equipmentInstances[i].alias);

                accessoryNames[i].text = accessoryBaseObj.name;

                accessoryImages[i].sprite = ResourceHelper.LoadAccessorySprite(accessoryBaseObj.key);

                // Only the first positive stat is shown, checked in the order energy reduction,
                // stamina, heart.
                if(accessoryBaseObj.reduceEnergy > 0)
                {
                    accessoryStatImages[i].sprite = ResourceHelper.LoadStatSprite("EnergyReduction");
                    accessoryStatNames[i].text = "Energy Reduction";
                    accessoryStatValues[i].text = "-" + accessoryBaseObj.reduceEnergy.ToString();
                }
                else if (accessoryBaseObj.addStamina > 0)
                {
                    accessoryStatImages[i].sprite = ResourceHelper.LoadStatSprite("AddStamina");
                    accessoryStatNames[i].text = "Stamina Increase";
                    accessoryStatValues[i].text = "+" + accessoryBaseObj.addStamina.ToString();
                }
                else if (accessoryBaseObj.addHealth > 0)
                {
                    accessoryStatImages[i].sprite = ResourceHelper.LoadStatSprite("AddHealth");
                    accessoryStatNames[i].text = "Heart Increase";
                    accessoryStatValues[i].text = "+" + accessoryBaseObj.addHealth.ToString();
                }

                accessoryRoots[i].SetActive(true);
            }

            noAccessoriesText.SetActive(false);
        }
        else
        {
            noAccessoriesText.SetActive(true);
        }

        // A busy axie is still shown, but dimmed and not selectable.
        if (axieIdle)
        {
            selectCanvasGroup.interactable = true;
            selectCanvasGroup.alpha = 1.0f;
        }
        else
        {
            selectCanvasGroup.interactable = false;
            selectCanvasGroup.alpha = 0.5f;
        }
    }

    public void SelectAxie()
    {
        landExploreController.SelectAxie(axieIndex);

        HideLandExploreAxieSelectPanel();
    }

    public void DisplayLandExploreAxieSelectPanel()
    {
        landExploreAxieSelectPanel.SetActive(true);
    }

    public void CloseLandExploreAxieSelectPanel()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        HideLandExploreAxieSelectPanel();
    }

    public void HideLandExploreAxieSelectPanel()
    {
        landExploreAxieSelectPanel.SetActive(false);
    }

    /// <summary>
    /// Wraps past the end to index 0 and skips at most two consecutive null entries. For example,
    /// with 4 axies at index 3 and axies[0] null, index 1 is shown.
    /// </summary>
    public void NextChar()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        int newIndex = axieIndex + 1;

        if (newIndex >= axies.Count)
        {
            newIndex = 0;
        }

        if (axies[newIndex] == null)
        {
            newIndex++;
            if (newIndex >= axies.Count)
            {
                newIndex = 0;
            }
        }

        if (axies[newIndex] == null)
        {
            newIndex++;
            if (newIndex >= axies.Count)
            {
                newIndex = 0;
            }
        }

        PopulateAxieUI(newIndex);
    }

    /// <summary>
    /// Mirrors NextChar: wraps below 0 to the last index and skips at most two consecutive nulls.
    /// </summary>
    public void PrevChar()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        int newIndex = axieIndex - 1;

        if (newIndex < 0)
        {
            newIndex = axies.Count - 1;
        }

        if (axies[newIndex] == null)
        {
            newIndex--;
            if (newIndex < 0)
            {
                newIndex = axies.Count - 1;
            }
        }

        if (axies[newIndex] == null)
        {
            newIndex--;
            if (newIndex < 0)
            {
                newIndex = axies.Count - 1;
            }
        }

        PopulateAxieUI(newIndex);
    }
}
