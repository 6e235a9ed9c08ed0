/*
 * Routes the player from a forge-mode popup to one of four forge screens. Each Display*Forge
 * handler first hides the popup and then asks the matching controller to show its panel, so the
 * chooser never stays open behind a forge. Opening and closing the popup by button play a click
 * sound, while HideForgeModeSelect hides it silently when switching.
 */
using UnityEngine;
using TMPro;
using DarkTonic.MasterAudio;

public class ForgeModeSelectController : MonoBehaviour
{
	[Header("Popup Panel")]
	public GameObject forgeModeSelectPopupPanel;

	[Header("References")]
	public ForgeController forgeController;
	public PrimalForgeController primalForgeController;
	public SpiritForgeController spiritForgeController;
	public ScrollForgeController scrollForgeController;

	public void DisplayMetaForge()
	{
		HideForgeModeSelect();

		forgeController.DisplayForgePanel();
	}

	public void DisplayPrimalForge()
	{
		HideForgeModeSelect();

		primalForgeController.DisplayForgePanel();
	}

	public void DisplaySpiritForge()
	{
		HideForgeModeSelect();

		spiritForgeController.DisplaySpiritForgePanel();
	}

	public void DisplayScrollForge()
	{
		HideForgeModeSelect();

		scrollForgeController.DisplayForgePanel();
	}

	public void DisplayForgeModeSelect()
	{
		MasterAudio.PlaySoundAndForget("ButtonClick");

		forgeModeSelectPopupPanel.SetActive(true);
	}

	public void CloseForgeModeSelect()
	{
		MasterAudio.PlaySoundAndForget("ButtonClick");

		HideForgeModeSelect();
	}

	public void HideForgeModeSelect()
	{
		forgeModeSelectPopupPanel.SetActive(false);
	}

}
