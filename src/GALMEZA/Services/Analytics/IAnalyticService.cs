using System.Collections.Generic;

namespace GALMEZA.Services.Analytics
{
    /// <summary>
    /// An analytics backend; AnalyticsController hands each call on to every active one.
    /// </summary>
    public interface IAnalyticService
    {
        void LogEvent(string title);
        void LogEvent(string title, Dictionary<string, string> parameters);
        void LogTiming(string title, int time, Dictionary<string, string> parameters);
        void LogTransaction(Dictionary<string, string> parameters);
    }
}
