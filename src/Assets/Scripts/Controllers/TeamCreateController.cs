/*
 * Forwards the create-team button on a new-team node to the TeamSelectController set by Init.
 */
using UnityEngine;

public class TeamCreateController : MonoBehaviour
{
    public TeamSelectController teamSelectController;

    public void Init(TeamSelectController teamSelectController) {
        this.teamSelectController = teamSelectController;
    }

    public void CreateTeam() {
        teamSelectController.CreateTeam();
    }
}
