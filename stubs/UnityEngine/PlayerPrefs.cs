// Stand-in for UnityEngine.PlayerPrefs (saved settings, persisted to PlayerPrefs.json in the data folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>Saved int, float and string settings. Loaded from the data folder on first use; every change is written through.</summary>
	public static class PlayerPrefs
	{
		static readonly object sync = new object();
		static Dictionary<string, object> values;
		static string loadedFrom;

		static string FilePath
		{
			get { return Path.Combine(Application.DataFolder, "PlayerPrefs.json"); }
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value);
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, value);
		}

		public static void SetString(string key, string value)
		{
			Set(key, value ?? "");
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		/// <summary>The int under that key; the default when the key is missing or holds another type.</summary>
		public static int GetInt(string key, int defaultValue)
		{
			object v = Get(key);
			return v is int ? (int)v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			object v = Get(key);
			return v is float ? (float)v : defaultValue;
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			object v = Get(key);
			return v is string ? (string)v : defaultValue;
		}

		public static bool HasKey(string key)
		{
			lock (sync)
			{
				return Values().ContainsKey(key ?? "");
			}
		}

		public static void DeleteKey(string key)
		{
			lock (sync)
			{
				if (Values().Remove(key ?? ""))
				{
					Write();
				}
			}
		}

		public static void DeleteAll()
		{
			lock (sync)
			{
				Values().Clear();
				Write();
			}
		}

		/// <summary>Writes the settings to disk (every change is already written through).</summary>
		public static void Save()
		{
			lock (sync)
			{
				Values();
				Write();
			}
		}

		static void Set(string key, object value)
		{
			lock (sync)
			{
				Values()[key ?? ""] = value;
				// Unity keeps changes in memory and writes them to disk only on Save or when the
				// application quits. This stub rewrites the whole file on every change.
				Write();
			}
		}

		static object Get(string key)
		{
			lock (sync)
			{
				object v;
				return Values().TryGetValue(key ?? "", out v) ? v : null;
			}
		}

		/// <summary>The settings of the current data folder, read from its file the first time.</summary>
		static Dictionary<string, object> Values()
		{
			string path = FilePath;
			if (values != null && loadedFrom == path)
			{
				return values;
			}
			values = new Dictionary<string, object>();
			loadedFrom = path;
			if (!File.Exists(path))
			{
				return values;
			}
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
				{
					foreach (JsonProperty p in doc.RootElement.EnumerateObject())
					{
						string type = p.Value.GetProperty("type").GetString();
						JsonElement v = p.Value.GetProperty("value");
						switch (type)
						{
							case "int": values[p.Name] = v.GetInt32(); break;
							case "float": values[p.Name] = v.GetSingle(); break;
							default: values[p.Name] = v.GetString(); break;
						}
					}
				}
			}
			catch (Exception e)
			{
				Debug.LogWarning("PlayerPrefs: cannot read " + path + ": " + e.Message);
			}
			return values;
		}

		static void Write()
		{
			string path = loadedFrom;
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			string temp = path + ".tmp";
			using (FileStream fs = File.Create(temp))
			using (Utf8JsonWriter w = new Utf8JsonWriter(fs, new JsonWriterOptions { Indented = true }))
			{
				w.WriteStartObject();
				foreach (KeyValuePair<string, object> kv in values)
				{
					w.WriteStartObject(kv.Key);
					if (kv.Value is int)
					{
						w.WriteString("type", "int");
						w.WriteNumber("value", (int)kv.Value);
					}
					else if (kv.Value is float)
					{
						w.WriteString("type", "float");
						w.WriteNumber("value", (float)kv.Value);
					}
					else
					{
						w.WriteString("type", "string");
						w.WriteString("value", (string)kv.Value);
					}
					w.WriteEndObject();
				}
				w.WriteEndObject();
			}
			File.Move(temp, path, true);
		}
	}
}
