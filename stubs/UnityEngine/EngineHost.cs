// Stand-in for the Unity engine's host side (no Unity member: the player and the tests drive it):
// configuration, event record, scenes and prefabs, the frame loop and lifecycle messages,
// coroutines, deferred destroys and input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

public static class EngineHost {
	// ---- configuration and records ----
	static string dataPath = Path.GetFullPath("player-data");
	/// <summary>Application.persistentDataPath; the PlayerPrefs file is DataPath/PlayerPrefs.txt.</summary>
	public static string DataPath { get => dataPath; set { dataPath = value; PlayerPrefs.Unload(); } }
	public static string ResourcesPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
	public static Action<string> LogSink = Console.Error.WriteLine;
	public static Action<string> EventSink = Console.WriteLine;
	public static List<string> Events { get; } = new List<string>();
	/// <summary>Exceptions thrown by scripts (caught and logged, as Unity does), since Reset.</summary>
	public static List<Exception> Exceptions { get; } = new List<Exception>();
	/// <summary>Run at the end of Reset, so other stand-ins can clear their static state.</summary>
	public static event Action OnReset;
	public static void Record(string evt) { Events.Add(evt); EventSink?.Invoke(evt); }

	// ---- scenes and prefabs ----
	static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
	static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
	static readonly Dictionary<string, GameObject> builtPrefabs = new Dictionary<string, GameObject>();
	internal static readonly List<GameObject> live = new List<GameObject>();
	internal static int prefabMode;
	internal static bool building;
	internal static string activeScene = "", pendingScene;
	internal static readonly List<string> pendingShots = new List<string>();
	static readonly List<(Object obj, float at)> pendingDestroys = new List<(Object, float)>();
	internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

	public static void RegisterScene(string name, Action build) => scenes[name] = build;
	public static void RegisterPrefab(string path, Func<GameObject> build) { prefabs[path] = build; builtPrefabs.Remove(path); }
	public static GameObject MakePrefab(Func<GameObject> build) {
		prefabMode++;
		try { return build(); } finally { prefabMode--; }
	}
	internal static GameObject GetPrefab(string path) {
		if (builtPrefabs.TryGetValue(path, out var p)) return p;
		if (!prefabs.TryGetValue(path, out var build)) return null;
		p = MakePrefab(build);
		if (p != null && p.name == "New Game Object") p.name = Path.GetFileName(path);
		return builtPrefabs[path] = p;
	}
	public static IEnumerable<GameObject> AllObjects => live.Where(g => !g.destroyed).ToArray();
	public static string ActiveSceneName => activeScene;

	/// <summary>Immediate load: destroys the objects not kept by DontDestroyOnLoad, builds, then Awakes.</summary>
	public static void LoadScene(string name) {
		if (!scenes.TryGetValue(name, out var build)) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings"); return; }
		foreach (var go in live.ToArray()) if (!go.destroyed && go.transform.parentT == null && !go.dontDestroy) DestroyNow(go, true);
		building = true;
		try { build(); } catch (Exception e) { LogException(e); } finally { building = false; }
		activeScene = name;
		foreach (var go in live.ToArray())
			if (!go.destroyed && go.activeInHierarchy) foreach (var c in go.comps.ToArray()) Wake(c);
		Record("scene loaded: " + name);
	}

	// ---- frame loop ----
	public static bool QuitRequested { get; internal set; }
	public static void Run(float seconds) {
		int frames = (int)Math.Round(seconds / Time.deltaTime);
		for (int i = 0; i < frames && !QuitRequested; i++) Step();
	}
	/// <summary>One frame: Starts, Update, coroutines, LateUpdate, end of frame, scene load, Destroys.</summary>
	public static void Step() {
		Time.frameCount++;
		// Time runs at a fixed 60 frames a second from the frame count. In Unity, Time.time
		// follows the real duration of each frame.
		Time.time = (float)(Time.frameCount / 60.0);
		for (int round = 0; round < 10 && RunStarts(); round++) { }
		// This loop never sends FixedUpdate. Unity calls FixedUpdate on its own physics time step.
		Broadcast("Update");
		RunCoroutines(false);
		Broadcast("LateUpdate");
		RunCoroutines(true);
		if (pendingShots.Count > 0) {
			// Each requested screenshot is a blank transparent PNG of screen size. Unity's screen
			// capture writes the rendered frame.
			var png = Png.Blank(Screen.width, Screen.height);
			foreach (var f in pendingShots.ToArray()) {
				try { var path = Path.Combine(DataPath, f); Directory.CreateDirectory(Path.GetDirectoryName(path)); File.WriteAllBytes(path, png); }
				catch (Exception e) { LogException(e); }
			}
			pendingShots.Clear();
		}
		foreach (var go in live.ToArray())
			if (!go.destroyed && go.activeInHierarchy && go.GetComponent<Camera>() is Camera cam && cam.enabled)
				foreach (var c in go.comps.ToArray()) if (c is MonoBehaviour mb && mb.awoken && mb.enabled) Call(mb, "OnPostRender");
		// A scene requested during the frame loads here at its end, after LateUpdate and
		// OnPostRender, and its objects are awoken at once. In Unity, SceneManager.LoadScene
		// completes in the next frame.
		if (pendingScene != null) { var s = pendingScene; pendingScene = null; LoadScene(s); }
		// Queued destroys run only after the whole frame, including OnPostRender and a scene load.
		// Unity destroys objects after the current Update loop but before rendering.
		for (int round = 0; round < 10; round++) {
			var due = pendingDestroys.Where(p => p.at <= Time.time).ToList();
			if (due.Count == 0) break;
			pendingDestroys.RemoveAll(p => p.at <= Time.time);
			foreach (var p in due) DestroyNow(p.obj, true);
		}
	}

