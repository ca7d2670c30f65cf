/*
 * Rate-us window buttons: each one logs the picked answer, stores it through RateUsUIController,
 * which also marks the prompt as shown this session, and closes the window. Only Yes also opens
 * the store rating page.
 */
using UnityEngine;

namespace GameUI.RateUs
{
    public sealed class RateUsUIView : MonoBehaviour
    {
        // BUTTON CLICK CALLBACKS
        public void Btn_Yes()
        {
            var answer = RateUsState.Yes;

            // LOG
            Core.EventManager.Instance
                .RaiseRateUsPickAnswer(answer.ToString());

            // Saved before the redirect, so the Yes is recorded even if the store page takes over.
            RateUsUIController.Instance.SetState(answer);
            RateUsUIController.Instance.RedirectToStore();
            RateUsUIController.Instance.Hide();
        }

        public void Btn_No()
        {
            var answer = RateUsState.No;

            // LOG
            Core.EventManager.Instance
                .RaiseRateUsPickAnswer(answer.ToString());

            RateUsUIController.Instance.SetState(answer);
            RateUsUIController.Instance.Hide();
        }

        public void Btn_Later()
        {
            var answer = RateUsState.Later;

            // LOG
            Core.EventManager.Instance
                .RaiseRateUsPickAnswer(answer.ToString());

            RateUsUIController.Instance.SetState(answer);
            RateUsUIController.Instance.Hide();
        }
    }
}
