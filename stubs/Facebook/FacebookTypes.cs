// Stand-in for the Facebook SDK's delegates, results and HttpMethod.
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result);

    public enum HttpMethod
    {
        GET
    }

    /// <summary>
    /// Unlike the real ILoginResult, carries no AccessToken or RawResult.
    /// </summary>
    public interface ILoginResult
    {
        bool Cancelled { get; }
        string Error { get; }
    }

    public interface IGraphResult
    {
        string Error { get; }
        string RawResult { get; }
        Texture2D Texture { get; }
    }
}
