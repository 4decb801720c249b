/// <summary>
/// Analytics sink: Initialize receives an untyped source object, and the remaining calls log
/// screens, categorized events with a long value, transactions and their line items, exceptions
/// flagged fatal or not, social actions, and timings.
/// </summary>
public interface IAnalytics
{
    // Methods
    void Initialize(object analyticsSource);

    void LogScreen(string name);

    void LogEvent(string eventCategory, string eventAction, string eventLabel, long value);

    void LogTransaction(string transID, string affiliation, double revenue, double tax, double shipping);

    void LogItem(string transID, string name, string sku, string category, double price, long quantity, string currencyCode);

    void LogException(string exceptionDescription, bool isFatal);

    void LogSocial(string socialNetwork, string socialAction, string socialTarget);

    void LogTiming(string timingCategory, long timingInterval, string timingName, string timingLabel);
}
