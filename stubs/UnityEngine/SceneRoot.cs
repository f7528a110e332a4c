// Part of the engine stand-in: one object of a scene in the player's scene list (its name or path, layer, scripts, and the references the scene file held).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class SceneRoot
	{
		/// <summary>The object's name; "Parent/Child" makes it under an object listed before it.</summary>
		public readonly string name;
		public readonly Type[] scripts;
		public int layer;
		public bool active = true;
		public bool asset;
		internal readonly List<KeyValuePair<string, string>> links = new List<KeyValuePair<string, string>>();
		internal readonly List<KeyValuePair<string, Type[]>> prefabs = new List<KeyValuePair<string, Type[]>>();
		internal readonly List<KeyValuePair<string, string[]>> arrayLinks = new List<KeyValuePair<string, string[]>>();
		internal readonly List<KeyValuePair<string, object>> values = new List<KeyValuePair<string, object>>();
		internal readonly List<KeyValuePair<string[], string[]>> prefabArrays = new List<KeyValuePair<string[], string[]>>();
		internal readonly List<KeyValuePair<string, SceneRoot>> prefabParts = new List<KeyValuePair<string, SceneRoot>>();

		public SceneRoot(string name, params Type[] scripts)
		{
			this.name = name;
			this.scripts = scripts ?? new Type[0];
		}

		/// <summary>The object's layer.</summary>
		public SceneRoot Layer(int layer)
		{
			this.layer = layer;
			return this;
		}

		/// <summary>The object is a prefab: once the scene's references are set, it leaves the scene for the assets, with its children.</summary>
		public SceneRoot Asset()
		{
			asset = true;
			return this;
		}

		/// <summary>A field of its scripts refers to the scene object at that path (or that object's component of the field's type).</summary>
		public SceneRoot Link(string field, string path)
		{
			links.Add(new KeyValuePair<string, string>(field, path));
			return this;
		}

		/// <summary>An array field of its scripts refers to the scene objects at these paths (or their components of the element type).</summary>
		public SceneRoot LinkArray(string field, params string[] paths)
		{
			arrayLinks.Add(new KeyValuePair<string, string[]>(field, paths));
			return this;
		}

		/// <summary>A plain field of its scripts (a number, a text), or an engine component's setting (Camera.orthographic), holds the value the scene file held (a prefab's field: "prefabField.field").</summary>
		public SceneRoot Set(string field, object value)
		{
			values.Add(new KeyValuePair<string, object>(field, value));
			return this;
		}

		/// <summary>An array field of a prefab's scripts refers to the prefab's children of these names (a prefab inside a prefab: "prefabField.field").</summary>
		public SceneRoot PrefabArray(string prefabField, string arrayField, params string[] childNames)
		{
			prefabArrays.Add(new KeyValuePair<string[], string[]>(new string[] { prefabField, arrayField }, childNames));
			return this;
		}

		/// <summary>An object inside a prefab of its scripts: the part's name is its path under the prefab's root, and its links'
		/// paths are too.</summary>
		public SceneRoot PrefabPart(string prefabField, SceneRoot part)
		{
			prefabParts.Add(new KeyValuePair<string, SceneRoot>(prefabField, part));
			return this;
		}

		/// <summary>A prefab field of its scripts refers to a prefab that holds these scripts (a prefab's prefab field: "prefabField.field").</summary>
		public SceneRoot Prefab(string field, params Type[] prefabScripts)
		{
			prefabs.Add(new KeyValuePair<string, Type[]>(field, prefabScripts ?? new Type[0]));
			return this;
		}
	}
}
