// Stand-in for the ZenvirixCMS content/ads service (an outside SDK that can't be had here). It
// shows no ad: a started "Reward" action reports at once that the video was watched. Two call
// forms compile against it: `ZenvirixCMS.Instance.X` from global code (the static class
// Instance) and `ZenvirixCMS.ZenvirixCMS.Instance` under `using ZenvirixCMS;`.
using System;
using System.Collections.Generic;

namespace ZenvirixCMS
{
    public class ZenvirixCMS
    {
        public static readonly ZenvirixCMS Instance = new ZenvirixCMS();
        public readonly List<string> nativeAdRequests = new List<string>();

        public void NativeAdsResults(string placementId) { nativeAdRequests.Add(placementId); }
    }

    public static class Instance
    {
        /// <summary>Actions started, in order.</summary>
        public static readonly List<string> startedActions = new List<string>();
        /// <summary>Told when a rewarded video ("Reward") has been watched.</summary>
        public static Action onRewardedVideoWatched;

        public static string smallPrice = "";
        public static string mediumPrice = "";
        public static string largePrice = "";
        public static string gigaPrice = "";
        public static string megaPrice = "";
        public static string teraPrice = "";

        public static void StartCMSAction(string action)
        {
            startedActions.Add(action);
            if (action == "Reward" && onRewardedVideoWatched != null) onRewardedVideoWatched();
        }

        public static bool IsActionLoaded(string action) { return true; }
    }
}
