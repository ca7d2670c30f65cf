// Stand-in for the Appodeal ads SDK (AppodealAds.Unity.Api, AppodealAds.Unity.Common): no ad
// network here. An ad type is loaded once it is cached; show prints which ad it shows and, for a
// rewarded video, calls the listener as if the video was watched and closed.
using System;

namespace AppodealAds.Unity.Common
{
    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded();
        void onRewardedVideoFailedToLoad();
        void onRewardedVideoShown();
        void onRewardedVideoFinished(int amount, string name);
        void onRewardedVideoClosed();
    }
}

namespace AppodealAds.Unity.Api
{
    using AppodealAds.Unity.Common;

    public static class Appodeal
    {
        public const int INTERSTITIAL = 1;
        public const int REWARDED_VIDEO = 2;
        public const int SKIPPABLE_VIDEO = 4;

        // The reward a rewarded placement is set up with on the ad network's dashboard.
        private const int REWARD_AMOUNT = 1;
        private const string REWARD_NAME = "reward";

        private static int _cached;
        private static IRewardedVideoAdListener _rewardedListener;

        public static void setTesting(bool test) { }
        public static void setLogging(bool logging) { }
        public static void confirm(int adTypes) { }

        public static void initialize(string appKey, int adTypes)
        {
            Console.WriteLine("[Ads] initialize " + adTypes);
        }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
        {
            _rewardedListener = listener;
        }

        public static void cache(int adTypes)
        {
            _cached |= adTypes;
            if ((adTypes & REWARDED_VIDEO) != 0 && _rewardedListener != null)
                _rewardedListener.onRewardedVideoLoaded();
        }

        public static bool isLoaded(int adTypes)
        {
            return (_cached & adTypes) == adTypes;
        }

        public static bool show(int adTypes)
        {
            if (!isLoaded(adTypes))
                return false;
            Console.WriteLine("[Ads] show " + (adTypes == REWARDED_VIDEO ? "rewarded video" : adTypes == INTERSTITIAL ? "interstitial" : "ad " + adTypes));
            if (adTypes == REWARDED_VIDEO && _rewardedListener != null)
            {
                _rewardedListener.onRewardedVideoShown();
                _rewardedListener.onRewardedVideoFinished(REWARD_AMOUNT, REWARD_NAME);
                _rewardedListener.onRewardedVideoClosed();
            }
            return true;
        }
    }
}
