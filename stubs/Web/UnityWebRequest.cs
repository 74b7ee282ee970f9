// Stand-in for UnityEngine.Networking.UnityWebRequest: real HTTP through HttpClient on a background task; fails while the network is set unreachable.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result { Success, ConnectionError, ProtocolError }

        /// <summary>
        /// A fixed ten-second timeout applies, while Unity's default timeout of 0 means no timeout.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        static readonly List<Task> pending = new List<Task>();

        public string url;
        public Result result;
        public string error;
        public DownloadHandler downloadHandler = new DownloadHandler();
        Dictionary<string, string> form;

        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            return new UnityWebRequest { url = uri, form = formFields };
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            UnityWebRequestAsyncOperation op = new UnityWebRequestAsyncOperation();
            // Fails at once when reachability is set to NotReachable, whereas Unity attempts the
            // request regardless.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                result = Result.ConnectionError;
                error = "Cannot resolve destination host";
                op.done = true;
                return op;
            }
            Task task = Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage response = await client.PostAsync(url, new FormUrlEncodedContent(form));
                    downloadHandler.text = await response.Content.ReadAsStringAsync();
                    result = response.IsSuccessStatusCode ? Result.Success : Result.ProtocolError;
                    if (!response.IsSuccessStatusCode) error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                catch (Exception e)
                {
                    result = Result.ConnectionError;
                    error = e.Message;
                }
                op.done = true;
            });
            lock (pending) pending.Add(task);
            return op;
        }

        // Host side: blocks until every request sent so far has its answer (keeps frame-stepped runs deterministic).
        public static void WaitPending(int timeoutMilliseconds = 10000)
        {
            Task[] tasks;
            lock (pending)
            {
                tasks = pending.ToArray();
                pending.Clear();
            }
            Task.WaitAll(tasks, timeoutMilliseconds);
        }

        /// <summary>
        /// Does nothing; Unity's Dispose frees the request's native resources.
        /// </summary>
        public void Dispose() { }
    }

    public class DownloadHandler
    {
        public string text = "";
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal volatile bool done;
        public override bool isDone { get { return done; } }
    }
}
