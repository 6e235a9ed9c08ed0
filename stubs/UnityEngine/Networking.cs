// Stand-in for UnityEngine.Networking (UnityWebRequest, its upload/download handlers, UnityWebRequestTexture):
// real HTTP through one shared HttpClient, sent in the background; SendWebRequest's operation is done when the
// answer is in, so a coroutine that yields it waits for it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Send fills in the status, headers, body, result and error before it sets done last, so a
    /// caller that polls isDone (directly or through the returned operation) reads those fields
    /// only after the answer or failure is in.
    /// </summary>
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        public const string kHttpVerbPOST = "POST";

        static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        readonly string url, method;
        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>();
        readonly Dictionary<string, string> responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        UnityWebRequestAsyncOperation operation;
        volatile bool done;

        public UploadHandler uploadHandler;
        public DownloadHandler downloadHandler;
        public int timeout;
        public Result result { get; private set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public bool isDone => done;
        /// <summary>
        /// Progress jumps from 0 to 1 when the answer is in, unlike Unity, which reports the
        /// fraction downloaded so far.
        /// </summary>
        public float downloadProgress => done ? 1f : 0f;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };

        public void SetRequestHeader(string name, string value) => requestHeaders[name] = value;

        public string GetResponseHeader(string name) => responseHeaders.TryGetValue(name, out string value) ? value : null;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // A second call returns the same operation without sending again, unlike Unity, which
            // throws InvalidOperationException once a request has been sent.
            if (operation == null)
            {
                operation = new UnityWebRequestAsyncOperation(this);
                Engine.Track(Send());
            }
            return operation;
        }

        async Task Send()
        {
            try
            {
                HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), url);
                if (uploadHandler != null) message.Content = new ByteArrayContent(uploadHandler.data);
                foreach (KeyValuePair<string, string> header in requestHeaders)
                    if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value))
                        message.Content?.Headers.TryAddWithoutValidation(header.Key, header.Value);
                if (timeout > 0) cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
                using HttpResponseMessage response = await client.SendAsync(message, cancel.Token);
                byte[] body = await response.Content.ReadAsByteArrayAsync(cancel.Token);
                foreach (KeyValuePair<string, IEnumerable<string>> header in response.Headers.Concat(response.Content.Headers))
                    responseHeaders[header.Key] = string.Join(", ", header.Value);
                responseCode = (long)response.StatusCode;
                if (downloadHandler != null) downloadHandler.data = body;
                result = responseCode >= 400 ? Result.ProtocolError : Result.Success;
                if (result == Result.ProtocolError) error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                result = Result.ConnectionError;
                error = e is OperationCanceledException ? "Request timeout"
                    : e.InnerException is SocketException s && s.SocketErrorCode == SocketError.HostNotFound ? "Cannot resolve destination host"
                    : "Cannot connect to destination host";
            }
            done = true;
        }

        public void Dispose() => cancel.Cancel();
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        readonly UnityWebRequest request;

        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { this.request = request; }

        public override bool isDone => request.isDone;
        public override float progress => request.downloadProgress;
    }

    public class UploadHandler
    {
        internal byte[] data;
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class DownloadHandler
    {
        internal byte[] data;

        public string text => data == null ? "" : Encoding.UTF8.GetString(data);
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        // The image is not decoded (nothing is drawn): the texture stands in for it. A failed request has no content.
        public static Texture2D GetContent(UnityWebRequest www)
        {
            if (www.result != UnityWebRequest.Result.Success) throw new InvalidOperationException(www.error);
            return new Texture2D(8, 8);
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerTexture() };
    }
}
