// Stand-in for the Unity engine's UI and event members that the game's scripts call:
// UnityEngine.UI (Graphic, Image, Text, Selectable, Button, LayoutElement, VertexHelper) and
// UnityEngine.Events (UnityAction, UnityEvent with inspector-style persistent listeners).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events {
	public delegate void UnityAction();

	public abstract class UnityEventBase {
		struct Persistent { public Object target; public string method; public Object argument; }
		readonly List<Persistent> persistent = new List<Persistent>();
		/// <summary>Host-only: inspector wiring (target = a Component; method called by reflection, with the argument if it takes one parameter). Survives Instantiate.</summary>
		public void AddPersistentListener(Object target, string methodName, Object argument = null) =>
			persistent.Add(new Persistent { target = target, method = methodName, argument = argument });
		internal void CopyPersistentFrom(UnityEventBase src, Dictionary<Object, Object> map) {
			persistent.Clear();
			foreach (var p in src.persistent)
				persistent.Add(new Persistent { target = Remap(p.target, map), method = p.method, argument = Remap(p.argument, map) });
		}
		static Object Remap(Object o, Dictionary<Object, Object> map) => !ReferenceEquals(o, null) && map.TryGetValue(o, out var r) ? r : o;
		protected void InvokePersistent(object dynamicArg) {
			foreach (var p in persistent.ToArray()) {
				if (p.target == null) continue;
				var m = EngineHost.FindMethod(p.target.GetType(), p.method);
				if (m == null) { Debug.LogError("Missing method " + p.method + " on " + p.target); continue; }
				var ps = m.GetParameters();
				var args = ps.Length == 0 ? null : new[] { ReferenceEquals(p.argument, null) ? dynamicArg : p.argument };
				try { m.Invoke(p.target, args); } catch (TargetInvocationException e) { EngineHost.LogException(e.InnerException ?? e); }
			}
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase {
		readonly List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) => calls.Add(call);
		public void Invoke() {
			InvokePersistent(null);
			foreach (var c in calls.ToArray()) c();
		}
	}
}

namespace UnityEngine.UI {
	using UnityEngine.Events;

	public class VertexHelper {
		readonly List<Vector3> positions = new List<Vector3>();
		readonly List<Color> colors = new List<Color>();
		public int currentVertCount => positions.Count;
		public void Clear() { positions.Clear(); colors.Clear(); }
		/// <summary>
		/// uv0 is dropped and AddTriangle keeps nothing, so only positions and colors are stored.
		/// Unity's VertexHelper keeps UVs and triangle indices for the mesh.
		/// </summary>
		public void AddVert(Vector3 position, Color color, Vector2 uv0) { positions.Add(position); colors.Add(color); }
		public void AddTriangle(int idx0, int idx1, int idx2) { }
	}

	public abstract class Graphic : MonoBehaviour {
		[SerializeField] Color m_Color = Color.white;
		public virtual Color color { get => m_Color; set => m_Color = value; }
		public RectTransform rectTransform => (RectTransform)transform;
		/// <summary>The base puts a quad (4 vertices, 2 triangles) over the rect.</summary>
		protected virtual void OnPopulateMesh(VertexHelper vh) {
			vh.Clear();
			var r = rectTransform.rect;
			vh.AddVert(new Vector3(r.xMin, r.yMin), color, new Vector2(0, 0));
			vh.AddVert(new Vector3(r.xMin, r.yMax), color, new Vector2(0, 1));
			vh.AddVert(new Vector3(r.xMax, r.yMax), color, new Vector2(1, 1));
			vh.AddVert(new Vector3(r.xMax, r.yMin), color, new Vector2(1, 0));
			vh.AddTriangle(0, 1, 2);
			vh.AddTriangle(2, 3, 0);
		}
		/// <summary>Host/test: rebuilds the mesh through OnPopulateMesh and returns it.</summary>
		public VertexHelper PopulateForHost() { var vh = new VertexHelper(); OnPopulateMesh(vh); return vh; }
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic {
		[field: SerializeField] public Sprite sprite { get; set; }
	}

	public class Text : MaskableGraphic {
		[SerializeField] string m_Text = "";
		public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
		[field: SerializeField] public int fontSize { get; set; } = 14;
		[field: SerializeField] public TextAnchor alignment { get; set; }
	}

	public class Selectable : MonoBehaviour {
		[SerializeField] bool m_Interactable = true;
		public bool interactable { get => m_Interactable; set => m_Interactable = value; }
	}

	public class Button : Selectable {
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
	}

	public class LayoutElement : MonoBehaviour {
		[field: SerializeField] public float flexibleWidth { get; set; } = -1;
	}
}
