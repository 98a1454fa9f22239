// Stand-in for UnityEngine.WWW: file:// URLs are read from disk, http(s) URLs fetched by a real HttpClient request.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_client = new HttpClient();

        readonly string m_url;
        readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
        Task<byte[]> m_request;
        byte[] m_bytes;
        string m_error;
        bool m_done;
        AssetBundle m_assetBundle;

        // Form encoding: spaces as '+', other reserved bytes as %XX.
        public static string EscapeURL(string s)
        {
            return System.Net.WebUtility.UrlEncode(s);
        }

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, byte[] postData)
        {
            m_url = url;
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                string path = Uri.UnescapeDataString(url.Substring("file://".Length));
                if (File.Exists(path))
                    m_bytes = File.ReadAllBytes(path);
                else
                    m_error = "Couldn't open file " + path;
                m_done = true;
            }
            else if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                m_request = Request(url, postData, m_cancel.Token);
            }
            else
            {
                m_error = "Unsupported URL " + url;
                m_done = true;
            }
        }

        static async Task<byte[]> Request(string url, byte[] postData, CancellationToken cancel)
        {
            HttpResponseMessage response = postData == null
                ? await s_client.GetAsync(url, cancel).ConfigureAwait(false)
                : await s_client.PostAsync(url, new ByteArrayContent(postData), cancel).ConfigureAwait(false);
            using (response)
            {
                if (!response.IsSuccessStatusCode)
                    throw new HttpRequestException((int)response.StatusCode + " " + response.ReasonPhrase);
                return await response.Content.ReadAsByteArrayAsync(cancel).ConfigureAwait(false);
            }
        }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            // Unlike Unity, version is ignored and nothing is cached, so each call reads or
            // downloads afresh.
            return new WWW(url);
        }

        public string url
        {
            get { return m_url; }
        }

        public bool isDone
        {
            get
            {
                if (!m_done && m_request != null && m_request.IsCompleted)
                {
                    if (m_request.Status == TaskStatus.RanToCompletion)
                        m_bytes = m_request.Result;
                    else
                        m_error = m_request.Exception != null ? m_request.Exception.GetBaseException().Message : "Request aborted";
                    m_done = true;
                }
                return m_done;
            }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        public string error
        {
            get { return isDone ? m_error : null; }
        }

        public byte[] bytes
        {
            get { return isDone ? m_bytes : null; }
        }

        public string text
        {
            get { return bytes != null ? new UTF8Encoding(false).GetString(m_bytes).TrimStart('\uFEFF') : string.Empty; }
        }

        public int size
        {
            get { return bytes != null ? m_bytes.Length : 0; }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if ((object)m_assetBundle == null && bytes != null)
                    m_assetBundle = AssetBundle.FromBytes(m_bytes, Path.GetFileNameWithoutExtension(new Uri(m_url).AbsolutePath));
                return m_assetBundle;
            }
        }

        public void Dispose()
        {
            if (!isDone)
                m_cancel.Cancel();
        }
    }
}
