using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Web;
using Newtonsoft.Json;

public static class SSOUtil
{
    // The OAuth state: base64url (no padding) of {"uuid":..,"redirectUri":..}. The sign-in callback page
    // reads the redirect (deep link or localhost listener) from it and forwards the code there.
    public static string GenerateState(string uuid, string redirectUri)
    {
        string json = JsonConvert.SerializeObject(new Dictionary<string, string> { { "uuid", uuid }, { "redirectUri", redirectUri } });
        return Convert.ToBase64String(Encoding.UTF8.GetBytes(json)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
    }

    public static NameValueCollection ParseQueryString(string url)
    {
        // Only the query part is parsed and its values come back decoded; new Uri throws on a
        // relative or malformed url.
        return HttpUtility.ParseQueryString(new Uri(url).Query);
    }

    public static int GetRandomUnusedPort()
    {
        // Port 0 lets the system pick a free port; after Stop, another process can take it before
        // the caller listens on it.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }
}
