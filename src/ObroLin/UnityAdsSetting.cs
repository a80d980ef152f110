/*
 * Holds the Unity Ads IDs for iOS and Android and returns the one for the running platform, or
 * null on any other platform.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

namespace ObroLin {
public class UnityAdsSetting : MonoBehaviour {

  [System.Serializable]
  public class MovieAccount {
    public string IOS_ID;
    public string AN_ID;
  }
  public MovieAccount movieAccount;

  public string getId() {
    if (GameUtil.isIOS ()) {
      return movieAccount.IOS_ID;
    }
    if (GameUtil.isAndroid ()) {
      return movieAccount.AN_ID;
    }
    return null;
  }
}
}
