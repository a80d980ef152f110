/*
 * Builds the app's local notification when commonExec runs. Existing notifications are cleared
 * first. The quit time and a "next gift" goal time are then saved, using the same delay the
 * notification uses. Only if the saved availability flag is set is a single notification
 * registered. The delay depends on how many notification gifts were already collected, minus any
 * wait time already recorded.
 */
using System;
using UnityEngine;
using System.Runtime.InteropServices;
using Tack;

namespace Sick {
public class LocalNotification : SingletonMonoBehaviour<LocalNotification> {
    [DllImport("__Internal")]
    private static extern float askNotificationPermission();

    public void commonExec() {
        // Clearing first keeps repeated calls from stacking duplicate notifications.
        Notification.ResetAllLocalNotifications();
        TimeClass.saveDateTime(KeyDefine.DATETIME_APP_QUIT, DateTime.Now);
        _setNextGiftTime();

        // The goal time is saved even when notifications are disabled, so gift timing works either
        // way.
        if (!SaveWrapper.getBool(KeyDefine.IS_LOCAL_NOTIFICATION_AVAILABLE)) {
            return;
        }
        _register();
    }

    public void showPermissionDialog() {
        // The native prompt is called only in iOS builds outside the editor.
        if (GameUtil.isIOS() && !GameUtil.isEditor()) {
            askNotificationPermission();
        }
        return;
    }

    private void _setNextGiftTime() {
        int addSeconds = _getAddSeconds();
        TimeClass.saveDateTime(KeyDefine.DATETIME_LN_GOAL, DateTime.Now.AddSeconds(addSeconds));
    }

    private void _register() {
        int counter = 0;
        double seconds = _getAddSeconds(1);
        // A notification is registered only for a positive delay. counter starts at 0, so it uses
        // id 0.
        if (seconds > 0) {
            Debug.Log("通知時間01：" + DateTime.Now.AddSeconds(seconds) + " 秒数は" + seconds);
            Notification.RegisterLocalNotification(counter++, seconds, _getMessage(1));
        }
    }

    private int _getAddSeconds(int index = 1) {
        int sec = 86400;
        int giftGotCount = SaveWrapper.getInt(KeyDefine.NOTIFICATION_GIFT_GOT_COUNT, 0);
        // The tiers by collected count are: under 2, 15 minutes; 2, 30 minutes; 3–4, 1 hour; 5–6,
        // 3 hours; 7–9, 6 hours; 10 or more, 23 hours. Every branch overwrites the initial 86400.
        if (giftGotCount >= 10) {
            sec = TimeClass.getSecondsByHours(23);
        }
        else if (giftGotCount >= 7) {
            sec = TimeClass.getSecondsByHours(6);
        }
        else if (giftGotCount >= 5) {
            sec = TimeClass.getSecondsByHours(3);
        }
        else if (giftGotCount >= 3) {
            sec = TimeClass.getSecondsByHours(1);
        }
        else if (giftGotCount >= 2) {
            sec = TimeClass.getSecondsByMinutes(30);
        }
        else {
            sec = TimeClass.getSecondsByMinutes(15);
        }

        // すでに経過している時間があれば、その分を引く
        int totalWaitSec = SaveWrapper.getInt(KeyDefine.TOTAL_WAIT_SEC, 0);
        // Wait time already accumulated is subtracted. For example, with the 1-hour tier and 600
        // seconds saved, the remaining delay is one hour minus 600 seconds, before getSafeSec.
        if (totalWaitSec > 0) {
            sec -= totalWaitSec;
        }
        sec = TimeClass.getSafeSec(sec);
        return sec;
    }

    private string _getMessage(int index) {
        string result = string.Empty;
        // The gift emoji is added to the message only on iOS. Any index other than 1 or 2 yields
        // an empty message.
        string GIFT_EMOJI = GameUtil.isIOS() ? "🎁" : string.Empty;
        switch (index) {
        case 1:
            result = StringManager.Instance.get("LN_MESSAGE01", GIFT_EMOJI);
            break;
        case 2:
            result = StringManager.Instance.get("LN_MESSAGE02", GIFT_EMOJI);
            break;
        }
        return result;
    }
}

}
