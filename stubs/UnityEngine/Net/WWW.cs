// Stand-in for Unity's WWW and WWWForm: real HTTP through HttpClient; the setting UNITY_HOSTS (name=127.0.0.1:port,...) points host names at this machine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<string> fields = new List<string>();
        public void AddField(string fieldName, string value) => fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value ?? ""));
        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields));
    }

    public class WWW : CustomYieldInstruction
    {
        // One connection a host: requests reach it in the order the game made them, so a later save isn't overtaken by an earlier one.
        static readonly HttpClient http = new HttpClient(new SocketsHttpHandler { MaxConnectionsPerServer = 1 });
        volatile bool done;
        byte[] body;
        string failure;

        public WWW(string url) : this(url, null, null) { }

        // No post data makes a GET, as in Unity; an unmapped outside host fails without a request.
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            var uri = Rewrite(url);
            if (uri == null)
            {
                failure = "Cannot resolve destination host";
                done = true;
                return;
            }
            var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
            if (postData != null)
            {
                req.Content = new ByteArrayContent(postData);
                req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
            }
            foreach (var h in headers ?? new Dictionary<string, string>())
                if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                {
                    if (req.Content != null)
                    {
                        req.Content.Headers.Remove("Content-Type");
                        req.Content.Headers.TryAddWithoutValidation("Content-Type", h.Value);
                    }
                }
                else
                    req.Headers.TryAddWithoutValidation(h.Key, h.Value);
            _ = Fetch(req);
        }

        async System.Threading.Tasks.Task Fetch(HttpRequestMessage req)
        {
            try
            {
                var res = await http.SendAsync(req);
                body = await res.Content.ReadAsByteArrayAsync();
                if (!res.IsSuccessStatusCode)
                    failure = (int)res.StatusCode + " " + res.ReasonPhrase;
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
            done = true;
        }

        static Uri Rewrite(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out var u))
                return null;
            var b = new UriBuilder(u);
            var map = (Environment.GetEnvironmentVariable("UNITY_HOSTS") ?? "").Split(',')
                .Select(e => e.Split('=')).FirstOrDefault(e => e.Length == 2 && e[0].Trim().Equals(b.Host, StringComparison.OrdinalIgnoreCase));
            if (map != null)
            {
                var to = map[1].Trim().Split(':');
                // A mapped host is always reached over plain HTTP at the mapped address, unlike
                // Unity's WWW, which requests the URL as given.
                b.Scheme = "http";
                b.Host = to[0];
                b.Port = to.Length > 1 ? int.Parse(to[1]) : 80;
            }
            else if (b.Host != "127.0.0.1" && b.Host != "localhost")
                return null;
            return b.Uri;
        }

        public override bool keepWaiting => !done;
        public bool isDone => done;
        public string error => done ? failure : null;
        public string text => done && body != null ? Encoding.UTF8.GetString(body) : "";
        /// <summary>
        /// Any successful request gives a blank 8x8 texture without decoding the downloaded bytes,
        /// whereas Unity's WWW builds the texture from the downloaded image.
        /// </summary>
        public Texture2D texture => done && failure == null ? new Texture2D(8, 8) : null;
    }
}
