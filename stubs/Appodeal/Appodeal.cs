// Stand-in for the Appodeal ads SDK (AppodealAds.Unity.Api, AppodealAds.Unity.Common): an ad is always loaded; show closes it at once and tells the listener on a later frame.
using AppodealAds.Unity.Common;
using UnityEngine;

namespace AppodealAds.Unity.Common
{
    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoShown();
        void onRewardedVideoFinished(int amount, string name);
        void onRewardedVideoClosed();
    }

    public interface INonSkippableVideoAdListener
    {
        void onNonSkippableVideoShown();
        void onNonSkippableVideoFinished();
        void onNonSkippableVideoClosed();
    }

    public interface ISkippableVideoAdListener
    {
        void onSkippableVideoShown();
        void onSkippableVideoFinished();
        void onSkippableVideoClosed();
    }

    public interface IPermissionGrantedListener
    {
        void writeExternalStorageResponse(int result);
        void accessCoarseLocationResponse(int result);
    }
}

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int SKIPPABLE_VIDEO = 1, REWARDED_VIDEO = 2, NON_SKIPPABLE_VIDEO = 4;
        static IRewardedVideoAdListener rewarded;
        static INonSkippableVideoAdListener nonSkippable;
        static ISkippableVideoAdListener skippable;
        static bool logging;

        /// <summary>
        /// The real SDK shows Android's permission dialogs and reports the user's choice. This stub
        /// asks nothing and answers 0 for both permissions on a later posted action.
        /// </summary>
        public static void requestAndroidMPermissions(IPermissionGrantedListener listener)
        {
            Engine.Post(() =>
            {
                listener.writeExternalStorageResponse(0);
                listener.accessCoarseLocationResponse(0);
            });
        }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) { rewarded = listener; }
        public static void setNonSkippableVideoCallbacks(INonSkippableVideoAdListener listener) { nonSkippable = listener; }
        public static void setSkippableVideoCallbacks(ISkippableVideoAdListener listener) { skippable = listener; }
        public static void setLogging(bool enabled) { logging = enabled; }
        /// <summary>
        /// setTesting and setAutoCache have empty bodies here, so test mode and caching settings
        /// change nothing, unlike the SDK.
        /// </summary>
        public static void setTesting(bool enabled) { }
        public static void confirm(int adTypes) { }
        public static void setAutoCache(int adTypes, bool autoCache) { }

        public static void initialize(string appKey, int adTypes)
        {
            if (logging)
            {
                Debug.Log("Appodeal: initialized for ad types " + adTypes);
            }
        }

        /// <summary>
        /// The SDK returns true only when an ad of those types is cached. This stub always returns
        /// true, so every "ad ready" path runs.
        /// </summary>
        public static bool isLoaded(int adTypes)
        {
            return true;
        }

        /// <summary>
        /// The SDK plays the ad and calls the listener as the user watches and closes it. Here the
        /// three callbacks fire together on one posted action, and only for the first matching type
        /// in order rewarded, non-skippable, skippable. A rewarded ad always grants 1 "reward".
        /// </summary>
        public static bool show(int adTypes)
        {
            if (logging)
            {
                Debug.Log("Appodeal: ad " + adTypes + " shown and closed");
            }
            Engine.Post(() =>
            {
                if ((adTypes & REWARDED_VIDEO) != 0 && rewarded != null)
                {
                    rewarded.onRewardedVideoShown();
                    rewarded.onRewardedVideoFinished(1, "reward");
                    rewarded.onRewardedVideoClosed();
                }
                else if ((adTypes & NON_SKIPPABLE_VIDEO) != 0 && nonSkippable != null)
                {
                    nonSkippable.onNonSkippableVideoShown();
                    nonSkippable.onNonSkippableVideoFinished();
                    nonSkippable.onNonSkippableVideoClosed();
                }
                else if ((adTypes & SKIPPABLE_VIDEO) != 0 && skippable != null)
                {
                    skippable.onSkippableVideoShown();
                    skippable.onSkippableVideoFinished();
                    skippable.onSkippableVideoClosed();
                }
            });
            return true;
        }
    }
}
