// Stand-in for Unity's social API (not Unity's code) over a local platform: the local player
// signs in at once; scores are kept in memory and logged, and achievement progress is logged.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine {

    public static class Social {
        public static ISocialPlatform Active { get; set; } = new LocalSocialPlatform();
        public static ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) {
            Active.ReportProgress(achievementID, progress, callback);
        }

        // Called by Engine.reset: a fresh local platform, and Play Games starts over too.
        public static void reset() {
            Active = new LocalSocialPlatform();
            GooglePlayGames.PlayGamesPlatform.reset();
        }
    }
}

namespace UnityEngine.SocialPlatforms {

    public interface ILocalUser {
        bool authenticated { get; }
        string userName { get; }
        void Authenticate(Action<bool> callback);
    }

    /// <summary>
    /// Unity's ISocialPlatform also declares members for loading scores, achievements and users and
    /// for showing the leaderboard and achievement screens; this stub keeps only the local user and
    /// the two reports.
    /// </summary>
    public interface ISocialPlatform {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
    }

    public class LocalSocialPlatform : ISocialPlatform {
        class LocalUser : ILocalUser {
            public bool authenticated { get; private set; }
            public string userName { get { return "Local Player"; } }
            public void Authenticate(Action<bool> callback) {
                authenticated = true;
                Debug.Log("Social: authenticated as " + userName);
                callback?.Invoke(true);
            }
        }

        readonly LocalUser user = new LocalUser();
        public List<KeyValuePair<string, long>> scores = new List<KeyValuePair<string, long>>();

        public ILocalUser localUser { get { return user; } }
        internal void log(string message) { Debug.Log(GetType().Name + "." + message); }

        public void ReportScore(long score, string board, Action<bool> callback) {
            scores.Add(new KeyValuePair<string, long>(board, score));
            log("ReportScore: " + score + " on " + board);
            callback?.Invoke(true);
        }
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) {
            log("ReportProgress: " + achievementID + " " + progress);
            callback?.Invoke(true);
        }
    }
}
