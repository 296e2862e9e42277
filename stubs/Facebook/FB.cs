// Stand-in for the Facebook SDK for Unity (Facebook.Unity): there is no Facebook here, so sign-in
// is not available. Init answers at once, nobody is ever logged in (IsLoggedIn false,
// AccessToken.CurrentAccessToken null), and log-in, Graph API calls, app requests and shares answer
// on the next frame (as after the SDK's dialog) with an error result. Only the members the game calls.
using System.Collections.Generic;
using System.Text.Json;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, DELETE }

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
    }
    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { }
    public interface IAppRequestResult : IResult { }
    public interface IShareResult : IResult { }

    public class AccessToken
    {
        // Nobody signs in here, so there is never a token.
        public static AccessToken CurrentAccessToken => null;

        AccessToken() { }
        public string TokenString { get; }
        public string UserId { get; }
        public IEnumerable<string> Permissions { get; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;
        // No Facebook app is configured here: "0" is the SDK's id when none is set.
        public static string AppId => "0";

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() { }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
            => UnityEngine.EngineHost.NextFrame(() => callback?.Invoke(new ErrorResult("Facebook sign-in is not available here")));

        public static void LogOut() { }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
            => UnityEngine.EngineHost.NextFrame(() => callback?.Invoke(new ErrorResult("Facebook Graph API is not available here (" + method + " " + query + ")")));

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
            IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "",
            FacebookDelegate<IAppRequestResult> callback = null)
            => UnityEngine.EngineHost.NextFrame(() => callback?.Invoke(new ErrorResult("Facebook app requests are not available here")));

        // The share dialog shows as a line of the log.
        public static void FeedShare(string toId = "", System.Uri link = null, string linkName = "", string linkCaption = "",
            string linkDescription = "", System.Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
        {
            UnityEngine.Debug.Log("Facebook share dialog: " + linkName + ", " + linkCaption + ", " + link + ", " + picture + ": sharing is not available here");
            UnityEngine.EngineHost.NextFrame(() => callback?.Invoke(new ErrorResult("Facebook sharing is not available here")));
        }

        // The answer to a call that could not be made: Error is the message, RawResult a Graph API
        // style error object, {"error":{"message":...}}.
        class ErrorResult : ILoginResult, IGraphResult, IAppRequestResult, IShareResult
        {
            public ErrorResult(string message)
            {
                Error = message;
                RawResult = JsonSerializer.Serialize(new Dictionary<string, object>
                {
                    ["error"] = new Dictionary<string, string> { ["message"] = message }
                });
            }
            public string Error { get; }
            public string RawResult { get; }
        }
    }
}
