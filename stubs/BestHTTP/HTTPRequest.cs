// Stand-in for BestHTTP's HTTPRequest and HTTPRequestStates.
using System;

namespace BestHTTP
{
    public enum HTTPRequestStates
    {
        Initial,
        Processing,
        Finished,
        Error
    }

    public class HTTPRequest
    {
        public Uri Uri { get; set; }
        public HTTPRequestStates State { get; set; }
        public Exception Exception { get; set; }
        public OnRequestFinishedDelegate Callback { get; set; }
    }
}
