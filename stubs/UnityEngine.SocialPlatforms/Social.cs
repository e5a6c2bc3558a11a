// Stand-in for Unity's Social API (UnityEngine.Social, the active platform being Google Play Games): sign-in succeeds;
// reported scores are recorded in ReportedScores and printed, callbacks answer true; the achievement and leaderboard
// UI calls print that they were asked.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        // Not Unity API, for tests: every ReportScore call, in order.
        public static readonly List<(string board, long score)> ReportedScores = new List<(string board, long score)>();

        private static readonly LocalUser user = new LocalUser();

        public static ILocalUser localUser
        {
            get { return user; }
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            ReportedScores.Add((board, score));
            Console.WriteLine("Social: score " + score + " reported to " + board);
            if (callback != null)
            {
                callback(true);
            }
        }

        public static void ShowAchievementsUI()
        {
            Console.WriteLine("Social: asked to show the achievements UI");
        }

        public static void ShowLeaderboardUI()
        {
            Console.WriteLine("Social: asked to show the leaderboard UI");
        }

        private class LocalUser : ILocalUser
        {
            /// <summary>
            /// Sign-in always succeeds and answers true here; on a real platform it can fail and
            /// answer false.
            /// </summary>
            public void Authenticate(Action<bool> callback)
            {
                Console.WriteLine("Social: signed in");
                if (callback != null)
                {
                    callback(true);
                }
            }
        }
    }
}
