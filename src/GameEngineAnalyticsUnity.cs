/*
 * Passes game analytics straight to Unity Analytics through a singleton: custom events, with or
 * without data, and purchase transactions, with no checks or buffering.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class GameEngineAnalyticsUnity : GameEngineSingleton<GameEngineAnalyticsUnity>
{
	void Awake ()
	{
	}

	void Start()
	{

	}
	public void LogEvent(string eventName, IDictionary<string,object> eventData)
	{
		global::UnityEngine.Analytics.Analytics.CustomEvent(eventName, eventData);
	}
	public void LogEvent(string eventName)
	{
		// Same event call, but with no parameter dictionary.
		global::UnityEngine.Analytics.Analytics.CustomEvent(eventName, null);
	}
	public void TrackTransaction(string productId, decimal price, string currency, string receipt, string signature)
	{
		global::UnityEngine.Analytics.Analytics.Transaction(productId, price, currency, receipt, signature);
	}
}
