/*
 * Parse hands the System.Text.Json element tree to Value, which walks it recursively and copies
 * every node out into new collections and values. Stringify walks a value recursively into one
 * StringBuilder through Write, choosing the JSON form from the value's runtime type.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace Spark
{
	/// <summary>
	/// JSON text to and from plain values: objects are Hashtables, arrays ArrayLists, whole numbers
	/// ints (longs when larger), other numbers doubles.
	/// </summary>
	public static class JSON
	{
		/// <summary>
		/// The value the text holds; a JsonException when it is not JSON.
		/// </summary>
		public static object Parse(string text)
		{
			using (JsonDocument doc = JsonDocument.Parse(text))
			{
				// The result stays usable after the using block disposes the document, because
				// Value copies every node out of it.
				return Value(doc.RootElement);
			}
		}

		private static object Value(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Hashtable table = new Hashtable();
					foreach (JsonProperty p in e.EnumerateObject())
					{
						// A repeated property name overwrites the earlier entry, so the last
						// duplicate wins.
						table[p.Name] = Value(p.Value);
					}
					return table;
				case JsonValueKind.Array:
					ArrayList list = new ArrayList();
					foreach (JsonElement item in e.EnumerateArray())
					{
						list.Add(Value(item));
					}
					return list;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					int i;
					long l;
					if (e.TryGetInt32(out i))
					{
						return i;
					}
					// The int is tried first, then the long. For example, 5 gives an int,
					// 3000000000 gives a long, and 1.5 gives a double.
					return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					// A JSON null, and any kind not handled above, becomes null.
					return null;
			}
		}

		public static string Stringify(object value)
		{
			StringBuilder sb = new StringBuilder();
			Write(sb, value);
			return sb.ToString();
		}

		private static void Write(StringBuilder sb, object value)
		{
			if (value == null)
			{
				sb.Append("null");
			}
			else if (value is string || value is char || value is Enum)
			{
				sb.Append('"');
				// Enums are written by name through ToString, and chars are written as
				// one-character strings.
				foreach (char c in value.ToString())
				{
					switch (c)
					{
						case '"': sb.Append("\\\""); break;
						case '\\': sb.Append("\\\\"); break;
						case '\n': sb.Append("\\n"); break;
						case '\r': sb.Append("\\r"); break;
						case '\t': sb.Append("\\t"); break;
						default:
							if (c < ' ')
							{
								sb.Append("\\u").Append(((int)c).ToString("x4"));
							}
							else
							{
								sb.Append(c);
							}
							break;
					}
				}
				sb.Append('"');
			}
			else if (value is bool)
			{
				sb.Append((bool)value ? "true" : "false");
			}
			else if (value is IDictionary)
			{
				sb.Append('{');
				bool first = true;
				foreach (DictionaryEntry entry in (IDictionary)value)
				{
					if (!first)
					{
						sb.Append(',');
					}
					first = false;
					// JSON names must be strings, so every key is written as its quoted ToString
					// text. Entries come out in the dictionary's own enumeration order.
					Write(sb, entry.Key.ToString());
					sb.Append(':');
					Write(sb, entry.Value);
				}
				sb.Append('}');
			}
			else if (value is IEnumerable)
			{
				// The IDictionary branch must stay above this one, because dictionaries are also
				// IEnumerable. Strings are caught earlier for the same reason.
				sb.Append('[');
				bool first = true;
				foreach (object item in (IEnumerable)value)
				{
					if (!first)
					{
						sb.Append(',');
					}
					first = false;
					Write(sb, item);
				}
				sb.Append(']');
			}
			else if (value is IFormattable)
			{
				// Invariant culture keeps the decimal point fixed, so 1.5 never comes out as 1,5.
				sb.Append(((IFormattable)value).ToString(null, CultureInfo.InvariantCulture));
			}
			else
			{
				// Anything else is written as a quoted string of its ToString text.
				Write(sb, value.ToString());
			}
		}
	}
}
