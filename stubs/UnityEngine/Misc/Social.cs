// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): no game service, never signed in.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
        string userName { get; }
        string id { get; }
    }

    internal sealed class LocalUser : ILocalUser
    {
        /// <summary>No service to sign in to: the answer is false, at once.</summary>
        public void Authenticate(Action<bool> callback)
        {
            if (callback != null) callback(false);
        }

        public bool authenticated { get { return false; } }
        public string userName { get { return ""; } }
        public string id { get { return "0"; } }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private static readonly SocialPlatforms.ILocalUser s_LocalUser = new SocialPlatforms.LocalUser();
        public static SocialPlatforms.ILocalUser localUser { get { return s_LocalUser; } }
    }
}
