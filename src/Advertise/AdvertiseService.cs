/*
 * Wraps the Appodeal SDK as a singleton: Start initializes interstitial, rewarded and skippable
 * video and registers this object as the rewarded-video listener. Skippable ads show an
 * interstitial at once, or through a coroutine that waits until one is loaded. A rewarded show
 * records the requested RewardType, and the SDK's close callback only sets a flag. The next Update
 * consumes that flag, runs the matching entry in rewardsList and raises OnRewardRecieved. On
 * awake, the current instance also looks for a file whose path contains EXTRA_ADS_FILE_NAME under
 * ADV_FILE_FOLDER, or one level below STORAGE_FOLDER, and shows a skippable ad if it finds one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine;

namespace Advertise
{
    public class AdvertiseService : SingletonMonoBehaviour<AdvertiseService>, IRewardedVideoAdListener
    {
        private const string APP_KEY = "YOUR_APPODEAL_APP_KEY";

        /// <summary>
        /// Enum values are used as indexes into rewardsList, so the order of the two must match.
        /// </summary>
        public enum RewardType
        {
            NONE,
            CoinsByAD,
            Upgrade,
            Energy,
        }

        [SerializeField]
        private bool _showOnStart;
        [SerializeField]
        private bool _precache;
        /// <summary>
        /// Set by onRewardedVideoClosed and cleared by Update, which delivers the reward inside
        /// Unity's frame loop.
        /// </summary>
        private bool _getReward;
        /// <summary>
        /// True while a rewarded video is showing; it blocks another ShowRewardedVideo until Update
        /// has delivered the reward.
        /// </summary>
        private bool _isLaunchAd;
        private RewardType _rewardId;
        public bool AdsFileExist;
        public const string EXTRA_ADS_FILE_NAME = "test123";
        public const string ADV_FILE_FOLDER = "/sdcard";
        public const string STORAGE_FOLDER = "/storage";
        private const int AD_REWARD = 100;
        private const bool IS_TEST = false;

        public event Action<RewardType> OnRewardRecieved;

        public bool IsRewardVideoLoaded
        {
            get
            {
                return Appodeal.isLoaded(Appodeal.REWARDED_VIDEO);
            }
        }

        protected override void OnAwake()
        {
            // Only the instance the singleton base reports as current scans storage, so a
            // duplicate copy does not show an extra ad.
            if (Instance == this)
            {

                Debug.Log("Directory.Exists(ADV_FILE_FOLDER) ? " + Directory.Exists(ADV_FILE_FOLDER));
                if (Directory.Exists(ADV_FILE_FOLDER))
                {
                    String[] fileList = new String[0];
                    try { fileList = Directory.GetFiles(ADV_FILE_FOLDER); }
                    catch (UnauthorizedAccessException ex) { Debug.LogError(ex.Message); }


                    // Contains matches anywhere in the full path. The first match shows an ad,
                    // sets AdsFileExist and ends the whole scan.
                    foreach (String fileName in fileList)
                    {
                        if (fileName.Contains(EXTRA_ADS_FILE_NAME))
                        {
                            Debug.LogWarning("fileName.Contains " + fileName);
                            Instance.ShowSkipableAds();
                            AdsFileExist = true;
                            return;
                        }
                    }
                }
                Debug.Log("Directory.Exists(STORAGE_FOLDER) ? " + Directory.Exists(STORAGE_FOLDER));
                if (Directory.Exists(STORAGE_FOLDER))
                {
                    String[] directoryList = Directory.GetDirectories(STORAGE_FOLDER);
                    foreach (String directory in directoryList)
                    {
                        // A subfolder that refuses access is logged and skipped. Only files
                        // directly inside each subfolder are checked.
                        try
                        {
                            String[] fileList = Directory.GetFiles(directory);

                            foreach (String fileName in fileList)
                            {
                                if (fileName.Contains(EXTRA_ADS_FILE_NAME))
                                {
                                    Debug.LogWarning("fileName.Contains " + fileName);
                                    Instance.ShowSkipableAds();
                                    AdsFileExist = true;
                                    return;
                                }
                            }
                        }
                        catch (UnauthorizedAccessException ex)
                        {
                            Debug.LogError(ex.Message);
                        }
                    }
                }
            }
        }

        void Start()
        {
            Initialize();
            if (_showOnStart)
            {
                ShowSkipableAds();
            }
        }

        private void OnEnable()
        {
        }

        private void OnDisable()
        {
        }


        void Initialize()
        {
            Appodeal.setTesting(IS_TEST);
            Appodeal.setLogging(false);
            Appodeal.confirm(Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO | Appodeal.SKIPPABLE_VIDEO);
            // confirm is called before initialize with the same mask, the three ad types combined
            // by bitwise OR.
            Appodeal.initialize(APP_KEY, Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO | Appodeal.SKIPPABLE_VIDEO);
            // Registering this listener routes the onRewardedVideo callbacks below to this object.
            Appodeal.setRewardedVideoCallbacks(this);
            if (Instance == this)
            {
                // Only the current singleton instance asks the SDK to cache ads.
                Appodeal.cache(Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO | Appodeal.SKIPPABLE_VIDEO);
            }
        }



        public void ShowNonSkipableAds()
        {
            // Shows a rewarded video without setting _isLaunchAd. Closing it still sets
            // _getReward, so NONE is recorded first and only logs.
            _rewardId = RewardType.NONE;
            Appodeal.show(Appodeal.REWARDED_VIDEO);
        }

        public bool ShowSkipableByFile()
        {
            Debug.LogWarning("Show SkipableAds");

            // If no interstitial is cached yet, false is returned now and WaitForLoad shows one
            // once loaded.
            if (!Appodeal.isLoaded(Appodeal.INTERSTITIAL))
            {
                Debug.LogWarning("ADS NOT READY! WaitForLoad Show SkipableAds");
                StartCoroutine(WaitForLoad());
                return false;
            }

            bool adsAvailable = Appodeal.show(Appodeal.INTERSTITIAL);

            return adsAvailable;
        }

        public bool ShowSkipableAds()
            { 
            

            Debug.LogWarning("Show SkipableAds");

            // If no interstitial is cached yet, false is returned now and WaitForLoad shows one
            // once loaded. Each such call starts another coroutine.
            if (!Appodeal.isLoaded(Appodeal.INTERSTITIAL))
            {
                Debug.LogWarning("ADS NOT READY! WaitForLoad Show SkipableAds");
                StartCoroutine(WaitForLoad());
                return false;
            }

            bool adsAvailable = Appodeal.show(Appodeal.INTERSTITIAL);

            return adsAvailable;
        }

        private IEnumerator WaitForLoad()
        {
            // Polls once per frame with no timeout, so the coroutine runs until an interstitial
            // loads or the GameObject is deactivated or destroyed.
            while (!Appodeal.isLoaded(Appodeal.INTERSTITIAL))
            {
                yield return null;
            }

            Appodeal.show(Appodeal.INTERSTITIAL);
        }

        public void ShowRewardedVideo(RewardType id)
        {
            if (IsRewardVideoLoaded && !_isLaunchAd)
            {
                Debug.Log("call show reward");
                _rewardId = id;
                // The result of show becomes the busy flag, so a failed show leaves
                // ShowRewardedVideo callable again.
                _isLaunchAd = Appodeal.show(Appodeal.REWARDED_VIDEO);
            }
            else
            {
                Debug.LogFormat("reward {0} not loaded or already showing", id.ToString());
            }
        }

        public void onRewardedVideoLoaded() { }

        public void onRewardedVideoFailedToLoad() { }

        public void onRewardedVideoShown()
        {
            Debug.Log("onRewardedVideoShown");
        }

        private void Update()
        {
            // The reward is delivered here rather than in the SDK callback, so Wallet and
            // EnergyManager are called from Unity's Update loop.
            if (_getReward)
            {
                _isLaunchAd = false;
                _getReward = false;
                Debug.Log("onRewardedInvoke rewardsList " + _rewardId);
            
                // Indexes rewardsList by enum value; for example, Energy (3) runs the fourth
                // action, which calls EnergyManager.AddEnergy.
                rewardsList[(int)_rewardId].Invoke();
                if (OnRewardRecieved != null)
                    OnRewardRecieved.Invoke(_rewardId);
            }
        }

        public void onRewardedVideoFinished(int amount, string name)
        {
            Debug.Log("onRewardedVideoFinished: " + amount + name);
        }

        public void onRewardedVideoClosed()
        {
            Debug.Log("onRewardedVideoClosed");
            // The reward is granted on close whether or not the video finished;
            // onRewardedVideoFinished only logs.
            _getReward = true;
        }

        /// <summary>
        /// Entry order matches RewardType: 0 NONE only logs, 1 CoinsByAD adds AD_REWARD gold, 2
        /// Upgrade and 3 Energy as named. The fifth entry has no enum value.
        /// </summary>
        private List<Action> rewardsList = new List<Action>()
        {
            () => { Debug.Log("No reward!"); },
            () =>
            {
                Debug.Log("Coins by reward");
                Wallet.AddGold(AD_REWARD);
            },
            () => { Debug.Log("Called upgrade event"); },
            () =>
            {
                Debug.Log("Called energy event");
                EnergyManager.Instance.AddEnergy();
            },
            () => { Debug.Log("Called buyTank event"); }
        };

    }

   


}
