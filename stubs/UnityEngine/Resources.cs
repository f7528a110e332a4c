// Stand-in for UnityEngine.Resources: the art and prefabs are missing, so Load answers a blank placeholder named after the asset.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();

		/// <summary>The asset at that path: a blank placeholder GameObject (the same one each time).</summary>
		public static Object Load(string path)
		{
			return Load(path, typeof(GameObject));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path is null)
			{
				return null;
			}
			if (systemTypeInstance != typeof(GameObject) && systemTypeInstance != typeof(Object) && !Placeholders.CanMake(systemTypeInstance) && systemTypeInstance != typeof(Transform))
			{
				return null;
			}
			GameObject go;
			if (!loaded.TryGetValue(path, out go) || !go)
			{
				int slash = path.LastIndexOf('/');
				go = Placeholders.Make(slash < 0 ? path : path.Substring(slash + 1), true, 0);
				loaded[path] = go;
			}
			if (systemTypeInstance == typeof(GameObject) || systemTypeInstance == typeof(Object))
			{
				return go;
			}
			return go.GetComponent(systemTypeInstance);
		}

		internal static void Clear()
		{
			loaded.Clear();
		}
	}
}
