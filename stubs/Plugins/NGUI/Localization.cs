// Stand-in for NGUI 2.x Localization: the loaded language's text by key (a key not found answers itself).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class Localization : MonoBehaviour
{
	static Localization mInstance;

	public string startingLanguage = "English";
	public TextAsset[] languages;

	Dictionary<string, string> mDictionary = new Dictionary<string, string>();
	string mLanguage;

	/// <summary>The one instance: the one in the scene, else a new one (kept across scenes) with no language loaded.</summary>
	public static Localization instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = UnityEngine.Object.FindObjectOfType(typeof(Localization)) as Localization;
				if (mInstance == null)
				{
					GameObject go = new GameObject("_Localization");
					DontDestroyOnLoad(go);
					mInstance = go.AddComponent<Localization>();
				}
			}
			return mInstance;
		}
	}

	/// <summary>The loaded language; setting it loads the language asset of that name (none: no text).</summary>
	public string currentLanguage
	{
		get { return mLanguage; }
		set
		{
			if (mLanguage == value)
			{
				return;
			}
			startingLanguage = value;
			if (!string.IsNullOrEmpty(value))
			{
				if (languages != null)
				{
					foreach (TextAsset asset in languages)
					{
						if (asset != null && asset.name == value)
						{
							Load(asset);
							return;
						}
					}
				}
				TextAsset txt = Resources.Load(value, typeof(TextAsset)) as TextAsset;
				if (txt != null)
				{
					Load(txt);
					return;
				}
			}
			mDictionary.Clear();
			PlayerPrefs.DeleteKey("Language");
		}
	}

	void Awake()
	{
		if (mInstance == null)
		{
			mInstance = this;
			DontDestroyOnLoad(gameObject);
			currentLanguage = PlayerPrefs.GetString("Language", startingLanguage);
			if (string.IsNullOrEmpty(mLanguage) && languages != null && languages.Length > 0 && languages[0] != null)
			{
				currentLanguage = languages[0].name;
			}
		}
		else if (mInstance != this)
		{
			Destroy(gameObject);
		}
	}

	void OnEnable()
	{
		if (mInstance == null)
		{
			mInstance = this;
		}
	}

	void OnDestroy()
	{
		if (mInstance == this)
		{
			mInstance = null;
		}
	}

	/// <summary>Loads a language from its text asset (named after the language).</summary>
	public void Load(TextAsset asset)
	{
		Load(asset.name, asset.bytes);
	}

	/// <summary>Loads a language from UTF-8 text in NGUI's format: one "KEY = value" a line, "//" comments, "\n" for a line break.</summary>
	public void Load(string language, byte[] bytes)
	{
		mLanguage = language;
		PlayerPrefs.SetString("Language", mLanguage);
		mDictionary = ReadDictionary(bytes);
	}

	/// <summary>The text of that key in the loaded language, else the key itself.</summary>
	public string Get(string key)
	{
		string val;
		if (key != null && mDictionary.TryGetValue(key, out val))
		{
			return val;
		}
		return key;
	}

	static Dictionary<string, string> ReadDictionary(byte[] bytes)
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();
		if (bytes == null)
		{
			return dict;
		}
		char[] separator = new char[] { '=' };
		using (StreamReader reader = new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true))
		{
			string line;
			while ((line = reader.ReadLine()) != null)
			{
				line = line.TrimStart(CharsBelowSpace);
				if (line.Length == 0 || line.StartsWith("//", StringComparison.Ordinal))
				{
					continue;
				}
				string[] split = line.Split(separator, 2, StringSplitOptions.RemoveEmptyEntries);
				if (split.Length == 2)
				{
					dict[split[0].Trim()] = split[1].Trim().Replace("\\n", "\n");
				}
			}
		}
		return dict;
	}

	static readonly char[] CharsBelowSpace = BuildCharsBelowSpace();

	static char[] BuildCharsBelowSpace()
	{
		char[] chars = new char[32];
		for (int i = 0; i < 32; i++)
		{
			chars[i] = (char)i;
		}
		return chars;
	}
}
