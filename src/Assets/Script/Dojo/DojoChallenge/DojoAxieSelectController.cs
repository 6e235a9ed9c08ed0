/*
 * Lists the player's default team as cards for a solo dojo challenge. Any axie that is the trainer
 * of a pending owned gym is grayed out as occupied. InitPanel rebuilds the list. A node click
 * calls SelectAxie, which hides the panel and passes the chosen axie id to the lobby to start the
 * challenge. InitializeDojoChallenge only clears the nodes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DarkTonic.MasterAudio;

public class DojoAxieSelectController : MonoBehaviour
{
    public GameObject mainPanel;
    public AxieLobbyController axieLobbyController;

    /* Info */
    public DojoAxieSelectNodeController[] dojoAxieSelectNodeControllers;
    public GameObject axieListContentRoot;
    public GameObject dojoAxieSelectNodePrefab;

    #region Mono Behaviour
    public void DisplayPanel()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        mainPanel.SetActive(true);
    }

    public void ClosePanel()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        HidePanel();
    }

    public void HidePanel()
    {
        mainPanel.SetActive(false);
    }

    public void InitializeDojoChallenge()
    {
        // Only clears the list. InitPanel builds it.
        RemoveAllNodes();
    }

    public void RemoveAllNodes()
    {
        if (dojoAxieSelectNodeControllers != null)
        {
            foreach (DojoAxieSelectNodeController nodeController in dojoAxieSelectNodeControllers)
            {
                Destroy(nodeController.gameObject);
            }
            // Reset to null so repeated clears do nothing.
            dojoAxieSelectNodeControllers = null;
        }
    }

    public void SelectAxie(string axieId)
    {
        // Hidden before the challenge starts so the panel does not stay open over it.
        HidePanel();
        axieLobbyController.InitiateChallengeDojoSolo(axieId);
    }
    #endregion
    
    public void InitPanel()
    {
        // Clears earlier cards so repeated openings do not stack duplicates.
        RemoveAllNodes();

        List<Axie> axieTeam = AxieSessionHelper.GetDefaultTeamAxies();

        // Get list of trainers already defending pending gyms
        List<GymOwnerSessionObj> gymOwnerSessionObjs = AxieSessionHelper.GetGymOwnerSessionList();
        List<string> bannedAxieIdList = new List<string>();
        if (gymOwnerSessionObjs != null)
        {
            foreach (GymOwnerSessionObj gymOwnerSessionObj in gymOwnerSessionObjs)
            {
                // Pending with endDate at or below zero is the same test
                // DojoChallengeController.IsOwningMaxDojo uses to count an active owned gym.
                if (gymOwnerSessionObj.status.Equals("Pending") && gymOwnerSessionObj.endDate <= 0)
                {
                    bannedAxieIdList.Add(gymOwnerSessionObj.Gym.trainer.id);
                }
            }
        }

        dojoAxieSelectNodeControllers = new DojoAxieSelectNodeController[axieTeam.Count];

        for (int i = 0; i < axieTeam.Count; i++)
        {
            Axie axie = axieTeam[i];
            string axieId = axie.id;
            // Banned axies are still listed but marked unselectable, so the node count always
            // equals the team size.
            bool selectable = !bannedAxieIdList.Contains(axieId);

            GameObject nodeObj = Instantiate(dojoAxieSelectNodePrefab, axieListContentRoot.transform.position,
                axieListContentRoot.transform.rotation, axieListContentRoot.transform);

            DojoAxieSelectNodeController nodeController = nodeObj.GetComponent<DojoAxieSelectNodeController>();
            nodeController.SetAxie(this, axie, selectable);

            dojoAxieSelectNodeControllers[i] = nodeController;
        }
    }
}
