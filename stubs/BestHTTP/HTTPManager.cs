// Stand-in for BestHTTP's HTTPManager: sends GET requests through System.Net.Http.
using System;
using System.Net.Http;

namespace BestHTTP
{
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public static class HTTPManager
    {
        private static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

        /// <summary>
        /// Stored but never read in this stub, while in BestHTTP it sets whether new requests keep
        /// their connection alive.
        /// </summary>
        public static bool KeepAliveDefaultValue { get; set; }

        // Sends asynchronously; the callback runs later on the main loop (HTTPUpdateDelegator.Update),
        // with a null response when the request failed.
        public static HTTPRequest SendRequest(string url, OnRequestFinishedDelegate callback)
        {
            HTTPUpdateDelegator.CheckInstance();
            HTTPRequest request = new HTTPRequest { Callback = callback };
            Send(url, request);
            return request;
        }

        private static async void Send(string url, HTTPRequest request)
        {
            HTTPResponse response = null;
            try
            {
                using (HttpResponseMessage message = await s_client.GetAsync(url).ConfigureAwait(false))
                {
                    response = new HTTPResponse { StatusCode = (int)message.StatusCode, Data = await message.Content.ReadAsByteArrayAsync().ConfigureAwait(false) };
                }
            }
            catch (Exception)
            {
            }
            HTTPUpdateDelegator.Finished.Enqueue(Tuple.Create(request, response));
        }
    }
}
