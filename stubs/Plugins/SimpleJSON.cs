// Stand-in for SimpleJSON: JSON text parsed for real (System.Text.Json) into nodes read by key or index; a value's
// text is its Value. A key or index that is not there gives null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace SimpleJSON
{
	public abstract class JSONNode : IEnumerable<JSONNode>
	{
		public virtual JSONNode this[string key]
		{
			get { return null; }
		}

		public virtual JSONNode this[int index]
		{
			get { return null; }
		}

		public virtual int Count
		{
			get { return 0; }
		}

		public virtual string Value
		{
			get { return ""; }
		}

		public JSONClass AsObject
		{
			get { return this as JSONClass; }
		}

		public JSONArray AsArray
		{
			get { return this as JSONArray; }
		}

		/// <summary>
		/// The conversion to string is explicit here, whereas SimpleJSON declares it implicit.
		/// </summary>
		public static explicit operator string(JSONNode node)
		{
			return node == null ? null : node.Value;
		}

		public virtual IEnumerator<JSONNode> GetEnumerator()
		{
			yield break;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>The node the text holds; a JsonException when it is not JSON.</summary>
		public static JSONNode Parse(string text)
		{
			using (JsonDocument doc = JsonDocument.Parse(text))
			{
				return Node(doc.RootElement);
			}
		}

		static JSONNode Node(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					JSONClass obj = new JSONClass();
					foreach (JsonProperty p in e.EnumerateObject())
						obj.items[p.Name] = Node(p.Value);
					return obj;
				case JsonValueKind.Array:
					JSONArray array = new JSONArray();
					foreach (JsonElement item in e.EnumerateArray())
						array.items.Add(Node(item));
					return array;
				case JsonValueKind.String:
					return new JSONData(e.GetString());
				default:
					return new JSONData(e.GetRawText());
			}
		}
	}

	public class JSONClass : JSONNode
	{
		internal readonly Dictionary<string, JSONNode> items = new Dictionary<string, JSONNode>();

		public override JSONNode this[string key]
		{
			get
			{
				JSONNode node;
				// In this stub a missing key gives a real null. SimpleJSON instead returns a
				// lazy-creator node, which only compares equal to null and can still be assigned
				// into.
				return items.TryGetValue(key, out node) ? node : null;
			}
		}

		public override int Count
		{
			get { return items.Count; }
		}

		public override IEnumerator<JSONNode> GetEnumerator()
		{
			return items.Values.GetEnumerator();
		}
	}

	public class JSONArray : JSONNode
	{
		internal readonly List<JSONNode> items = new List<JSONNode>();

		public override JSONNode this[int index]
		{
			get { return index >= 0 && index < items.Count ? items[index] : null; }
		}

		public override int Count
		{
			get { return items.Count; }
		}

		public override IEnumerator<JSONNode> GetEnumerator()
		{
			return items.GetEnumerator();
		}
	}

	public class JSONData : JSONNode
	{
		readonly string value;

		public JSONData(string value)
		{
			this.value = value;
		}

		public override string Value
		{
			get { return value; }
		}
	}
}
