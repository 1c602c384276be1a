// Stand-in for the game-services sign-in package (GooglePlayGames, GooglePlayGames.BasicApi). Plain
// sign-in service: Activate makes it the active social platform; there is no account here, so
// Authenticate and ReportScore answer false through their callbacks. Reports are kept in Reported.
using System;
using System.Collections.Generic;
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
    using GooglePlayGames.BasicApi;

    public class PlayGamesLocalUser : ILocalUser
    {
        public void Authenticate(Action<bool> callback) => callback(false);
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        public static bool DebugLogEnabled;
        public static PlayGamesPlatform Instance { get; private set; } = new PlayGamesPlatform();
        /// <summary>Every score reported, with its leaderboard.</summary>
        public readonly List<(long score, string board)> Reported = new List<(long, string)>();

        public ILocalUser localUser { get; } = new PlayGamesLocalUser();
        public static void InitializeInstance(PlayGamesClientConfiguration configuration) => Instance = new PlayGamesPlatform();
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Reported.Add((score, board));
            callback(false);
        }
        public void ShowLeaderboardUI() { }
    }
}
