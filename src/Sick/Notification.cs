using System;
using UnityEngine;
using Area730.Notifications;

namespace Sick {
public class Notification : MonoBehaviour {
    public static void ResetAllLocalNotifications() {
        AndroidNotifications.cancelAll();
        AndroidNotifications.clearAll();
    }

    public static void RegisterLocalNotification(int id, double sec, string body) {
#if !UNITY_EDITOR
        SetAndroidLocalNotification(id, sec, body);
#endif
    }

    private static void SetIOSLocalNotification(double sec, string body) {
    }

    private static void SetAndroidLocalNotification(int id, double sec, string body) {
        TimeSpan time = new TimeSpan(0, 0, (int) sec);
        string APP_TITLE = StringManager.Instance.get("APP_TITLE");
        NotificationBuilder builder = new NotificationBuilder(id, APP_TITLE, body);
        builder.setTicker(body)
            .setTitle(APP_TITLE)
            .setBody(body)
            .setAlertOnlyOnce(true)
            .setDelay(time)
            .setAutoCancel(true)
            .setSound("notice")
            .setLargeIcon("ic_launcher")
            .setVibrate(new long[]{300, 200, 300, 200,});
        AndroidNotifications.scheduleNotification(builder.build());
    }
}
}
