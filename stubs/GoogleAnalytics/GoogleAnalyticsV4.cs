// Stand-in for the Google Analytics V4 Unity plugin: each hit is written to the log instead of sent.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void LogScreen(string title) { Hit("screen", title); }
    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value) { Hit("event", eventCategory, eventAction, eventLabel, value); }
    public void LogTransaction(string transID, string affiliation, double revenue, double tax, double shipping) { Hit("transaction", transID, affiliation, revenue, tax, shipping); }
    public void LogItem(string transID, string name, string sku, string category, double price, long quantity, string currencyCode) { Hit("item", transID, name, sku, category, price, quantity, currencyCode); }
    public void LogException(string exceptionDescription, bool isFatal) { Hit("exception", exceptionDescription, isFatal); }
    public void LogSocial(string socialNetwork, string socialAction, string socialTarget) { Hit("social", socialNetwork, socialAction, socialTarget); }
    public void LogTiming(string timingCategory, long timingInterval, string timingName, string timingLabel) { Hit("timing", timingCategory, timingInterval, timingName, timingLabel); }

    static void Hit(string kind, params object[] values)
    {
        Debug.Log("Analytics " + kind + ": " + string.Join(", ", values));
    }
}
