/*
 * Signs in through an in-app browser and a deep link. SignInSSO registers the deep-link handler,
 * builds the state from a new GUID and the app's custom-scheme callback, and opens the
 * authorization page. When the deep link arrives, the browser cache is cleared, the browser is
 * closed and the link's query parameters go to HandleAuthResponse. That method exchanges a code
 * with matching state through APIHelper.GetTokenAccount, then calls
 * LoginController.CheckLoginResult.
 */
using System;
using System.Net;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Specialized;
using System.Web;

public class SSOController : MonoBehaviour
{
  
	const string url = "https://athena.skymavis.com/oauth2/auth?response_type=code&scope=openid+offline_access&client_id=";

  public string _state;
  public string _listenUri = "";
  public string _proxyRedirectUri = "";
	const string redirectUrl = "https://www.game.example/auth/callback";
  public HttpListenerContext context ;

  public LoginController loginController;

  public void SignInSSO(UnityAction callbackAction)
  {
    SetupDeeplink();
    Auth(Guid.NewGuid().ToString());
  }
  public void SetupDeeplink()
	{
    // Removing before adding keeps a single subscription, however many times sign-in is started.
    Application.deepLinkActivated -= OnDeepLinkActivated;
    Application.deepLinkActivated += OnDeepLinkActivated;
	}
  private void OnDeepLinkActivated(string deepLink)
  {
    Debug.Log("Application.deepLinkActivated=" + deepLink);
    InAppBrowser.ClearCache();
    InAppBrowser.CloseBrowser();
    HandleAuthResponse(SSOUtil.ParseQueryString(deepLink));
  }
  public void Auth(string uuid)
  {

    SetupProxyRedirect();

    _state = SSOUtil.GenerateState(uuid, _proxyRedirectUri);

    AuthState();
  }


  public void SetupProxyRedirect()
  {
    // Fixed custom-scheme address that is passed to GenerateState. redirect_uri stays the constant
    // redirectUrl.
    _proxyRedirectUri = "axiequest://auth/callback";
  }


  void AuthState()
  {
		string SSOClient = "YOUR_SSO_CLIENT_ID";
		if (AxieSessionHelper.GetSSOClient() != null)
		{
			SSOClient = AxieSessionHelper.GetSSOClient();
		}

		InAppBrowser.DisplayOptions opts;
		opts = new InAppBrowser.DisplayOptions();

		InAppBrowser.EdgeInsets result = new InAppBrowser.EdgeInsets(10, 10, 50, 50);
		opts.insets = result;
		opts.setLoadWithOverviewMode = true;
		opts.shouldStickToLandscape = true;
		string authUrl = url + SSOClient + "&redirect_uri=" + redirectUrl + "&state=" + _state;
		InAppBrowser.OpenURL(authUrl, opts);
  }


  /// <summary>
  /// Alternative entry that takes a full callback URL and handles only its query part.
  /// </summary>
  public void HandleAuthUrl(string url)
	{
		Uri uri = new Uri(url);
		NameValueCollection parameters = HttpUtility.ParseQueryString(uri.Query);
		HandleAuthResponse(parameters);
	}
  void HandleAuthResponse(NameValueCollection parameters)
	{
    
		if (parameters.Get("error") != null)
		{
      Callback();
			return;
		}
		// Only a matching state leads to the code exchange. An error reply or a mismatch calls
		// Callback directly, which reads whatever account response is stored.
		if (parameters.Get("state").Equals(_state))
		{
			string code = parameters.Get("code");
			string scope = parameters.Get("scope");
				APIHelper.GetTokenAccount(code, Callback);

				return;
		}
    Callback();
  }

  public void Callback()
	{
    loginController.CheckLoginResult();
		
	}
}
