/*
 * Fades a set of UI graphics between a minimum and a maximum alpha using CrossFadeAlpha on their
 * renderers. One stored coroutine reference stops fades from overlapping: while a fade runs,
 * further Show or Hide calls are ignored. The overloads that take a time or target overwrite the
 * stored settings, so those values also apply to later calls. The immediate variants set alpha at
 * once and touch neither the coroutine nor the raycast flags.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace GameUI.Misc
{
    public class AutoUIFader : MonoBehaviour
    {
        /// <summary>
        /// Chooses which lifecycle callback, if any, calls Show automatically; with Manual it is
        /// left to callers.
        /// </summary>
        private enum StartType
        {
            Manual,
            OnStart,
            OnEnable
        }

        [SerializeField]
        private StartType _startType;

        [SerializeField]
        private float _fadeTime;
        [SerializeField]
        private float _max_alpha = 1;
        [SerializeField]
        private float _min_alpha;

        [SerializeField]
        private Graphic[] _targetViews;

        private IEnumerator _changeAlpha;

        private void Start()
        {
            if (_startType == StartType.OnStart)
                Show();
        }

        private void OnEnable()
        {
            if (_startType == StartType.OnEnable)
            {
                // Starts from fully transparent so that every enable visibly fades in.
                SetAlpha(0);
                Show();
            }
        }

        private void OnDisable()
        {
            // Disabling stops the running fade, so its guard is cleared for the next Show or Hide.
            _changeAlpha = null;
        }

        private void SetAlpha(float alpha)
        {
            foreach (Graphic view in _targetViews)
                view.canvasRenderer.SetAlpha(alpha);
        }

        [ContextMenu("Hide")]
        public void Hide()
        {
            // A fade already running takes priority: this call is dropped, not queued, so calling
            // Hide during a Show does nothing.
            if (_changeAlpha != null)
                return;
            _changeAlpha = ChangeAlpha(_fadeTime, _min_alpha);
            StartCoroutine(_changeAlpha);
        }

        public void Hide(bool immediate)
        {
            if (immediate)
                foreach (Graphic view in _targetViews)
                    view.canvasRenderer.SetAlpha(_min_alpha);
            else
                Hide();
        }

        public void Hide(float time)
        {
            _fadeTime = time;
            Hide();
        }

        public void Hide(float time, float targetValue)
        {
            _fadeTime = time;
            _min_alpha = targetValue;
            Hide();
        }

        [ContextMenu("Show")]
        public void Show()
        {
            if (_changeAlpha != null)
                return;
            _changeAlpha = ChangeAlpha(_fadeTime, _max_alpha);
            StartCoroutine(_changeAlpha);
        }

        public void Show(bool immediate)
        {
            if (immediate)
                foreach (Graphic view in _targetViews)
                    view.canvasRenderer.SetAlpha(_max_alpha);
            else
                Show();
        }

        public void Show(float time, float targetValue)
        {
            _fadeTime = time;
            _max_alpha = targetValue;
            Show();
        }

        public void Show(float time)
        {
            _fadeTime = time;
            Show();
        }

        IEnumerator ChangeAlpha(float time, float targetValue)
        {
            foreach (Graphic view in _targetViews)
            {
                // Raycasts are turned off for the fade so half-visible graphics do not catch
                // clicks. Afterwards they are turned back on only if the target alpha is above
                // zero.
                view.raycastTarget = false;
                view.CrossFadeAlpha(targetValue, time, true);
            }
            // CrossFadeAlpha animates on its own, ignoring the time scale; this loop only waits
            // out the same unscaled duration before clearing the guard. For example, 0.5 s is
            // about 30 frames at 60 fps.
            while (time > 0)
            {
                time -= Time.unscaledDeltaTime;
                yield return null;
            }
            foreach (Graphic view in _targetViews)
                view.raycastTarget = (targetValue > 0);
            // Clearing the reference lets the next Show or Hide start.
            _changeAlpha = null;
        }

        [ContextMenu("Pick all graphic objects")]
        private void PickAllGraphicObjects()
        {
            Graphic[] graphicArray = GetComponentsInChildren<Graphic>();
            _targetViews = graphicArray;
        }
    }
}
