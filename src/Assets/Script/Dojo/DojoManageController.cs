/*
 * Lists the account's owned dojos in a fixed set of slots and collects a dojo's earnings. Opening
 * the panel requests the account's gym owner sessions. The callback stores the whole list in the
 * session store, keeps the matching sessions in ownedSessions and fills one slot per kept session,
 * hiding the rest. Collecting looks up a slot index in ownedSessions and shows the connecting
 * panel. On success it reloads the lobby and shows the shards, dojo points and honor cores earned;
 * otherwise it shows the server's message.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DarkTonic.MasterAudio;

// The dojos the account owns (owner sessions still "Pending" with no end date), each with its earnings to collect.
public class DojoManageController : MonoBehaviour
{
    public GameObject dojoManagePanel;
    public AxieLobbyController lobbyController;
    public ObtainedController obtainedController;

    public GameObject[] dojoRoots;
    public TextMeshProUGUI[] dojoNameTexts;
    public AxieMixerController[] trainerMixers;

    /// <summary>
    /// This list is filled only by the refresh callback. Slot i shows ownedSessions[i], which is
    /// how CollectGymEarning maps a button index to a session.
    /// </summary>
    public List<GymOwnerSessionObj> ownedSessions;

    public void InitializeDojoManage()
    {
        APIHelper.GetGymOwnerSessionsService(AxieSessionHelper.GetAccountWallet().id, CheckGetGymOwnerSessionsAndRefresh);
    }

    public void CheckGetGymOwnerSessionsAndRefresh()
    {
        // A missing or failed response leaves the previous slots and list as they were.
        if (APIHelper.instance.getGymOwnerSessionsResponse != null
            && APIHelper.instance.getGymOwnerSessionsResponse.resultCode.Equals("0"))
        {
            // Every session returned, not only the owned ones, goes into the session store.
            AxieSessionHelper.SetGymOwnerSessionList(APIHelper.instance.getGymOwnerSessionsResponse.data);
            ownedSessions = new List<GymOwnerSessionObj>();
            foreach (GymOwnerSessionObj gymOwnerSession in APIHelper.instance.getGymOwnerSessionsResponse.data)
            {
                if (gymOwnerSession.status.Equals("Pending") && gymOwnerSession.endDate <= 0)
                {
                    ownedSessions.Add(gymOwnerSession);
                }
            }

            // The name, mixer and root arrays are indexed together, so the first two need at least
            // as many entries as dojoRoots. Sessions beyond the slot count are not shown. For
            // example, 4 slots and 2 owned sessions fill slots 0 and 1 and hide 2 and 3.
            for (int i = 0; i < dojoRoots.Length; i++)
            {
                if (i < ownedSessions.Count)
                {
                    dojoNameTexts[i].text = ownedSessions[i].Gym.name;
                    trainerMixers[i].axie = ownedSessions[i].Gym.trainer;
                    trainerMixers[i].InitiateMix();
                }
                dojoRoots[i].SetActive(i < ownedSessions.Count);
            }
        }
    }

    public void CollectGymEarning(int index)
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        lobbyController.DisplayConnecting();
        // The index must be below ownedSessions.Count. A slot is only active when a session exists
        // at that index.
        APIHelper.CollectGymEarning(AxieSessionHelper.GetAccountWallet().id, ownedSessions[index].Gym.gymOwnerSessionId, CheckCollectGymEarningAndDisplayObtained);
    }

    public void CheckCollectGymEarningAndDisplayObtained()
    {
        if (APIHelper.instance.collectGymEarningResponse != null && APIHelper.instance.collectGymEarningResponse.resultCode.Equals("0"))
        {
            lobbyController.RefreshAccountAndReloadLobby();

            // The obtained list is reset first, so only this collection's three amounts are shown.
            obtainedController.ResetObtainedList();
            obtainedController.SetShardObtained(APIHelper.instance.collectGymEarningResponse.data.shardEarned);
            obtainedController.SetDojoPointObtained(APIHelper.instance.collectGymEarningResponse.data.dojoPointEarned);
            obtainedController.SetHonorCoreObtained(APIHelper.instance.collectGymEarningResponse.data.honorCoreEarned);
            obtainedController.SetTitle("Dojo Earning Collected");
            obtainedController.DisplayObtainedPanel();
        }
        else
        {
            lobbyController.DisplayErrorPanel(APIHelper.instance.collectGymEarningResponse.resultMessage, false);
        }
    }

    public void DisplayDojoManage()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        dojoManagePanel.SetActive(true);
        // The panel opens before the request returns, so it shows the previous slots until the
        // callback refreshes them.
        InitializeDojoManage();
    }

    public void CloseDojoManage()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");
        dojoManagePanel.SetActive(false);
    }
}
