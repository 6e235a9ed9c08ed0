/*
 * Signs in through the system browser with a local HTTP callback. Auth picks a random unused
 * localhost port, builds the state from a new GUID and that port's callback address, opens the
 * authorization page and listens for one request. The callback handler writes a fixed page, closes
 * the listener and passes the query to HandleAuthResponse. That method exchanges a code with
 * matching state through APIHelper.GetTokenAccount, then reports to
 * LoginController.CheckLoginResult. ListenFragment and ListenQuery are a separate pair on fixed
 * ports 9898 and 8989 that relay a token from a URL fragment into a query string.
 */
using System;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Specialized;


public class MavisIdController : MonoBehaviour
{
  
	const string url = "https://athena.skymavis.com/oauth2/auth?response_type=code&scope=openid+offline_access&client_id=";

  /// <summary>
  /// Set by Auth and compared with the state parameter of the returned redirect. Only a reply
  /// carrying this exact value has its code exchanged.
  /// </summary>
  public string _state;
  public string _listenUri = "";
  public string _proxyRedirectUri = "";
	const string redirectUrl = "https://www.game.example/auth/callback";

  public HttpListenerContext context ;

  public LoginController loginController;

  /// <summary>
  /// Each call starts a fresh flow with a new GUID, so the state from any earlier flow stops
  /// matching.
  /// </summary>
  public void SignInSSO(UnityAction callbackAction)
  {
    Auth(Guid.NewGuid().ToString());
  }
  public void Auth(string uuid)
  {

    // The port must be chosen before GenerateState, because the state is built from
    // _proxyRedirectUri.
    SetupProxyRedirect();

    _state = SSOUtil.GenerateState(uuid, _proxyRedirectUri);

    AuthState();
    // The browser is opened first, and the listener then waits for the single redirect request.
    Listen();
  }

  
  /// <summary>
  /// Listens on port 9898 for redirects that carry tokens in the URL fragment, which the browser
  /// does not send to the server. The returned script moves the fragment into a query string for
  /// ListenQuery.
  /// </summary>
  public void ListenFragment()
  {
    HttpListener listener = new HttpListener();
    listener.Prefixes.Add("http://localhost:9898/auth/callback/");
    listener.Start();

    // Captured on the calling thread so that Send runs the handler there, not on the thread that
    // completes BeginGetContext.
    SynchronizationContext syncContext = SynchronizationContext.Current;

    IAsyncResult asyncResult = listener.BeginGetContext(new AsyncCallback((IAsyncResult result) =>
    {                         
      syncContext.Send(HandleHttpListenerCallbackFragment, result);
    }), listener);
    // When the app does not run in the background, the calling thread blocks here until a request
    // arrives.
    if (!Application.runInBackground)
    {
      asyncResult.AsyncWaitHandle.WaitOne();
    }

  }

