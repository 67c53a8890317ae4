// Plain stand-in for the Unity engine (renders nothing): WWW and WWWForm. An empty URL fails at once;
// file:// URLs read the disk (a relative path from Application.dataPath); http(s) fails at once with "Cannot resolve destination host" while
// Application.internetReachability is NotReachable, else it is a System.Net.Http request on a background
// task (10 s timeout) and isDone turns true when it ends (error set on failure or a non-2xx status).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value)); }

        internal byte[] Data
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (KeyValuePair<string, string> f in m_Fields)
                {
                    if (sb.Length > 0) sb.Append('&');
                    sb.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value ?? ""));
                }
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
    }

    public sealed class WWW : IDisposable
    {
        static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        volatile bool m_IsDone;
        volatile string m_Error;
        byte[] m_Bytes = new byte[0];
        long m_Downloaded;

        public WWW(string url) : this(url, null, null, null) { }

        public WWW(string url, WWWForm form) : this(url, form.Data, "application/x-www-form-urlencoded", null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData, null, headers) { }

        WWW(string url, byte[] postData, string contentType, Dictionary<string, string> headers)
        {
            if (string.IsNullOrEmpty(url)) { Fail("Invalid URL"); return; }
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                string path = Path.Combine(Application.dataPath, Uri.UnescapeDataString(url.Substring("file://".Length)));
                if (File.Exists(path)) Succeed(File.ReadAllBytes(path));
                else Fail("Couldn't open file " + path);
                return;
            }
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https")) { Fail("Invalid URL"); return; }
            if (Application.internetReachability == NetworkReachability.NotReachable) { Fail("Cannot resolve destination host"); return; }
            HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                if (contentType != null) request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
            }
            if (headers != null)
                foreach (KeyValuePair<string, string> h in headers)
                    if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                        request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
            Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage response = await s_Client.SendAsync(request, m_Cancel.Token))
                    {
                        byte[] body = await response.Content.ReadAsByteArrayAsync(m_Cancel.Token);
                        if (response.IsSuccessStatusCode) Succeed(body);
                        else { m_Bytes = body; Fail((int)response.StatusCode + " " + response.ReasonPhrase); }
                    }
                }
                catch (TaskCanceledException) { Fail(m_Cancel.IsCancellationRequested ? "Aborted" : "Request timeout"); }
                catch (HttpRequestException e) { Fail(e.InnerException != null ? e.InnerException.Message : e.Message); }
                catch (Exception e) { Fail(e.Message); }
            });
        }

        void Succeed(byte[] body)
        {
            m_Bytes = body;
            Interlocked.Exchange(ref m_Downloaded, body.Length);
            m_IsDone = true;
        }

        void Fail(string error)
        {
            m_Error = error;
            m_IsDone = true;
        }

        public bool isDone { get { return m_IsDone; } }
        public string error { get { return m_IsDone ? m_Error : null; } }
        public string text { get { return m_IsDone ? Encoding.UTF8.GetString(m_Bytes) : ""; } }
        public int bytesDownloaded { get { return (int)Interlocked.Read(ref m_Downloaded); } }

        public void Dispose() { m_Cancel.Cancel(); }
    }
}
