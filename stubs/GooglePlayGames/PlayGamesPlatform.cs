// Stand-in for Google Play Games sign-in (a game service, not its code): the local platform under
// another name; signing in succeeds as the local player, and screens are only logged.
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames {

    public class PlayGamesPlatform : LocalSocialPlatform {
        static PlayGamesPlatform instance;
        public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }

        // Makes Instance the platform Social forwards to.
        public static PlayGamesPlatform Activate() {
            Debug.Log("PlayGamesPlatform.Activate");
            Social.Active = Instance;
            return Instance;
        }
        public void ShowLeaderboardUI(string leaderboardId) { log("ShowLeaderboardUI: " + leaderboardId); }

        // Called by Social.reset: the next use of Instance makes a fresh one.
        internal static void reset() { instance = null; }
    }
}
