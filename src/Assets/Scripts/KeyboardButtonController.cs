/*
 * One on-screen key: it registers itself with its KeyboardController on Awake, shows its key in
 * either case, and sends it on Type.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class KeyboardButtonController : MonoBehaviour
{
	public KeyboardController keyboardController;

	public TextMeshProUGUI keyText;

	public string key;

	private void Awake()
	{
		keyboardController.AddButton(this);
	}
	public void SetUpper()
	{
		keyText.text = key.ToUpper();
	}
	public void SetLower()
	{
		keyText.text = key.ToLower();
	}
	public void Type()
	{
		keyboardController.Type(key);
	}
}
