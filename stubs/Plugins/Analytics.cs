// Stand-in for the Google Analytics client (SA.Analytics.Google.Manager): there is no analytics
// server here, so each hit is printed with all its fields.
using System;

namespace SA.Analytics.Google
{
    public class AnalyticsClient
    {
        public void StartSession()
        {
            Console.WriteLine("[Analytics] session start");
        }

        public void SendEventHit(string category, string action, string label, int value, bool nonInteraction)
        {
            Console.WriteLine("[Analytics] event category=" + category + " action=" + action + " label=" + label + " value=" + value + " nonInteraction=" + nonInteraction);
        }

        public void SendUserTimingHit(string category, string variable, int time, string label)
        {
            Console.WriteLine("[Analytics] timing category=" + category + " variable=" + variable + " time=" + time + " label=" + label);
        }

        public void SendItemHit(string transactionId, string name, string sku, float price, int quantity, string category, string currencyCode)
        {
            Console.WriteLine("[Analytics] item transaction=" + transactionId + " name=" + name + " sku=" + sku + " price=" + price + " quantity=" + quantity + " category=" + category + " currency=" + currencyCode);
        }
    }

    public static class Manager
    {
        public static readonly AnalyticsClient Client = new AnalyticsClient();
    }
}
