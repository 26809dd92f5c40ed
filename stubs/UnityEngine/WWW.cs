// Stands in for Unity's engine type UnityEngine.WWW. file:// and jar:file://<dataPath>!/assets/<x>
// (the APK's assets, here <dataPath>/StreamingAssets/<x>) are read at once, in the constructor;
// http(s) goes through HttpClient (and the process's default proxy) on a background task, and
// isDone turns true when it ends. https checks the server's certificate against the system's roots
// and EngineHost.TrustedRoot.
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// This stub has no Dispose, unlike Unity's WWW, which implements IDisposable.
    /// </summary>
    public class WWW
    {
        private readonly string m_url;
        private volatile bool m_done;
        private byte[] m_bytes;
        private string m_error;

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, byte[] postData, Hashtable headers)
        {
            m_url = url;
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                Task.Run(() => Fetch(postData, headers));
                return;
            }
            string path = null;
            int assets = url.IndexOf("!/assets/", StringComparison.Ordinal);
            if (url.StartsWith("jar:file://", StringComparison.Ordinal) && assets >= 0)
            {
                path = Path.Combine(EngineHost.DataPath, "StreamingAssets", url.Substring(assets + "!/assets/".Length));
            }
            else if (url.StartsWith("file://", StringComparison.Ordinal))
            {
                path = Uri.UnescapeDataString(url.Substring("file://".Length));
            }
            if (path != null && File.Exists(path))
            {
                m_bytes = File.ReadAllBytes(path);
            }
            else
            {
                m_bytes = new byte[0];
                m_error = "Couldn't open file " + (path ?? url);
            }
            m_done = true;
        }

        private async Task Fetch(byte[] postData, Hashtable headers)
        {
            try
            {
                using (HttpClientHandler handler = new HttpClientHandler { ServerCertificateCustomValidationCallback = Trusted })
                using (HttpClient client = new HttpClient(handler))
                using (HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, m_url))
                {
                    if (postData != null)
                    {
                        request.Content = new ByteArrayContent(postData);
                        request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                    }
                    if (headers != null)
                    {
                        foreach (DictionaryEntry h in headers)
                        {
                            string name = h.Key.ToString();
                            if (request.Content != null && name.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                            {
                                request.Content.Headers.Remove(name);
                                request.Content.Headers.TryAddWithoutValidation(name, h.Value.ToString());
                            }
                            else
                            {
                                request.Headers.TryAddWithoutValidation(name, h.Value.ToString());
                            }
                        }
                    }
                    using (HttpResponseMessage response = await client.SendAsync(request))
                    {
                        m_bytes = await response.Content.ReadAsByteArrayAsync();
                        if (!response.IsSuccessStatusCode)
                        {
                            m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_bytes = new byte[0];
                m_error = e.Message;
            }
            m_done = true;
        }

        // A chain that only the system's roots fail is valid when EngineHost.TrustedRoot roots it.
        private static bool Trusted(HttpRequestMessage request, X509Certificate2 certificate, X509Chain systemChain, SslPolicyErrors errors)
        {
            if (errors != SslPolicyErrors.RemoteCertificateChainErrors || EngineHost.TrustedRoot == null)
            {
                return errors == SslPolicyErrors.None;
            }
            using (X509Chain chain = new X509Chain())
            {
                chain.ChainPolicy.TrustMode = X509ChainTrustMode.CustomRootTrust;
                chain.ChainPolicy.CustomTrustStore.Add(EngineHost.TrustedRoot);
                chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                return chain.Build(certificate);
            }
        }

        public bool isDone { get { return m_done; } }
        public string url { get { return m_url; } }
        public string error { get { return m_done ? m_error : null; } }
        public byte[] bytes { get { return m_done ? m_bytes : null; } }
        /// <summary>
        /// This stub always decodes the bytes as UTF-8, unlike Unity's WWW, which uses the charset
        /// named in the response's Content-Type when one is given.
        /// </summary>
        public string text { get { return m_done ? Encoding.UTF8.GetString(m_bytes) : null; } }

        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                if (m_done)
                {
                    t.LoadImage(m_bytes);
                }
                return t;
            }
        }

        // Form escaping: spaces become '+', other reserved characters %XX.
        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }
    }
}
