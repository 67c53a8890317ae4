// Plain stand-in for the Unity engine (renders nothing): WWW and WWWForm. Nothing leaves this machine, and a
// request ends at once. An empty URL fails; file:// URLs read the disk (a relative path from Application.dataPath);
// an http(s) request, a POST too, is answered from the file at the URL's host and path under the folder that
// the environment's UNITY_WWW_PATH names (e.g. <folder>/example.com/data/a.txt for https://example.com/data/a.txt).
// While Application.internetReachability is NotReachable, with no such setting or no such file, it fails with
// "Cannot resolve destination host", as a request to an unreachable host does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }

    public sealed class WWW : IDisposable
    {
        readonly string m_Error;
        readonly byte[] m_Bytes = new byte[0];

        public WWW(string url)
        {
            if (string.IsNullOrEmpty(url)) { m_Error = "Invalid URL"; return; }
            string path;
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                path = Path.Combine(Application.dataPath, Uri.UnescapeDataString(url.Substring("file://".Length)));
                if (File.Exists(path)) m_Bytes = File.ReadAllBytes(path);
                else m_Error = "Couldn't open file " + path;
                return;
            }
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https")) { m_Error = "Invalid URL"; return; }
            string folder = Environment.GetEnvironmentVariable("UNITY_WWW_PATH");
            path = string.IsNullOrEmpty(folder) ? null : Path.Combine(folder, uri.Host, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/'));
            if (Application.internetReachability == NetworkReachability.NotReachable || path == null || !File.Exists(path))
            {
                m_Error = "Cannot resolve destination host";
                return;
            }
            m_Bytes = File.ReadAllBytes(path);
        }

        public WWW(string url, WWWForm form) : this(url) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url) { }

        public bool isDone { get { return true; } }
        public string error { get { return m_Error; } }
        public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
        public float progress { get { return 1f; } }

        public void Dispose() { }
    }
}
