/*
 * Every time the panel is enabled it resets to a full battery, with all indicators lit and a
 * zeroed time label.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameUI.Battery
{
	public class BatteryUIView : MonoBehaviour
	{
		[SerializeField]
		private BatteryUIIndicator[] _indicators;

		[SerializeField]
		private Text _labelTime;

		private void OnEnable()
		{
			InitView();
		}

		private void InitView()
		{
			foreach (BatteryUIIndicator indi in _indicators)
				indi.SetState(true);
			_labelTime.text = "00:00";
		}
	}
}
