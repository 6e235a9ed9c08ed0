// Stand-in for the InAppBrowser plugin (the in-app web view the sign-in page opens in; nothing is shown) and for the
// Sky Mavis sign-in page it opens (SignInPage).
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class InAppBrowser
{
    public struct EdgeInsets
    {
        public int top, bottom, left, right;

        public EdgeInsets(int top, int bottom, int left, int right) { this.top = top; this.bottom = bottom; this.left = left; this.right = right; }
    }

    public struct DisplayOptions
    {
        public EdgeInsets insets;
        public bool setLoadWithOverviewMode;
        public bool shouldStickToLandscape;
    }

    public static void OpenURL(string url, DisplayOptions displayOptions) => SignInPage.Open(url, true);

    public static void ClearCache() { }

    public static void CloseBrowser() { }
}

// Stand-in for the Sky Mavis sign-in page (the OAuth authorize page): the user signs in at once, and the page returns
// to the redirect named in the state the game sent (SSOUtil.GenerateState: base64url JSON {uuid, redirectUri}) with a
// code and that state: in the in-app browser as the deep link that opens the app, from the desktop browser
// (Application.OpenURL) as a GET to the game's localhost listener. Other addresses open nothing.
public static class SignInPage
{
    public const string Address = "https://athena.skymavis.com/oauth2/auth";

    // The code the sign-in answers with; the game-server stand-in exchanges it for the account (a blank code is refused).
    public static string code = "signin-code";

    static readonly HttpClient browser = new HttpClient(new HttpClientHandler { UseProxy = false });

    internal static void Open(string url, bool inApp)
    {
        if (!url.StartsWith(Address)) return;
        string state = HttpUtility.ParseQueryString(new Uri(url).Query)["state"];
        string json = Encoding.UTF8.GetString(Convert.FromBase64String(state.Replace('-', '+').Replace('_', '/').PadRight((state.Length + 3) / 4 * 4, '=')));
        string redirect = (string)JObject.Parse(json)["redirectUri"] + "?code=" + Uri.EscapeDataString(code) + "&state=" + state;
        if (inApp) Engine.DeepLink(redirect);
        else Engine.Track(Return(redirect));
    }

    // The browser follows the redirect to the listener (which the game starts right after opening the page).
    static async Task Return(string redirect)
    {
        for (int attempt = 1; ; attempt++)
            try { (await browser.GetAsync(redirect)).Dispose(); return; }
            catch (HttpRequestException) when (attempt < 50) { await Task.Delay(100); }
    }

    internal static void Reset() => code = "signin-code";
}
