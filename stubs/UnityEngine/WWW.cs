// Stand-in for the Unity engine's WWW: a real HTTP GET handed on to HttpClient. A coroutine that
// yields it resumes once the request is over.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW
    {
        static readonly HttpClient s_Client = new HttpClient();
        readonly Task m_Task;

        public WWW(string url)
        {
            m_Task = Get(url);
        }

        async Task Get(string url)
        {
            try
            {
                using (HttpResponseMessage r = await s_Client.GetAsync(url).ConfigureAwait(false))
                {
                    if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public bool isDone { get { return m_Task.IsCompleted; } }
        public string error { get; private set; }
    }
}
