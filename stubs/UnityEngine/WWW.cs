// Stand-in for Unity's WWW and WWWForm (engine not available here): real HTTP through System.Net.Http.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// The request starts when built: GET, or POST when built with a form or bytes. A coroutine can
    /// `yield return` it. Frames do not follow the wall clock, so isDone waits for the answer (up to
    /// the timeout): a run gets its reply at the same frame each time.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        /// <summary>
        /// Every request made here is cut off after 10 seconds and then fails with "Request
        /// timeout"; Unity's WWW sets no time limit of its own.
        /// </summary>
        static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        readonly CancellationTokenSource _cancel = new CancellationTokenSource();
        readonly Task _task;
        byte[] _bytes = new byte[0];
        string _error;
        Texture2D _texture;

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            HttpRequestMessage request;
            try
            {
                request = new HttpRequestMessage(null != postData ? HttpMethod.Post : HttpMethod.Get, url);
            }
            catch (Exception e)
            {
                _error = e.Message;
                _task = Task.CompletedTask;
                return;
            }
            if (null != postData)
            {
                request.Content = new ByteArrayContent(postData);
            }
            if (null != headers)
            {
                foreach (KeyValuePair<string, string> h in headers)
                {
                    // Content-Length is worked out from the data.
                    if (h.Key.Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && null != request.Content)
                    {
                        request.Content.Headers.Remove(h.Key);
                        request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                }
            }
            _task = Send(request);
        }

        async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (HttpResponseMessage response = await s_Client.SendAsync(request, _cancel.Token).ConfigureAwait(false))
                {
                    _bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    Dictionary<string, string> headers = new Dictionary<string, string>();
                    headers["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers)
                    {
                        headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    }
                    foreach (KeyValuePair<string, IEnumerable<string>> h in response.Content.Headers)
                    {
                        headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    }
                    responseHeaders = headers;
                    if (!response.IsSuccessStatusCode)
                    {
                        _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                _error = e is OperationCanceledException ? (_cancel.IsCancellationRequested ? "Aborted" : "Request timeout") : e.GetBaseException().Message;
            }
        }

        public string url { get; private set; }
        public bool isDone
        {
            get
            {
                // Blocks the calling thread until the request ends, so isDone never reads false;
                // Unity's isDone returns at once and stays false while the download runs.
                _task.Wait();
                return true;
            }
        }
        public override bool keepWaiting { get { return !isDone; } }
        public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();

        /// <summary>Null while running and on success; the failure otherwise.</summary>
        public string error { get { return isDone ? _error : null; } }

        public byte[] bytes { get { return isDone ? _bytes : new byte[0]; } }
        /// <summary>
        /// Always decoded as UTF-8; Unity's WWW uses the charset named in the Content-Type response
        /// header when there is one.
        /// </summary>
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        /// <summary>A blank texture of the downloaded PNG's size.</summary>
        public Texture2D texture
        {
            get
            {
                if (null == _texture)
                {
                    _texture = new Texture2D(2, 2);
                    _texture.LoadImage(bytes);
                }
                return _texture;
            }
        }

        public void Dispose()
        {
            _cancel.Cancel();
        }
    }

    public class WWWForm
    {
        readonly StringBuilder _body = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (_body.Length > 0)
            {
                _body.Append('&');
            }
            _body.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
        }

        public byte[] data { get { return Encoding.UTF8.GetBytes(_body.ToString()); } }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }
}
