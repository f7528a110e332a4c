// Part of the engine stand-in: reads a yielded object's "isDone" (WWW and the like) so a coroutine waits until it is done.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class DoneProbe
	{
		static readonly Dictionary<Type, Func<object, bool>> cache = new Dictionary<Type, Func<object, bool>>();

		static Func<object, bool> Probe(Type type)
		{
			lock (cache)
			{
				Func<object, bool> probe;
				if (cache.TryGetValue(type, out probe))
				{
					return probe;
				}
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public;
				PropertyInfo p = type.GetProperty("isDone", flags);
				FieldInfo f = type.GetField("isDone", flags);
				if (p is not null && p.PropertyType == typeof(bool))
				{
					probe = o => (bool)p.GetValue(o);
				}
				else if (f is not null && f.FieldType == typeof(bool))
				{
					probe = o => (bool)f.GetValue(o);
				}
				cache[type] = probe;
				return probe;
			}
		}

		public static bool Has(object o)
		{
			return Probe(o.GetType()) is not null;
		}

		public static bool IsDone(object o)
		{
			if (o is null)
			{
				return true;
			}
			Func<object, bool> probe = Probe(o.GetType());
			try
			{
				// A type with no public bool isDone property or field counts as done. A probe that
				// throws is logged and also counts as done.
				return probe is null || probe(o);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return true;
			}
		}
	}
}
