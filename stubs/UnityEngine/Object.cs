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
	public int GetInstanceID() => id;

	static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
	public static implicit operator bool(Object o) => !IsNull(o);
	public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
	public static bool operator !=(Object a, Object b) => !(a == b);
	public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
	public override int GetHashCode() => id;
	public override string ToString() => name + " (" + GetType().FullName + ")";

	public static void Destroy(Object obj) => EngineHost.QueueDestroy(obj, 0f);
	public static void Destroy(Object obj, float t) => EngineHost.QueueDestroy(obj, t);
	public static void DestroyImmediate(Object obj) => EngineHost.DestroyNow(obj, true);
	public static void DontDestroyOnLoad(Object obj) {
		var go = obj as GameObject ?? (obj as Component)?.gameObject;
		if (go) go.transform.root.gameObject.dontDestroy = true;
	}
	public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
	public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
	public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
	public static Object[] FindObjectsOfType(Type type) {
		var r = new List<Object>();
		foreach (var go in EngineHost.live)
			if (!go.destroyed && go.activeInHierarchy) {
				if (type.IsInstanceOfType(go)) r.Add(go);
				foreach (var c in go.comps) if (type.IsInstanceOfType(c)) r.Add(c);
			}
		return r.ToArray();
	}

	public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, null, null);
	public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, null, false, position, rotation);
	public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Cloner.Clone(original, parent, false, position, rotation);
	public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent, false, null, null);
	public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Cloner.Clone(original, parent, instantiateInWorldSpace, null, null);
	public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, null, null);
	public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, null, false, position, rotation);
	public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, position, rotation);
	public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, null, null);
	public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Clone(original, parent, worldPositionStays, null, null);
	internal Object CloneShallow() => (Object)MemberwiseClone();
}

public sealed class GameObject : Object {
	internal readonly List<Component> comps = new List<Component>();
	internal bool active = true, asset, dontDestroy;
	readonly Transform _transform;
	public string tag { get; set; } = "Untagged";
	public int layer { get; set; }

