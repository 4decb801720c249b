/*
 * Wraps Appodeal video ads as a singleton. Awake records the instance and asks for Android
 * permissions. Setup waits for LoadingView.onPlayerDataInit, then registers this object for three
 * video callback kinds, turns on auto-caching and initializes Appodeal. IsAdAvailable and ShowAd
 * test the types in the same order (rewarded, non-skippable, skippable), so a check and the later
 * show agree unless the cache changes between them. Closing any video raises the static
 * onAdWatched event with its type, and the other callbacks only log.
 */
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine;
using UnityEngine.UI;

/*Appodeal ads guide online: http://www.appodeal.com/getting-started/unity */

namespace Bomberman.UI
{
    // To get the available ad variants and other feature, visit online reference guide: http://www.appodeal.com/getting-started
    public class AdManager : MonoBehaviour, INonSkippableVideoAdListener, IPermissionGrantedListener, IRewardedVideoAdListener, ISkippableVideoAdListener
    {
        /// <summary>
        /// The handler receives the type of the video that was closed.
        /// </summary>
        public delegate void OnAdWatched(AdType adType);
      
        /// <summary>
        /// Static, so listeners subscribe without needing the instance. The event keeps a reference
        /// to each subscriber until that subscriber removes itself.
        /// </summary>
        public static event OnAdWatched onAdWatched;

        /// <summary>
        /// The null check prevents an exception when nobody is subscribed.
        /// </summary>
        public void RaiseOnAdWatched(AdType adType)
        {
            if (onAdWatched != null)
                onAdWatched(adType);
        }

        private static AdManager instance;

        /// <summary>
        /// Returns whichever AdManager ran Awake last, and null before any Awake has run.
        /// </summary>
        public static AdManager Instance
        {
            get
            {
                return instance;
            }
        }

        /*ADD YOUR APP KEY IN YOUR APPODEAL ACCOUNT AND THEN REPLACE THE STRING'S VALUE FROM YOUR ACCOUNT*/
        private string appKey = "YOUR_APPODEAL_APP_KEY";

        void Awake()
        {
            instance = this;
            // The answers arrive in writeExternalStorageResponse and accessCoarseLocationResponse.
            Appodeal.requestAndroidMPermissions(this);
        }

        void OnEnable()
        {
            // Initialize runs only if the event fires while this object is enabled. If the event
            // fired earlier, Appodeal stays uninitialized.
            LoadingView.onPlayerDataInit += Initialize;
        }

        void OnDisable()
        {
            LoadingView.onPlayerDataInit -= Initialize;
        }

        private void Initialize()
        {
            Debug.Log("initializing appodeal");
            Appodeal.setNonSkippableVideoCallbacks(this);
            Appodeal.setRewardedVideoCallbacks(this);
            Appodeal.setSkippableVideoCallbacks(this);
            Appodeal.setLogging(true);
            Appodeal.setTesting(false);
            // The skippable type is confirmed before initialize is called.
            Appodeal.confirm(Appodeal.SKIPPABLE_VIDEO);

            Appodeal.setAutoCache(Appodeal.NON_SKIPPABLE_VIDEO, true);
            Appodeal.setAutoCache(Appodeal.REWARDED_VIDEO, true);
            Appodeal.setAutoCache(Appodeal.SKIPPABLE_VIDEO, true);

            // Ad types are bit flags combined with |, and only skippable and rewarded are passed
            // here.
            Appodeal.initialize(appKey, Appodeal.SKIPPABLE_VIDEO | Appodeal.REWARDED_VIDEO);
            Debug.Log("appodeal initialized");
        }

        /// <summary>
        /// Returns the first loaded type in priority order, or NONE when nothing is cached.
        /// </summary>
        public AdType IsAdAvailable()
        {
            if(Appodeal.isLoaded(Appodeal.REWARDED_VIDEO))
            {
                Debug.Log("IsAdAvailable REWARDED_VIDEO");
                return AdType.REWARDED_VIDEO;
            }
            else if (Appodeal.isLoaded(Appodeal.NON_SKIPPABLE_VIDEO))
            {
                Debug.Log("IsAdAvailable NON_SKIPPABLE_VIDEO");
                return AdType.NON_SKIPPABLE_VIDEO;
            }
            else if (Appodeal.isLoaded(Appodeal.SKIPPABLE_VIDEO))
            {
                Debug.Log("IsAdAvailable SKIPPABLE_VIDEO");
                return AdType.SKIPPABLE_VIDEO;
            }

            Debug.Log("IsAdAvailable NONE");
            return AdType.NONE;
        }

