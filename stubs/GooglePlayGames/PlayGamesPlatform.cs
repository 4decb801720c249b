// Stand-in for Google Play Games (GooglePlayGames) and Unity's Social API: signs in the local user named by the setting UNITY_GPG_USER ("id:name[:avatarUrl]"); unset, sign-in fails.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        string id { get; }
        string userName { get; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        /// <summary>
        /// Null until PlayGamesPlatform.Activate sets it; Unity's read-only property gives the
        /// active platform's user.
        /// </summary>
        public static ILocalUser localUser { get; internal set; }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesLocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }
        public string id { get; private set; }
        public string userName { get; private set; }
        public string Email { get { return string.Empty; } }
        public string AvatarURL { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            string[] user = (Environment.GetEnvironmentVariable("UNITY_GPG_USER") ?? "").Split(new[] { ':' }, 3);
            authenticated = user.Length >= 2 && user[0] != "";
            if (authenticated)
            {
                id = user[0];
                userName = user[1];
                AvatarURL = user.Length > 2 ? user[2] : string.Empty;
            }
            else if (PlayGamesPlatform.DebugLogEnabled)
            {
                Debug.Log("Play Games sign-in failed: no local user (UNITY_GPG_USER is unset)");
            }
            bool ok = authenticated;
            Engine.Post(() => callback(ok));
        }

        internal void SignOut()
        {
            authenticated = false;
            id = userName = AvatarURL = string.Empty;
        }
    }

    public class PlayGamesPlatform
    {
        public static bool DebugLogEnabled;
        public static PlayGamesPlatform Instance { get; private set; }
        readonly PlayGamesLocalUser localUser = new PlayGamesLocalUser();

        /// <summary>
        /// Returns nothing and sets only Social.localUser; the plugin's Activate makes the platform
        /// Social.Active and returns it.
        /// </summary>
        public static void Activate()
        {
            if (Instance == null)
            {
                Instance = new PlayGamesPlatform();
            }
            Social.localUser = Instance.localUser;
        }

        public void SignOut()
        {
            localUser.SignOut();
        }
    }
}
