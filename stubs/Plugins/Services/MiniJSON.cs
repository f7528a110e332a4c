// Stand-in for the MiniJSON encoder/decoder bundled with the Prime31 plug-ins (JsonEncode/JsonDecode), handing on to System.Text.Json.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

public class MiniJSON
{
	/// <summary>Parses JSON: objects become Hashtable, arrays ArrayList, whole numbers long (ulong beyond), others double; null when the text is not JSON.</summary>
	public static object JsonDecode(string json)
	{
		if (json == null)
		{
			return null;
		}
		try
		{
			using (JsonDocument document = JsonDocument.Parse(json))
			{
				return ToValue(document.RootElement);
			}
		}
		catch (JsonException)
		{
			return null;
		}
	}

	/// <summary>Writes Hashtable/IDictionary, IList, strings, numbers, bools and null as JSON; null when a value cannot be written.</summary>
	public static string JsonEncode(object json)
	{
		using (MemoryStream stream = new MemoryStream())
		{
			using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
			{
				if (!WriteValue(writer, json))
				{
					return null;
				}
			}
			return Encoding.UTF8.GetString(stream.ToArray());
		}
	}

	static object ToValue(JsonElement element)
	{
		switch (element.ValueKind)
		{
		case JsonValueKind.Object:
			Hashtable table = new Hashtable();
			foreach (JsonProperty property in element.EnumerateObject())
			{
				table[property.Name] = ToValue(property.Value);
			}
			return table;
		case JsonValueKind.Array:
			ArrayList list = new ArrayList();
			foreach (JsonElement item in element.EnumerateArray())
			{
				list.Add(ToValue(item));
			}
			return list;
		case JsonValueKind.String:
			return element.GetString();
		// Whole numbers come back as long (or ulong) here; the classic MiniJSON parser gives every
		// number as a double.
		case JsonValueKind.Number:
			long l;
			if (element.TryGetInt64(out l))
			{
				return l;
			}
			ulong ul;
			if (element.TryGetUInt64(out ul))
			{
				return ul;
			}
			return element.GetDouble();
		case JsonValueKind.True:
			return true;
		case JsonValueKind.False:
			return false;
		default:
			return null;
		}
	}

	static bool WriteValue(Utf8JsonWriter writer, object value)
	{
		switch (value)
		{
		case null:
			writer.WriteNullValue();
			return true;
		case string s:
			writer.WriteStringValue(s);
			return true;
		case bool b:
			writer.WriteBooleanValue(b);
			return true;
		case char c:
			writer.WriteStringValue(c.ToString());
			return true;
		case Enum e:
			writer.WriteStringValue(e.ToString());
			return true;
		case float f:
			writer.WriteNumberValue(f);
			return true;
		case double d:
			writer.WriteNumberValue(d);
			return true;
		case decimal m:
			writer.WriteNumberValue(m);
			return true;
		case ulong ul:
			writer.WriteNumberValue(ul);
			return true;
		case IConvertible n when IsInteger(n):
			writer.WriteNumberValue(n.ToInt64(CultureInfo.InvariantCulture));
			return true;
		case IDictionary table:
			writer.WriteStartObject();
			foreach (DictionaryEntry entry in table)
			{
				writer.WritePropertyName(entry.Key.ToString());
				if (!WriteValue(writer, entry.Value))
				{
					return false;
				}
			}
			writer.WriteEndObject();
			return true;
		case IEnumerable list:
			writer.WriteStartArray();
			foreach (object item in list)
			{
				if (!WriteValue(writer, item))
				{
					return false;
				}
			}
			writer.WriteEndArray();
			return true;
		default:
			return false;
		}
	}

	static bool IsInteger(IConvertible n)
	{
		switch (n.GetTypeCode())
		{
		case TypeCode.Byte:
		case TypeCode.SByte:
		case TypeCode.Int16:
		case TypeCode.UInt16:
		case TypeCode.Int32:
		case TypeCode.UInt32:
		case TypeCode.Int64:
			return true;
		default:
			return false;
		}
	}
}
