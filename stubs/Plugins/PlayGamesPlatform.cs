// Stand-in for Google Play Games' PlayGamesPlatform (GooglePlayGames): signs in one local player and keeps the scores
// reported to it (ReportedScores, read by tests).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        public const string LOCAL_PLAYER_ID = "local-player-1";
        public const string LOCAL_PLAYER_NAME = "Player";

        private static PlayGamesPlatform instance;

        public static Dictionary<string, long> ReportedScores = new Dictionary<string, long>();

        private LocalUser user = new LocalUser(LOCAL_PLAYER_ID, LOCAL_PLAYER_NAME);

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

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return user; } }

        public void SignOut()
        {
            user.SignOut();
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool success = user.authenticated;
            if (success)
            {
                ReportedScores[board] = score;
            }
            if (callback != null) callback(success);
        }

        /// <summary>
        /// Records no progress and only answers whether the user is signed in, where the plug-in
        /// sends progress to the service.
        /// </summary>
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (callback != null) callback(user.authenticated);
        }

        /// <summary>
        /// Both screen calls have empty bodies, so nothing opens, where the plug-in shows the
        /// Google Play achievements and leaderboard screens.
        /// </summary>
        public void ShowAchievementsUI()
        {
        }

        public void ShowLeaderboardUI()
        {
        }
    }
}
