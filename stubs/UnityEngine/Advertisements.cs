// Stand-in for Unity Ads (UnityEngine.Advertisements): there is no ad service here. Initialize
// records the game id and the service counts as initialised, but no placement is ever ready and
// Show answers ShowResult.Failed at once.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }
        public static string gameId { get; private set; }
        public static bool testMode { get; private set; }

        public static void Initialize(string gameId, bool testMode = false)
        {
            Advertisement.gameId = gameId;
            Advertisement.testMode = testMode;
            isInitialized = true;
        }

        public static bool IsReady(string placementId = null) => false;

        public static void Show(string placementId, ShowOptions showOptions)
            => showOptions?.resultCallback?.Invoke(ShowResult.Failed);
    }
}
