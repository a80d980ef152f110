// Stand-in for the Unity engine's object model members that the game's scripts call:
// Object (fake null, Instantiate, Destroy), GameObject, Component, Behaviour, MonoBehaviour,
// Transform/RectTransform, coroutine yield instructions and the inspector attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

public class Object {
	static int nextId;
	readonly int id = ++nextId;
	string _name = "";
	internal bool destroyed;
	public virtual string name { get => _name; set => _name = value; }

	static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
	public static implicit operator bool(Object o) => !IsNull(o);
	public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
	public static bool operator !=(Object a, Object b) => !(a == b);
	public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
	public override int GetHashCode() => id;
	public override string ToString() => name + " (" + GetType().FullName + ")";

	public static void Destroy(Object obj) => EngineHost.QueueDestroy(obj, 0f);
	public static void DontDestroyOnLoad(Object obj) {
		var go = obj as GameObject ?? (obj as Component)?.gameObject;
		// Unity applies DontDestroyOnLoad only to root objects and warns otherwise. This stub
		// instead flags the root of the hierarchy, so a child's whole tree survives.
		if (go) go.transform.root.gameObject.dontDestroy = true;
	}
	public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
	public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
	public static Object[] FindObjectsOfType(Type type) {
		var r = new List<Object>();
		foreach (var go in EngineHost.live)
			if (!go.destroyed && go.activeInHierarchy) {
				if (type.IsInstanceOfType(go)) r.Add(go);
				foreach (var c in go.comps) if (type.IsInstanceOfType(c)) r.Add(c);
			}
		return r.ToArray();
	}

	public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, null, false, position, rotation);
	public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, null, null);
	public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, null, false, position, rotation);
	internal Object CloneShallow() => (Object)MemberwiseClone();
}

public sealed class GameObject : Object {
	internal readonly List<Component> comps = new List<Component>();
	internal bool active = true, asset, dontDestroy;
	readonly Transform _transform;
	public string tag { get; set; } = "Untagged";

	public GameObject(string name, params Type[] components) {
		this.name = name;
		asset = EngineHost.prefabMode > 0;
		// Every GameObject gets a RectTransform here, so the cast in Graphic.rectTransform
		// succeeds. Unity gives a plain Transform unless RectTransform is among the requested
		// components.
		_transform = new RectTransform();
		Attach(_transform);
		if (!asset) EngineHost.live.Add(this);
		foreach (var t in components) AddComponent(t);
	}
	internal void Attach(Component c) { c.go = this; comps.Add(c); }

	public Transform transform => _transform;
	public GameObject gameObject => this;
	public bool activeSelf => active;
	public bool activeInHierarchy => active && !destroyed && (_transform.parentT == null || _transform.parentT.gameObject.activeInHierarchy);
	public void SetActive(bool value) => EngineHost.SetActive(this, value);

	public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
	public Component AddComponent(Type type) {
		var c = (Component)Activator.CreateInstance(type, true);
		Attach(c);
		EngineHost.OnComponentAdded(c);
		return c;
	}

	public T GetComponent<T>() { foreach (var c in comps) if (c is T t) return t; return default; }
	public Component GetComponent(Type type) { foreach (var c in comps) if (type.IsInstanceOfType(c)) return c; return null; }
	public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
	public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Descendants(includeInactive).SelectMany(g => g.comps.OfType<T>()).ToArray();
	public T GetComponentInParent<T>() {
		for (var t = _transform; t != null; t = t.parentT) if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent<T>() is T r && r != null) return r;
		return default;
	}
	internal IEnumerable<GameObject> Descendants(bool includeInactive) {
		if (!includeInactive && !activeInHierarchy) yield break;
		yield return this;
		foreach (var ch in _transform.children.ToArray()) foreach (var g in ch.gameObject.Descendants(includeInactive)) yield return g;
	}
	/// <summary>Name, or "A/B" path; active scene objects only.</summary>
	public static GameObject Find(string name) {
		if (name == null) return null;
		bool rooted = name.StartsWith("/");
		var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
		foreach (var go in EngineHost.live.ToArray()) {
			if (go.destroyed || go.name != parts[0] || !go.activeInHierarchy) continue;
			if (parts.Length == 1) return go;
			if (rooted && go._transform.parentT != null) continue;
			var t = go._transform.Find(parts[1]);
			if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
		}
		return null;
	}
	/// <summary>
	/// An unknown tag gives an empty array here, whereas Unity throws for a tag that is not
	/// defined.
	/// </summary>
	public static GameObject[] FindGameObjectsWithTag(string tag) => EngineHost.live.Where(g => !g.destroyed && g.tag == tag && g.activeInHierarchy).ToArray();
}

