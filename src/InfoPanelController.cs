/*
 * Shows a popup image for a named resource. DisplayInfoPanel raises the lobby's connecting
 * indicator and asks ResourceHelper to load the sprite, passing PopulateInfoImage as the callback.
 * That callback fills and opens the popup only when a sprite arrives, and it always clears the
 * indicator.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DarkTonic.MasterAudio;

public class InfoPanelController : MonoBehaviour
{
	[Header("References")]
	public AxieLobbyController axieLobbyController;

	[Header("Info Panel Popup")]
	public GameObject infoPanelPopup;
	public Image infoImage;

	public void DisplayInfoPanel(string resourceName)
	{
		Debug.Log(resourceName);

		MasterAudio.PlaySoundAndForget("ButtonClick");

		axieLobbyController.DisplayConnecting();

		ResourceHelper.LoadResourceSprite(resourceName, PopulateInfoImage);
	}

	public void CloseInfoPanel()
	{
		MasterAudio.PlaySoundAndForget("ButtonClick");

		HideInfoPanel();
	}

	public void HideInfoPanel()
	{
		infoPanelPopup.SetActive(false);
	}

	public void PopulateInfoImage(Sprite infoSprite)
	{
		// A null sprite leaves the popup closed, but the indicator below is still hidden.
		if (infoSprite != null)
		{
			infoImage.sprite = infoSprite;
			infoPanelPopup.SetActive(true);
		}
		axieLobbyController.HideConnecting();
	}
}
