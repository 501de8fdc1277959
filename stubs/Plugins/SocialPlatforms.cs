// Stand-in for Unity's UnityEngine.SocialPlatforms: the platform and local-user interfaces, and the local platform active before sign-in.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string id { get; }
        string userName { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    // A user whose sign-in ends with the id and name given to it.
    public class LocalUser : ILocalUser
    {
        private string signInID;
        private string signInName;

        public string id { get; private set; }
        public string userName { get; private set; }
        public bool authenticated { get; private set; }

        public LocalUser(string signInID, string signInName)
        {
            this.signInID = signInID;
            this.signInName = signInName;
            id = string.Empty;
            userName = string.Empty;
        }

        public void Authenticate(Action<bool> callback)
        {
            id = signInID;
            userName = signInName;
            authenticated = true;
            if (callback != null) callback(true);
        }

        public void SignOut()
        {
            id = string.Empty;
            userName = string.Empty;
            authenticated = false;
        }
    }

    // The platform in use until a plug-in activates its own: nobody is signed in and sign-in does not succeed.
    public class Local : ISocialPlatform
    {
        private class NoUser : ILocalUser
        {
            public string id { get { return string.Empty; } }
            public string userName { get { return string.Empty; } }
            public bool authenticated { get { return false; } }
            public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }
        }

        private ILocalUser user = new NoUser();

        public ILocalUser localUser { get { return user; } }
        public void ReportScore(long score, string board, Action<bool> callback) { if (callback != null) callback(false); }
        public void ShowAchievementsUI() { }
        public void ShowLeaderboardUI() { }
    }
}
