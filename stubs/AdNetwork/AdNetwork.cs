// Stand-in for the ad network behind the game's SDKManager: it shows nothing, writes a line naming the ad and finishes it.
using System;

namespace AdNetwork
{
    public static class Ads
    {
        public static void ShowInterstitial(int placementId)
        {
            UnityEngine.Debug.Log("ad: interstitial " + placementId);
        }

        public static void ShowFullScreenVideo(int placementId)
        {
            UnityEngine.Debug.Log("ad: full-screen video " + placementId);
        }

        /// <summary>The video is watched to its end, then onWatched is called.</summary>
        public static void ShowRewardedVideo(Action onWatched)
        {
            UnityEngine.Debug.Log("ad: rewarded video");
            onWatched?.Invoke();
        }
    }
}
