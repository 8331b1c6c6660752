// A stand-in for Unity Ads (UnityEngine.Advertisements), written for this project; it is not Unity's code.
// Nothing is downloaded or shown: an advert is a printed line, reported as watched to the end.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode) { isInitialized = true; }

        /// <summary>True once initialized.</summary>
        public static bool IsReady() { return isInitialized; }
        public static bool IsReady(string placementId) { return isInitialized; }

        /// <summary>Prints a line and reports Finished at once (Failed if not initialized).</summary>
        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = ShowResult.Failed;
            if (isInitialized)
            {
                Console.Out.WriteLine("Advert shown: " + placementId + " (blank stand-in ad)");
                result = ShowResult.Finished;
            }
            else Console.Out.WriteLine("Advert not shown: " + placementId + " (ads not initialized)");
            if (options != null && options.resultCallback != null) options.resultCallback(result);
        }

        internal static void ResetState() { isInitialized = false; }
    }
}
