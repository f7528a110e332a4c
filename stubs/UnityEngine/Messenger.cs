// Part of the engine stand-in: finds and calls script methods by name (messages and life-cycle callbacks), private ones too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messenger
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

		/// <summary>All methods of that name on the type and its bases (up to MonoBehaviour), most derived first.</summary>
		static MethodInfo[] Methods(Type type, string name)
		{
			lock (cache)
			{
				MethodInfo[] found;
				if (!cache.TryGetValue((type, name), out found))
				{
					List<MethodInfo> list = new List<MethodInfo>();
					for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
					{
						foreach (MethodInfo m in t.GetMethods(Flags))
						{
							if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
							{
								list.Add(m);
							}
						}
					}
					found = list.ToArray();
					cache[(type, name)] = found;
				}
				return found;
			}
		}

		/// <summary>Chooses the overload for the argument: one parameter that takes it, else none.</summary>
		static MethodInfo Choose(Type type, string name, object value, out object[] args)
		{
			MethodInfo none = null;
			foreach (MethodInfo m in Methods(type, name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0)
				{
					if (none == null)
					{
						none = m;
					}
					continue;
				}
				object converted;
				if (TryConvert(value, ps[0].ParameterType, out converted))
				{
					args = new object[] { converted };
					return m;
				}
			}
			args = none == null ? null : new object[0];
			return none;
		}

		/// <summary>
		/// A string argument is parsed here into an enum or a number to fit the parameter, which
		/// Unity's SendMessage does not do.
		/// </summary>
		static bool TryConvert(object value, Type to, out object converted)
		{
			converted = value;
			if (value == null)
			{
				if (!to.IsValueType)
				{
					return true;
				}
				converted = Activator.CreateInstance(to);
				return true;
			}
			if (to.IsInstanceOfType(value))
			{
				return true;
			}
			string s = value as string;
			try
			{
				if (s != null && to.IsEnum)
				{
					converted = Enum.Parse(to, s, true);
					return true;
				}
				if ((s != null || value is IConvertible) && (to.IsPrimitive || to == typeof(string) || to == typeof(decimal)))
				{
					converted = System.Convert.ChangeType(value, to, CultureInfo.InvariantCulture);
					return true;
				}
			}
			catch (Exception)
			{
			}
			return false;
		}

		public static bool HasMethod(Type type, string name)
		{
			return Methods(type, name).Length > 0;
		}

		/// <summary>Calls the method on one script; an IEnumerator result is started as a coroutine. False if it has none.</summary>
		public static bool Call(MonoBehaviour target, string name, object value)
		{
			object[] args;
			MethodInfo m = Choose(target.GetType(), name, value, out args);
			if (m == null)
			{
				return false;
			}
			object result = Invoke(target, m, args);
			IEnumerator routine = result as IEnumerator;
			if (routine != null)
			{
				PlayerLoop.StartCoroutine(target, routine, name);
			}
			return true;
		}

		/// <summary>Calls an IEnumerator method by name and hands back the IEnumerator (null if none).</summary>
		public static IEnumerator CallForEnumerator(MonoBehaviour target, string name, object value)
		{
			object[] args;
			MethodInfo m = Choose(target.GetType(), name, value, out args);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				return null;
			}
			return Invoke(target, m, args) as IEnumerator;
		}

		static object Invoke(MonoBehaviour target, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e, target);
			}
			catch (Exception e)
			{
				Debug.LogException(e, target);
			}
			return null;
		}

		/// <summary>SendMessage: every script of the object, enabled or not. True if one had the method.</summary>
		public static bool Send(GameObject go, string name, object value)
		{
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb is not null && !mb.destroyed)
				{
					received |= Call(mb, name, value);
				}
			}
			return received;
		}
	}
}