	static bool RunStarts() {
		bool any = false;
		foreach (var go in live.ToArray())
			foreach (var c in go.comps.ToArray())
				if (c is MonoBehaviour mb && mb.awoken && !mb.started && !mb.destroyed && mb.enabled && go.activeInHierarchy) {
					mb.started = any = true;
					Call(mb, "Start");
				}
		return any;
	}
	static void Broadcast(string message) {
		foreach (var go in live.ToArray())
			foreach (var c in go.comps.ToArray())
				if (c is MonoBehaviour mb && mb.started && !mb.destroyed && mb.enabled && go.activeInHierarchy) Call(mb, message);
	}

	// ---- messages ----
	static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
	/// <summary>Private or public instance method of the most-derived type, else of its bases.</summary>
	internal static MethodInfo FindMethod(Type type, string name) {
		if (methods.TryGetValue((type, name), out var m)) return m;
		for (var t = type; t != null && m == null; t = t.BaseType)
			m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
				.Where(x => x.Name == name && !x.IsGenericMethodDefinition).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
		return methods[(type, name)] = m;
	}
	/// <summary>Calls a message on a component by reflection, with args if the method takes them; returns false if it has none.</summary>
	internal static bool Call(Component c, string name, params object[] args) {
		var m = FindMethod(c.GetType(), name);
		if (m == null) return false;
		int n = m.GetParameters().Length;
		if (n != 0 && n != args.Length) return false;
		try {
			var r = m.Invoke(c, n == 0 ? null : args);
			if (r is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
		} catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
		return true;
	}
	internal static void LogException(Exception e) { Exceptions.Add(e); Debug.LogException(e); }

	// ---- lifecycle ----
	internal static void OnComponentAdded(Component c) {
		if (!c.go.asset && !building && c.go.activeInHierarchy) Wake(c);
	}
	static void Wake(Component c) {
		if (c.awoken || c.destroyed) return;
		c.awoken = true;
		c.EngineAwake();
		Call(c, "Awake");
		SetEnableState(c, true);
	}
	static void SetEnableState(Component c, bool on) {
		if (!(c is Behaviour b) || !b.awoken || b.destroyed) return;
		on = on && b.enabled && b.gameObject.activeInHierarchy;
		if (on == b.enableSent) return;
		b.enableSent = on;
		if (on) { b.EngineEnable(); Call(b, "OnEnable"); } else Call(b, "OnDisable");
	}
	/// <summary>Awake (or OnEnable) for every component of the active part of the tree.</summary>
	internal static void WakeTree(GameObject root) {
		if (root.asset || building || !root.activeInHierarchy) return;
		foreach (var go in root.Descendants(false).ToArray())
			foreach (var c in go.comps.ToArray()) if (!c.awoken) Wake(c); else SetEnableState(c, true);
	}
	static void SleepTree(GameObject root) {
		foreach (var go in root.Descendants(true).ToArray())
			foreach (var c in go.comps.ToArray()) SetEnableState(c, false);
		foreach (var co in coroutines) if (!co.owner || !co.owner.gameObject.activeInHierarchy) co.done = true;
	}
	internal static void OnEnabledChanged(Behaviour b) {
		if (b.go != null && !b.go.asset && !building) SetEnableState(b, b.enabled);
	}
	internal static void SetActive(GameObject go, bool value) {
		if (go.active == value || go.destroyed) return;
		bool was = go.activeInHierarchy;
		go.active = value;
		ActivationChanged(go, was);
	}
	static void ActivationChanged(GameObject go, bool was) {
		if (go.asset || building) return;
		bool now = go.activeInHierarchy;
		if (!was && now) WakeTree(go);
		else if (was && !now) SleepTree(go);
	}
	internal static void Reparent(Transform t, Transform p, bool worldStays, bool activation = true) {
		if (t.parentT == p) return;
		if (p != null && p.IsChildOf(t)) { Debug.LogError("Cannot make a transform a child of itself"); return; }
		var world = t.position;
		bool was = t.gameObject.activeInHierarchy;
		t.parentT?.children.Remove(t);
		t.parentT = p;
		p?.children.Add(t);
		if (worldStays) t.position = world;
		if (activation) ActivationChanged(t.gameObject, was);
	}

	// ---- destroy ----
	internal static void QueueDestroy(Object obj, float delay) {
		if (ReferenceEquals(obj, null) || obj.destroyed) return;
		pendingDestroys.Add((obj, Time.time + Math.Max(0, delay)));
	}
	internal static void DestroyNow(Object obj, bool messages) {
		if (ReferenceEquals(obj, null) || obj.destroyed) return;
		if (obj is GameObject go) {
			foreach (var ch in go.transform.children.ToArray()) DestroyNow(ch.gameObject, messages);
			foreach (var c in go.comps.ToArray()) if (!(c is Transform)) DestroyNow(c, messages);
			go.transform.parentT?.children.Remove(go.transform);
			go.transform.parentT = null;
			go.transform.destroyed = go.destroyed = true;
			live.Remove(go);
		} else if (obj is Component c) {
			if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
			if (messages && c.awoken && !c.go.asset) { SetEnableState(c, false); Call(c, "OnDestroy"); }
			c.destroyed = true;
			c.go.comps.Remove(c);
		} else obj.destroyed = true;
		if (obj is Component || obj is GameObject) foreach (var co in coroutines) if (!co.owner) co.done = true;
	}

	// ---- coroutines ----
	internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
		var co = new Coroutine { owner = owner, root = routine };
		co.stack.Push(routine);
		coroutines.Add(co);
		Advance(co);
		return co;
	}
	static void Advance(Coroutine co) {
		while (!co.done) {
			if (co.stack.Count == 0) { co.done = true; return; }
			var e = co.stack.Peek();
			bool more;
			try { more = e.MoveNext(); } catch (Exception ex) { LogException(ex); co.done = true; return; }
			if (!more) { co.stack.Pop(); continue; }
			var y = e.Current;
			co.yieldFrame = Time.frameCount;
			co.wait = y;
			if (y is WaitForSeconds w) co.until = Time.time + w.seconds;
			else if (y is Coroutine sub) { if (sub.done) continue; }
			else if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
			else if (!(y is WaitForEndOfFrame)) co.wait = null;
			return;
		}
	}
	static void RunCoroutines(bool endOfFrame) {
		foreach (var co in coroutines.ToArray()) {
			if (co.done) continue;
			if (!co.owner || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
			bool ready = co.wait is WaitForEndOfFrame ? endOfFrame
				: !endOfFrame && (co.wait is Coroutine sub ? sub.done
				: co.yieldFrame < Time.frameCount && (!(co.wait is WaitForSeconds) || Time.time >= co.until - 1e-5f));
			if (ready) Advance(co);
		}
		coroutines.RemoveAll(c => c.done);
	}

	// ---- input and host messages ----
	public static void MouseDown(GameObject target, Vector3 screenPos) { Input.SetMouse(screenPos, true); SendTo(target, "OnMouseDown"); }
	/// <summary>
	/// Mouse messages go straight to the given object, with no collider or raycast check. MouseDrag
	/// sends OnMouseDrag once per call. Unity sends these messages to the collider under the
	/// pointer and repeats OnMouseDrag every frame the button is held.
	/// </summary>
	public static void MouseDrag(GameObject target, Vector3 screenPos) { Input.mousePosition = screenPos; SendTo(target, "OnMouseDrag"); }
	public static void MouseUp(GameObject target, Vector3 screenPos) { Input.SetMouse(screenPos, false); SendTo(target, "OnMouseUp"); }
	static void SendTo(GameObject target, string message) {
		if (target && target.activeInHierarchy) foreach (var c in target.comps.ToArray()) if (c.awoken) Call(c, message);
	}
	public static void SetKey(KeyCode key, bool down) => Input.SetKey(key, down);
	/// <summary>Sends a message to every live awake component of active objects, e.g. ("OnApplicationPause", true).</summary>
	public static void SendToAll(string message, params object[] args) {
		foreach (var go in live.ToArray())
			if (!go.destroyed && go.activeInHierarchy) foreach (var c in go.comps.ToArray()) if (c.awoken && !c.destroyed) Call(c, message, args);
	}
	/// <summary>Presses the Button on target as a tap would: only if active, enabled and interactable.</summary>
	public static bool Press(GameObject target) {
		var b = target ? target.GetComponent<UI.Button>() : null;
		if (b == null || !b.isActiveAndEnabled || !b.interactable) return false;
		try { b.onClick.Invoke(); } catch (Exception e) { LogException(e); }
		return true;
	}

	/// <summary>Tests: destroys every object (no messages), time 0, clears records, coroutines, caches, input and settables.</summary>
	public static void Reset() {
		foreach (var go in live.ToArray()) DestroyNow(go, false);
		live.Clear(); pendingDestroys.Clear(); coroutines.Clear(); pendingShots.Clear(); builtPrefabs.Clear();
		pendingScene = null; activeScene = ""; building = false; prefabMode = 0; QuitRequested = false;
		Time.time = 0; Time.frameCount = 0;
		Events.Clear(); Exceptions.Clear();
		PlayerPrefs.Unload(); Resources.cache.Clear(); Input.Clear(); Application.ResetDefaults(); Social.Clear();
		OnReset?.Invoke();
	}
}
}
