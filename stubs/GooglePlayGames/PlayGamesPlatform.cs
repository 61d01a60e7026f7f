// Plain stand-in for the sign-in and games service: it becomes the engine's active social platform, signs its
// user in unless the environment variable PLAY_GAMES_SIGN_IN is "fail", and keeps the service's achievements
// (set up by the start with SeedAchievements) at the highest progress reported, and the best score reported
// per leaderboard. The Show...UI calls print what it keeps.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform instance;
        private static readonly List<string> achievementIds = new List<string>();
        private readonly LocalUser user = new LocalUser();
        private readonly Dictionary<string, double> progress = new Dictionary<string, double>();
        private readonly Dictionary<string, long> scores = new Dictionary<string, long>();

        static PlayGamesPlatform() => Engine.Cleared += () =>
        {
            instance = null;
            achievementIds.Clear();
        };

        /// <summary>
        /// In this stub the value is only stored and nothing reads it, unlike the real plugin,
        /// where it switches on debug logging.
        /// </summary>
        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance => instance ?? (instance = new PlayGamesPlatform());

        /// <summary>The achievements the game is set up with on the service; for the start.</summary>
        public static void SeedAchievements(params string[] ids) => achievementIds.AddRange(ids);

        /// <summary>
        /// The configuration is ignored here; the real plugin sets up its client from it.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration) => instance = Instance;

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser => user;

        public void SignOut()
        {
            user.authenticated = false;
            Console.WriteLine("play games: signed out");
        }

        public void ReportProgress(string achievementID, double progressPercent, Action<bool> callback)
        {
            var known = user.authenticated && achievementIds.Contains(achievementID);
            if (known && (!progress.TryGetValue(achievementID, out var old) || progressPercent > old)) progress[achievementID] = progressPercent;
            callback?.Invoke(known);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (user.authenticated && (!scores.TryGetValue(board, out var best) || score > best)) scores[board] = score;
            callback?.Invoke(user.authenticated);
        }

        /// <summary>
        /// The callback runs at once and synchronously here, with the seeded achievements, whereas
        /// the real platform answers later, after a request to the service.
        /// </summary>
        public void LoadAchievements(Action<IAchievement[]> callback) =>
            callback(achievementIds.Select(id => (IAchievement)new Achievement(id, progress.TryGetValue(id, out var p) ? p : 0)).ToArray());

        public void ShowAchievementsUI()
        {
            foreach (var id in achievementIds)
                Console.WriteLine($"play games: achievement {id} {(progress.TryGetValue(id, out var p) ? p : 0):0.##}%");
        }

        public void ShowLeaderboardUI()
        {
            foreach (var board in scores) Console.WriteLine($"play games: leaderboard {board.Key} best {board.Value}");
        }

        public void ShowLeaderboardUI(string boardId) =>
            Console.WriteLine($"play games: leaderboard {boardId} best {(scores.TryGetValue(boardId, out var best) ? best : 0)}");

        private sealed class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }

            /// <summary>
            /// The result is decided synchronously here and the callback fires before returning,
            /// unlike the real sign-in flow, which completes later.
            /// </summary>
            public void Authenticate(Action<bool> callback)
            {
                authenticated = Environment.GetEnvironmentVariable("PLAY_GAMES_SIGN_IN") != "fail";
                Console.WriteLine("play games: sign-in " + (authenticated ? "succeeded" : "failed"));
                callback(authenticated);
            }
        }

        private sealed class Achievement : IAchievement
        {
            public Achievement(string id, double percentCompleted)
            {
                this.id = id;
                this.percentCompleted = percentCompleted;
            }

            public string id { get; }

            public double percentCompleted { get; }
        }
    }
}
