/*
 * A manual check of the reporting pipeline. It sets a user identifier, schedules a deliberate
 * exception on Android, and prints every log entry on screen so the report flow can be watched on
 * a device.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using GALMEZA.Plugins.Splunk;

namespace GALMEZA.Plugins.Splunk.Tests
{
    public class SplunkTest : MonoBehaviour
    {
        private string logMsg;

        void Start()
        {
            SplunkController.Instance.SetUserID("John Doe");
            if (Application.platform == RuntimePlatform.Android)
            {
                //We call our crash after 5 seconds.
                StartCoroutine(CallCrash());
            }
        }

        IEnumerator CallCrash()
        {
            yield return new WaitForSeconds(5);
            // Calling a method on a null reference throws NullReferenceException inside the
            // coroutine; Unity logs it as an Exception, and the controller's log handler forwards
            // it.
            string str = null;
            str.ToString();
        }

        private void OnEnable()
        {
            // Subscribed in OnEnable and removed in OnDisable, so a disabled or destroyed object
            // leaves no handler on the static event.
            Application.logMessageReceived += HandleCallback;
        }

        private void OnDisable()
        {
            Application.logMessageReceived -= HandleCallback;
        }

        void HandleCallback(string condition, string stackTrace, LogType log)
        {
            logMsg += string.Format("\nLEVEL:{0}, CONDITION:{1}\nSTACKTRACE {2}", log.ToString(), condition, stackTrace);
        }

        private void OnGUI()
        {
            //We show the log messages on screen.
            GUI.Label(new Rect(0, 0, Screen.width, Screen.height), logMsg);
        }
    }
}
