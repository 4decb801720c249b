/*
 * Adapts GoogleAnalyticsV4 to IAnalytics by forwarding each call with its arguments unchanged.
 */
using UnityEngine;

public class GoogleAnalytics : IAnalytics {

    private GoogleAnalyticsV4 gav4;

    /// <summary>
    /// Must run before any Log call. A source of another type throws InvalidCastException, and a
    /// null source leaves gav4 null, so later calls throw NullReferenceException.
    /// </summary>
    public void Initialize(object analyticsSource)
    {
        gav4 = (GoogleAnalyticsV4)analyticsSource;
    }

    public void LogScreen(string name)
    {
        gav4.LogScreen(name);
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        gav4.LogEvent(eventCategory, eventAction, eventLabel, value);
    }

    public void LogTransaction(string transID, string affiliation, double revenue, double tax, double shipping)
    {
        gav4.LogTransaction(transID, affiliation, revenue, tax, shipping);
    }

    public void LogItem(string transID, string name, string sku, string category, double price, long quantity, string currencyCode)
    {
        gav4.LogItem(transID, name, sku, category, price, quantity, currencyCode);
    }

    public void LogException(string exceptionDescription, bool isFatal)
    {
        gav4.LogException(exceptionDescription, isFatal);
    }

    public void LogSocial(string socialNetwork, string socialAction, string socialTarget)
    {
        gav4.LogSocial(socialNetwork, socialAction, socialTarget);
    }

    public void LogTiming(string timingCategory, long timingInterval, string timingName, string timingLabel)
    {
        gav4.LogTiming(timingCategory, timingInterval, timingName, timingLabel);
    }
}
