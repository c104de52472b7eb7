/*
 * Shared Facebook SDK types: a result callback restricted to IResult, platform and HTTP-method
 * enums, and a Unity-visibility callback.
 */
namespace Facebook.Unity {
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
    internal enum FacebookUnityPlatform
    {
        Unknown = 0,
        Android = 1,
        IOS = 2,
        WebGL = 3,
        WebPlayer = 4
    }
    public delegate void HideUnityDelegate(bool isUnityShown);
    public enum HttpMethod {
        GET,
        POST,
        DELETE
    }
}
