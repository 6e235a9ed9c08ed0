/*
 * Computes and shows team totals for the team being edited. The axie list, together with the
 * current edit team's skills and metas, is loaded into a shared PlayerState, and its totals are
 * then read into the text fields. When every entry is null, an empty-team placeholder is shown
 * instead of the stats.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class AxieTeamDetailsController : MonoBehaviour {
    public TextMeshProUGUI teamMaxHealth;
    public TextMeshProUGUI teamDamage;
    public TextMeshProUGUI teamDodgeRate;
    public TextMeshProUGUI teamAccRate;
    public TextMeshProUGUI teamCritRate;
    public TextMeshProUGUI teamDefenseRate;
    public GameObject teamPowerRoot;
    public GameObject emptyTeamRoot;

    public PlayerState playerState;
    public List<Axie> axies;

    public void PopulateTeamDetails(List<Axie> axies) {
        this.axies = axies;

        // Previously loaded axies are removed first so that repeated calls do not add up.
        playerState.RemoveAxies();
        int activeAxieCounts = 0;


        // Null entries stand for empty slots; the count only decides which panel to show.
        foreach ( var axie in axies ) {
            if ( axie != null ) {
                activeAxieCounts = activeAxieCounts + 1;
            }
        }

        if ( activeAxieCounts > 0 ) {

            // The full list, including any null entries, is passed on.
            playerState.AddAxies(axies);

            // Skills and metas are set before InitializeAxies, and the totals are read only after
            // that call.
            string skills = AxieSessionHelper.GetCurrentEditTeamSkills();
            playerState.SetSkills(skills);

            List<MetaObj> metas = AxieSessionHelper.GetCurrentEditTeamMetas();
            playerState.SetMetas(metas);

            playerState.InitializeAxies(new StatModifier());

            teamMaxHealth.text = playerState.maxHealth.ToString();
            teamDamage.text = playerState.totalDamagePower.ToString();
            // "#%" multiplies by 100 and drops decimals, so 0.25 shows "25%", while a zero value
            // shows just "%" because "#" omits a zero digit.
            teamDodgeRate.text = playerState.totalDodgeFactor.ToString("#%");
            teamAccRate.text = playerState.totalAccuracyFactor.ToString("#%");
            teamCritRate.text = playerState.totalCriticalFactor.ToString("#%");
            teamDefenseRate.text = playerState.totalDefenseFactor.ToString("#%");
            teamPowerRoot.SetActive(true);
            emptyTeamRoot.SetActive(false);
        } else {
            teamPowerRoot.SetActive(false);
            emptyTeamRoot.SetActive(true);
        }
    }
}
