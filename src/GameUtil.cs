/*
 * Small shared helpers: a delayed call on game time, platform and network checks, and the
 * language code the texts use (the saved choice, else the device language).
 */
using System;
using System.Collections;
using UnityEngine;

public class GameUtil : Tack.SingletonMonoBehaviour<GameUtil> {
    public void wait(float sec, Action action) {
        StartCoroutine(_wait(sec, action));
    }

    private IEnumerator _wait(float sec, Action action) {
        yield return new WaitForSeconds(sec);
        action();
    }

    public static bool isAndroid() {
        return Application.platform == RuntimePlatform.Android;
    }

    public static bool isIOS() {
        return Application.platform == RuntimePlatform.IPhonePlayer;
    }

    public static bool isEditor() {
        return Application.isEditor;
    }

    public static bool isNetworkOnline() {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    // ja, en, zh_Hans, zh_Hant, kr, de
    public static string getLang() {
        string lang = SaveWrapper.getString(KeyDefine.SELECTED_LANG);
        if (!string.IsNullOrEmpty(lang)) {
            return lang;
        }
        switch (Application.systemLanguage) {
            case SystemLanguage.Japanese: return "ja";
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified: return "zh_Hans";
            case SystemLanguage.ChineseTraditional: return "zh_Hant";
            case SystemLanguage.Korean: return "kr";
            case SystemLanguage.German: return "de";
            default: return "en";
        }
    }
}
