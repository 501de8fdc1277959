// Stand-in for Unity's WWW and WWWForm (UnityEngine): a real HTTP POST with System.Net.Http, finished (synchronously, 10 s timeout) when the constructor returns.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { m_fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }

        public byte[] data
        {
            get
            {
                var sb = new StringBuilder();
                foreach (var f in m_fields)
                {
                    if (sb.Length > 0)
                        sb.Append('&');
                    sb.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value));
                }
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
    }

    public class WWW : IDisposable
    {
        /// <summary>
        /// Every request skips any proxy and gives up at the client's timeout, which then comes
        /// back as error text; Unity's WWW has no timeout of its own.
        /// </summary>
        static readonly HttpClient s_client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(10) };

        public bool isDone { get; private set; }
        public string error { get; private set; }
        byte[] bytes;
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        public WWW(string url, byte[] postData)
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Post, url);
                request.Content = new ByteArrayContent(postData);
                request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                using (HttpResponseMessage response = s_client.Send(request))
                {
                    bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    int code = (int)response.StatusCode;
                    if (code < 200 || code >= 300)
                        error = code + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                bytes = new byte[0];
                error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
            isDone = true;
        }

        public void Dispose() { }
    }
}
