// Stands in for GoogleAnalyticsForApps (a Google Analytics Measurement Protocol client, global
// namespace). No server is reached: hits are recorded as "analytics: appview <screen>" and
// "analytics: event <category> <action> <label> <value>"; sessions are only counted.
using UnityEngine;

public class GoogleAnalyticsForApps
{
	public string ProfileId { get; }
	public string AppName { get; }
	public string AppVersion { get; }
	public int Sessions { get; private set; }

	public GoogleAnalyticsForApps(string profileId, string appName, string appVersion, MonoBehaviour owner)
	{
		ProfileId = profileId;
		AppName = appName;
		AppVersion = appVersion;
	}

	public void TrackSession(bool start) { if (start) Sessions++; }

	public void TrackAppview(string screen) { EngineHost.Record("analytics: appview " + screen); }

	public void TrackEvent(string category, string action, string label, int value)
	{
		EngineHost.Record("analytics: event " + category + " " + action + " " + label + " " + value);
	}
}
