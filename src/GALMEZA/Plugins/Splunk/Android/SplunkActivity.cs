/*
 * Wraps Android Java interop handles. The Unity player class and its current activity sit in
 * static fields and are handed out by getters. Further helpers create the com.splunk.mint.Mint
 * class handle and Java exception and throwable objects from strings.
 */
using UnityEngine;

namespace GALMEZA.Plugins.Splunk.Android
{
    public class SplunkActivity
    {
        private static AndroidJavaClass unityActivityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        private static AndroidJavaObject activityObj = unityActivityClass.GetStatic<AndroidJavaObject>("currentActivity");


        public static AndroidJavaClass GetUnityActivity()
        {
            // Rebuilds the class handle only on Android and only when the field is null; on any
            // other platform the stored value is returned unchanged.
            if (Application.platform == RuntimePlatform.Android && unityActivityClass == null)
                unityActivityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

            return unityActivityClass;
        }

        public static AndroidJavaObject GetCurrentActivity()
        {
            if (Application.platform == RuntimePlatform.Android && activityObj == null)
                activityObj = unityActivityClass.GetStatic<AndroidJavaObject>("currentActivity");

            return activityObj;
        }

        public static AndroidJavaObject GetAppContext()
        {
            // Calls getApplicationContext on the activity that GetCurrentActivity returns.
            return GetCurrentActivity().Call<AndroidJavaObject>("getApplicationContext");
        }

        public static AndroidJavaClass GetSplunkClass()
        {
            // Each call makes a new Java class handle.
            return new AndroidJavaClass("com.splunk.mint.Mint");
        }

        public static AndroidJavaObject GetJavaExceptionObj(string msg)
        {
            return new AndroidJavaObject("java.lang.Exception", msg);
        }

        public static AndroidJavaObject GetJavaExceptionObj(string msg, AndroidJavaObject throwable)
        {
            // The second argument becomes the Java exception's cause.
            return new AndroidJavaObject("java.lang.Exception", msg, throwable);
        }

        public static AndroidJavaObject GetJavaThrowableObj(string cause)
        {
            return new AndroidJavaObject("java.lang.Throwable", cause);
        }
    }
}
