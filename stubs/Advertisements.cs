// Stand-in for the ad service: nothing is ready before Initialize; an ad shown while ready finishes.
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
        public static bool isInitialized { get; internal set; }

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
            Debug.Log("ads initialized");
        }
        public static bool IsReady(string placementId = null) => isInitialized;
        public static void Show(string placementId, ShowOptions showOptions) =>
            showOptions.resultCallback(IsReady(placementId) ? ShowResult.Finished : ShowResult.Failed);
    }
}
