// Part of the engine stand-in: blank placeholder objects for missing art, scene content and prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Placeholders
	{
		/// <summary>How deep placeholders fill the fields of placeholders' components.</summary>
		const int MaxDepth = 3;

		/// <summary>Serialized fields the project's prefabs and scenes leave empty (the host's list): never filled.</summary>
		static readonly HashSet<FieldInfo> leftEmpty = new HashSet<FieldInfo>();

		public static void LeaveEmpty(Type script, string field)
		{
			FieldInfo f = script.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (f is null)
			{
				throw new ArgumentException(script.Name + " has no field " + field);
			}
			leftEmpty.Add(f);
		}

		public static bool CanMake(Type type)
		{
			return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface && type != typeof(Transform);
		}

		/// <summary>A blank object; an asset (prefab) stays outside the scene.</summary>
		public static GameObject Make(string name, bool asset, int depth)
		{
			GameObject go = new GameObject(name, asset);
			go.placeholder = true;
			go.placeholderDepth = depth;
			return go;
		}

		/// <summary>Where the project's models hold a named point (the host's rules): placed as the child is made.</summary>
		static readonly Dictionary<string, Action<Transform>> childRules = new Dictionary<string, Action<Transform>>();

		public static void PlaceChild(string name, Action<Transform> place)
		{
			childRules[name] = place;
		}

		/// <summary>A placeholder child under a placeholder (what transform.Find looks for).</summary>
		public static Transform MakeChild(Transform parent, string name)
		{
			GameObject go = Make(name, parent.owner.isAsset, parent.owner.placeholderDepth);
			go.transform.SetParent(parent, false);
			Action<Transform> place;
			if (childRules.TryGetValue(name, out place))
			{
				place(go.transform);
			}
			return go.transform;
		}

		/// <summary>True for the fields Unity serializes: public, or [SerializeField]; not static, const, readonly or [NonSerialized].</summary>
		public static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsNotSerialized)
			{
				return false;
			}
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		/// <summary>The script's own fields (not the engine base classes').</summary>
		public static IEnumerable<FieldInfo> OwnFields(Type type)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t is not null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(flags))
				{
					yield return f;
				}
			}
		}

		/// <summary>Fills the empty serialized fields as the scene would: objects and clips with placeholders, arrays and lists empty, strings "".</summary>
		public static void FillFields(Component c)
		{
			int depth = c.owner.placeholderDepth + 1;
			foreach (FieldInfo f in OwnFields(c.GetType()))
			{
				if (!IsSerialized(f) || f.GetValue(c) is not null || leftEmpty.Contains(f))
				{
					continue;
				}
				// Unity leaves an unassigned object reference null; here GameObject, Transform,
				// component and clip fields get blank placeholders, so null checks on them see an
				// object.
				Type ft = f.FieldType;
				object value = null;
				if (ft == typeof(string))
				{
					value = "";
				}
				else if (ft.IsArray && ft.GetArrayRank() == 1)
				{
					value = Array.CreateInstance(ft.GetElementType(), 0);
				}
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
				{
					value = Activator.CreateInstance(ft);
				}
				else if (depth <= MaxDepth && ft == typeof(GameObject))
				{
					value = ForField(c, f.Name, depth);
				}
				else if (depth <= MaxDepth && ft == typeof(Transform))
				{
					value = ForField(c, f.Name, depth).transform;
				}
				else if (ft == typeof(AnimationClip) || ft == typeof(AudioClip))
				{
					Object blank = (Object)Activator.CreateInstance(ft, true);
					blank.name = f.Name;
					value = blank;
				}
				else if (depth <= MaxDepth && CanMake(ft))
				{
					value = ForField(c, f.Name, depth).GetComponent(ft);
				}
				if (value is not null)
				{
					f.SetValue(c, value);
				}
			}
		}

		/// <summary>A field named like a prefab gets an asset; any other a child in the scene, named after the field.</summary>
		static GameObject ForField(Component c, string fieldName, int depth)
		{
			bool asset = c.owner.isAsset || fieldName.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0;
			GameObject go = Make(fieldName, asset, depth);
			if (!asset || c.owner.isAsset)
			{
				go.transform.SetParent(c.owner.transform, false);
			}
			return go;
		}
	}
}
