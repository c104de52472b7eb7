// Stand-in for Unity Ads (an ad service, not its code): nothing is shown; each call is logged and
// Show reports the result the host or a test chose in nextResult (Finished unless set), or Failed
// before Initialize.
using System;

namespace UnityEngine.Advertisements {

    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement {
        static bool initialized;
        // Set by the host or a test; kept until set again.
        public static ShowResult nextResult = ShowResult.Finished;

        public static void Initialize(string gameId, bool testMode) {
            Debug.Log("Advertisement.Initialize: " + gameId + (testMode ? " (test mode)" : ""));
            initialized = true;
        }
        public static bool IsReady() {
            Debug.Log("Advertisement.IsReady: " + initialized);
            return initialized;
        }
        public static void Show(string placementId, ShowOptions options) {
            ShowResult result = initialized ? nextResult : ShowResult.Failed;
            Debug.Log("Advertisement.Show: " + (placementId ?? "default placement") + " -> " + result);
            options?.resultCallback?.Invoke(result);
        }
    }
}
