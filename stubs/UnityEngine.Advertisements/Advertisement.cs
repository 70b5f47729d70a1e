// Stand-in for the legacy Unity Ads API: always ready; an advert stays shown until the host's `ad Finished|Skipped|Failed`.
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
        private static string placement;
        private static Action<ShowResult> callback;

        private static bool isShowing;

        public static bool IsReady(string placementId = null) { return true; }

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("[ads] showing " + placementId);
            placement = placementId;
            callback = options != null ? options.resultCallback : null;
            isShowing = true;
        }

        // Stand-in, called by the host's `ad Finished|Skipped|Failed`.
        public static void EndShow(ShowResult result)
        {
            if (!isShowing)
            {
                Debug.Log("[ads] no advert is shown");
                return;
            }
            Debug.Log("[ads] " + placement + ": " + result);
            isShowing = false;
            Action<ShowResult> cb = callback;
            callback = null;
            cb?.Invoke(result);
        }
    }
}
