// Stand-in for Unity's WWW and WWWForm: a GET, or a url-encoded form POST with the given
// headers, sent in the background. UNITY_WWW_MAP ("FROM=TO") rewrites a URL prefix before sending.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task task;
        byte[] body = new byte[0];

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, Map(url));
            if (postData != null)
                request.Content = new ByteArrayContent(postData) { Headers = { { "Content-Type", "application/x-www-form-urlencoded" } } };
            foreach (KeyValuePair<string, string> h in headers ?? new Dictionary<string, string>())
                request.Headers.TryAddWithoutValidation(h.Key, h.Value);
            task = Send(request);
        }

        async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (HttpResponseMessage response = await client.SendAsync(request))
                {
                    body = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        static string Map(string url)
        {
            string[] map = (Environment.GetEnvironmentVariable("UNITY_WWW_MAP") ?? "").Split('=', 2);
            return map.Length == 2 && url.StartsWith(map[0]) ? map[1] + url.Substring(map[0].Length) : url;
        }

        public bool isDone { get { return task.IsCompleted; } }
        public string error { get; private set; }
        public byte[] bytes { get { return body; } }
        /// <summary>
        /// Always decodes as UTF-8 and ignores any charset in the response, unlike Unity's WWW,
        /// which reads the charset from Content-Type.
        /// </summary>
        public string text { get { return Encoding.UTF8.GetString(body); } }
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }

        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); }
        }
    }
}
