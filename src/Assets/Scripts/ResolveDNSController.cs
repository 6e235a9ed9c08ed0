/*
 * Builds a network diagnostics report and shows it in the debug panel. A coroutine runs three
 * checks in turn: an HTTPS heartbeat request, a raw TLS handshake that records the server
 * certificate, and an A-record lookup over DNS-over-HTTPS. It appends each result to one text
 * report, stores the report in diagnostics and then invokes the callback. RunDiagnostics wires
 * that callback to CompleteResolveDNS.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using System.Threading.Tasks;
using System.Net.Sockets;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;

public class ResolveDNSController : MonoBehaviour
{
  public string diagnostics = "";

  public DebugController debugController;
  public LoginController loginController;
	

  public void RunDiagnostics()
  {
    StartCoroutineRunDiagnostics(CompleteResolveDNS);
  }

  public void StartCoroutineRunDiagnostics(UnityAction callbackAction)
  {
    StartCoroutine(CallRunDiagnostics(callbackAction));
  }

  private IEnumerator CallRunDiagnostics(UnityAction callbackAction)
  {
    var report = new StringBuilder();
    report.AppendLine("=== Network Diagnostics ===");

    // === 1) Plain HTTPS to gateway ===
    string gatewayUrl = APIHelper.DEFAULT_BASE_BACKEND_GAME_SERVICES_URL + "check-heartbeat";
    using (var req = UnityWebRequest.Get(gatewayUrl))
    {
      // The coroutine resumes once the request finishes, whether or not it succeeded. Status,
      // error and caching headers are recorded in every case.
      yield return req.SendWebRequest();

      report.AppendLine($"Result: {req.result}");            // Success / ProtocolError / ConnectionError
      report.AppendLine($"HTTP: {req.responseCode}");
      report.AppendLine($"Error: {req.error}");
      report.AppendLine($"Via: {req.GetResponseHeader("Via")}");
      report.AppendLine($"X-Cache: {req.GetResponseHeader("X-Cache")}");
      report.AppendLine($"X-Amz-Cf-Pop: {req.GetResponseHeader("X-Amz-Cf-Pop")}");
      report.AppendLine($"Date: {req.GetResponseHeader("Date")}");
      report.AppendLine();
    }

    // === 2) TLS probe: SslStream with cert dump ===
    report.AppendLine("--- TLS Probe (SslStream) ---");
    string tlsProbe = null;
    // tlsProbe is assigned on the worker and read only after RunOnWorker has seen the task
    // complete.
    yield return RunOnWorker(() =>
    {
      // heavy I/O off the main thread
      tlsProbe = DoTlsProbe(APIHelper.BASE_HOST_NAME, 443, "/game-services/check-heartbeat", timeoutMs: 5000);
    });
    report.AppendLine(tlsProbe);
    report.AppendLine();

    // === 3) DNS over HTTPS (DoH) ===
    report.AppendLine("--- DNS over HTTPS (A records) ---");
    // The callback appends only successful lookups. A failed request or an empty answer list adds
    // nothing after the heading.
    yield return FetchDoH("https://cloudflare-dns.com/dns-query", APIHelper.BASE_HOST_NAME, (ok, json) =>
    {
      if (ok) report.AppendLine(json);
    });

    // diagnostics is set before the callback so that CompleteResolveDNS reads the finished report.
    diagnostics = report.ToString();

    callbackAction?.Invoke();
  }

   /// <summary>
   /// Polls task.IsCompleted once per frame instead of blocking. An exception from the action is
   /// caught on the worker and logged afterwards.
   /// </summary>
   private static IEnumerator RunOnWorker(Action action)
  {
    Exception workerEx = null;
    var task = Task.Run(() =>
    {
      try { action(); }
      catch (Exception ex) { workerEx = ex; }
    });

    while (!task.IsCompleted) yield return null;
    if (workerEx != null)
      Debug.LogError("[Diag] Worker exception: " + workerEx);
  }
    private static string DoTlsProbe(string host, int port, string httpPath, int timeoutMs)
  {
    var sb = new StringBuilder();

    try
    {
      var tcp = new TcpClient();
      // The connect is waited on for at most timeoutMs, which is 5000 in the call above. On
      // timeout the thrown TimeoutException is reported by the catch below.
      if (!tcp.ConnectAsync(host, port).Wait(timeoutMs))
        throw new TimeoutException("TCP connect timeout");

      var ssl = new SslStream(
        tcp.GetStream(),
        leaveInnerStreamOpen: false,
        userCertificateValidationCallback: (sender, cert, chain, errors) =>
        {
          // Records the certificate subject, issuer, validity dates and the SHA-256 of its raw
          // bytes as uppercase hex without dashes. It accepts the certificate only when there are
          // no policy errors.
          if (cert != null)
          {
            var c = new X509Certificate2(cert);
            sb.AppendLine("[CERT] Subject=" + c.Subject);
            sb.AppendLine("[CERT] Issuer=" + c.Issuer);
            sb.AppendLine($"[CERT] NotBefore={c.NotBefore}, NotAfter={c.NotAfter}");
            string sha256 = BitConverter.ToString(SHA256.Create().ComputeHash(c.RawData)).Replace("-", "");
            sb.AppendLine("[CERT] SHA256=" + sha256);
          }
          else { sb.AppendLine("[CERT] No certificate object provided."); }
          return errors == SslPolicyErrors.None;
        });

      // A rejected certificate or a failed handshake throws here. The catch turns it into "[TLS]
      // EX" lines, plus the inner exception when present, so the probe always returns text.
      ssl.AuthenticateAsClient(host);
      sb.AppendLine($"[TLS] Authenticated. Protocol={ssl.SslProtocol}");
    }
    catch (Exception ex)
    {
      sb.AppendLine("[TLS] EX: " + ex.GetType().Name + ": " + ex.Message);
      if (ex.InnerException != null)
        sb.AppendLine("[TLS] Inner: " + ex.InnerException.GetType().Name + ": " + ex.InnerException.Message);
    }

    return sb.ToString();
  }

  private static IEnumerator FetchDoH(string baseUrl, string name, Action<bool, string> done)
  {
    // Example: name "host.example" gives baseUrl + "?name=host.example&type=A".
    string url = baseUrl + "?name=" + name + "&type=A";
    var req = UnityWebRequest.Get(url);
    req.SetRequestHeader("accept", "application/dns-json");
    // UnityWebRequest.timeout is in seconds.
    req.timeout = 10;
    yield return req.SendWebRequest();

    if (req.result == UnityWebRequest.Result.Success)
    {
      var parsed = JsonUtility.FromJson<DNSResponse>(req.downloadHandler.text);
      // Only the first answer record is reported, even if several come back.
      if (parsed != null && parsed.Answer != null && parsed.Answer.Count > 0)
        done?.Invoke(true, "Resolved: " + parsed.Answer[0].data);
    }
    else
    {
      done?.Invoke(false, req.error);
    }
  }

  public void CompleteResolveDNS()
  {
    // Earlier logs are cleared so the panel shows only this report.
    debugController.logs = "";
    debugController.AddLog(diagnostics);
    debugController.DisplayDebugPanel();
	}
}
