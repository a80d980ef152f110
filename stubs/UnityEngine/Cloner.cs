// Stand-in for the Unity engine's Object.Instantiate copying: clones a GameObject hierarchy and
// copies what Unity serialises (public / [SerializeField] fields of serialisable types), pointing
// references into the cloned hierarchy at the clone's counterparts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine {

internal static class Cloner {
	const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
	static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

	internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot) {
		if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
		var srcGo = original as GameObject ?? (original as Component)?.gameObject;
		if (srcGo == null) { var o = original.CloneShallow(); o.destroyed = false; o.name = original.name + "(Clone)"; return o; }
		var map = new Dictionary<Object, Object>();
		var clone = CloneTree(srcGo, map);
		foreach (var kv in map)
			if (kv.Key is Component c) CopyFields(c, kv.Value, c.GetType(), typeof(Component), map, 0);
		clone.name = srcGo.name + "(Clone)";
		var t = clone.transform;
		var world = srcGo.transform.position;
		EngineHost.Reparent(t, parent, false, false);
		if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
		else if (parent == null || worldStays) t.position = world;
		EngineHost.WakeTree(clone);
		return map[original];
	}

	static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map) {
		var go = new GameObject(src.name) { tag = src.tag };
		go.active = src.active;
		map[src] = go;
		map[src.transform] = go.transform;
		foreach (var c in src.comps) {
			if (c is Transform) continue;
			var n = (Component)Activator.CreateInstance(c.GetType(), true);
			go.Attach(n);
			map[c] = n;
		}
		foreach (var ch in src.transform.children) {
			var cc = CloneTree(ch.gameObject, map).transform;
			cc.parentT = go.transform;
			go.transform.children.Add(cc);
		}
		return go;
	}

	static FieldInfo[] SerializedFields(Type t) {
		lock (fieldCache) {
			if (!fieldCache.TryGetValue(t, out var r)) {
				var l = new List<FieldInfo>();
				foreach (var f in t.GetFields(Fields))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serialisable(f.FieldType))
						l.Add(f);
				fieldCache[t] = r = l.ToArray();
			}
			return r;
		}
	}

	// copies fields declared on type and its bases down to (excluding) stop
	static void CopyFields(object src, object dst, Type type, Type stop, Dictionary<Object, Object> map, int depth) {
		for (var t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
			foreach (var f in SerializedFields(t))
				f.SetValue(dst, Convert(f.GetValue(src), f.FieldType, map, f.GetValue(dst), depth));
	}

	static bool Serialisable(Type t) {
		if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
		if (t.IsArray) return t.GetArrayRank() == 1 && Serialisable(t.GetElementType());
		if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialisable(t.GetGenericArguments()[0]);
		if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
		if (t.IsValueType) return !t.IsGenericType;
		return typeof(UnityEventBase).IsAssignableFrom(t) || (t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition && t.IsDefined(typeof(SerializableAttribute), false));
	}

	static object Convert(object v, Type type, Dictionary<Object, Object> map, object existing, int depth) {
		if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
		if (v is UnityEventBase e) {
			var n = existing as UnityEventBase ?? (UnityEventBase)Activator.CreateInstance(v.GetType(), true);
			n.CopyPersistentFrom(e, map);
			return n;
		}
		if (type.IsValueType || v is string) return v;
		// A null field of a plain serialisable class gets a new instance, as in Unity. Nesting is
		// cut to null past depth 7 here, sooner than Unity's serialisation depth limit of 10.
		if (v == null) return type == typeof(string) || typeof(Object).IsAssignableFrom(type) || type.IsArray || depth > 7 ? null : existing ?? New(type);
		if (v is Array a) {
			var et = type.GetElementType();
			var r = Array.CreateInstance(et, a.Length);
			for (int i = 0; i < a.Length; i++) r.SetValue(Convert(a.GetValue(i), et, map, null, depth + 1), i);
			return r;
		}
		if (v is IList list && type.IsGenericType) {
			var et = type.GetGenericArguments()[0];
			var r = (IList)Activator.CreateInstance(type);
			foreach (var x in list) r.Add(Convert(x, et, map, null, depth + 1));
			return r;
		}
		if (depth > 7) return null;
		var copy = New(v.GetType());
		CopyFields(v, copy, v.GetType(), typeof(object), map, depth + 1);
		return copy;
	}

	static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
		? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
}
}
