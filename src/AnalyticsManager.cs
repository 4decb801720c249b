/*
 * Routes analytics calls to one provider chosen in the Inspector. Awake publishes the instance and
 * Start builds the provider. Every Log method then forwards its arguments unchanged, so logging
 * reaches a provider only after Start has run.
 */
using UnityEngine;

public class AnalyticsManager : MonoBehaviour 
{
	public enum AnalyticsSource
	{
		Google,
		Firebase,
		Unity
	}

	public static AnalyticsManager Instance;
	public AnalyticsSource source;
	IAnalytics analytics;


	void Awake()
	{
		Instance = this;
	}

	// Use this for initialization
	void Start () 
	{
		SetAnalyticsSource();
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	public void LogScreen(string name)
	{
		analytics.LogScreen(name);
	}

	public void LogEvent(string eventCategory,string eventAction,string eventLabel,long value = 1)
	{
		analytics.LogEvent(eventCategory,eventAction,eventLabel,value);
	}

	public void LogTransaction(string transID,string affiliation,double revenue,double tax,double shipping)
	{
		analytics.LogTransaction(transID,affiliation,revenue,tax,shipping);
	}

	public void LogItem(string transID,string name,string sku,string category,double price,long quantity,string currencyCode)
	{
		analytics.LogItem(transID,name,sku,category,price,quantity, currencyCode);
	}

	public void LogException(string exceptionDescription,bool isFatal)
	{
		analytics.LogException(exceptionDescription,isFatal);
	}

	public void LogSocial(string socialNetwork, string socialAction,string socialTarget)
	{
		analytics.LogSocial(socialNetwork, socialAction, socialTarget);
	}

	public void LogTiming(string timingCategory,long timingInterval,string timingName,string timingLabel)
	{
		analytics.LogTiming(timingCategory,timingInterval,timingName,timingLabel);
	}

	/// <summary>
	/// Only the Google choice creates a provider, initializing it with the GoogleAnalyticsV4 object
	/// found in the scene; the Firebase and Unity choices create none.
	/// </summary>
	void SetAnalyticsSource()
	{
		switch(source)
		{
		case AnalyticsSource.Google:
			analytics = new GoogleAnalytics();
			GoogleAnalyticsV4 googleAnalyticsV4 = (GoogleAnalyticsV4)FindObjectOfType(typeof(GoogleAnalyticsV4));
			SetSource(googleAnalyticsV4);
			break;
		case AnalyticsSource.Firebase:
			break;
		case AnalyticsSource.Unity:
			break;
		default:
			break;
		}
	}

	void SetSource(object analyticsSource)
	{
		// With no GoogleAnalyticsV4 in the scene, the provider stays created but uninitialized and
		// an error is logged.
		if(analyticsSource!=null)
		{
			analytics.Initialize(analyticsSource);
		}
		else
		{
			Debug.LogError("Error in initializing analytics");
		}
	}
}
