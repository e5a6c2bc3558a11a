// Stand-in for the Google Play Games plugin (GooglePlayGames): no Play services. Unlocked achievements are recorded
// in UnlockedAchievements and printed, callbacks answer true, and the leaderboard UI call prints that it was asked.
// Sign-in goes through UnityEngine.Social.localUser, which always succeeds.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        // Not plugin API, for tests: the ids of the achievements unlocked so far, each once, in order.
        public static readonly List<string> UnlockedAchievements = new List<string>();

        private static PlayGamesPlatform instance;

        private PlayGamesPlatform()
        {
        }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayGamesPlatform();
                }
                return instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (instance == null)
            {
                instance = new PlayGamesPlatform();
            }
        }

        public static PlayGamesPlatform Activate()
        {
            return Instance;
        }

        public void UnlockAchievement(string achievementID, Action<bool> callback)
        {
            if (!UnlockedAchievements.Contains(achievementID))
            {
                UnlockedAchievements.Add(achievementID);
            }
            Console.WriteLine("Play Games: achievement unlocked: " + achievementID);
            if (callback != null)
            {
                callback(true);
            }
        }

        public void ShowLeaderboardUI()
        {
            Console.WriteLine("Play Games: asked to show the leaderboard UI");
        }
    }
}
