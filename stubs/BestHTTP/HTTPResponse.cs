// Stand-in for BestHTTP's HTTPResponse.
using System.Text;

namespace BestHTTP
{
    public class HTTPResponse
    {
        public int StatusCode { get; internal set; }
        public byte[] Data { get; internal set; }
        /// <summary>
        /// Null Data throws here, while BestHTTP returns an empty string.
        /// </summary>
        public string DataAsText { get { return Encoding.UTF8.GetString(Data); } }
        public bool IsSuccess { get { return (StatusCode >= 200 && StatusCode < 300) || StatusCode == 304; } }
    }
}
