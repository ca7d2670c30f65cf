/*
 * Decides when the rate-the-app menu opens and remembers the answer in PlayerPrefs. A Yes or No
 * stops automatic prompts for good, while None or Later keeps them on. Show, called after a race,
 * acts only on a first place and once per session. Buttons report back through SetState.
 */
using UnityEngine;
using System.Collections;

namespace GameUI.RateUs
{
    public sealed class RateUsUIController : SingletonMonoBehaviour<RateUsUIController>
    {
        private const string SCENE_NAME = "RateUsWindow";
        private const string WINDOW_STATE = "RateUsWindowState";
        private const string GAME_SCENE_NAME = "GameScene";

        private const string APP_URL = "market://details?id=com.renreZa.wtr";

        private MenuManager _manager;
        private bool _wasShowedInThisSession;

        [SerializeField]
        int _menuID = 7;

        /// <summary>
        /// True only for None and Later, the states that still allow an automatic prompt.
        /// </summary>
        public bool IsAvailable
        {
            get
            {
                var status = false;
                switch (_windowState)
                {
                    case RateUsState.No:
                        status = false;
                        break;
                    case RateUsState.Yes:
                        status = false;
                        break;
                    case RateUsState.None:
                    case RateUsState.Later:
                        status = true;
                        break;
                }
                return status;
            }
        }

        private RateUsState _windowState
        {
            get
            {
                return (RateUsState)PlayerPrefs.GetInt(WINDOW_STATE, 0);
            }
            set
            {
                PlayerPrefs.SetInt(WINDOW_STATE, (int)value);
            }
        }

        private void Start()
        {
            // Show, ShowByPass and Hide use this, so they must not run before Start.
            _manager = MenuManager.Instance;
        }

        public void Show()
        {
            if (_manager.RacePlace == 1 && !_wasShowedInThisSession) {
                StartCoroutine(LateShow());
            }
        }

        public void ShowByPass()
        {
            Core.EventManager.Instance
                .RaiseRateUsManualOpen();
            _manager.ShowMenu(_menuID);
        }

        IEnumerator LateShow()
        {
            // Availability is checked after the delay, so an answer given within that second still
            // cancels the prompt.
            yield return new WaitForSeconds(1f);

            if (IsAvailable)
            {
                Core.EventManager.Instance
                    .RaiseRateUsAutoOpen();
                _manager.ShowMenu(_menuID);
            }
        }

        public void Hide()
        {
            _manager.HideMenu(_menuID);
        }

        public void SetState(RateUsState state)
        {
            _windowState = state;
            _wasShowedInThisSession = true;
        }

        public void RedirectToStore()
        {
            AndroidNativeUtility.OpenAppRatingPage(APP_URL);
        }


    }
}
