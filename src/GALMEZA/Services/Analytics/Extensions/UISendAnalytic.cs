/*
 * A component set up in the Inspector. Its Send method logs one analytics event through the
 * AnalyticsController singleton, or a timing instead of the event when _trackAppTime is set. Both
 * paths use the action, label and value built by GetParameters, and _categoryName is passed as the
 * title.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GALMEZA.Services.Analytics.Extensions
{
    public class UISendAnalytic : MonoBehaviour
    {
        [SerializeField]
        private string _categoryName;

        [SerializeField]
        private string _actionName;

        [SerializeField]
        private string _labelName;

        [Tooltip("Create log time event with Time.realtimeSinceStartup")]
        [SerializeField]
        private bool _trackAppTime;

        [Tooltip("place in label text value: <session time in minutes>")]
        [SerializeField]
        private bool _useLabelAsFormatedString;

        [SerializeField]
        private int _value = 1;

        public void Send()
        {
            if (_trackAppTime)
            {
                TrackTimedEvent();
                return;
            }

            var analytic = AnalyticsController.Instance;
            var parameters = GetParameters();
            analytic.LogEvent(_categoryName, parameters);
        }

        private void TrackTimedEvent()
        {
            var analytic = AnalyticsController.Instance;
            var parameters = GetParameters();
            // The time sent is the seconds since startup, rounded to the nearest whole number.
            analytic.LogTiming(_categoryName, Mathf.RoundToInt(Time.realtimeSinceStartup), parameters);
        }

        private Dictionary<string, string> GetParameters()
        {
            var parameters = new Dictionary<string, string>();
            parameters.Add("action", _actionName);

            var labelName = _labelName;
            if (_useLabelAsFormatedString)
            {
                var sessionTimeInMinutes = AnalyticHelper.GetSessionTimeInMinutes();
                // The label acts as a format string with the session minutes as {0}: "Played {0}
                // min" at 125 seconds gives ceil(2.08) = 3, so the label is "Played 3 min".
                labelName = string.Format(_labelName, sessionTimeInMinutes);
            }

            parameters.Add("label", labelName);
            // The value is sent as text, and the Google behavior parses it back into an int.
            parameters.Add("value", _value.ToString());

            return parameters;
        }
    }
}
