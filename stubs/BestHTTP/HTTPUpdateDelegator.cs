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
            // Unlike BestHTTP, the new object is not marked DontDestroyOnLoad.
            if (s_instance == null)
                s_instance = new GameObject("HTTP Update Delegator").AddComponent<HTTPUpdateDelegator>();
        }

        private void Update()
        {
            while (Finished.TryDequeue(out var done))
            {
                done.Item1.Callback(done.Item1, done.Item2);
            }
        }
    }
}