	public GameObject() : this("New Game Object") { }
	public GameObject(string name, params Type[] components) {
		this.name = name;
		asset = EngineHost.prefabMode > 0;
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
	public bool CompareTag(string t) => tag == t;

	public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
	public Component AddComponent(Type type) {
		foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
			foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
				if (req != null && GetComponent(req) == null) AddComponent(req);
		var c = (Component)Activator.CreateInstance(type, true);
		Attach(c);
		EngineHost.OnComponentAdded(c);
		return c;
	}

	public T GetComponent<T>() { foreach (var c in comps) if (c is T t) return t; return default; }
	public Component GetComponent(Type type) { foreach (var c in comps) if (type.IsInstanceOfType(c)) return c; return null; }
	public Component GetComponent(string type) { foreach (var c in comps) if (c.GetType().Name == type) return c; return null; }
	public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
	public Component[] GetComponents(Type type) => comps.Where(type.IsInstanceOfType).ToArray();
	public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
	public Component GetComponentInChildren(Type type, bool includeInactive = false) => (Component)Descendants(includeInactive).SelectMany(g => g.comps).FirstOrDefault(type.IsInstanceOfType);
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
	public void SendMessage(string methodName, object value = null) {
		foreach (var c in comps.ToArray()) if (value == null) EngineHost.Call(c, methodName); else EngineHost.Call(c, methodName, value);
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
	public static GameObject[] FindGameObjectsWithTag(string tag) => EngineHost.live.Where(g => !g.destroyed && g.tag == tag && g.activeInHierarchy).ToArray();
	public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
	public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
}

public class Component : Object {
	internal GameObject go;
	internal bool awoken;
	public GameObject gameObject => go;
	public Transform transform => go?.transform;
	public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }
	public string tag { get => go.tag; set => go.tag = value; }
	public bool CompareTag(string t) => go.tag == t;
	public T GetComponent<T>() => go.GetComponent<T>();
	public Component GetComponent(Type type) => go.GetComponent(type);
	public Component GetComponent(string type) => go.GetComponent(type);
	public T[] GetComponents<T>() => go.GetComponents<T>();
	public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
	public Component GetComponentInChildren(Type type, bool includeInactive = false) => go.GetComponentInChildren(type, includeInactive);
	public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
	public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
	public void SendMessage(string methodName, object value = null) => go.SendMessage(methodName, value);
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
	public Coroutine StartCoroutine(string methodName, object value = null) {
		var m = EngineHost.FindMethod(GetType(), methodName);
		return m == null ? null : StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null));
	}
	public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
	public void StopCoroutine(IEnumerator routine) { foreach (var c in EngineHost.coroutines) if (c.owner == this && c.root == routine) c.done = true; }
	public void StopAllCoroutines() { foreach (var c in EngineHost.coroutines) if (c.owner == this) c.done = true; }
	public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1f);
	public void InvokeRepeating(string methodName, float time, float repeatRate) {
		var c = StartCoroutine(InvokeLoop(methodName, time, repeatRate));
		if (c != null) c.invokeName = methodName;
	}
	IEnumerator InvokeLoop(string methodName, float time, float rate) {
		if (time > 0) yield return new WaitForSeconds(time); else yield return null;
		while (true) {
			EngineHost.Call(this, methodName);
			if (rate < 0) yield break;
			yield return new WaitForSeconds(rate);
		}
	}
	public void CancelInvoke() { foreach (var c in EngineHost.coroutines) if (c.owner == this && c.invokeName != null) c.done = true; }
	public void CancelInvoke(string methodName) { foreach (var c in EngineHost.coroutines) if (c.owner == this && c.invokeName == methodName) c.done = true; }
	public bool IsInvoking(string methodName) => EngineHost.coroutines.Any(c => c.owner == this && !c.done && c.invokeName == methodName);
	public static void print(object message) => Debug.Log(message);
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
		get => parentT == null ? m_LocalPosition : parentT.position + m_LocalPosition;
		set => m_LocalPosition = parentT == null ? value : value - parentT.position;
	}
	public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value; }
	public Quaternion rotation { get => m_LocalRotation; set => m_LocalRotation = value; }
	public Vector3 eulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }
	public Vector3 localEulerAngles { get => eulerAngles; set => eulerAngles = value; }
	public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
	public Vector3 lossyScale => parentT == null ? m_LocalScale : Vector3.Scale(parentT.lossyScale, m_LocalScale);
	public void Translate(Vector3 v) => position += v;
	public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));

	public Transform parent { get => parentT; set => SetParent(value, true); }
	public Transform root => parentT == null ? this : parentT.root;
	public void SetParent(Transform p) => SetParent(p, true);
	public void SetParent(Transform p, bool worldPositionStays) => EngineHost.Reparent(this, p, worldPositionStays);
	public int childCount => children.Count;
	public Transform GetChild(int index) => children[index];
	public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.parentT) if (t == p) return true; return false; }
	public int GetSiblingIndex() => parentT == null ? 0 : parentT.children.IndexOf(this);
	public void SetSiblingIndex(int index) {
		if (parentT == null) return;
		var l = parentT.children; l.Remove(this); l.Insert(Math.Clamp(index, 0, l.Count), this);
	}
	public void SetAsFirstSibling() => SetSiblingIndex(0);
	public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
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
	[field: SerializeField] public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
	[field: SerializeField] public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
	[field: SerializeField] public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
	/// <summary>x,y of localPosition.</summary>
	public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
	public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
	public Rect rect => new Rect(-m_SizeDelta.x * pivot.x, -m_SizeDelta.y * pivot.y, m_SizeDelta.x, m_SizeDelta.y);
}

// ---- coroutines ----
public class YieldInstruction { }
public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
public sealed class WaitForEndOfFrame : YieldInstruction { }
public sealed class WaitForFixedUpdate : YieldInstruction { }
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
public sealed class WaitWhile : CustomYieldInstruction {
	readonly Func<bool> predicate;
	public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
	public override bool keepWaiting => predicate();
}
public sealed class Coroutine : YieldInstruction {
	internal MonoBehaviour owner;
	internal IEnumerator root;
	internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
	internal object wait;        // null: next frame; WaitForSeconds; WaitForEndOfFrame; Coroutine
	internal float until;
	internal int yieldFrame;
	internal bool done;
	internal string invokeName;
}

// ---- attributes ----
[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
[AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
[AttributeUsage(AttributeTargets.Field)] public sealed class MultilineAttribute : Attribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
[AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
public sealed class RequireComponent : Attribute {
	public Type m_Type0, m_Type1, m_Type2;
	public RequireComponent(Type t) { m_Type0 = t; }
	public RequireComponent(Type t, Type t2) { m_Type0 = t; m_Type1 = t2; }
	public RequireComponent(Type t, Type t2, Type t3) { m_Type0 = t; m_Type1 = t2; m_Type2 = t3; }
}
}
