/*
 * Shows one team in the picker: its name, up to three axie portraits and its select state. It
 * forwards its select and rename buttons to TeamSelectController with its stored index.
 */
using TMPro;
using UnityEngine;

public class TeamSelectNodeController : MonoBehaviour
{
    public AxieMixerController[] axieMixers;
    public GameObject[] errorRoots;

    public TextMeshProUGUI teamName;

    public GameObject selectButtonRoot;
    public GameObject selectedFrame;

    public TeamSetupObj teamRef;
    public TeamSelectController teamSelectController;
    public int index;

    public void SetTeam(TeamSelectController teamSelectController, TeamSetupObj team, int index, bool selected, bool disableInvalid)
    {
        teamRef =team;

        teamName.text = teamRef.teamName != null ? teamRef.teamName : "Team " + teamRef.active.ToString();

        var axieList = AxieSessionHelper.GetTeamAxies(team);

        // There are exactly three slots, so axieMixers and errorRoots need three entries each;
        // slots past the team's axie count show their error root instead.
        for (var i = 0; i < 3; i++) {
            if (i < axieList.Count) {
                axieMixers[i].axie = axieList[i];
                axieMixers[i].InitiateMix();
                errorRoots[i].SetActive(false);
            } else {
                errorRoots[i].SetActive(true);
            }
        }

        // The selected team gets the frame and no select button; other teams hide the button only
        // when disableInvalid is set and the team is invalid.
        if (selected) {
            selectButtonRoot.SetActive(false);
            selectedFrame.SetActive(true);
        } else {
            if (disableInvalid && !team.isValid) {
                selectButtonRoot.SetActive(false);
            } else {
                selectButtonRoot.SetActive(true);
            }
            selectedFrame.SetActive(false);
        }
        
        this.index = index;
        this.teamSelectController = teamSelectController;
    }

    public void SelectTeam() {
        teamSelectController.SelectTeam(index);
    }

    public void UpdateTeamName() {
        teamSelectController.UpdateTeamName(index);
    }
}
