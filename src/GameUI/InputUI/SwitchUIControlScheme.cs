/*
 * A control-scheme button that switches the global input between buttons and gyro. It grows to
 * 1.25 scale while its own _type is the active scheme.
 */
using UnityEngine;

namespace GameUI.InputUI
{
	public class SwitchUIControlScheme : MonoBehaviour
	{
		[SerializeField]
		private float _growSpeed = 5;
        [SerializeField]
        private InputSettings.InputType _type;

		private RectTransform _rectTrans;

		private Vector3 _targetScale;

		private void Start()
		{
			_rectTrans = GetComponent<RectTransform>();
		}

		public void Switch()
		{
			// Any value other than Buttons switches to Buttons, so repeated presses always
			// alternate between the two schemes.
			if (Settings.Input.CurrentInput == InputSettings.InputType.Buttons)
            {
                Settings.Input.CurrentInput = InputSettings.InputType.Gyro;
            }
            else
            {
                Settings.Input.CurrentInput = InputSettings.InputType.Buttons;
            }
		}

		private void Update()
		{
            if (Settings.Input.CurrentInput == _type)
                _targetScale = Vector3.one * 1.25f;
            else
                _targetScale = Vector3.one;
            // Uses unscaled time so the grow animation still runs when Time.timeScale is 0, such
            // as while paused.
            _rectTrans.localScale = Vector3.Lerp(_rectTrans.localScale, _targetScale, _growSpeed * Time.unscaledDeltaTime);
		}
	}
}
