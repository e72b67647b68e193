// Stand-in for the ad network's API (AppodealAds.Unity.Api.Appodeal): the members AdvertiseService
// and GameManager call. No ad is fetched or shown: initialize makes the kinds asked for loaded, and
// show prints which ad it showed and tells the registered listener.
using System;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 3;
        public const int REWARDED_VIDEO = 128;
        private static int s_Loaded;
        private static IInterstitialAdListener s_Interstitial;
        private static IRewardedVideoAdListener s_RewardedVideo;

        public static void initialize(string appKey, int adTypes)
        {
            Console.WriteLine("Ad network started for app " + appKey);
            s_Loaded |= adTypes;
            if (isLoaded(INTERSTITIAL) && s_Interstitial != null)
                s_Interstitial.onInterstitialLoaded(false);

            if (isLoaded(REWARDED_VIDEO) && s_RewardedVideo != null)
                s_RewardedVideo.onRewardedVideoLoaded();
        }

        public static void setInterstitialCallbacks(IInterstitialAdListener listener)
        {
            s_Interstitial = listener;
        }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
        {
            s_RewardedVideo = listener;
        }

        public static bool isLoaded(int adType)
        {
            return (s_Loaded & adType) == adType;
        }

        public static bool show(int adType)
        {
            if (!isLoaded(adType))
                return false;

            // Here the shown and closed reports both arrive before show returns, and a rewarded
            // video is always closed as finished without onRewardedVideoFinished being called. The
            // real SDK sends these reports later, as the ad plays.
            if (adType == INTERSTITIAL)
            {
                Console.WriteLine("Ad network shows an interstitial");
                if (s_Interstitial != null)
                {
                    s_Interstitial.onInterstitialShown();
                    s_Interstitial.onInterstitialClosed();
                }
            }
            else
            {
                Console.WriteLine("Ad network shows a rewarded video");
                if (s_RewardedVideo != null)
                {
                    s_RewardedVideo.onRewardedVideoShown();
                    s_RewardedVideo.onRewardedVideoClosed(true);
                }
            }

            return true;
        }
    }
}
