/*
 * Shows an AdMob banner at the top of the screen and a full-screen interstitial, and shows neither
 * once the saved remove-ads flag is set. Start stores the static instance and, unless ads were
 * removed, requests both ads. DisplayInterstitial is the static entry point and goes through that
 * instance, so Start must already have run. Each closed interstitial is destroyed and replaced by
 * a new request, so one is loading for the next call.
 */
using UnityEngine;
using GoogleMobileAds.Api;

namespace Sick
{
  public class AdMobManager : MonoBehaviour
  {
    public delegate void CallBack ();

    private InterstitialAd interstitial;
    private AdRequest request;
    private static AdMobManager instance;

    public string Android_Banner;
    public string Android_Interstitial;
    public string ios_Banner;
    public string ios_Interstitial;

    /// <summary>
    /// Holds only the callback from the most recent displayInterstitial call.
    /// </summary>
    private CallBack callback;
    private BannerView bannerView;

    public AdMobManager () { }

    private void Start ()
    {
      instance = this;

      if (SaveWrapper.getBool (KeyDefine.IS_PURCHASED_REMOVE_ADS, false)) {
        Debug.Log ("課金済みのため、バナー広告を非表示、インターステシャルは準備しない");
        return;
      }

      RequestBanner ();
      RequestInterstitial ();
    }

    public void RequestBanner()
    {
      this.bannerView = new BannerView( Android_Banner, AdSize.SmartBanner, AdPosition.Top );

      this.request = new AdRequest.Builder ().Build();
      this.bannerView.LoadAd( this.request );
    }

    public void hideBanner()
    {
      this.bannerView.Hide();
    }

    public void RequestInterstitial()
    {
      this.interstitial = new InterstitialAd( Android_Interstitial );
      // The handler re-enters RequestInterstitial, so every close sets up a fresh ad object with
      // its own handler.
      this.interstitial.OnAdClosed += (sender, args) =>
      {
        this.interstitial.Destroy();
        this.RequestInterstitial();
      };

      this.request = new AdRequest.Builder ().Build();
      this.interstitial.LoadAd( this.request );
    }

    public static void DisplayInterstitial (CallBack cb = null)
    {
      // With ads removed, the callback still runs at once, so the caller's flow carries on without
      // an ad.
      if (SaveWrapper.getBool (KeyDefine.IS_PURCHASED_REMOVE_ADS, false)) {
        Debug.Log ("課金済みのため、インターステシャル広告は非表示");
        if (cb != null) {
          cb ();
        }
        return;
      }
      instance.displayInterstitial (cb);
    }

    private void displayInterstitial (CallBack cb = null)
    {
      this.callback = cb;

      // The callback runs in both branches, so a caller still continues when no ad has loaded yet.
      if(this.interstitial.IsLoaded())
      {
        this.interstitial.Show();

        if (this.callback != null)
        {
          this.callback ();
        }
      }else{

        if (this.callback != null)
        {
          this.callback ();
        }
      }
    }
  }
}
