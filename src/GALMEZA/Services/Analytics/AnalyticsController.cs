/*
 * Forwards each analytics call to every service in its list, in list order, behind one singleton.
 * OnAwake fills the list, and the singleton base's Awake calls OnAwake.
 */
using System.Collections.Generic;

namespace GALMEZA.Services.Analytics
{
    public class AnalyticsController : SingletonMonoBehaviour<AnalyticsController>, IAnalyticService
    {
        private List<IAnalyticService> _activeServices = new List<IAnalyticService>();

        protected override void OnAwake()
        {
            base.OnAwake();
            // Only the Google Analytics behavior is registered. Its constructor starts a session,
            // and this runs once per singleton.
            _activeServices.Add(new Behaviors.GoogleAnalyticBehavior());
        }

        public void LogEvent(string title, Dictionary<string, string> parameters)
        {
            foreach (var behavior in _activeServices)
            {
                behavior.LogEvent(title, parameters);
            }
        }

        public void LogEvent(string title)
        {
            foreach (var behavior in _activeServices)
            {
                behavior.LogEvent(title);
            }
        }

        public void LogTiming(string title, int time, Dictionary<string, string> parameters)
        {
            foreach (var behavior in _activeServices)
            {
                behavior.LogTiming(title, time, parameters);
            }
        }

        public void LogTransaction(Dictionary<string, string> parameters)
        {
            foreach (var behavior in _activeServices)
            {
                behavior.LogTransaction(parameters);
            }
        }
    }
}
