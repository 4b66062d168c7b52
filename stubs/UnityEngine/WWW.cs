// Stand-in for Unity's WWW and yield instructions: see Object.cs. The request is real HTTP through
// HttpClient, answered off the frame loop; a coroutine polls keepWaiting once a frame.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return predicate(); }
        }
    }

    /// <summary>
    /// GET without postData, POST with it. A failed status sets error and keeps the body in text;
    /// a network error sets error only. Dispose cancels a download still running.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly CancellationTokenSource cancellation = new CancellationTokenSource();
        volatile bool done;

        public string url { get; private set; }
        public string text { get; private set; } = string.Empty;
        public string error { get; private set; }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            Task.Run(() => Send(postData, headers));
        }

        async Task Send(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                var message = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null)
                {
                    message.Content = new ByteArrayContent(postData);
                }
                foreach (var header in headers)
                {
                    if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value))
                    {
                        message.Content?.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }
                var response = await client.SendAsync(message, cancellation.Token);
                text = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                {
                    error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            done = true;
        }

        public void Dispose()
        {
            cancellation.Cancel();
        }

        public bool isDone
        {
            get { return done; }
        }

        public override bool keepWaiting
        {
            get { return !done; }
        }
    }
}
