/*
 * Sends events, timings and item purchases to Google Analytics through the SA client, reading each
 * field from a string dictionary by a fixed key. GetValue supplies defaults for keys that are
 * missing.
 */
using System.Collections.Generic;
using SA.Analytics.Google;

namespace GALMEZA.Services.Analytics.Behaviors
{
    public class GoogleAnalyticBehavior : IAnalyticService
    {
        public GoogleAnalyticBehavior()
        {
            Manager.Client.StartSession();
        }

        /// <summary>
        /// This overload sends nothing.
        /// </summary>
        public void LogEvent(string title)
        {
        }

        public void LogEvent(string title, Dictionary<string, string> parameters)
        {
            string action = title;
            string category = GetValue("action", parameters, string.Empty);
            string label = GetValue("label", parameters, string.Empty);
            // A missing "value" key becomes 1, and a non-numeric one makes int.Parse throw.
            int value = int.Parse(GetValue("value", parameters, "1"));

            // The title goes first, as the action, and the "action" entry goes second, as the
            // category.
            Manager.Client.SendEventHit(action, category, label, value, false);
        }

        public void LogTiming(string title, int time, Dictionary<string, string> parameters)
        {
            string category = GetValue("action", parameters, string.Empty);
            string label = GetValue("label", parameters, string.Empty);

            Manager.Client.SendUserTimingHit(title, category, time, label);
        }

        public void LogTransaction(Dictionary<string, string> parameters)
        {
            string id = GetValue("transaction_id", parameters, string.Empty);
            string name = GetValue("name", parameters, string.Empty);
            string sku = GetValue("sku", parameters, string.Empty);
            // A missing price becomes 0, and float.Parse reads the text in the current culture.
            float price = float.Parse(GetValue("price", parameters, "0"));
            string category = GetValue("category", parameters, string.Empty);
            string currencyCode = GetValue("currency", parameters, string.Empty);

            // The quantity is always sent as 1.
            Manager.Client.SendItemHit(id, name, sku, price, 1, category, currencyCode);
        }

        /// <summary>
        /// Returns the default when the dictionary is null or lacks the key; a key that is present
        /// but mapped to null returns null.
        /// </summary>
        private string GetValue(string key, Dictionary<string, string> parameters, string defaultValue = "")
        {
            string value = defaultValue;

            if (parameters != null && parameters.ContainsKey(key))
            {
                value = parameters[key];
            }

            return value;
        }
    }
}
