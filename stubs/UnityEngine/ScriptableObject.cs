// Stand-in for UnityEngine.ScriptableObject (a data asset class, made with CreateInstance).
using System;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>A data object outside the scene; CreateInstance makes one and calls its Awake and OnEnable.</summary>
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = "";
			Call(so, "Awake");
			Call(so, "OnEnable");
			return so;
		}

		static void Call(ScriptableObject so, string method)
		{
			MethodInfo m = so.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (m != null)
			{
				m.Invoke(so, null);
			}
		}
	}
}
