// Stand-in for the game's back end (the "game-services" the client's APIHelper calls): a small HTTP server
// on loopback, started in-process, with in-memory state seeded from seed.json beside this assembly.
// It answers with the client's own response classes; each call only does the bookkeeping of its request.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

public partial class GameServer
{
    // One request: its query, its POST body's "data", and the account of its session.
    public class Call
    {
        public NameValueCollection query;
        public JObject data;
        public Account account;
        public string Q(string name) => query[name];
        public string D(string name) => (string)data?[name];
        public int N(string name) => (int?)data?[name] ?? int.Parse(query[name] ?? "0");
    }

    // A refusal the client shows: resultCode "1" (or another code) with a message.
    public class Refusal : Exception
    {
        public readonly string code;
        public Refusal(string message, string code = "1") : base(message) { this.code = code; }
    }

    public string Url { get; private set; }
    public Seed State { get; private set; }

    HttpListener listener;
    readonly Dictionary<string, string> sessions = new Dictionary<string, string>();     // session id -> wallet id
    readonly Dictionary<string, string> accessTokens = new Dictionary<string, string>(); // issued token -> wallet id
    readonly Dictionary<string, long> expiries = new Dictionary<string, long>(); // session id or access token -> when it ends
    Dictionary<string, Func<Call, object>> routes;
    static readonly HashSet<string> open = new HashSet<string> { "list-settings", "get-all", "check-heartbeat",
        "get-token-account", "get-account-by-token", "get-account-by-access-token" };

    // Starts on a free loopback port; the base URL ends with "/" (service names are joined to it).
    public static GameServer Start()
    {
        GameServer server = new GameServer();
        server.State = Json.Read<Seed>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")));
        server.Link();
        server.routes = server.Routes();
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        server.Url = "http://127.0.0.1:" + port + "/";
        server.listener = new HttpListener();
        server.listener.Prefixes.Add(server.Url);
        server.listener.Start();
        new Thread(server.Serve) { IsBackground = true, Name = "GameServer" }.Start();
        return server;
    }

    public void Stop() { listener?.Close(); listener = null; }

    // Lets the session named run out (the next call with it is answered "4"; the client renews it with its access token),
    // or, with no name, every session and access token: the sign-in has expired and the token calls answer "2".
    public void ExpireSession(string sessionId = null)
    {
        lock (sessions) foreach (string key in expiries.Keys.ToList()) if (sessionId == null || key == sessionId) expiries[key] = Now - 1;
    }

    // Sets a client setting (MIN_VERSION, MAINTENANCE, ...) as ListSettings will answer it.
    public void SetClientSetting(string name, string value)
    {
        lock (sessions)
        {
            Setting setting = State.clientSettings.items.FirstOrDefault(s => s.name == name);
            if (setting == null) State.clientSettings.items.Add(setting = new Setting { name = name });
            setting.value = value;
        }
    }

    public Account Player => Acc(State.playerId);

    void Serve()
    {
        while (listener != null && listener.IsListening)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); } catch (Exception) { return; }
            string body;
            try { lock (sessions) body = Handle(context.Request); }
            catch (Exception exc) { body = Json.Write(new GenericResponse { resultCode = "1", resultMessage = exc.Message }); }
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.ContentType = "application/json";
            try { context.Response.OutputStream.Write(bytes, 0, bytes.Length); context.Response.Close(); } catch (Exception) { }
        }
    }

    string Handle(HttpListenerRequest request)
    {
        string name = request.Url.AbsolutePath.Trim('/');
        if (name.StartsWith("resources/")) return ""; // a hosted image (APIHelper.DownloadImage): no art, any content stands for it
        Func<Call, object> route;
        if (!routes.TryGetValue(name, out route))
            throw new Exception("Unknown service " + name);
        Call call = new Call { query = request.QueryString };
        if (request.HasEntityBody)
        {
            string text = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            call.data = text.Trim().Length > 0 ? JObject.Parse(text)["data"] as JObject : null;
        }
        try
        {
            if (!open.Contains(name))
            {
                string walletId;
                if (request.Headers["X-Session-Id"] == null || !sessions.TryGetValue(request.Headers["X-Session-Id"], out walletId)
                    || expiries[request.Headers["X-Session-Id"]] < Now)
                    throw new Refusal("Session expired", "4");
                call.account = Acc(walletId);
            }
            object response = route(call);
            FieldInfo code = response.GetType().GetField("resultCode");
            if (code != null && code.GetValue(response) == null) code.SetValue(response, "0");
            return Json.Write(response);
        }
        catch (Refusal refusal)
        {
            return Json.Write(new GenericResponse { resultCode = refusal.code, resultMessage = refusal.Message });
        }
    }

    // A new session and access token for the account: what the token calls answer. Both last the seed's
    // sessionSeconds; a stored token signed in with again keeps its end.
    GetAccountTokenResponse SignIn(Account account, string token = null)
    {
        long now = Now;
        if (token == null) expiries[token = Guid.NewGuid().ToString("N")] = now + State.sessionSeconds;
        accessTokens[token] = account.wallet.id;
        Session session = new Session { id = Guid.NewGuid().ToString("N"), status = 1, startDate = now, expiryDate = now + State.sessionSeconds, accountWalletID = account.wallet.id };
        sessions[session.id] = account.wallet.id;
        expiries[session.id] = session.expiryDate;
        account.wallet.AccountStat.loginCount++;
        account.wallet.AccountStat.lastLoginDate = now;
        return new GetAccountTokenResponse { data = new GetAccountTokenResponseData { accessToken = token, session = session, accountWallet = account.wallet } };
    }

    // The stored access token keeps standing; the launcher's token is exchanged for one of ours.
    GetAccountTokenResponse SignInByToken(string token, bool launcher)
    {
        string walletId = launcher && token == State.launcherToken ? State.playerId : null;
        if (token == null || !launcher && !accessTokens.TryGetValue(token, out walletId) || walletId == null)
            throw new Refusal("Invalid token", "2");
        if (!launcher && expiries[token] < Now) throw new Refusal("Sign-in expired", "2");
        return SignIn(Acc(walletId), launcher ? null : token);
    }

    static long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    static string NewId() => Guid.NewGuid().ToString("N").Substring(0, 12);

    // JSON with Unity's rules for the client's classes: public fields (no properties, no engine objects); nulls left out.
    public static class Json
    {
        /// <summary>
        /// Null fields are left out of what is written, whereas Unity's JsonUtility writes every
        /// serialized field and turns a null string into "".
        /// </summary>
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new Fields(),
            NullValueHandling = NullValueHandling.Ignore,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static string Write(object value) => JsonConvert.SerializeObject(value, settings);
        public static T Read<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);
        public static T Copy<T>(object value) => Read<T>(Write(value)); // also converts to a class with a subset of the fields

        sealed class Fields : DefaultContractResolver
        {
            /// <summary>
            /// Only public instance fields are taken. A private field marked [SerializeField],
            /// which JsonUtility includes, is skipped here. Json.NET still writes public fields
            /// that JsonUtility cannot handle, such as dictionaries.
            /// </summary>
            protected override List<MemberInfo> GetSerializableMembers(Type type)
                => type.GetFields(BindingFlags.Public | BindingFlags.Instance)
                    .Where(f => !typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType))
                    .Cast<MemberInfo>().ToList();
        }
    }
}