public class Component : Object {
	internal GameObject go;
	internal bool awoken;
	public GameObject gameObject => go;
	public Transform transform => go?.transform;
	public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }
	public T GetComponent<T>() => go.GetComponent<T>();
	public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
	public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
	// engine-side hooks (not Unity messages): run when the component wakes / gets enabled
	internal virtual void EngineAwake() { }
	internal virtual void EngineEnable() { }
}

public class Behaviour : Component {
	[SerializeField] bool m_Enabled = true;
	internal bool enableSent;
	public bool enabled { get => m_Enabled; set { if (m_Enabled != value) { m_Enabled = value; EngineHost.OnEnabledChanged(this); } } }
	public bool isActiveAndEnabled => m_Enabled && go != null && go.activeInHierarchy;
}

public class MonoBehaviour : Behaviour {
	internal bool started;
	public Coroutine StartCoroutine(IEnumerator routine) {
		if (routine == null) return null;
		if (!gameObject.activeInHierarchy) {
			Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
			return null;
		}
		return EngineHost.StartCoroutine(this, routine);
	}
}

public class Transform : Component, IEnumerable {
	internal Transform parentT;
	internal readonly List<Transform> children = new List<Transform>();
	[SerializeField] Vector3 m_LocalPosition;
	[SerializeField] Quaternion m_LocalRotation = Quaternion.identity;
	[SerializeField] Vector3 m_LocalScale = Vector3.one;

	public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
	/// <summary>parent's position + localPosition (parent rotation and scale are ignored).</summary>
	public Vector3 position {
		// Unity also applies the parent's rotation and scale, so results match Unity only while
		// every ancestor has identity rotation and unit scale.
		get => parentT == null ? m_LocalPosition : parentT.position + m_LocalPosition;
		set => m_LocalPosition = parentT == null ? value : value - parentT.position;
	}
	/// <summary>
	/// This is the local rotation. Unity's rotation is the world rotation including all parents, so
	/// the two agree only for roots or under unrotated parents.
	/// </summary>
	public Quaternion rotation { get => m_LocalRotation; set => m_LocalRotation = value; }
	public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }

	public Transform parent { get => parentT; set => SetParent(value, true); }
	public Transform root => parentT == null ? this : parentT.root;
	public void SetParent(Transform p, bool worldPositionStays) => EngineHost.Reparent(this, p, worldPositionStays);
	public int childCount => children.Count;
	public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.parentT) if (t == p) return true; return false; }
	public void SetSiblingIndex(int index) {
		if (parentT == null) return;
		var l = parentT.children; l.Remove(this); l.Insert(Math.Clamp(index, 0, l.Count), this);
	}
	/// <summary>Child by name or "a/b" path, inactive children included.</summary>
	public Transform Find(string path) => path == null ? null : path == "" ? this : FindPath(this, path.Split('/'), 0);
	public Transform FindChild(string path) => Find(path);
	static Transform FindPath(Transform t, string[] parts, int i) {
		foreach (var c in t.children) {
			if (c.gameObject.name != parts[i]) continue;
			var r = i == parts.Length - 1 ? c : FindPath(c, parts, i + 1);
			if (r != null) return r;
		}
		return null;
	}
	public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
}

public class RectTransform : Transform {
	[SerializeField] Vector2 m_SizeDelta = new Vector2(100, 100);
	[field: SerializeField] public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
	/// <summary>x,y of localPosition.</summary>
	public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
	/// <summary>
	/// No anchors are modelled, so the rect size is always the stored size delta; in Unity the size
	/// also depends on the anchors' spread over the parent. Example: size 100 by 100 with pivot 0.5
	/// gives a rect from -50,-50 to 50,50.
	/// </summary>
	public Rect rect => new Rect(-m_SizeDelta.x * pivot.x, -m_SizeDelta.y * pivot.y, m_SizeDelta.x, m_SizeDelta.y);
}

// ---- coroutines ----
public class YieldInstruction { }
public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
public sealed class WaitForEndOfFrame : YieldInstruction { }
/// <summary>Waits while keepWaiting; the coroutine runner drives it as a nested enumerator.</summary>
public abstract class CustomYieldInstruction : IEnumerator {
	public abstract bool keepWaiting { get; }
	public object Current => null;
	public bool MoveNext() => keepWaiting;
	public virtual void Reset() { }
}
public sealed class WaitUntil : CustomYieldInstruction {
	readonly Func<bool> predicate;
	public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
	public override bool keepWaiting => !predicate();
}
public sealed class Coroutine : YieldInstruction {
	internal MonoBehaviour owner;
	internal IEnumerator root;
	internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
	internal object wait;        // null: next frame; WaitForSeconds; WaitForEndOfFrame; Coroutine
	internal float until;
	internal int yieldFrame;
	internal bool done;
}

// ---- attributes ----
[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
}
