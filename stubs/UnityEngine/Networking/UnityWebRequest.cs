// Stand-in for UnityEngine.Networking.UnityWebRequest (Unity engine): real HTTP, game server via GAME_SERVER.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        /// <summary>The server host the game's code names (DataAction.serverurl).</summary>
        private const string GameServerHost = "api.game-server.example";

        private static readonly HttpClient Client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        private readonly string _url;
        private readonly string _method;
        private readonly List<KeyValuePair<string, string>> _requestHeaders = new List<KeyValuePair<string, string>>();
        private readonly Dictionary<string, string> _responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private UnityWebRequestAsyncOperation _operation;

        public UnityWebRequest(string url, string method)
        {
            _url = url;
            _method = method;
        }

        /// <summary>A GET request whose answer is kept in a DownloadHandlerBuffer.</summary>
        public static UnityWebRequest Get(string uri)
        {
            var request = new UnityWebRequest(uri, "GET");
            request.downloadHandler = new DownloadHandlerBuffer();
            return request;
        }

        public UploadHandler uploadHandler { get; set; }

        public DownloadHandler downloadHandler { get; set; }

        /// <summary>Seconds before the request gives up; 0 waits for ever.</summary>
        public int timeout { get; set; }

        /// <summary>The server could not be reached, or did not answer in time.</summary>
        public bool isNetworkError { get; private set; }

        /// <summary>The server answered with a status of 400 or more.</summary>
        public bool isHttpError
        {
            get { return responseCode >= 400; }
        }

        public string error { get; private set; }

        public long responseCode { get; private set; }

        /// <summary>
        /// This stub adds the header with no checks; Unity throws when the request was already sent
        /// or the name or value is not valid.
        /// </summary>
        public void SetRequestHeader(string name, string value)
        {
            _requestHeaders.Add(new KeyValuePair<string, string>(name, value));
        }

        /// <summary>A header of the answer, such as "Date"; null when it has none.</summary>
        public string GetResponseHeader(string name)
        {
            return _responseHeaders.TryGetValue(name, out string value) ? value : null;
        }

        /// <summary>Starts the request; yield the result to wait for the answer.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // A second call returns the same operation here, where Unity throws because a request
            // can be sent only once.
            if (_operation == null)
            {
                _operation = new UnityWebRequestAsyncOperation(Task.Run(Send));
            }
            return _operation;
        }

        /// <summary>
        /// Does nothing in this stub; Unity's Dispose frees the request and, by default, its upload
        /// and download handlers.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// The address the request goes to: a URL on the game's server host goes to the host:port of
        /// the setting GAME_SERVER instead (default 127.0.0.1:10160), keeping its path and query.
        /// </summary>
        internal static Uri Redirect(string url)
        {
            // Unity sends every request to the URL as given; this rerouting exists only in the
            // stub.
            var uri = new Uri(url);
            if (!string.Equals(uri.Host, GameServerHost, StringComparison.OrdinalIgnoreCase))
            {
                return uri;
            }
            string server = PlayerLoop.Setting("GAME_SERVER", "127.0.0.1:10160");
            return new Uri(uri.Scheme + "://" + server + uri.PathAndQuery);
        }

        private async Task Send()
        {
            using (var cancel = new CancellationTokenSource())
            {
                if (timeout > 0)
                {
                    cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
                }
                try
                {
                    using (HttpRequestMessage message = Message())
                    using (HttpResponseMessage response = await Client.SendAsync(message, cancel.Token))
                    {
                        responseCode = (long)response.StatusCode;
                        foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers)
                        {
                            _responseHeaders[h.Key] = string.Join(", ", h.Value);
                        }
                        foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers)
                        {
                            _responseHeaders[h.Key] = string.Join(", ", h.Value);
                        }
                        byte[] body = await response.Content.ReadAsByteArrayAsync(cancel.Token);
                        if (downloadHandler != null)
                        {
                            downloadHandler.received = body;
                        }
                        if (responseCode >= 400)
                        {
                            error = "HTTP/" + response.Version + " " + responseCode + " " + response.ReasonPhrase;
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    Fail("Request timeout");
                }
                catch (HttpRequestException e)
                {
                    Fail(e.HttpRequestError == HttpRequestError.NameResolutionError ? "Cannot resolve destination host" : "Cannot connect to destination host");
                }
                catch (Exception e)
                {
                    Fail(e.Message);
                }
            }
        }

        private void Fail(string message)
        {
            isNetworkError = true;
            error = message;
            responseCode = 0;
            _responseHeaders.Clear();
        }

        private HttpRequestMessage Message()
        {
            var message = new HttpRequestMessage(new HttpMethod(_method), Redirect(_url));
            if (uploadHandler != null && uploadHandler.payload != null)
            {
                message.Content = new ByteArrayContent(uploadHandler.payload);
                message.Content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            }
            foreach (KeyValuePair<string, string> h in _requestHeaders)
            {
                if (message.Headers.TryAddWithoutValidation(h.Key, h.Value))
                {
                    continue;
                }
                if (message.Content != null)
                {
                    message.Content.Headers.Remove(h.Key);
                    message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            }
            return message;
        }
    }
}
