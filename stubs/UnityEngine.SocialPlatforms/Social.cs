// Stand-in for Unity's Social API (Game Center sign-in): the local user is never authenticated; reports answer false.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private class LocalUser : ILocalUser
        {
            public bool authenticated { get { return false; } }
        }

        public static ILocalUser localUser { get; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback) { callback?.Invoke(false); }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback?.Invoke(false); }
    }
}