    public void ListenQuery()
  {
    HttpListener listener = new HttpListener();
    listener.Prefixes.Add("http://localhost:8989/auth/callback/");
    listener.Start();

    SynchronizationContext syncContext = SynchronizationContext.Current;

    IAsyncResult asyncResult = listener.BeginGetContext(new AsyncCallback((IAsyncResult result) =>
    {                         
      syncContext.Send(HandleHttpListenerCallbackQuery, result);
    }), listener);
    if (!Application.runInBackground)
    {
      asyncResult.AsyncWaitHandle.WaitOne();
    }

  }
  private void HandleHttpListenerCallbackFragment(object state)
  {
    IAsyncResult result = (IAsyncResult)state;
    // The listener was passed as the async state to BeginGetContext, which is how the handler gets
    // it back to end and close it.
    HttpListener listener = (HttpListener)result.AsyncState;
    context = listener.EndGetContext(result);

    HttpListenerResponse response = context.Response;
    // The script reads window.location.hash and, when it holds access_token, sends the browser to
    // the port-8989 listener with the same parameters as a query.
    string responseString = @"
			<html><body>
			<script>
			const hash = window.location.hash.substr(1);
			const params = new URLSearchParams(hash);
			if(params.get('access_token')) {
			console.log('abc');
			window.location = ""http://localhost:8989/auth/callback?"" + hash;
			}
			</script>
			</body></html>";
    byte[] buffer = System.Text.Encoding.UTF8.GetBytes(responseString);
    response.ContentLength64 = buffer.Length;
    var output = response.OutputStream;
    output.Write(buffer, 0, buffer.Length);
    output.Close();
    // Closing after one response means each listener serves exactly one request, so a new flow
    // needs a new listener.
    listener.Close();

    Debug.Log(context.Request.Url);
    Debug.Log(context.Request.RawUrl);
    Debug.Log(Application.absoluteURL);
  }
    private void HandleHttpListenerCallbackQuery(object state)
  {
    IAsyncResult result = (IAsyncResult)state;
    HttpListener listener = (HttpListener)result.AsyncState;
    context = listener.EndGetContext(result);

    HttpListenerResponse response = context.Response;
    string responseString = "<html><head><style>body {background-color: #f2f5fa; display: flex; align-items: center; justify-content: center; height: 100vh;} .message-box { background-color: #ffffff; border: 1px solid #cccccc; padding: 20px; text-align: center; font-family: Arial, sans-serif;}</style></head><body><div class='message-box'><h1>Login Successful</h1><p>Please close the browser tab and return to Axie Quest.</p></div></body></html>.";
    byte[] buffer = System.Text.Encoding.UTF8.GetBytes(responseString);
    response.ContentLength64 = buffer.Length;
    var output = response.OutputStream;
    output.Write(buffer, 0, buffer.Length);
    output.Close();
    listener.Close();

    Debug.Log(context.Request.QueryString.Count);
    // Logs only whether a token arrived, never its value.
    Debug.Log("access_token received: " + (context.Request.QueryString.Get("access_token") != null));
  }
  private void Listen()
  {
    HttpListener listener = new HttpListener();
    listener.Prefixes.Add(_listenUri);
    listener.Start();

    SynchronizationContext syncContext = SynchronizationContext.Current;

    IAsyncResult asyncResult = listener.BeginGetContext(new AsyncCallback((IAsyncResult result) =>
    {                         
      syncContext.Send(HandleHttpListenerCallback, result);
    }), listener);
    if (!Application.runInBackground)
    {
      asyncResult.AsyncWaitHandle.WaitOne();
    }
  }

  private void HandleHttpListenerCallback(object state)
  {
    IAsyncResult result = (IAsyncResult)state;
    HttpListener listener = (HttpListener)result.AsyncState;
    context = listener.EndGetContext(result);

    HttpListenerResponse response = context.Response;
    string responseString = "<html><head><style>body {background-color: #f2f5fa; display: flex; align-items: center; justify-content: center; height: 100vh;} .message-box { background-color: #ffffff; border: 1px solid #cccccc; padding: 20px; text-align: center; font-family: Arial, sans-serif;}</style></head><body><div class='message-box'><h1>Login Successful</h1><p>Please close the browser tab and return to Axie Quest.</p></div></body></html>.";
    byte[] buffer = System.Text.Encoding.UTF8.GetBytes(responseString);
    response.ContentLength64 = buffer.Length;
    var output = response.OutputStream;
    output.Write(buffer, 0, buffer.Length);
    output.Close();
    listener.Close();
    // The browser gets its page before the parameters are checked. The login outcome itself comes
    // from HandleAuthResponse.
    HandleAuthResponse(context.Request.QueryString);
  }

  public void SetupProxyRedirect()
  {
    _listenUri = string.Format("http://localhost:{0}/",
      SSOUtil.GetRandomUnusedPort());
    _proxyRedirectUri = _listenUri + "auth/callback";
  }

  void AuthState()
  {
		// This constant is used only when AxieSessionHelper returns no SSO client.
		string SSOClient = "YOUR_SSO_CLIENT_ID";
		if (AxieSessionHelper.GetSSOClient() != null)
		{
			SSOClient = AxieSessionHelper.GetSSOClient();
		}

    // redirect_uri is always the fixed redirectUrl. The local callback address goes to
    // GenerateState instead.
    string authUrl = url + SSOClient + "&redirect_uri=" + redirectUrl + "&state=" + _state;

    Application.OpenURL(authUrl);
  }

  void HandleAuthResponse(NameValueCollection parameters)
  {
     
		// An error reply still calls Callback, so CheckLoginResult reads whatever account response
		// is currently stored.
		if (parameters.Get("error") != null)
		{
			Callback();
			return;
		}
		// A state mismatch skips the code exchange and falls through to Callback.
		if (parameters.Get("state").Equals(_state))
		{
			string code = parameters.Get("code");
			string scope = parameters.Get("scope");
				// Callback runs once the token exchange completes, and CheckLoginResult then reads
				// the stored account response.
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
