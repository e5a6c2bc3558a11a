// Stand-in for the Unity Ads SDK (UnityEngine.Advertisements): no ad is fetched or shown. After Initialize every
// placement is ready, and a shown ad ends at once (callback called synchronously) as Finished, or as TestShowResult says.

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        // Not Unity API, for tests: the result that Show reports for an initialised SDK.
        public static ShowResult TestShowResult = ShowResult.Finished;
        // Not Unity API, for tests: the placements of the ads shown, in order.
        public static readonly System.Collections.Generic.List<string> Shown = new System.Collections.Generic.List<string>();

        public static bool isInitialized { get; private set; }

        public static bool isSupported
        {
            get { return true; }
        }

        public static void Initialize(string gameId)
        {
            isInitialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return isInitialized;
        }

        // As in Unity, an ad shown before Initialize fails.
        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result = isInitialized ? TestShowResult : ShowResult.Failed;
            if (isInitialized) Shown.Add(placementId);
            if (showOptions != null && showOptions.resultCallback != null)
            {
                showOptions.resultCallback(result);
            }
        }
    }
}
