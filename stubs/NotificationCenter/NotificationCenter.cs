// Stands in for the community NotificationCenter script (Unify wiki), global namespace:
// NotificationCenter.DefaultCenter, AddObserver, PostNotification and the nested Notification.
// A post calls the method named like the notification on each observer component itself (private
// or public, with the Notification when the method takes one parameter, else with none), in the
// order the observers were added; destroyed observers are skipped and dropped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class NotificationCenter
{
	public class Notification
	{
		public Component sender;
		public string name;
		public Hashtable data;

		public Notification(Component aSender, string aName, Hashtable aData = null)
		{
			sender = aSender;
			name = aName;
			data = aData;
		}
	}

	static NotificationCenter defaultCenter;
	static NotificationCenter() { EngineHost.OnReset += () => defaultCenter = null; }
	public static NotificationCenter DefaultCenter => defaultCenter ??= new NotificationCenter();

	readonly Dictionary<string, List<Component>> observers = new Dictionary<string, List<Component>>();
	static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

	public void AddObserver(Component observer, string name)
	{
		if (string.IsNullOrEmpty(name)) { Debug.LogWarning("NotificationCenter: null name given to AddObserver"); return; }
		if (!observers.TryGetValue(name, out var list)) observers[name] = list = new List<Component>();
		if (!list.Exists(o => ReferenceEquals(o, observer))) list.Add(observer);
	}

	public void PostNotification(Component aSender, string aName, Hashtable aData = null) =>
		PostNotification(new Notification(aSender, aName, aData));

	public void PostNotification(Notification n)
	{
		if (!observers.TryGetValue(n.name, out var list)) return;
		foreach (var observer in list.ToArray())
		{
			if (observer == null) continue;
			var m = Find(observer.GetType(), n.name);
			if (m == null) { Debug.LogWarning("NotificationCenter: " + observer.GetType().Name + " has no method " + n.name); continue; }
			try { m.Invoke(observer, m.GetParameters().Length == 1 ? new object[] { n } : null); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		}
		list.RemoveAll(o => o == null);
	}

	// Most-derived type first; a one-parameter (Notification) overload wins over a parameterless one.
	static MethodInfo Find(Type type, string name)
	{
		if (methods.TryGetValue((type, name), out var found)) return found;
		for (var t = type; t != null && found == null; t = t.BaseType)
		{
			foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (m.Name != name) continue;
				var ps = m.GetParameters();
				if (ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(typeof(Notification))) { found = m; break; }
				if (ps.Length == 0) found = m;
			}
		}
		return methods[(type, name)] = found;
	}
}
