// Stand-in for the sign-in and achievements service (GooglePlayGames, and Unity's Social): the
// player is never signed in, so no progress is reported.
using System;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance = new PlayGamesPlatform();

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Console.WriteLine("[achievements] not signed in: " + achievementID);
            callback(false);
        }
    }
}

namespace UnityEngine
{
    public class LocalUser
    {
        public bool authenticated;
    }

    public static class Social
    {
        public static LocalUser localUser = new LocalUser();
    }
}
