// Part of the engine stand-in: finds a type by name in the loaded assemblies (AddComponent(string), GetComponent(string), UICamera).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class TypeFinder
	{
		static readonly Dictionary<string, Type> cache = new Dictionary<string, Type>();

		public static bool NameMatches(Type t, string name)
		{
			return t.Name == name || t.FullName == name;
		}

		/// <summary>The type of that name (a Component type first), or null.</summary>
		public static Type Find(string name)
		{
			lock (cache)
			{
				Type found;
				if (cache.TryGetValue(name, out found) && found is not null)
				{
					return found;
				}
				found = null;
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] types;
					try
					{
						types = a.GetTypes();
					}
					catch (ReflectionTypeLoadException e)
					{
						types = e.Types;
					}
					foreach (Type t in types)
					{
						if (t is not null && NameMatches(t, name) && (found is null || typeof(Component).IsAssignableFrom(t)))
						{
							found = t;
						}
					}
				}
				cache[name] = found;
				return found;
			}
		}
	}
}
