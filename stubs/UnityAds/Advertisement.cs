// Stands in for Unity Ads (namespace UnityEngine.Advertisements): Advertisement.isSupported,
// Initialize, IsReady (true once initialized), Show(placement, ShowOptions) which records
// "ad: video shown" and answers the result callback with ShowResult.Finished at once.
// Tests may set isInitialized back to false (internal setter) for a video that is not ready.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		static Advertisement() { EngineHost.OnReset += () => isInitialized = false; }

		public static bool isSupported => true;
		public static bool isInitialized { get; internal set; }

		public static void Initialize(string gameId, bool testMode = false)
		{
			isInitialized = true;
			EngineHost.Record("ad: unity ads initialized");
		}

		public static bool IsReady(string placementId = null) => isInitialized;

		public static void Show(string placementId = null, ShowOptions showOptions = null)
		{
			if (!isInitialized) { showOptions?.resultCallback?.Invoke(ShowResult.Failed); return; }
			EngineHost.Record("ad: video shown" + (placementId == null ? "" : " " + placementId));
			showOptions?.resultCallback?.Invoke(ShowResult.Finished);
		}
	}
}
