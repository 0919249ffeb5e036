// Stand-in for Unity's WWW, WWWForm and AssetBundle: real HTTP through HttpClient (via Host.HttpProxy when the
// player sets one) and bundles read as zips of *.json/*.txt, *.png/*.jpg and *.obj files.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
    }

    public class WWW
    {
        static HttpClient client;
        static string clientProxy;

        readonly Task<(byte[] data, string error)> request;
        AssetBundle bundle;

        public string url { get; }

        public WWW(string url) : this(url, new HttpRequestMessage(HttpMethod.Get, url)) { }
        public WWW(string url, WWWForm form)
            : this(url, new HttpRequestMessage(HttpMethod.Post, url) { Content = new FormUrlEncodedContent(form.fields) }) { }

        WWW(string url, HttpRequestMessage message)
        {
            this.url = url;
            request = Fetch(message);
        }

        /// <summary>
        /// Ignores version and keeps no cache, so each call downloads anew, unlike Unity, which
        /// caches bundles by version.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);

        static HttpClient Client
        {
            get
            {
                if (client == null || clientProxy != Host.HttpProxy)
                {
                    clientProxy = Host.HttpProxy;
                    var handler = new HttpClientHandler { UseProxy = clientProxy != null, Proxy = clientProxy == null ? null : new WebProxy(clientProxy) };
                    client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(30) };
                }
                return client;
            }
        }

        static async Task<(byte[], string)> Fetch(HttpRequestMessage message)
        {
            try
            {
                using (HttpResponseMessage response = await Client.SendAsync(message))
                {
                    byte[] data = await response.Content.ReadAsByteArrayAsync();
                    return response.IsSuccessStatusCode ? (data, null) : (data, (int)response.StatusCode + " " + response.ReasonPhrase);
                }
            }
            catch (Exception e)
            {
                return (new byte[0], e.Message);
            }
        }

        public bool isDone => request.IsCompleted;
        internal void Wait() => request.Wait();

        public string error { get { Wait(); return request.Result.error; } }
        public byte[] bytes { get { Wait(); return request.Result.data; } }
        public string text => Encoding.UTF8.GetString(bytes);

        public AssetBundle assetBundle => error != null ? null : bundle ?? (bundle = new AssetBundle(bytes));

        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
    }

    public class AssetBundle : Object
    {
        List<Object> assets;

        internal AssetBundle(byte[] zip)
        {
            assets = new List<Object>();
            Host.LoadingAssets = true;
            try
            {
                using (var archive = new ZipArchive(new MemoryStream(zip), ZipArchiveMode.Read))
                    foreach (ZipArchiveEntry entry in archive.Entries.Where(e => e.Name != string.Empty))
                        assets.Add(Load(entry));
            }
            finally { Host.LoadingAssets = false; }
            assets.RemoveAll(a => a == null);
        }

        static Object Load(ZipArchiveEntry entry)
        {
            string name = Path.GetFileNameWithoutExtension(entry.Name);
            string text;
            using (var reader = new StreamReader(entry.Open())) text = reader.ReadToEnd();
            switch (Path.GetExtension(entry.Name).ToLowerInvariant())
            {
                case ".json":
                case ".txt":
                    return new TextAsset(text) { name = name };
                case ".png":
                case ".jpg":
                    // The image bytes are never decoded: each picture becomes a blank 1x1 texture
                    // with only the file name, where a Unity bundle holds the real image.
                    return new Texture2D(1, 1) { name = name };
                case ".obj":
                    var root = new GameObject(name);
                    // Only object and group names are read: each becomes an empty child with a
                    // MeshRenderer and no mesh, where Unity imports the geometry.
                    foreach (string line in text.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("o ") || l.StartsWith("g ")))
                    {
                        var part = new GameObject(line.Substring(2).Trim());
                        part.AddComponent<MeshRenderer>();
                        part.transform.Adopt(root.transform);
                    }
                    return root;
                default:
                    return null;
            }
        }

        public Object[] LoadAllAssets() => assets.ToArray();

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (Object a in assets) DestroyImmediate(a);
            assets = new List<Object>();
        }
    }
}
