namespace GALMEZA.Plugins.Splunk
{
    /// <summary>
    /// A crash-report backend for one platform, picked by SplunkController.
    /// </summary>
    public interface ISplunkBehavior
    {
        void InitAndStartSession(string apiKey, bool enableDebug);
        void CreateCrash();
        void LogException(string stackTrace);
        void LogException(string msg, string cause);
        void StartSession();
        void StopSession();
        void SetUserID(string info);
    }
}
