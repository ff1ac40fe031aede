// Stand-in for the engine's ads service: an ad is always ready, showing one is logged and reports Result.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static ShowResult Result = ShowResult.Finished;

        public static bool IsReady(string zone) { return true; }

        public static void Show(string zone) { Show(zone, null); }

        public static void Show(string zone, ShowOptions options)
        {
            Host.Log("Ad shown: " + zone);
            options?.resultCallback?.Invoke(Result);
        }

        internal static void Reset() { Result = ShowResult.Finished; }
    }
}
