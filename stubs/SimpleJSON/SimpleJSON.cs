// Stands in for the SimpleJSON parser (namespace SimpleJSON): JSONNode.Parse, the string and int
// indexers, Value, AsInt, Count and ToString(), handing on to System.Text.Json. As in SimpleJSON, a missing key or index (or text that is not JSON) gives a
// node that equals null, whose Value is "" and AsInt is 0.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
	public class JSONNode
	{
		internal readonly JsonNode node; // null: missing, or JSON null

		internal JSONNode(JsonNode node) { this.node = node; }

		public static JSONNode Parse(string aJSON)
		{
			try
			{
				return Wrap(JsonNode.Parse(aJSON ?? ""));
			}
			catch (JsonException e)
			{
				UnityEngine.Debug.LogWarning("SimpleJSON: cannot parse: " + e.Message);
				return new JSONNode(null);
			}
		}

		static JSONNode Wrap(JsonNode n) => new JSONNode(n);

		public JSONNode this[string aKey] =>
			node is JsonObject o && aKey != null && o.TryGetPropertyValue(aKey, out var v) ? Wrap(v) : new JSONNode(null);

		public JSONNode this[int aIndex] =>
			node is JsonArray a && aIndex >= 0 && aIndex < a.Count ? Wrap(a[aIndex]) : new JSONNode(null);

		public int Count => node is JsonArray a ? a.Count : node is JsonObject o ? o.Count : 0;

		public string Value =>
			node is JsonValue v ? (v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : v.ToJsonString()) : "";

		public int AsInt => double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? (int)d : 0;

		public override string ToString() => node == null ? "" : node.ToJsonString();

		public static bool operator ==(JSONNode a, object b)
		{
			if (ReferenceEquals(a, b)) return true;
			bool aNull = a is null || a.node == null;
			bool bNull = b is null || (b is JSONNode bn && bn.node == null);
			return aNull && bNull;
		}
		public static bool operator !=(JSONNode a, object b) => !(a == b);
		public override bool Equals(object obj) => this == obj;
		public override int GetHashCode() => base.GetHashCode();
	}
}
