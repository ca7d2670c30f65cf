/*
 * Forwards crash-reporting calls to the Android Java side. Each implemented method takes the class
 * object from SplunkActivity and invokes a static Java method by name with the arguments packed
 * in an object array.
 */
using UnityEngine;

namespace GALMEZA.Plugins.Splunk.Android
{
    public class SplunkBinderAndroid : ISplunkBehavior
    {
        public SplunkBinderAndroid()
        {
        }

        public void CreateCrash()
        {
            // Goes through the two-argument LogException, so the test report takes the same Java
            // exception path as real errors.
            this.LogException("test crash", "because we can");
        }

        public void InitAndStartSession(string apiKey, bool enableDebug)
        {
           
           SplunkActivity.GetSplunkClass().CallStatic("initAndStartSession", new object[2]
           {
                SplunkActivity.GetAppContext(),
                apiKey
           });
        }

        public void LogException(string stackTrace)
        {
        }

        public void LogException(string msg, string cause)
        {
           
           SplunkActivity.GetSplunkClass().CallStatic("logException", new object[1]
           {
            SplunkActivity.GetJavaExceptionObj(msg, SplunkActivity.GetJavaThrowableObj(cause))
           });
        }

        public void SetUserID(string info)
        {
           
           SplunkActivity.GetSplunkClass().CallStatic("setUserIdentifier", new object[1]
           {
                info
           });
        }

        public void StartSession()
        {
        }

        public void StopSession()
        {
        }
    }
}
