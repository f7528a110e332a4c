using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using MeldavelMC.Unity;

namespace Talrora.Net
{
	/// <summary>
	/// The master data (tm_* tables) of a downloaded bundle: each table is &lt;tm class name&gt;.json, a JSON array of
	/// row objects keyed by the row class's field names, read into the table's items.
	/// </summary>
	public class TemplateDataManager : AbstractAssetManager
	{
		private static readonly JsonSerializerOptions JSON_OPTIONS = new JsonSerializerOptions { IncludeFields = true };

		private Dictionary<Type, object> tables = new Dictionary<Type, object>();

		protected TemplateDataManager(VersionType versionType, string localDirectory) : base(versionType, localDirectory)
		{
		}

		/// <summary>Reads every tm_* table (a class named tm_* with a row array "items"); a table without a file is empty.</summary>
		public void LoadAll()
		{
			Dictionary<Type, object> read = new Dictionary<Type, object>();
			foreach (Type type in typeof(TemplateDataManager).Assembly.GetTypes())
			{
				FieldInfo items = type.Name.StartsWith("tm_") ? type.GetField("items") : null;
				if (items == null || !items.FieldType.IsArray)
				{
					continue;
				}
				object table = Activator.CreateInstance(type);
				string path = Path.Combine(this.LocalDirectory, type.Name + ".json");
				try
				{
					object rows = File.Exists(path) ? JsonSerializer.Deserialize(File.ReadAllText(path), items.FieldType, JSON_OPTIONS) : null;
					items.SetValue(table, rows ?? Array.CreateInstance(items.FieldType.GetElementType(), 0));
				}
				catch (Exception e)
				{
					MCDebug.LogError("TemplateDataManager: " + type.Name + ": " + e.Message);
					items.SetValue(table, Array.CreateInstance(items.FieldType.GetElementType(), 0));
				}
				read[type] = table;
			}
			this.tables = read;
		}

		/// <summary>The table of that class; null before LoadAll.</summary>
		public T Get<T>() where T : class
		{
			object table;
			return this.tables.TryGetValue(typeof(T), out table) ? (T)table : null;
		}
	}
}
