/*
 * Lets the player pick a profile icon from a generated grid and save it to the server.
 * InitializeProfileSelection rebuilds one ProfileSelectController per entry of profileIconList and
 * gives each its list position. SelectProfileIndex then uses that single index for both lists and
 * records the chosen icon id in selectedIconId. SaveProfileIcon sends that id through APIHelper,
 * and FinishSaveProfileAxie commits it to the session and lobby only when the response has
 * resultCode "0".
 */
using DarkTonic.MasterAudio;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ProfileController : MonoBehaviour
{
    //ROOT OBJECT
    public GameObject profileSelectRoot;

    //PROFILE SELECTION
    public ScrollRect scrollRect;
    public GameObject profileContentRoot;
    public GameObject profileSelectPrefab;

    /// <summary>
    /// Kept in the same order as profileIconList, because SelectProfileIndex indexes both lists
    /// with one value.
    /// </summary>
    public List<ProfileSelectController> profileSelectControllers;
    public List<ProfileIconBaseObj> profileIconList;

    public AxieLobbyController axieLobbyController;

    public string selectedIconId;

    public void InitializeProfileSelection()
    {
        RemoveAllNodes();

        profileIconList = AxieDatabaseHelper.GetGlobalAndAccountProfileIconList();
        // The pending choice starts at the saved icon, so saving without a click resends the
        // current id.
        selectedIconId = AxieSessionHelper.GetProfileIconId();

        for (int x = 0; x < profileIconList.Count; x++)
        {
            ProfileIconBaseObj profileIconRef = profileIconList[x];
            bool isSelected = profileIconRef.profileIconId.Equals(AxieSessionHelper.GetProfileIconId());

            GameObject axieObject = Instantiate(profileSelectPrefab, profileContentRoot.transform.position, profileContentRoot.transform.rotation, profileContentRoot.transform);
            ProfileSelectController axieController = axieObject.GetComponent<ProfileSelectController>();
            axieController.SetProfileIcon(this, profileIconRef, x);
            axieController.SetSelected(isSelected);

            profileSelectControllers.Add(axieController);
        }

        // Runs after all nodes are added, so the layout is measured with the final content.
        ForceScrollRectMin();
    }

    /// <summary>
    /// Forces canvas and layout updates so the content height is current before the scroll position
    /// is set; a normalized vertical position of 0 is the bottom of the content.
    /// </summary>
    public void ForceScrollRectMin()
    {
        Canvas.ForceUpdateCanvases();
        scrollRect.content.GetComponent<GridLayoutGroup>().CalculateLayoutInputVertical();
        scrollRect.content.GetComponent<ContentSizeFitter>().SetLayoutVertical();
        scrollRect.verticalNormalizedPosition = 0f;
    }

    public void RemoveAllSelected()
    {
        for (int i = 0; i < profileSelectControllers.Count; i++)
        {
            profileSelectControllers[i].SetSelected(false);
        }
    }

    public void RemoveAllNodes()
    {
        if (profileSelectControllers != null)
        {
            foreach (ProfileSelectController node in profileSelectControllers)
            {
                // DestroyImmediate removes the old nodes at once, before
                // InitializeProfileSelection instantiates new ones in the same call.
                DestroyImmediate(node.gameObject);
            }
        }

        // A new list also covers the case where the field was null.
        profileSelectControllers = new List<ProfileSelectController>();
    }

    public void SelectProfileIndex(int index)
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        RemoveAllSelected();

        profileSelectControllers[index].SetSelected(true);
        selectedIconId = profileIconList[index].profileIconId;
    }

    public void DisplayProfileSelect()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        profileSelectRoot.SetActive(true);
    }

    public void CloseProfileSelect()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        HideProfileSelect();
    }

    public void HideProfileSelect()
    {
        profileSelectRoot.SetActive(false);
    }

    public void SaveProfileIcon()
    {
        MasterAudio.PlaySoundAndForget("ButtonClick");

        axieLobbyController.DisplayConnecting();

        // The connecting overlay stays up until FinishSaveProfileAxie runs as the callback.
        APIHelper.UpdateProfileIconId(AxieSessionHelper.GetAccountWallet().id, selectedIconId, FinishSaveProfileAxie);
    }

    public void FinishSaveProfileAxie()
    {
        // The session icon id, lobby icon and lobby UI are updated only on success. On failure the
        // overlay is hidden and the error message shown, while the grid stays open with the
        // pending choice.
        if (APIHelper.instance.updateProfileIconIdResponse != null && APIHelper.instance.updateProfileIconIdResponse.resultCode.Equals("0"))
        {
            axieLobbyController.HideConnecting();
            AxieSessionHelper.SetProfileIconId(selectedIconId);
            axieLobbyController.LoadProfileIcon();
            axieLobbyController.SyncLobbyUI();
            HideProfileSelect();
        }
        else
        {
            axieLobbyController.HideConnecting();
            axieLobbyController.DisplayErrorPanel(APIHelper.instance.updateProfileIconIdResponse.resultMessage);
        }
    }
}
