// Part of the engine stand-in: Instantiate, a deep copy of a GameObject tree with references inside the tree pointed at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		public static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!original)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go is null && comp is not null)
			{
				go = comp.owner;
			}
			if (go is null)
			{
				return CopyAsset(original);
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(go, null, map);
			copy.name = go.name + "(Clone)";
			Transform t = copy.transform;
			t.localPosition = position ?? go.transform.position;
			t.localRotation = rotation ?? go.transform.rotation;
			foreach (KeyValuePair<object, object> pair in map)
			{
				Component from = pair.Key as Component;
				if (from is not null && !(from is Transform))
				{
					CopyFields(from, (Component)pair.Value, map);
				}
			}
			if (copy.activeInHierarchy)
			{
				PlayerLoop.HierarchyActiveChanged(copy, true);
			}
			return comp is null ? copy : (Object)map[comp];
		}

		static GameObject CopyTree(GameObject from, Transform parent, Dictionary<object, object> map)
		{
			GameObject to = new GameObject(from.name, false);
			to.activeSelfFlag = from.activeSelfFlag;
			to.layer = from.layer;
			to.tag = from.tag;
			to.placeholder = from.placeholder;
			to.placeholderDepth = from.placeholderDepth;
			map[from] = to;
			map[from.transform] = to.transform;
			if (parent is not null)
			{
				to.transform.parentTransform = parent;
				parent.children.Add(to.transform);
			}
			to.transform.localPosition = from.transform.localPosition;
			to.transform.localRotation = from.transform.localRotation;
			to.transform.localScale = from.transform.localScale;
			foreach (Component c in from.components)
			{
				if (c is Transform || c.destroyed)
				{
					continue;
				}
				Component made;
				try
				{
					made = (Component)Activator.CreateInstance(c.GetType(), true);
				}
				catch (TargetInvocationException e)
				{
					Debug.LogException(e.InnerException ?? e);
					continue;
				}
				made.owner = to;
				Behaviour b = c as Behaviour;
				if (b is not null)
				{
					((Behaviour)made).SetEnabledSilently(b.enabled);
				}
				to.components.Add(made);
				map[c] = made;
			}
			foreach (Transform child in from.transform.children)
			{
				if (!child.owner.destroyed)
				{
					CopyTree(child.owner, to.transform, map);
				}
			}
			return to;
		}

		/// <summary>The game's scripts copy their serialized fields (as Unity); the stand-ins' components all their fields.</summary>
		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			bool all = from.GetType().Assembly.GetName().Name != "Assembly-CSharp";
			foreach (FieldInfo f in Placeholders.OwnFields(from.GetType()))
			{
				if (f.IsStatic || f.IsLiteral || f.IsInitOnly)
				{
					continue;
				}
				if (!all && !(Placeholders.IsSerialized(f) && Serializable(f.FieldType)))
				{
					continue;
				}
				f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsValueType)
			{
				return true;
			}
			if (t.IsArray)
			{
				return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				return Serializable(t.GetGenericArguments()[0]);
			}
			return t.IsClass && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType;
		}

		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			// A null value stays null in the copy, so an empty field of a serializable class stays
			// empty; Unity's serializer would give it a new instance.
			if (v is null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum)
			{
				return v;
			}
			object mapped;
			if (map.TryGetValue(v, out mapped))
			{
				return mapped;
			}
			if (v is Object || depth > 8)
			{
				return v;
			}
			Type t = v.GetType();
			if (t.IsArray && t.GetArrayRank() == 1)
			{
				Array from = (Array)v;
				Array to = Array.CreateInstance(t.GetElementType(), from.Length);
				for (int i = 0; i < from.Length; i++)
				{
					to.SetValue(CopyValue(from.GetValue(i), map, depth + 1), i);
				}
				return to;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList to = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v)
				{
					to.Add(CopyValue(item, map, depth + 1));
				}
				return to;
			}
			if (t.IsClass && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType && t.GetConstructor(Type.EmptyTypes) is not null)
			{
				object to = Activator.CreateInstance(t);
				// Registering the copy keeps an object shared by two fields shared in the clone;
				// Unity's serializer, which stores plain classes inline, would give each field its
				// own copy.
				map[v] = to;
				for (Type bt = t; bt is not null && bt != typeof(object); bt = bt.BaseType)
				{
					foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (!f.IsInitOnly)
						{
							f.SetValue(to, CopyValue(f.GetValue(v), map, depth + 1));
						}
					}
				}
				return to;
			}
			return v;
		}

		/// <summary>A copy of another asset (clip, text...): its fields copied.</summary>
		static Object CopyAsset(Object original)
		{
			// MemberwiseClone is shallow, so arrays and other objects the asset holds stay shared
			// with the original; Unity's Instantiate gives the copy its own serialized data.
			MethodInfo clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
			Object copy = (Object)clone.Invoke(original, null);
			copy.name = original.name + "(Clone)";
			return copy;
		}
	}
}
