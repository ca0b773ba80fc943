// Stand-in for the ads SDK (UnityEngine.Advertisements): no network and no video. A placement is
// ready once Initialize was called; Show writes a line to the console and reports Finished at once
// (Failed before Initialize).
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        static bool initialized;

        public static void Initialize(string gameId, bool testMode)
        {
            initialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return initialized;
        }

        public static void Show(string placementId)
        {
            Show(placementId, new ShowOptions());
        }

        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = initialized ? ShowResult.Finished : ShowResult.Failed;
            Console.WriteLine("[ad " + placementId + ": " + result + "]");
            options.resultCallback?.Invoke(result);
        }
    }
}
