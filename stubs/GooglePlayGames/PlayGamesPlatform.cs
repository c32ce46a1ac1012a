// Stand-in for Google Play Games services: the platform and its setup. Sign-in answers from the
// setting PLAYGAMES_PLAYER; leaderboard scores and achievement progress are kept in memory.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        public static bool DebugLogEnabled;
        public static PlayGamesPlatform Instance { get; private set; }

        readonly Player player = new Player();
        readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        readonly Dictionary<string, double> progress = new Dictionary<string, double>();

        PlayGamesPlatform() { SavedGame = new FolderSavedGameClient(player); }

        public ILocalUser localUser => player;
        public ISavedGameClient SavedGame { get; }

        /// <summary>
        /// The configuration is ignored in this stub, whereas the real plugin builds its client
        /// from it, saved games included.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration config) { Instance = new PlayGamesPlatform(); }

        public static PlayGamesPlatform Activate()
        {
            Instance ??= new PlayGamesPlatform();
            Social.Active = Instance;
            return Instance;
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (player.authenticated)
                scores[board] = scores.TryGetValue(board, out long best) ? Math.Max(best, score) : score;
            callback(player.authenticated);
        }

        public void ReportProgress(string achievementID, double value, Action<bool> callback)
        {
            if (player.authenticated)
                progress[achievementID] = progress.TryGetValue(achievementID, out double old) ? Math.Max(old, value) : value;
            callback(player.authenticated);
        }

        /// <summary>
        /// Only logs the best stored score, where the real call opens the leaderboard screen.
        /// </summary>
        public void ShowLeaderboardUI(string boardId)
        {
            Debug.Log("Leaderboard " + boardId + ": " + (scores.TryGetValue(boardId, out long best) ? best.ToString() : "no score"));
        }

        /// <summary>
        /// Only logs progress, where the real call opens the achievements screen.
        /// </summary>
        public void ShowAchievementsUI()
        {
            foreach (var entry in progress)
                Debug.Log("Achievement " + entry.Key + ": " + entry.Value + "%");
        }

        class Player : ILocalUser
        {
            public bool authenticated { get; private set; }
            public string userName { get; private set; } = "";

            public void Authenticate(Action<bool> callback)
            {
                string name = Environment.GetEnvironmentVariable("PLAYGAMES_PLAYER");
                authenticated = !string.IsNullOrEmpty(name);
                userName = authenticated ? name : "";
                if (DebugLogEnabled)
                    Debug.Log(authenticated ? "Play Games: signed in as " + name : "Play Games: sign-in refused");
                callback(authenticated);
            }
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum DataSource { ReadCacheOrNetwork }
    public enum ConflictResolutionStrategy { UseLongestPlaytime }

    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder EnableSavedGames() => this;
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}
