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
		internal readonly List<KeyValuePair<string, string>> links = new List<KeyValuePair<string, string>>();
		internal readonly List<KeyValuePair<string, Type[]>> prefabs = new List<KeyValuePair<string, Type[]>>();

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

		/// <summary>The object starts inactive.</summary>
		public SceneRoot Inactive()
		{
			active = false;
			return this;
		}

		/// <summary>A field of its scripts refers to the scene object at that path (or that object's component of the field's type).</summary>
		public SceneRoot Link(string field, string path)
		{
			links.Add(new KeyValuePair<string, string>(field, path));
			return this;
		}

		/// <summary>A prefab field of its scripts refers to a prefab that holds these scripts.</summary>
		public SceneRoot Prefab(string field, params Type[] prefabScripts)
		{
			prefabs.Add(new KeyValuePair<string, Type[]>(field, prefabScripts ?? new Type[0]));
			return this;
		}
	}
}
