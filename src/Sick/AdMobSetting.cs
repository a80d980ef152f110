/*
 * Holds the AdMob banner and interstitial IDs for iOS and Android, set in the Inspector, and
 * returns the ID for the running platform. On any other platform both getters return null.
 */
using UnityEngine;
using GoogleMobileAds.Api;

namespace Sick
{
  public class AdMobSetting : MonoBehaviour
  {
    /// <summary>
    /// Serializable, so the four IDs can be edited as one nested group in the Inspector.
    /// </summary>
    [System.Serializable]
    public class AccountParams {
      public string IOS_BANNER_ID;
      public string IOS_INTERSTITIAL_ID;
      public string AN_BANNER_ID;
      public string AN_INTERSTITIAL_ID;
    }
    public AccountParams account;

    public string getBannerId ()
    {
      if (GameUtil.isIOS ()) {
        return account.IOS_BANNER_ID;
      }
      if (GameUtil.isAndroid ()) {
        return account.AN_BANNER_ID;
      }
      return null;
    }

    public string getInterstitialId ()
    {
      if (GameUtil.isIOS ()) {
        return account.IOS_INTERSTITIAL_ID;
      }
      if (GameUtil.isAndroid ()) {
        return account.AN_INTERSTITIAL_ID;
      }
      return null;
    }
  }
}
