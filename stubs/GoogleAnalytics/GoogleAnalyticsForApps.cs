// Stands in for GoogleAnalyticsForApps (a Google Analytics Measurement Protocol client, global
// namespace). No server is reached: hits are recorded as "analytics: appview <screen>" and
// "analytics: event <category> <action> <label> <value>"; sessions are not tracked.
using UnityEngine;

public class GoogleAnalyticsForApps
{
	public GoogleAnalyticsForApps(string profileId, string appName, string appVersion, MonoBehaviour owner) { }

	public void TrackSession(bool start) { }

	public void TrackAppview(string screen) { EngineHost.Record("analytics: appview " + screen); }

	public void TrackEvent(string category, string action, string label, int value)
	{
		EngineHost.Record("analytics: event " + category + " " + action + " " + label + " " + value);
	}
}
