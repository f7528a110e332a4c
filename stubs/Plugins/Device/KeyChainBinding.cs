// Stand-in for the iOS keychain plug-in KeyChainBinding: a key-value store persisted in a file of the data folder.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public static class KeyChainBinding
{
	/// <summary>The keychain file, beside the app's folders in the data folder (TALRORA_DATA).</summary>
	static string FilePath
	{
		get { return Path.Combine(Path.GetDirectoryName(Application.persistentDataPath), "keychain.json"); }
	}

	static Dictionary<string, string> Load()
	{
		string path = FilePath;
		if (!File.Exists(path))
		{
			return new Dictionary<string, string>();
		}
		try
		{
			return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>();
		}
		catch (JsonException)
		{
			return new Dictionary<string, string>();
		}
	}

	/// <summary>The stored value; null when there is none.</summary>
	public static string GetItem(string key)
	{
		string value;
		return key != null && Load().TryGetValue(key, out value) ? value : null;
	}

	/// <summary>Stores the value (null removes it); false when it could not be saved.</summary>
	public static bool SetItem(string key, string value)
	{
		if (key == null)
		{
			return false;
		}
		Dictionary<string, string> items = Load();
		if (value == null)
		{
			items.Remove(key);
		}
		else
		{
			items[key] = value;
		}
		try
		{
			string path = FilePath;
			string temporary = path + ".tmp";
			File.WriteAllText(temporary, JsonSerializer.Serialize(items));
			File.Move(temporary, path, true);
			return true;
		}
		catch (IOException)
		{
			return false;
		}
	}
}
