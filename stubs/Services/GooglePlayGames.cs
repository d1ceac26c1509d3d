// Stand-in for Google Play Games (GooglePlayGames, .BasicApi) and Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms); no sign-in service here.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowAchievementsUI();
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static ISocialPlatform Active { get; set; }

        public static ILocalUser localUser => Active.localUser;

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);

        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
    }
}

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesPlatform : ISocialPlatform
    {
        static readonly List<KeyValuePair<string, double>> reported = new List<KeyValuePair<string, double>>();

        /// <summary>For tests: every ReportProgress asked (achievement id, progress), in order.</summary>
        public static IReadOnlyList<KeyValuePair<string, double>> ReportedAchievements => reported;

        static readonly PlayGamesPlatform instance = new PlayGamesPlatform();

        public static bool DebugLogEnabled { get; set; }

        class LocalUser : ILocalUser
        {
            /// <summary>
            /// This stub always reports a successful sign-in at once with no UI; the real platform
            /// answers later and sign-in can fail or be cancelled.
            /// </summary>
            public void Authenticate(Action<bool> callback)
            {
                Console.WriteLine("[GooglePlayGames] sign-in asked: signed in");
                callback(true);
            }
        }

        public ILocalUser localUser { get; } = new LocalUser();

        /// <summary>
        /// The configuration is ignored in this stub.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            Console.WriteLine("[GooglePlayGames] initialized");
        }

        public static PlayGamesPlatform Activate()
        {
            UnityEngine.Social.Active = instance;
            Console.WriteLine("[GooglePlayGames] activated as the social platform");
            return instance;
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            reported.Add(new KeyValuePair<string, double>(achievementID, progress));
            Console.WriteLine("[GooglePlayGames] achievement " + achievementID + " progress " + progress);
            callback?.Invoke(true);
        }

        /// <summary>
        /// This stub only writes the reported list to the console; the real call opens the
        /// achievements screen.
        /// </summary>
        public void ShowAchievementsUI()
        {
            Console.WriteLine("[GooglePlayGames] achievements UI: " + reported.Count + " reported");
            foreach (var a in reported)
            {
                Console.WriteLine("[GooglePlayGames]   " + a.Key + " " + a.Value + "%");
            }
        }
    }
}
