// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest and UnityEngine.WWW: plain C# replacement for the engine,
// doing real HTTP through one HttpClient on a background task (HttpClient.DefaultProxy, e.g. HTTP_PROXY, is honoured).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] _data;
        public byte[] data => _data;
        public string text => _data == null ? null : Encoding.UTF8.GetString(_data);
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
        public override bool isDone => webRequest.isDone;
    }

    public class UnityWebRequest : IDisposable
    {
        static HttpClient _client;
        readonly string _url, _method;
        HttpContent _content;
        Task _task;

        UnityWebRequest(string url, string method) { _url = url; _method = method; }

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        /// <summary>Waits (up to 10 s) for the answer, so that a run does not hang on how fast the machine is: the frame
        /// that first asks gets it.</summary>
        public bool isDone => _task != null && _task.Wait(10000);

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET");
        /// <summary>POST with the fields as an application/x-www-form-urlencoded body.</summary>
        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields) =>
            new UnityWebRequest(uri, "POST") { _content = new FormUrlEncodedContent(formFields) };

        public AsyncOperation Send()
        {
            _task ??= Task.Run(Run);
            return new UnityWebRequestAsyncOperation { webRequest = this };
        }

        async Task Run()
        {
            try
            {
                _client ??= new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
                var message = new HttpRequestMessage(new HttpMethod(_method), _url) { Content = _content };
                using var response = await _client.SendAsync(message);
                downloadHandler._data = await response.Content.ReadAsByteArrayAsync();
                if (!response.IsSuccessStatusCode)
                    error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.Message;
            }
        }

        public void Dispose() { }
    }
}

namespace UnityEngine
{
    /// <summary>A GET request started by the constructor; yield it to wait until it is done.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest _request;

        public WWW(string url)
        {
            _request = UnityWebRequest.Get(url);
            _request.Send();
        }

        public bool isDone => _request.isDone;
        public override bool keepWaiting => !isDone;
        /// <summary>Null on success; the reason when the request failed or the answer is an HTTP error.</summary>
        public string error => _request.error;
        public byte[] bytes => _request.downloadHandler.data ?? Array.Empty<byte>();
        public Texture2D texture
        {
            get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; }
        }

        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);

        public void Dispose() { }
    }
}
