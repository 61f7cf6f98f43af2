// Stands in for Unity's engine WWW download: a real HTTP GET in the background (an address
// without a scheme is taken as http://), or a file path / file:// address read from disk.
// A coroutine that yields it resumes once isDone; error is set when the request fails.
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
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        volatile bool done;
        byte[] data = new byte[0];
        string failure;

        public WWW(string url)
        {
            this.url = url;
            Task.Run(() => Fetch(url));
        }

        public string url { get; private set; }
        public bool isDone { get { return done; } }
        /// <summary>
        /// This is only 0 until done and 1 after, unlike Unity's WWW, which reports the download's
        /// progress in between.
        /// </summary>
        public float progress { get { return done ? 1f : 0f; } }
        public string error { get { return done ? failure : null; } }
        public byte[] bytes { get { return done ? data : new byte[0]; } }
        /// <summary>
        /// This is always decoded as UTF-8, unlike Unity's WWW, which uses a charset named in the
        /// response headers when one is given.
        /// </summary>
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public override bool keepWaiting { get { return !done; } }

        async Task Fetch(string address)
        {
            try
            {
                if (address.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                    data = File.ReadAllBytes(Uri.UnescapeDataString(address.Substring("file://".Length)));
                else if (Path.IsPathRooted(address) && !address.Contains("://"))
                    data = File.ReadAllBytes(address);
                else
                {
                    if (!address.Contains("://"))
                        address = "http://" + address;
                    using (HttpResponseMessage response = await client.GetAsync(address, cancel.Token))
                    {
                        byte[] body = await response.Content.ReadAsByteArrayAsync();
                        if (response.IsSuccessStatusCode)
                            data = body;
                        else
                            failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                data = new byte[0];
                failure = e.Message;
            }
            done = true;
        }

        public void Dispose()
        {
            cancel.Cancel();
        }
    }
}
