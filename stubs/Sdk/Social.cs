// Stand-in for Unity's Social API (UnityEngine.Social), a sign-in service: nobody is signed in, so a
// score is never reported and the callback gets false.
using System;

namespace UnityEngine
{
    public static class Social
    {
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            EngineLoop.Show("leaderboard " + board + ": score " + score + " not reported (not signed in)");
            callback(false);
        }
    }
}
