/*
 * Builds and runs the team picker popup. DisplayTeamSelectionPopup clears old nodes and creates
 * one TeamSelectNodeController per team, plus an optional create node. It then stores three
 * callbacks and opens the panel scrolled to the top. Nodes call SelectTeam or UpdateTeamName with
 * their team index, and the create node reaches CreateTeam through TeamCreateController. Each
 * action records the choice in AxieSessionHelper or passes it on, then invokes the stored
 * callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using TMPro;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public class TeamSelectController : MonoBehaviour
{
    public GameObject teamSelectRoot;
    public ScrollRect scrollRect;

    public GameObject teamSelectContentRoot;

    public EditTeamController editTeamController;

    public InputTextController changeNameController;

    public GameObject teamSelectNodePrefab;
    public GameObject teamSelectNewNodePrefab;
    public TextMeshProUGUI teamSelectTitle;

    /// <summary>
    /// Nodes built by the last popup; RemoveAllNodes destroys them on the next display.
    /// </summary>
    public List<TeamSelectNodeController> teamSelectNodeControllers;

    public GameObject createNewTeamNode;

    public List<TeamSetupObj> teamList;
    public TeamSetupObj selectedTeam;

    public UnityAction callbackSelect;
    public UnityAction callbackCreate;
    public UnityAction<int, string> callbackUpdateName;

    /// <summary>
    /// Index of the team being renamed, held between UpdateTeamName and the input-text callback,
    /// which receives only the new name.
    /// </summary>
    public int updateTeamIndex;

    /// <summary>
    /// currentSelectedTeam must be non-null, since each node's team id is compared against it.
    /// </summary>
    public void DisplayTeamSelectionPopup(UnityAction callbackSelect, UnityAction callbackCreate, UnityAction<int, string> callbackUpdateName, TeamSetupObj currentSelectedTeam, bool disableInvalid) {
        RemoveAllNodes();

        teamList = AxieSessionHelper.GetTeamList();

        var teamCount = teamList.Count;
        var maxTeamCount = AxieSessionHelper.GetAccountWallet().teamLimit;
        teamSelectTitle.text = "YOUR TEAMS (" + teamCount.ToString() + "/" + maxTeamCount.ToString() + ")";

        teamSelectNodeControllers = new List<TeamSelectNodeController>();

        // Null entries get no node, but i is still passed on, so each node's index points into
        // teamList rather than into the node list.
        for (var i = 0; i < teamList.Count; i++) {
            var currentTeam = teamList[i];
            if (currentTeam != null) {
                var newNode = Instantiate(teamSelectNodePrefab, teamSelectContentRoot.transform.position, teamSelectContentRoot.transform.rotation, teamSelectContentRoot.transform);
                var teamSelectNode = newNode.GetComponent<TeamSelectNodeController>();
                var selected = currentSelectedTeam.id.Equals(currentTeam.id);
                teamSelectNode.SetTeam(this, currentTeam, i, selected, disableInvalid);
                teamSelectNodeControllers.Add(teamSelectNode);
                newNode.SetActive(true);
            }
        }

        // The create node appears only while the team count is below teamLimit and a create
        // callback was given; 5 of 5 teams shows none.
        if (teamCount < maxTeamCount && callbackCreate != null) {
            createNewTeamNode = Instantiate(teamSelectNewNodePrefab, teamSelectContentRoot.transform.position, teamSelectContentRoot.transform.rotation, teamSelectContentRoot.transform);
            createNewTeamNode.GetComponent<TeamCreateController>().Init(this);
            createNewTeamNode.SetActive(true);
        } else if (createNewTeamNode != null) {
            createNewTeamNode.SetActive(false);
        }

        // Callbacks are replaced on every display, so each action fires the handler from the most
        // recent popup.
        this.callbackSelect = callbackSelect;
        this.callbackCreate = callbackCreate;
        this.callbackUpdateName = callbackUpdateName;

        DisplayTeamSelect();
        ForceScrollRectMin();
    }

    /// <summary>
    /// Forces canvas and layout updates so the content size reflects the new nodes before the
    /// position is set; a vertical normalized position of 1 is the top of the scroll view.
    /// </summary>
    public void ForceScrollRectMin() {
        Canvas.ForceUpdateCanvases();

        scrollRect.content.GetComponent<VerticalLayoutGroup>().CalculateLayoutInputVertical();
        scrollRect.content.GetComponent<ContentSizeFitter>().SetLayoutVertical();
        scrollRect.verticalNormalizedPosition = 1f;
    }

    public void RemoveAllNodes() {
        if (teamSelectNodeControllers != null) {
            foreach (TeamSelectNodeController node in teamSelectNodeControllers) {
                // DestroyImmediate removes the nodes at once. Destroy would leave them as children
                // until the end of the frame, so the layout forced in ForceScrollRectMin would
                // still include them.
                DestroyImmediate(node.gameObject);
            }
        }
        if (createNewTeamNode != null) {
            DestroyImmediate(createNewTeamNode);
        }
    }

    public void SelectTeam(int teamIndex) {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        // teamIndex is the node's index into teamList; the popup is hidden before the callback
        // runs.
        AxieSessionHelper.SetSelectedTeam(teamList[teamIndex]);
        HideTeamSelect();
        callbackSelect();
    }

    public void UpdateTeamName(int updateTeamIndex) {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        this.updateTeamIndex = updateTeamIndex;
        var currentTeam = teamList[updateTeamIndex];
        // A team without a name falls back to Team plus its active value, the same label its node
        // shows.
        var oldTeamName = currentTeam.teamName != null ? currentTeam.teamName : ("Team " + currentTeam.active.ToString());
        changeNameController.GetInputText(oldTeamName, HandleUpdateTeamNameReturn, null);
    }

    public void HandleUpdateTeamNameReturn(string targetTeamName) {
        callbackUpdateName(updateTeamIndex, targetTeamName);
    }

    public void CreateTeam() {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        // The selected team is cleared before the create callback runs.
        AxieSessionHelper.SetSelectedTeam(null);
        HideTeamSelect();
        callbackCreate();
    }

    public void DisplayTeamSelect() {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        teamSelectRoot.SetActive(true);
    }

    public void CloseTeamSelect() {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        HideTeamSelect();
    }

    public void HideTeamSelect() {
        teamSelectRoot.SetActive(false);
    }
}
