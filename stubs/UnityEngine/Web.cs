// Stand-in for the Unity engine (UnityEngine): WWW and WWWForm. The request is really sent with
// HttpClient (form fields posted, a GET without a form); isDone turns true when it ends, and error
// is set when it fails (the game servers do not resolve here: the game's offline path).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
    }

    public class WWW
    {
        /// <summary>
        /// Unity's WWW has no timeout. Here a request still going after ten seconds ends with error
        /// set.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        static readonly List<Task> pending = new List<Task>();
        readonly Task task;
        string _error;
        byte[] _bytes = new byte[0];
        Dictionary<string, string> _headers = new Dictionary<string, string>();

        public WWW(string url) : this(url, null) { }
        public WWW(string url, WWWForm form)
        {
            task = Send(url, form);
            lock (pending) pending.Add(task);
        }

        // Host: waits (wall clock) until every request sent so far has ended; false on timeout.
        public static bool WaitForPending(int millisecondsTimeout)
        {
            Task[] all;
            lock (pending) { pending.RemoveAll(t => t.IsCompleted); all = pending.ToArray(); }
            return Task.WaitAll(all, millisecondsTimeout);
        }

        async Task Send(string url, WWWForm form)
        {
            try
            {
                await Task.Yield();
                HttpResponseMessage response = form == null
                    ? await client.GetAsync(url).ConfigureAwait(false)
                    : await client.PostAsync(url, new FormUrlEncodedContent(form.fields)).ConfigureAwait(false);
                byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                Dictionary<string, string> headers = new Dictionary<string, string>();
                headers["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                foreach (var h in response.Headers.Concat(response.Content.Headers))
                    headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                _headers = headers;
                _bytes = body;
                if (!response.IsSuccessStatusCode) _error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                while (e.InnerException != null && (e is HttpRequestException || e is AggregateException)) e = e.InnerException;
                _error = string.IsNullOrEmpty(e.Message) ? e.GetType().Name : e.Message;
            }
        }

        public bool isDone { get { return task.IsCompleted; } }
        public string error { get { return isDone ? _error : null; } }
        public byte[] bytes { get { return isDone ? _bytes : new byte[0]; } }
        public string text { get { return isDone ? System.Text.Encoding.UTF8.GetString(_bytes) : ""; } }
        public Dictionary<string, string> responseHeaders { get { return isDone ? _headers : new Dictionary<string, string>(); } }

        // A texture sized from the PNG or JPEG header; Unity's 8x8 stand-in when it is not an image.
        public Texture2D texture
        {
            get
            {
                if (!isDone || _error != null || _bytes.Length == 0) return null;
                int w = 8, h = 8;
                byte[] b = _bytes;
                if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
                {
                    w = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
                    h = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
                }
                else if (b.Length > 4 && b[0] == 0xFF && b[1] == 0xD8)
                {
                    for (int i = 2; i + 9 < b.Length;)
                    {
                        if (b[i] != 0xFF) { i++; continue; }
                        byte m = b[i + 1];
                        if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                        {
                            h = (b[i + 5] << 8) | b[i + 6];
                            w = (b[i + 7] << 8) | b[i + 8];
                            break;
                        }
                        i += 2 + ((b[i + 2] << 8) | b[i + 3]);
                    }
                }
                return new Texture2D(w, h) { name = "" };
            }
        }
    }
}
