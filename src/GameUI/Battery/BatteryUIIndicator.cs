/*
 * One battery cell, whose lit state is simply whether the child object _enabledState is active.
 */
using UnityEngine;

namespace GameUI.Battery
{
	public class BatteryUIIndicator : MonoBehaviour
	{
        [SerializeField]
        private GameObject _enabledState;

        public bool IsEnabled
        {
            get { return _enabledState.activeSelf; }
        }

        public void SetState(bool isActive)
        {
            _enabledState.SetActive(isActive);
        }
	}
}
