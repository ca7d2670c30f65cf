/*
 * A singleton that starts crash reporting once on awake and then forwards every Unity error and
 * exception log entry to a platform backend. The backend is picked on first use and cached, so all
 * later calls share one instance. IsSessionStarted keeps the log handler from being subscribed
 * twice.
 */
using GALMEZA.Plugins.Splunk.Android;
using GALMEZA.Plugins.Splunk.Dummy;
using UnityEngine;

namespace GALMEZA.Plugins.Splunk
{
    public class SplunkController : SingletonMonoBehaviour<SplunkController>
    {
        private ISplunkBehavior _behavior;
        private const string _defaultAPIKey = "YOUR_SPLUNK_API_KEY";

        public string DefaultAPIKey
        {
            get
            {
                return _defaultAPIKey;
            }
        }

        public bool IsSessionStarted { get; private set; }

        public SplunkController()
        {
        }

        /// <summary>
        /// Unity's condition text becomes the report message and its stack trace the cause;
        /// warnings, asserts and plain logs are dropped here.
        /// </summary>
        private void Application_logMessageReceived(string condition, string stackTrace, LogType type)
        {
            if (type != LogType.Error && type != LogType.Exception)
                return;
            this.GetPlatformBehavior().LogException(condition, stackTrace);
        }

        protected override void OnAwake()
        {
            base.OnAwake();
            this.InitAndStartSession(_defaultAPIKey, true);
        }

        private void InitAndStartSession(string apiKey, bool enableDebug)
        {
            if (this.IsSessionStarted)
                return;
            // The flag makes this idempotent: a second call neither restarts the backend nor adds
            // a second log handler, which would report each error twice.
            this.IsSessionStarted = true;
            this.GetPlatformBehavior().InitAndStartSession(apiKey, enableDebug);
            Application.logMessageReceived += Application_logMessageReceived;
        }

        public void CallCrash()
        {
            this.GetPlatformBehavior().CreateCrash();
        }

        public void SetUserID(string info)
        {
            this.GetPlatformBehavior().SetUserID(info);
        }

        private ISplunkBehavior GetPlatformBehavior()
        {
            if (this._behavior != null)
                return this._behavior;
            // Android gets the JNI binding; every other platform, including iPhone, falls through
            // to the no-op backend below.
            if (Application.platform == RuntimePlatform.Android)
                this._behavior = new SplunkBinderAndroid();
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            { }
            if (this._behavior == null)
                this._behavior = new DummySplunkBehavior();
            return this._behavior;
        }


    }
}
