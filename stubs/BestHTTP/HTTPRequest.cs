// Stand-in for BestHTTP's HTTPRequest.
namespace BestHTTP
{
    public class HTTPRequest
    {
        internal OnRequestFinishedDelegate Callback;
    }
}
