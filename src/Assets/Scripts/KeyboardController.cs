/*
 * Drives a virtual keyboard that edits one TMP_InputField. Key buttons register themselves, typed
 * keys are appended in the current case, and each case change relabels every registered button.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class KeyboardController : MonoBehaviour
{
  public GameObject keyboardRoot;

  public TMP_InputField targetInputField;

  public bool isUpper;

  public List<KeyboardButtonController> buttons;

  public void DisplayKeyboard()
  {

  }
  public void HideKeyboard()
  {

  }
	public void AddButton(KeyboardButtonController button)
	{
    // Buttons call this from their own Awake, which runs before this component's Start, so Start's
    // SetLowerKeys reaches the buttons present at scene load.
    buttons.Add(button);
	}
  public void SetInputField(TMP_InputField inputField)
  {
    targetInputField = inputField;
  }
  public void Type(string inputText)
  {
    if(targetInputField != null)
    {
      // The case comes from isUpper and not from the key, so "a" types "A" while upper mode is on.
      targetInputField.text += isUpper ? inputText.ToUpper() : inputText.ToLower();
    }
  }
  public void Backspace()
  {
    if (targetInputField != null)
    {
      // On an empty field nothing happens, because Substring(0, -1) would throw.
      if(targetInputField.text.Length > 0)
      {
        targetInputField.text = targetInputField.text.Substring(0, targetInputField.text.Length - 1);
      }
    }
  }
  public void SetUpperKeys()
  {
    isUpper = true;
    foreach(KeyboardButtonController button in buttons)
    {
      button.SetUpper();
    }
  }
  public void SetLowerKeys()
  {
    isUpper = false;
    foreach (KeyboardButtonController button in buttons)
    {
      button.SetLower();
    }
  }
  private void Start()
  {
    isUpper = false;
    SetLowerKeys();
  }
}
