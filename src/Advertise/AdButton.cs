/*
 * Forwards UI button clicks to the AdvertiseService singleton. When _checkRewardAvailability is
 * set, it polls every two seconds so the button is clickable only while a rewarded video is
 * loaded.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Advertise
{
    public class AdButton : MonoBehaviour
    {
        [SerializeField]
        private bool _checkRewardAvailability;
        [SerializeField]
        private Button _button;

        void Start()
        {
            if (_checkRewardAvailability)
            {
                InvokeRepeating("CheckState", 0, 2);
            }
        }

        private void CheckState()
        {
            _button.interactable = AdvertiseService.Instance.IsRewardVideoLoaded;
        }

        /// <summary>
        /// rewardID is cast straight to RewardType, so a button passes 0 for NONE, 1 for CoinsByAD,
        /// 2 for Upgrade or 3 for Energy.
        /// </summary>
        public void ShowRewarded(int rewardID)
        {
            var rewardType = (AdvertiseService.RewardType)rewardID;
            AdvertiseService.Instance.ShowRewardedVideo(rewardType);
        }
        public void ShowSkipable()
        {
            AdvertiseService.Instance.ShowSkipableAds();
        }

        public void ShowNonSkipable()
        {
            AdvertiseService.Instance.ShowNonSkipableAds();
        }
    }
}
