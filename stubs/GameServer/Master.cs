// The game server's stand-in: read access to the master data (data/master/<tm_table>.json) for prices and rewards.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace GameServer
{
	/// <summary>The tm_* tables: JSON arrays of row objects keyed by the tm class's field names; a missing table is empty.</summary>
	public class Master
	{
		private readonly string dir;
		private readonly Dictionary<string, List<JsonElement>> tables = new Dictionary<string, List<JsonElement>>();

		public Master(string dir)
		{
			this.dir = dir;
		}

		public List<JsonElement> Table(string name)
		{
			lock (tables)
			{
				if (!tables.TryGetValue(name, out var rows))
				{
					rows = new List<JsonElement>();
					string path = Path.Combine(dir, name + ".json");
					if (File.Exists(path))
					{
						using var doc = JsonDocument.Parse(File.ReadAllText(path));
						if (doc.RootElement.ValueKind == JsonValueKind.Array)
						{
							foreach (var row in doc.RootElement.EnumerateArray())
							{
								rows.Add(row.Clone());
							}
						}
					}
					tables[name] = rows;
				}
				return rows;
			}
		}

		/// <summary>The first row of <paramref name="table"/> whose <paramref name="key"/> is <paramref name="id"/>, or null.</summary>
		public JsonElement? Row(string table, string key, long id)
		{
			foreach (var row in Table(table))
			{
				if (row.ValueKind == JsonValueKind.Object && row.TryGetProperty(key, out var value) && Number(value) == id)
				{
					return row;
				}
			}
			return null;
		}

		/// <summary>The object catalogue's row (tm_object_info, keyed by ID, fields as MapObjectInfo.Item names them), or null.</summary>
		public JsonElement? ObjectInfo(uint templateId)
		{
			return Row("tm_object_info", "ID", templateId);
		}

		/// <summary>A numeric field of a row (0 when the row, a default one included, or the field is missing).</summary>
		public static long Field(JsonElement? row, string field)
		{
			if (row == null || row.Value.ValueKind != JsonValueKind.Object || !row.Value.TryGetProperty(field, out var value))
			{
				return 0;
			}
			return Number(value);
		}

		private static long Number(JsonElement value)
		{
			switch (value.ValueKind)
			{
			case JsonValueKind.Number:
				return value.TryGetInt64(out var l) ? l : (long)value.GetDouble();
			case JsonValueKind.String:
				long.TryParse(value.GetString(), out var s);
				return s;
			case JsonValueKind.True:
				return 1;
			default:
				return 0;
			}
		}
	}
}
