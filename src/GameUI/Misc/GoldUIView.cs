/*
 * Keeps a label in sync with the wallet's gold balance while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameUI.Misc
{
    public class GoldUIView : MonoBehaviour
    {
        [SerializeField]
        Text _label;

        private void OnEnable()
        {
            Wallet.OnGoldChanged += OnGoldChangedHandler;

            // Refreshes at once so the label is right before the first change event.
            OnGoldChangedHandler();
        }

        private void OnDisable()
        {
            Wallet.OnGoldChanged -= OnGoldChangedHandler;
        }

        void OnGoldChangedHandler()
        {
            _label.text = Wallet.Gold.ToString();
        }
    }
}
