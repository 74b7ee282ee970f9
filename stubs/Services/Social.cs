// Stand-in for the platform's sign-in, leaderboard and achievements service (UnityEngine.Social, UnityEngine.SocialPlatforms).
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string id { get; }
        void Authenticate(Action<bool> callback);
    }

    public class LocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }
        public string id { get; private set; } = string.Empty;

        // Sign-in succeeds while the network is reachable.
        public void Authenticate(Action<bool> callback)
        {
            if (!authenticated && Application.internetReachability != NetworkReachability.NotReachable)
            {
                authenticated = true;
                // The id is always player-1 here, whereas Unity takes it from the active social
                // platform's signed-in user.
                id = "player-1";
            }
            Engine.Log(authenticated ? "Social: signed in as " + id : "Social: sign-in failed (no network)");
            callback?.Invoke(authenticated);
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static ILocalUser localUser = new LocalUser();
        // Best score per leaderboard id, and progress per achievement id; the host prints them.
        public static Dictionary<string, long> scores = new Dictionary<string, long>();
        public static Dictionary<string, double> achievements = new Dictionary<string, double>();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = localUser.authenticated;
            // Only the best score per board is kept, in memory, and nothing is sent, whereas Unity
            // hands the score to the active social platform.
            if (ok && (!scores.TryGetValue(board, out long best) || score > best)) scores[board] = score;
            callback?.Invoke(ok);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = localUser.authenticated;
            if (ok && (!achievements.TryGetValue(achievementID, out double old) || progress > old))
            {
                achievements[achievementID] = progress;
                Engine.Log("Social: achievement " + achievementID + " " + progress);
            }
            callback?.Invoke(ok);
        }

        public static void ShowLeaderboardUI()
        {
            if (scores.Count == 0) Engine.Log("Leaderboard: no scores");
            foreach (var s in scores) Engine.Log("Leaderboard " + s.Key + ": " + localUser.id + " " + s.Value);
        }

        // A fresh service for a new game in the same process (signed out, nothing kept, no event counted).
        public static void Reset()
        {
            localUser = new LocalUser();
            scores.Clear();
            achievements.Clear();
            GooglePlayGames.PlayGamesPlatform.Instance.Events.counts.Clear();
        }
    }
}
