// Plain stand-in for the Unity engine (renders nothing): the Social API on the engine's local platform.
// Authenticate succeeds at once; reported scores (best per board) and achievement progress are kept in
// memory. Host-facing: UnityEngine.SocialPlatforms.Local.Scores / .Achievements / .AchievementsUIShown.
// LoadScores gives a board's scores back, ranked (only the local user reports here: one row at most).
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        Texture2D image { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface IScore
    {
        string userID { get; }
        long value { get; }
        int rank { get; }
    }

    /// <summary>
    /// Unity's ISocialPlatform also declares achievement and leaderboard members such as
    /// LoadAchievements, CreateLeaderboard and ShowLeaderboardUI; this stub keeps only these six.
    /// </summary>
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback);
        void LoadScores(string leaderboardID, Action<IScore[]> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowAchievementsUI();
    }

    /// <summary>The engine's local social platform (no service behind it).</summary>
    public sealed class Local : ISocialPlatform
    {
        readonly LocalUser m_LocalUser = new LocalUser();

        /// <summary>Host-facing: best score reported per leaderboard id.</summary>
        public static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();
        /// <summary>Host-facing: highest progress reported per achievement id.</summary>
        public static readonly Dictionary<string, double> Achievements = new Dictionary<string, double>();
        /// <summary>Host-facing: how many times ShowAchievementsUI was called.</summary>
        public static int AchievementsUIShown { get; private set; }

        internal static void Reset()
        {
            Scores.Clear();
            Achievements.Clear();
            AchievementsUIShown = 0;
        }

        public ILocalUser localUser { get { return m_LocalUser; } }

        bool VerifyUser()
        {
            if (m_LocalUser.authenticated) return true;
            Debug.LogError("Must authenticate first");
            return false;
        }

        public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
        {
            List<IUserProfile> found = new List<IUserProfile>();
            foreach (string id in userIDs)
                if (m_LocalUser.authenticated && id == m_LocalUser.id) found.Add(m_LocalUser);
            if (callback != null) callback(found.ToArray());
        }

        /// <summary>The local user is the only one who reports here: the board holds their best score, rank 1.</summary>
        public void LoadScores(string leaderboardID, Action<IScore[]> callback)
        {
            if (!VerifyUser()) return;
            long best;
            IScore[] scores = Scores.TryGetValue(leaderboardID, out best) ? new IScore[] { new Score(m_LocalUser.id, best, 1) } : new IScore[0];
            if (callback != null) callback(scores);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!VerifyUser()) return;
            long best;
            if (!Scores.TryGetValue(board, out best) || score > best) Scores[board] = score;
            if (callback != null) callback(true);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (!VerifyUser()) return;
            double old;
            if (!Achievements.TryGetValue(achievementID, out old) || progress > old) Achievements[achievementID] = progress;
            if (callback != null) callback(true);
        }

        public void ShowAchievementsUI()
        {
            AchievementsUIShown++;
            Debug.Log("ShowAchievementsUI");
        }
    }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    public class Score : IScore
    {
        public Score(string userID, long value, int rank) { this.userID = userID; this.value = value; this.rank = rank; }

        public string userID { get; }
        public long value { get; }
        public int rank { get; }
    }

    public class UserProfile : IUserProfile
    {
        protected string m_UserName, m_ID;
        protected Texture2D m_Image;

        public UserProfile(string userName, string id) { m_UserName = userName; m_ID = id; m_Image = new Texture2D(32, 32); }

        public string userName { get { return m_UserName; } }
        public string id { get { return m_ID; } }
        public Texture2D image { get { return m_Image; } }
    }

    public class LocalUser : UserProfile, ILocalUser
    {
        bool m_Authenticated;

        public LocalUser() : base("Local User", "0") { }

        public void Authenticate(Action<bool> callback)
        {
            m_Authenticated = true;
            if (callback != null) callback(true);
        }

        public bool authenticated { get { return m_Authenticated; } }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        static ISocialPlatform s_Active;

        internal static void Reset() { s_Active = null; Local.Reset(); }

        /// <summary>
        /// Unity's Social.Active can also be set to another platform; here it is get-only and is
        /// always the lazily made Local platform.
        /// </summary>
        public static ISocialPlatform Active { get { return s_Active ?? (s_Active = new Local()); } }

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback) { Active.LoadUsers(userIDs, callback); }
        public static void LoadScores(string leaderboardID, Action<IScore[]> callback) { Active.LoadScores(leaderboardID, callback); }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
    }
}
