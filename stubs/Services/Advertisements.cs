// Stand-in for the ads service (UnityEngine.Advertisements): videos are ready while the network is reachable and always watched to the end.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Finished, Failed }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool IsReady(string placementId)
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            bool ready = IsReady(placementId);
            Engine.Log(ready ? "Ads: video " + placementId + " watched" : "Ads: video " + placementId + " not ready");
            options?.resultCallback?.Invoke(ready ? ShowResult.Finished : ShowResult.Failed);
        }
    }
}
