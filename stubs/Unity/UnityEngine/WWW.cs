// Stand-in for Unity's WWW and WWWForm: a real HTTP request started on construction, awaited by coroutines.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly StringBuilder body = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (body.Length > 0) body.Append('&');
            body.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
        }

        public byte[] data => Encoding.UTF8.GetBytes(body.ToString());
        public Dictionary<string, string> headers =>
            new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" };
    }

    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient http = new HttpClient(new HttpClientHandler { UseProxy = false });
        volatile bool done;
        byte[] result = new byte[0];
        string failure;
        AssetBundle bundle;

        public WWW(string url) { Task.Run(() => Fetch(new HttpRequestMessage(HttpMethod.Get, url))); }

        public WWW(string url, WWWForm form)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = new ByteArrayContent(form.data) };
            foreach (var h in form.headers) request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
            Task.Run(() => Fetch(request));
        }

        async Task Fetch(HttpRequestMessage request)
        {
            try
            {
                using (var response = await http.SendAsync(request))
                {
                    result = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e) { failure = e.Message; }
            done = true;
        }

        /// <summary>
        /// The version argument is ignored and nothing is cached, whereas Unity caches asset
        /// bundles by version.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);

        public override bool keepWaiting => !done;
        public bool isDone => done;
        /// <summary>
        /// Reports only 0 or 1, unlike Unity, which reports fractional download progress.
        /// </summary>
        public float progress => done ? 1f : 0f;
        public byte[] bytes => done ? result : new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        public string error => done ? failure : null;
        public AssetBundle assetBundle => bundle ?? (done && failure == null ? bundle = new AssetBundle(result) : null);
    }
}
