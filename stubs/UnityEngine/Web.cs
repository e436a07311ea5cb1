// Stand-in of the Unity engine: WWW downloads (file:// at once, http:// in the background) and
// JsonUtility.
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// A download: file:// addresses are read in the constructor, http:// ones on a background task.
    /// </summary>
    public class WWW : IDisposable
    {
        private static readonly HttpClient s_http = new HttpClient();

        private readonly string m_url;
        private readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
        private volatile bool m_isDone;
        private byte[] m_bytes;
        private string m_error;
        private AssetBundle m_assetBundle;
        private bool m_bundleRead;

        public WWW(string url) : this(url, null)
        {
        }

        /// <summary>With post data the request is a POST of application/json.</summary>
        public WWW(string url, byte[] postData)
        {
            m_url = url;
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                Task.Run(() => FetchAsync(postData));
                return;
            }
            string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(url.Substring(7)) : url;
            try
            {
                m_bytes = File.ReadAllBytes(path);
            }
            catch (Exception e)
            {
                m_error = "Couldn't open file " + path + ": " + e.Message;
            }
            m_isDone = true;
        }

        private async Task FetchAsync(byte[] postData)
        {
            try
            {
                HttpResponseMessage response;
                if (postData == null)
                {
                    response = await s_http.GetAsync(m_url, m_cancel.Token);
                }
                else
                {
                    ByteArrayContent content = new ByteArrayContent(postData);
                    // Post data goes out as application/json in this stub, unlike Unity's WWW,
                    // whose default post content type is application/x-www-form-urlencoded.
                    content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                    response = await s_http.PostAsync(m_url, content, m_cancel.Token);
                }
                using (response)
                {
                    m_bytes = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                m_error = e.Message;
            }
            m_isDone = true;
        }

        public string url => m_url;

        public bool isDone => m_isDone;

        /// <summary>
        /// Progress jumps straight from 0 to 1 in this stub, while Unity's WWW reports the progress
        /// of a download as it runs.
        /// </summary>
        public float progress => m_isDone ? 1f : 0f;

        /// <summary>Null on success.</summary>
        public string error => m_isDone ? m_error : null;

        public byte[] bytes => m_isDone && m_bytes != null ? m_bytes : new byte[0];

        public string text => DecodeUtf8(bytes);

        /// <summary>
        /// The bytes read as a stand-in bundle named after the file; null with an error logged when
        /// they are not one.
        /// </summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (!m_bundleRead && m_isDone)
                {
                    m_bundleRead = true;
                    string file = m_url.Split('?')[0].Replace('\\', '/');
                    m_assetBundle = AssetBundle.FromBytes(bytes, Path.GetFileNameWithoutExtension(file.Substring(file.LastIndexOf('/') + 1)));
                    if (m_assetBundle == null)
                    {
                        Debug.LogError("The data at " + m_url + " is not an asset bundle.");
                    }
                }
                return m_assetBundle;
            }
        }

        public void Dispose()
        {
            if (!m_isDone)
            {
                m_cancel.Cancel();
            }
        }

        internal static string DecodeUtf8(byte[] data)
        {
            if (data == null)
            {
                return "";
            }
            int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
            return Encoding.UTF8.GetString(data, skip, data.Length - skip);
        }
    }

    /// <summary>JSON over public fields (nested classes and arrays included).</summary>
    public static class JsonUtility
    {
        /// <summary>
        /// With these options public properties are serialized as well, unlike Unity's JsonUtility,
        /// which handles only serializable fields.
        /// </summary>
        private static readonly JsonSerializerOptions s_compact = new JsonSerializerOptions { IncludeFields = true };
        private static readonly JsonSerializerOptions s_pretty = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint) => obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? s_pretty : s_compact);

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type) => JsonSerializer.Deserialize(json, type, s_compact);
    }
}
