// Stand-in for BestHTTP's HTTPUpdateDelegator: delivers finished requests' callbacks on the main loop.
using System;
using System.Collections.Concurrent;
using UnityEngine;

namespace BestHTTP
{
    public class HTTPUpdateDelegator : MonoBehaviour
    {
        internal static readonly ConcurrentQueue<Tuple<HTTPRequest, HTTPResponse>> Finished = new ConcurrentQueue<Tuple<HTTPRequest, HTTPResponse>>();

        private static HTTPUpdateDelegator s_instance;

        public static void CheckInstance()
        {
            if (s_instance == null)
                s_instance = new GameObject("HTTP Update Delegator").AddComponent<HTTPUpdateDelegator>();
        }

        private void Update()
        {
            Tuple<HTTPRequest, HTTPResponse> done;
            while (Finished.TryDequeue(out done))
            {
                if (done.Item1.Callback == null)
                    continue;
                // Like BestHTTP, an exception in a callback is logged and does not stop the others.
                try
                {
                    done.Item1.Callback(done.Item1, done.Item2);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
