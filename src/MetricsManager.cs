using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the metrics events of the session in the order they happened and logs each one.
/// </summary>
public class MetricsManager
{
	private static MetricsManager instance;
	
	private List<MetricsEvent> events = new List<MetricsEvent>();
	
	public static MetricsManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new MetricsManager();
			}
			return instance;
		}
	}
	
	public List<MetricsEvent> Events
	{
		get { return events; }
	}
	
	public void RecordMetricsEvent(MetricsEvent metricsEvent)
	{
		events.Add(metricsEvent);
		Debug.Log("Metrics: " + metricsEvent);
	}
}
