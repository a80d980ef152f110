// Stands in for the Google Mobile Ads (AdMob) Unity plugin, namespace GoogleMobileAds.Api:
// BannerView, InterstitialAd, AdRequest.Builder, AdSize, AdPosition, and the in-app purchase
// interface ICustomInAppPurchase / PurchaseResolutionType. No ad network here: it records what was
// requested and shown ("ad: banner loaded", "ad: interstitial shown", ...); an interstitial is
// loaded as soon as LoadAd is called, and Show raises OnAdClosed at once.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public enum AdPosition { Top }

	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public class AdRequest
	{
		public class Builder
		{
			readonly AdRequest request = new AdRequest();
			public AdRequest Build() => request;
		}
	}

	public class BannerView
	{
		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

		public void LoadAd(AdRequest request) { EngineHost.Record("ad: banner loaded"); }
		public void Hide() { EngineHost.Record("ad: banner hidden"); }
	}

	public class InterstitialAd
	{
		bool loaded;
		public event EventHandler<EventArgs> OnAdClosed;

		public InterstitialAd(string adUnitId) { }

		public void LoadAd(AdRequest request) { loaded = true; EngineHost.Record("ad: interstitial loaded"); }
		public bool IsLoaded() => loaded;

		public void Show()
		{
			if (!loaded) return;
			loaded = false;
			EngineHost.Record("ad: interstitial shown");
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}

		public void Destroy() { loaded = false; }
	}

	public enum PurchaseResolutionType
	{
		RESOLUTION_SUCCESS = 3,
	}

	public interface ICustomInAppPurchase
	{
		string ProductId { get; }
		void RecordResolution(PurchaseResolutionType resolution);
	}
}
