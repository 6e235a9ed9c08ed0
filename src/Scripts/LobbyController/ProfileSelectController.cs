/*
 * Renders one profile icon in the selection grid, forwards clicks to ProfileController by the list
 * index it was given, and toggles its selected frame on request.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ProfileSelectController : MonoBehaviour
{
    public Image profileImage;

    public GameObject selectedFrame;

    /// <summary>
    /// Position in the controller's icon list, used as the only link back to the chosen icon.
    /// </summary>
    public int index;
    public bool isSelected;

    public ProfileController profileController;

    public void SetProfileIcon(ProfileController profileController, ProfileIconBaseObj profileIcon, int iconIndex)
    {
        this.profileController = profileController;

        profileImage.sprite = ResourceHelper.LoadProfileIconSprite(profileIcon.profileIconId);
        index = iconIndex;
    }

    public void SetSelected(bool isSelected)
    {
        this.isSelected = isSelected;
        selectedFrame.SetActive(isSelected);
    }

    public void SelectProfile()
    {
        profileController.SelectProfileIndex(index);
    }
}
