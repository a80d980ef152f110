/*
 * Static helpers for Unity Ads. init starts the SDK with UNITY_ADS_ID, so that field must be set
 * first. canPlay checks platform support and readiness, and play shows a video and reports the
 * outcome.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

namespace ObroLin {
public class UnityAdsWrapper : MonoBehaviour {
  public static string UNITY_ADS_ID;

  //初期化(Awakeをゲーム起動時に呼び出すようにする)
  public static void init() {
    if (Advertisement.isSupported) {
      Advertisement.Initialize(UNITY_ADS_ID);
    }
  }

  //広告が再生可能かどうか
  public static bool canPlay() {
    if (Advertisement.isSupported && Advertisement.IsReady()) {
      return true;
    }
    return false;
  }

  public static void play(System.Action<bool> callback) {
    ShowOptions op = new ShowOptions();
    // Only a Finished result gives true; a skipped or failed view gives false.
    op.resultCallback = delegate(ShowResult res) {
      if (res == ShowResult.Finished) {
        callback(true);
      } else {
        callback(false);
      }
    };
    Advertisement.Show(null, op);
  }
}
}
