// Part of the Unity engine stand-in: WWW, a real HTTP request run in the background. A coroutine
// that yields it resumes once it is done. When the GAME_SERVER environment variable is set (e.g.
// http://127.0.0.1:8080), its scheme, host and port replace those of every URL sent; the path and
// query are kept.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        private static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        private volatile bool m_Done;
        private string m_Error;
        private string m_Text = string.Empty;

        /// <summary>A POST of the data; headers named Content-* replace those of the body.</summary>
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, Redirect(url));
            request.Content = new ByteArrayContent(postData);
            request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
            foreach (KeyValuePair<string, string> header in headers)
            {
                if (header.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                {
                    request.Content.Headers.Remove(header.Key);
                    request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
                else
                {
                    request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            Task.Run(() => Send(request));
        }

        /// <summary>The URL with GAME_SERVER's scheme, host and port when that is set.</summary>
        private static string Redirect(string url)
        {
            string server = Environment.GetEnvironmentVariable("GAME_SERVER");
            if (string.IsNullOrEmpty(server))
            {
                return url;
            }
            Uri target = new Uri(server, UriKind.Absolute);
            return target.Scheme + "://" + target.Authority + new Uri(url, UriKind.Absolute).PathAndQuery;
        }

        private async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (HttpResponseMessage response = await s_Client.SendAsync(request))
                {
                    m_Text = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception ex)
            {
                m_Error = ex.GetBaseException().Message;
            }
            finally
            {
                request.Dispose();
                m_Done = true;
            }
        }

        public override bool keepWaiting
        {
            get { return !m_Done; }
        }

        /// <summary>Null when the request succeeded.</summary>
        public string error
        {
            get { return m_Error; }
        }

        /// <summary>The answer's body (empty until it is done).</summary>
        public string text
        {
            get { return m_Text; }
        }

        /// <summary>Like Unity: UTF-8, space as '+', other reserved and non-ASCII bytes as lower-case %xx.</summary>
        public static string EscapeURL(string s)
        {
            if (s == null)
            {
                return null;
            }
            const string forbidden = "@&;:<>=?\"'/\\!#%+$,{}|^[]`";
            StringBuilder sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s))
            {
                if (b == ' ')
                {
                    sb.Append('+');
                }
                else if (b < 32 || b > 126 || forbidden.IndexOf((char)b) >= 0)
                {
                    sb.Append('%').Append(b.ToString("x2"));
                }
                else
                {
                    sb.Append((char)b);
                }
            }
            return sb.ToString();
        }
    }
}
