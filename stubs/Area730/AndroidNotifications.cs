// Stands in for Area730's Android local notifications plugin (namespace Area730.Notifications):
// NotificationBuilder's fluent setters and build(), AndroidNotifications.scheduleNotification,
// cancelAll and clearAll. Nothing reaches a device: the scheduled notifications are kept in a list
// and recorded as "notification scheduled: <title> / <body> in <N>s".
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Area730.Notifications
{
	public class Notification
	{
		public int ID;
		public string Title, Body, Ticker, SoundName, LargeIcon;
		public TimeSpan Delay;
		public bool AutoCancel, AlertOnlyOnce;
		public long[] VibratePattern;
	}

	public class NotificationBuilder
	{
		readonly Notification n;

		public NotificationBuilder(int id, string title, string body)
		{
			n = new Notification { ID = id, Title = title, Body = body, Ticker = body };
		}

		public NotificationBuilder setTicker(string ticker) { n.Ticker = ticker; return this; }
		public NotificationBuilder setTitle(string title) { n.Title = title; return this; }
		public NotificationBuilder setBody(string body) { n.Body = body; return this; }
		public NotificationBuilder setAlertOnlyOnce(bool flag) { n.AlertOnlyOnce = flag; return this; }
		public NotificationBuilder setDelay(TimeSpan delay) { n.Delay = delay; return this; }
		public NotificationBuilder setAutoCancel(bool flag) { n.AutoCancel = flag; return this; }
		public NotificationBuilder setSound(string name) { n.SoundName = name; return this; }
		public NotificationBuilder setLargeIcon(string name) { n.LargeIcon = name; return this; }
		public NotificationBuilder setVibrate(long[] pattern) { n.VibratePattern = pattern; return this; }
		public Notification build() => n;
	}

	public static class AndroidNotifications
	{
		static readonly List<Notification> scheduled = new List<Notification>();
		static AndroidNotifications() { EngineHost.OnReset += scheduled.Clear; }

		public static void scheduleNotification(Notification notification)
		{
			scheduled.RemoveAll(x => x.ID == notification.ID);
			scheduled.Add(notification);
			EngineHost.Record("notification scheduled: " + notification.Title + " / " + notification.Body + " in " + (long)notification.Delay.TotalSeconds + "s");
		}

		public static void cancelAll()
		{
			if (scheduled.Count > 0) EngineHost.Record("notifications cancelled: " + scheduled.Count);
			scheduled.Clear();
		}

		// Clears notifications already shown in the tray: there is no tray here.
		public static void clearAll() { }
	}
}
