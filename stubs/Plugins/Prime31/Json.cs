// Stand-in for Prime31's Json helper (in both its namespaces, Prime31 and OldPrime31): objects
// decode as Hashtable, arrays as ArrayList, numbers as double; System.Text.Json does the parsing
// and writing. Invalid JSON decodes as null.
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Prime31
{
	public static class Json
	{
		public static object jsonDecode(string json)
		{
			if (json == null)
			{
				return null;
			}
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
				{
					return FromElement(doc.RootElement);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		// Hashtable/IDictionary → object, IList → array, other values as they are; null when a
		// value cannot be written (e.g. NaN).
		public static string jsonEncode(object json)
		{
			try
			{
				using (MemoryStream stream = new MemoryStream())
				{
					using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
					{
						Write(writer, json);
					}
					return Encoding.UTF8.GetString(stream.ToArray());
				}
			}
			catch (ArgumentException)
			{
				return null;
			}
		}

		static object FromElement(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Hashtable table = new Hashtable();
					foreach (JsonProperty p in e.EnumerateObject())
					{
						table[p.Name] = FromElement(p.Value);
					}
					return table;
				case JsonValueKind.Array:
					ArrayList list = new ArrayList();
					foreach (JsonElement item in e.EnumerateArray())
					{
						list.Add(FromElement(item));
					}
					return list;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					return e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		static void Write(Utf8JsonWriter w, object value)
		{
			switch (value)
			{
				case null:
					w.WriteNullValue();
					break;
				case string s:
					w.WriteStringValue(s);
					break;
				case bool b:
					w.WriteBooleanValue(b);
					break;
				case IDictionary dict:
					w.WriteStartObject();
					foreach (DictionaryEntry entry in dict)
					{
						w.WritePropertyName(entry.Key.ToString());
						Write(w, entry.Value);
					}
					w.WriteEndObject();
					break;
				case IList list:
					w.WriteStartArray();
					foreach (object item in list)
					{
						Write(w, item);
					}
					w.WriteEndArray();
					break;
				case double d:
					w.WriteNumberValue(d);
					break;
				case float f:
					w.WriteNumberValue(f);
					break;
				case decimal m:
					w.WriteNumberValue(m);
					break;
				case ulong u:
					w.WriteNumberValue(u);
					break;
				case int _:
				case long _:
				case short _:
				case sbyte _:
				case byte _:
				case ushort _:
				case uint _:
					w.WriteNumberValue(Convert.ToInt64(value));
					break;
				default:
					w.WriteStringValue(value.ToString());
					break;
			}
		}
	}
}

namespace OldPrime31
{
	// The plug-in's older copy of the same helper.
	public static class Json
	{
		public static object jsonDecode(string json)
		{
			return Prime31.Json.jsonDecode(json);
		}

		public static string jsonEncode(object json)
		{
			return Prime31.Json.jsonEncode(json);
		}
	}
}