        /// <summary>
        /// When nothing is loaded, nothing is shown and onAdWatched never fires.
        /// </summary>
        public void ShowAd()
        {
            if (Appodeal.isLoaded(Appodeal.REWARDED_VIDEO))
            {
                Debug.Log("ShowAd REWARDED_VIDEO");
                Appodeal.show(Appodeal.REWARDED_VIDEO);
            }
            else if (Appodeal.isLoaded(Appodeal.NON_SKIPPABLE_VIDEO))
            {
                Debug.Log("ShowAd NON_SKIPPABLE_VIDEO");
                Appodeal.show(Appodeal.NON_SKIPPABLE_VIDEO);
            }
            else if (Appodeal.isLoaded(Appodeal.SKIPPABLE_VIDEO))
            {
                Debug.Log("ShowAd SKIPPABLE_VIDEO");
                Appodeal.show(Appodeal.SKIPPABLE_VIDEO);
            }
        }

        /// <summary>
        /// This and the following callbacks only log, except the three Closed handlers.
        /// </summary>
        public void onInterstitialLoaded()
        {
            print("Interstitial loaded");
        }

        public void onInterstitialFailedToLoad()
        {
            print("Interstitial failed");
        }

        public void onInterstitialShown()
        {
            print("Interstitial opened");
        }

        public void onInterstitialClicked()
        {
            print("Interstitial clicked");
        }

        public void onInterstitialClosed()
        {
            print("Interstitial closed");
        }

        public void onNonSkippableVideoLoaded()
        {
            print("NonSkippable Video loaded");
        }

        public void onNonSkippableVideoFailedToLoad()
        {
            print("NonSkippable Video failed");
        }

        public void onNonSkippableVideoShown()
        {
            print("NonSkippable Video opened");
        }

        /// <summary>
        /// The event is raised on close rather than on finish, so it fires however much of the
        /// video was watched.
        /// </summary>
        public void onNonSkippableVideoClosed()
        {
            print("NonSkippable Video closed");
            RaiseOnAdWatched(AdType.NON_SKIPPABLE_VIDEO);
        }

        public void onNonSkippableVideoFinished()
        {
            print("NonSkippable Video finished");
        }

        public void onSkippableVideoLoaded()
        {
            print("Skippable Video loaded");
        }

        public void onSkippableVideoFailedToLoad()
        {
            print("Skippable Video failed");
        }

        public void onSkippableVideoShown()
        {
            print("Skippable Video opened");
        }

        public void onSkippableVideoClosed()
        {
            print("Skippable Video closed");
            RaiseOnAdWatched(AdType.SKIPPABLE_VIDEO);
        }

        public void onSkippableVideoFinished()
        {
            print("Skippable Video finished");
        }

        public void onRewardedVideoLoaded()
        {
            print("Rewarded Video loaded");
        }

        public void onRewardedVideoFailedToLoad()
        {
            print("Rewarded Video failed");
        }

        public void onRewardedVideoShown()
        {
            print("Rewarded Video opened");
        }

        public void onRewardedVideoClosed()
        {
            print("Rewarded Video closed");
            RaiseOnAdWatched(AdType.REWARDED_VIDEO);
        }

        /// <summary>
        /// The reward amount and name are only logged. Listeners learn of the view through
        /// onAdWatched on close.
        /// </summary>
        public void onRewardedVideoFinished(int amount, string name)
        {
            print("Rewarded Video Reward: " + amount + " " + name);
        }

        /// <summary>
        /// Only 0 counts as granted, and any other result is treated as refused.
        /// </summary>
        public void writeExternalStorageResponse(int result)
        {
            if (result == PERMISSION_GRANTED)
            {
                print("WRITE_EXTERNAL_STORAGE permission granted");
            }
            else
            {
                print("WRITE_EXTERNAL_STORAGE permission grant refused");
            }
        }

        public void accessCoarseLocationResponse(int result)
        {
            if (result == PERMISSION_GRANTED)
            {
                print("ACCESS_COARSE_LOCATION permission granted");
            }
            else
            {
                print("ACCESS_COARSE_LOCATION permission grant refused");
            }
        }

        private const int PERMISSION_GRANTED = 0;
    }
}
