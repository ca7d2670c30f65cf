/*
 * Implements ISplunkBehavior with no reporting backend, so callers use one interface on every
 * platform; every member does nothing except session start, which writes a console line.
 */
using UnityEngine;

namespace GALMEZA.Plugins.Splunk.Dummy
{
    public class DummySplunkBehavior : ISplunkBehavior
    {
        public void InitAndStartSession(string apiKey, bool enableDebug)
        {
            Debug.Log("Dummy start session.");
        }

        public void CreateCrash()
        {
        }

        public void LogException(string stackTrace)
        {
            
        }

        public void StartSession()
        {
         
        }

        public void StopSession()
        {
           
        }

        public void LogException(string msg, string cause)
        {
         
        }

        public void SetUserID(string info)
        {
          
        }
    }
}
