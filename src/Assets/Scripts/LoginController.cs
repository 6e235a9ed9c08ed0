/*
 * Runs the login screen. It first picks which login buttons to show. For each entry path (SSO
 * sign-in, continuing a stored session, or a token passed on the command line) it fetches client
 * settings, checks the app version and the maintenance flag, and only then starts the account
 * request. The results arrive as callbacks that read the latest responses stored on
 * APIHelper.instance, so each Check method must run after its request has filled those fields.
 * Success loads the Lobby scene, and most failures show one popup and re-enable the login button.
 * Every Display method hides all popups before showing its own.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Networking;
using System;
using DarkTonic.MasterAudio;

public class LoginController : MonoBehaviour
{
  public DebugController debugController;

  public AxieTransitionController axieTransitionController;

  public GameObject debugButton;

  public GameObject loginPanel;

  public GameObject popupMasterPanel;

  public GameObject connectingPanel;

	public GameObject noWalletPanel;

	public GameObject serverDownPanel;

	public GameObject needUpdatePanel;

	public GameObject errorPanel;
  public GameObject maintenancePanel;

	public TMP_InputField emailInput;

	public TMP_InputField keyInput;

  public Button loginButton;
	public Button logoutButton;
	public Button continueButton;

  public Button useMavisHubButton;

  public TextMeshProUGUI versionText;

  public TextMeshProUGUI maintenanceMsgText;

  public KeyboardController emailKeyboard;
  public KeyboardController keyKeyboard;

  public SSOController ssoController;

	/// <summary>
	/// Turns off every popup, including the shared popupMasterPanel and the debug panel. It leaves
	/// loginPanel as it is. The Display methods call this first so that popups never stack.
	/// </summary>
	public void HideAllErrorPanel()
	{
		popupMasterPanel.SetActive(false);
		connectingPanel.SetActive(false);
		noWalletPanel.SetActive(false);
		errorPanel.SetActive(false);
		serverDownPanel.SetActive(false);
		needUpdatePanel.SetActive(false);
    maintenancePanel.SetActive(false);

    debugController.HideDebugPanel();
	}

  /// <summary>
  /// loginPanel can be shown before the popups are cleared, because HideAllErrorPanel does not
  /// touch it.
  /// </summary>
  public void DisplayLoginPanel()
  {
    loginPanel.SetActive(true);
    HideAllErrorPanel();
  }
  public void CloseLoginPanel()
  {
    loginPanel.SetActive(false);
    HideAllErrorPanel();
  }

  public void DisplayConnectingPanel()
  {
    HideAllErrorPanel();
    popupMasterPanel.SetActive(true);
    connectingPanel.SetActive(true);
  }
	public void CloseConnectingPanel()
	{
		HideAllErrorPanel();
	}

  public void DisplayMaintenancePanel(string maintenanceMsg)
  {
    HideAllErrorPanel();
    maintenanceMsgText.text = maintenanceMsg;
    popupMasterPanel.SetActive(true);
    maintenancePanel.SetActive(true);
  }
  public void DisplayDebugButton()
  {
    debugButton?.SetActive(true);
  }
	public void HideDebugButton()
	{
		debugButton?.SetActive(false);
	}
	public void DisplayErrorPanel()
	{
    Debug.Log("DisplayErrorPanel");
		HideAllErrorPanel();
		popupMasterPanel.SetActive(true);
		errorPanel.SetActive(true);
	}
  public void CloseErrorPanel()
  {
    HideAllErrorPanel();
    MasterAudio.PlaySoundAndForget("ButtonClick", 1);
  }
	public void DisplayNoWalletPanel()
	{
		HideAllErrorPanel();
		popupMasterPanel.SetActive(true);
		noWalletPanel.SetActive(true);
	}
	public void CloseNoWalletPanel()
	{
		HideAllErrorPanel();
    MasterAudio.PlaySoundAndForget("ButtonClick", 1);
  }

	public void DisplayServerDownPanel()
	{
    Debug.Log("DisplayServerDownPanel");
		HideAllErrorPanel();
		popupMasterPanel.SetActive(true);
		serverDownPanel.SetActive(true);
	} 
	public void CloseServerDownPanel()
	{
		HideAllErrorPanel();
    MasterAudio.PlaySoundAndForget("ButtonClick", 1);
  }

	public void DisplayNeedUpdatePanel()
	{
		HideAllErrorPanel();
		popupMasterPanel.SetActive(true);
		needUpdatePanel.SetActive(true);
	}
	public void CloseNeedUpdatePanel()
	{
		HideAllErrorPanel();
    MasterAudio.PlaySoundAndForget("ButtonClick", 1);
  }
  
  public void ClearLoginFields()
  {
    emailInput.text = "";
    keyInput.text = "";
  }

  /// <summary>
  /// Unlike Continue, this path leaves the login button enabled and shows no connecting popup while
  /// the settings load.
  /// </summary>
  public void UseMavisHub()
  {
    MasterAudio.PlaySoundAndForget("ButtonClick", 1);
    APIHelper.ListSettings(CheckListSettingsAndUseMavisHubSession);
  }

  /// <summary>
  /// Settings are fetched first. CheckListSettingsAndContinue then either reuses the stored access
  /// token or falls back to SSO.
  /// </summary>
  public void Continue()
  {
    MasterAudio.PlaySoundAndForget("ButtonClick", 1);
    DisableLoginInputs();
		DisplayConnectingPanel();
    APIHelper.ListSettings(CheckListSettingsAndContinue);
	}

  public void SignInSSO()
  {
    MasterAudio.PlaySoundAndForget("ButtonClick", 1);
    APIHelper.ListSettings(CheckListSettingsAndLogin);
  }

	/// <summary>
	/// Clears the stored token and the logged-in flag. RefreshButtons then shows the login button
	/// again, unless a -token argument is present, which takes precedence.
	/// </summary>
	public void Logout()
	{
    MasterAudio.PlaySoundAndForget("ButtonClick", 1);
    AxieSessionHelper.RemoveAccessToken();
    AxieSessionHelper.SetLoggedIn(false);
    RefreshButtons();
  }
  /// <summary>
  /// Settings gate shared by the three entry paths. A null response or a resultCode other than "0"
  /// shows the server-down popup. Otherwise the settings are stored, and the version and
  /// maintenance checks decide whether InitiateLogin runs.
  /// </summary>
  public void CheckListSettingsAndLogin()
  {
    if(APIHelper.instance.listSettingsResponse != null && APIHelper.instance.listSettingsResponse.resultCode.Equals("0"))
    {
      AxieSessionHelper.SetClientSettings(APIHelper.instance.listSettingsResponse.data.listClientSettings);

      int clientMinVersion = AxieSessionHelper.GetClientMinVersion();
      int maintenanceFlag = AxieSessionHelper.GetMaintenanceFlag();

      // Application.version must be a plain integer string such as "15". A value like "1.2" makes
      // int.Parse throw FormatException.
      int appVersion = int.Parse(Application.version);

      // A local PlayerPrefs value BYPASS_MAINTENANCE of 1 clears the maintenance flag, so the
      // login proceeds even while maintenance is reported.
      if (PlayerPrefs.HasKey("BYPASS_MAINTENANCE") && PlayerPrefs.GetInt("BYPASS_MAINTENANCE") == 1)
      {
        maintenanceFlag = 0;
      }

      // The version is checked before maintenance. With version 15 and a minimum of 16, the update
      // popup shows whatever the flag says.
      if(appVersion >= clientMinVersion)
      {
        // In this branch the login button is not re-enabled, so it stays as it was when this path
        // started.
        if (maintenanceFlag == 1)
        {
          string maintenanceMsg = AxieSessionHelper.GetMaintenanceMessage();
          DisplayMaintenancePanel(maintenanceMsg);
        }
        else
        {
          InitiateLogin();
          EnableLoginInputs();
        }
      }
      else
      {
        DisplayNeedUpdatePanel();
        EnableLoginInputs();
      }
    }
    else
    {
      DisplayServerDownPanel();
      EnableLoginInputs();
    }
  }

  /// <summary>
  /// Same gate as CheckListSettingsAndLogin, except that a passing check calls ContinueSession
  /// instead of InitiateLogin.
  /// </summary>
  public void CheckListSettingsAndContinue()
  {
    if (APIHelper.instance.listSettingsResponse != null && APIHelper.instance.listSettingsResponse.resultCode.Equals("0"))
    {
      AxieSessionHelper.SetClientSettings(APIHelper.instance.listSettingsResponse.data.listClientSettings);

      int clientMinVersion = AxieSessionHelper.GetClientMinVersion();
      int maintenanceFlag = AxieSessionHelper.GetMaintenanceFlag();

      int appVersion = int.Parse(Application.version);

      if (PlayerPrefs.HasKey("BYPASS_MAINTENANCE") && PlayerPrefs.GetInt("BYPASS_MAINTENANCE") == 1)
      {
        maintenanceFlag = 0;
      }

      if (appVersion >= clientMinVersion)
      {
        if (maintenanceFlag == 1)
        {
          string maintenanceMsg = AxieSessionHelper.GetMaintenanceMessage();
          DisplayMaintenancePanel(maintenanceMsg);
        }
        else
        {
          ContinueSession();
          EnableLoginInputs();
        }
      }
      else
      {
        DisplayNeedUpdatePanel();
        EnableLoginInputs();
      }
    }
    else
    {
      DisplayServerDownPanel();
      EnableLoginInputs();
    }
  }

  /// <summary>
  /// Same gate again, ending in UseMavisHubSession. Unlike the other two, its maintenance branch
  /// also re-enables the login button.
  /// </summary>
  public void CheckListSettingsAndUseMavisHubSession()
  {
    if (APIHelper.instance.listSettingsResponse != null && APIHelper.instance.listSettingsResponse.resultCode.Equals("0"))
    {
      AxieSessionHelper.SetClientSettings(APIHelper.instance.listSettingsResponse.data.listClientSettings);

      int clientMinVersion = AxieSessionHelper.GetClientMinVersion();
      int maintenanceFlag = AxieSessionHelper.GetMaintenanceFlag();

      int appVersion = int.Parse(Application.version);

      if (PlayerPrefs.HasKey("BYPASS_MAINTENANCE") && PlayerPrefs.GetInt("BYPASS_MAINTENANCE") == 1)
      {
        maintenanceFlag = 0;
      }

      if (appVersion >= clientMinVersion)
      {
        if (maintenanceFlag == 1)
        {
          string maintenanceMsg = AxieSessionHelper.GetMaintenanceMessage();
          DisplayMaintenancePanel(maintenanceMsg);
          EnableLoginInputs();
        }
        else
        {
          UseMavisHubSession();
          EnableLoginInputs();
        }
      }
      else
      {
        DisplayNeedUpdatePanel();
        EnableLoginInputs();
      }
    }
    else
    {
      DisplayServerDownPanel();
      EnableLoginInputs();
    }
  }

  /// <summary>
  /// The outcome is read by CheckLoginResult from APIHelper.instance.getAccountTokenResponse.
  /// </summary>
  public void InitiateLogin()
  {
    ssoController.SignInSSO(CheckLoginResult);
  }

  public void ContinueSession()
  {
    string accessToken = AxieSessionHelper.GetAccessToken();
    // A null or empty stored token means there is no saved session, so the user goes through the
    // full SSO sign-in instead.
    if(accessToken != null && accessToken.Length > 0)
    {
      APIHelper.GetAccountByToken(accessToken, CheckVerifyTokenResult);
    }
    else
    {
      ssoController.SignInSSO(CheckLoginResult);
    }
  }

  public void UseMavisHubSession()
  {
    // The token comes from a "-token" command-line argument. When it is absent or empty, this
    // falls back to SSO sign-in.
    string mavisHubToken = CommandLineUtil.GetArg("-token");

    if (mavisHubToken != null && mavisHubToken.Length > 0)
    {
      APIHelper.GetAccountByAccessToken(mavisHubToken, CheckVerifyTokenResult);
    }
    else
    {
      ssoController.SignInSSO(CheckLoginResult);
    }
  }

  /// <summary>
  /// Handles the token-verification reply for both saved and command-line sessions. resultCode "0"
  /// loads the Lobby, "2" restarts the full SSO sign-in, and any other code or a null response
  /// shows the error popup.
  /// </summary>
  public void CheckVerifyTokenResult()
  { 
    // This is only logged for the debug panel and does not affect the outcome.
    if(APIHelper.instance.sendIdentifyEventResponse != null)
    {
      debugController.AddLog("SendIdentify.Code: " + APIHelper.instance.sendIdentifyEventResponse.code);
    }
    GetAccountTokenResponse response = APIHelper.instance.getAccountTokenResponse;
    if(response != null)
    {
      if(response.resultCode.Equals("0"))
      {
        CloseConnectingPanel();
        CloseLoginPanel();
        
        // Popups and the login panel are closed before the scene load starts.
        axieTransitionController.LoadScene("Lobby");
      } 
      else if(response.resultCode.Equals("2"))
      {
        ssoController.SignInSSO(CheckLoginResult);
      }
      else
      {
        DisplayErrorPanel();
        EnableLoginInputs();
      }
    }
    else
    {
      DisplayErrorPanel();
      EnableLoginInputs();
    }
  }

  /// <summary>
  /// Reads the account reply left by the SSO flow. "0" loads the Lobby, "2" or a null response
  /// shows the error popup, "3" shows the no-wallet popup, and any other code shows the server-down
  /// popup.
  /// </summary>
  public void CheckLoginResult()
  {
    GetAccountTokenResponse response = APIHelper.instance.getAccountTokenResponse;
    if(response != null)
    {
      if (response.resultCode.Equals("0"))
      {
        CloseConnectingPanel();
        CloseLoginPanel();
        
        axieTransitionController.LoadScene("Lobby");
      }
      else if (response.resultCode.Equals("2"))
      {
        DisplayErrorPanel();
        EnableLoginInputs();
      }
      else if (response.resultCode.Equals("3"))
      {
        DisplayNoWalletPanel();
        EnableLoginInputs();
      } 
      else
      {
        DisplayServerDownPanel();
        EnableLoginInputs();
      }
    }
    else
    {
      DisplayErrorPanel();
      EnableLoginInputs();
    }
}

  /// <summary>
  /// Only the login button is toggled. The other buttons and the input fields stay interactable.
  /// </summary>
  public void DisableLoginInputs()
  {
    loginButton.interactable = false;
  }

  public void EnableLoginInputs()
  {
    loginButton.interactable = true;
  }

  /// <summary>
  /// The first matching case wins. A non-blank -token argument shows only the hub button, even if a
  /// stored token also exists. Otherwise a stored token shows Continue and Logout, and with neither
  /// only Login shows.
  /// </summary>
  public void RefreshButtons()
  {
    if(StringUtil.IsNotBlank(CommandLineUtil.GetArg("-token")))
    {
      useMavisHubButton.gameObject.SetActive(true);
      continueButton.gameObject.SetActive(false);
      logoutButton.gameObject.SetActive(false);
      loginButton.gameObject.SetActive(false);
    }
    else if (StringUtil.IsNotBlank(AxieSessionHelper.GetAccessToken()))
    {
      useMavisHubButton.gameObject.SetActive(false);
      continueButton.gameObject.SetActive(true);
      logoutButton.gameObject.SetActive(true);
      loginButton.gameObject.SetActive(false);
    }
    else
    {
      useMavisHubButton.gameObject.SetActive(false);
      continueButton.gameObject.SetActive(false);
      logoutButton.gameObject.SetActive(false);
      loginButton.gameObject.SetActive(true);
    }
  }

  /// <summary>
  /// Time.timeScale is global, so it is reset to 1 here in case an earlier scene changed it.
  /// RefreshButtons runs before the token check so the right buttons are in place on either branch.
  /// </summary>
  private void Start()
  {
    Time.timeScale = 1;

    RefreshButtons();

    Application.targetFrameRate = 60;

    versionText.text = "VERSION " + Application.version;

    // With a command-line token the hub login starts at once. Otherwise the user waits on the
    // login panel.
    if (StringUtil.IsNotBlank(CommandLineUtil.GetArg("-token")))
    {
      DisableLoginInputs();
      DisplayConnectingPanel();
      APIHelper.ListSettings(CheckListSettingsAndUseMavisHubSession);

    }
    else
    {
      Debug.Log("Others Identified");
      DisplayLoginPanel();
      
    }

  }
}
