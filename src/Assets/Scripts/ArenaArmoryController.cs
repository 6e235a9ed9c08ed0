/*
 * Manages the arena defence team screen: it shows the team's axies in mixer slots, summarizes
 * them, and enables the spar button only when the teams are valid. Changing the team and renaming
 * one both go through the team selection popup. Each sends a request with the connecting overlay
 * shown and handles the reply in a callback that reads the response stored on APIHelper.instance.
 * A successful team change writes the new team id into the wallet's arena profile and rebuilds the
 * screen.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ArenaArmoryController : MonoBehaviour
{
    public GameObject arenaArmoryRoot;

    public AxieMixerController[] axieMixers;

    public CanvasGroup sparButtonGroup;
    public TextMeshProUGUI teamName;

    public List<Axie> axieList;

    public AxieTeamDetailsController teamDetailsController;

    public TeamSelectController teamSelectController;

    public AxieLobbyController axieLobbyController;

    public void InitializeArenaArmory()
    {
        var accountWalet = AxieSessionHelper.GetAccountWallet();
        // Axie i goes into mixer i, so axieMixers must have at least as many slots as the team has
        // axies; extra mixers keep whatever axie they had.
        axieList = AxieSessionHelper.GetArenaDefTeamAxies();
        for (int i = 0; i < axieList.Count; i++)
        {
            axieMixers[i].axie = axieList[i];
            axieMixers[i].InitiateMix();
        }
        RefreshTeam();
        RefreshSparButton();
    }

    public void RefreshTeam()
    {
        teamDetailsController.PopulateTeamDetails(axieList);
    }

    public void RefreshSparButton()
    {
        // Spar is only allowed when both the default team and the arena defence team are valid;
        // otherwise the group is dimmed to half alpha and blocked.
        if (!AxieSessionHelper.GetDefaultTeam().isValid || !AxieSessionHelper.GetArenaDefTeam().isValid)
        {
            sparButtonGroup.alpha = 0.5f;
            sparButtonGroup.interactable = false;
        }
        else
        {
            sparButtonGroup.alpha = 1.0f;
            sparButtonGroup.interactable = true;
        }
    }

    public void DisplayArenaArmory()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        arenaArmoryRoot.SetActive(true);
    }

    public void CloseArenaArmory()
    {
        arenaArmoryRoot.SetActive(false);
        HideArenaArmory();
    }

    public void HideArenaArmory()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        arenaArmoryRoot.SetActive(false);
    }

    public void ChangeTeam()
    {
        // Passes the team-selected and rename handlers, with the current arena defence team as the
        // starting choice.
        teamSelectController.DisplayTeamSelectionPopup(HandleChangeTeamSelected, null, HandleSetTeamName, AxieSessionHelper.GetArenaDefTeam(), true);
    }

    public void HandleSetTeamName(int teamIndex, string teamName)
    {
        // teamIndex indexes the session's team list; the name is changed locally and stored as the
        // updated team before the server has confirmed it.
        var selectedTeam = AxieSessionHelper.GetTeamList()[teamIndex];


        selectedTeam.teamName = teamName;

        var accountId = AxieSessionHelper.GetAccountWallet().id;

        AxieSessionHelper.SetUpdatedTeam(selectedTeam);

        SetTeamNameRequest request = new SetTeamNameRequest();
        var requestData = new SetTeamNameRequestData(accountId, selectedTeam.id, selectedTeam.teamName);
        request.data = requestData;


        axieLobbyController.DisplayConnecting();

        APIHelper.SetTeamName(request, CheckSetTeamNameAndReload);
    }

    public void CheckSetTeamNameAndReload() // callback
    {
        // A resultCode of "0" counts as success; the popup is reopened through ChangeTeam so it
        // shows the new name.
        if (APIHelper.instance.setTeamNameResponse != null && APIHelper.instance.setTeamNameResponse.resultCode.Equals("0"))
        {
            var updatedTeam = AxieSessionHelper.GetUpdatedTeam();
            ChangeTeam();
            axieLobbyController.HideConnecting();
        }
        else
        {
            axieLobbyController.DisplayErrorPanel(APIHelper.instance.setTeamNameResponse.resultMessage, false);
        }
    }

    public void HandleChangeTeamSelected() // callback
    {
        var selectedTeam = AxieSessionHelper.GetSelectedTeam();
        var accountId = AxieSessionHelper.GetAccountWallet().id;



        SetTeamRequest request = new SetTeamRequest();
        var requestData = new SetTeamRequestData(accountId, selectedTeam.id);
        request.data = requestData;

        axieLobbyController.DisplayConnecting();

        APIHelper.SetArenaDefTeam(request, CheckSetArenaDefTeamAndSetArenaDefTeam);
    }

    public void CheckSetArenaDefTeamAndSetArenaDefTeam() // callback
    {
        if (APIHelper.instance.setArenaDefTeamResponse != null && APIHelper.instance.setArenaDefTeamResponse.resultCode.Equals("0"))
        {
            var selectedTeam = AxieSessionHelper.GetSelectedTeam();
            // The profile gets the new id first, then InitializeArenaArmory re-reads the defence
            // team axies and refreshes the panel.
            AxieSessionHelper.GetAccountWallet().ArenaProfile.arenaProfileDefTeamId = selectedTeam.id;

            InitializeArenaArmory();

            axieLobbyController.HideConnecting();
        }
        else
        {
            axieLobbyController.DisplayErrorPanel(APIHelper.instance.setArenaDefTeamResponse.resultMessage, false);
        }
    }
}
