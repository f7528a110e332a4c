// Stand-in for UnityEngine.GameObject: the scene object, its components, active state, Find and SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool keepOnLoad;
		/// <summary>A blank stand-in for missing art, scene content or a prefab.</summary>
		internal bool placeholder;
		/// <summary>An asset (prefab) outside the scene: no life cycle, not found by Find.</summary>
		internal bool isAsset;
		internal int placeholderDepth;
		string tagName = "Untagged";
		Transform ownTransform;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, new Type[0])
		{
		}

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			ownTransform = new Transform();
			ownTransform.owner = this;
			this.components.Add(ownTransform);
			PlayerLoop.Register(this);
			foreach (Type t in components)
			{
				AddComponent(t);
			}
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			isAsset = asset;
			ownTransform = new Transform();
			ownTransform.owner = this;
			components.Add(ownTransform);
			if (!asset)
			{
				PlayerLoop.Register(this);
			}
		}

		public Transform transform
		{
			get { return ownTransform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		/// <summary>
		/// Any int is stored here; Unity logs an error for a layer outside 0 to 31.
		/// </summary>
		public int layer { get; set; }

		public string tag
		{
			get { return tagName; }
			// Any name is accepted here and null becomes Untagged; Unity rejects a tag not defined
			// in the project's tag list.
			set { tagName = value ?? "Untagged"; }
		}

		public bool activeSelf
		{
			get { return activeSelfFlag; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || isAsset)
				{
					return false;
				}
				for (Transform t = ownTransform; t is not null; t = t.parentTransform)
				{
					if (!t.owner.activeSelfFlag)
					{
						return false;
					}
				}
				return true;
			}
		}

		/// <summary>Activates or deactivates; the scripts of the hierarchy get Awake/OnEnable or OnDisable.</summary>
		public void SetActive(bool value)
		{
			if (activeSelfFlag == value)
			{
				return;
			}
			bool wasActive = activeInHierarchy;
			activeSelfFlag = value;
			bool isActive = activeInHierarchy;
			if (wasActive != isActive)
			{
				PlayerLoop.HierarchyActiveChanged(this, isActive);
			}
		}

		public Animation animation
		{
			get { return GetComponent<Animation>(); }
		}

		public Camera camera
		{
			get { return GetComponent<Camera>(); }
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			return PlayerLoop.AddComponent(this, componentType, placeholder);
		}

		/// <summary>Adds the component whose type has that name (any loaded assembly).</summary>
		public Component AddComponent(string className)
		{
			Type t = TypeFinder.Find(className);
			if (t is null)
			{
				Debug.LogError("AddComponent: class '" + className + "' not found");
				return null;
			}
			return AddComponent(t);
		}

		/// <summary>The component of that type; a placeholder gets a blank one the first time.</summary>
		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed)
				{
					return c;
				}
			}
			// Unity returns null here. Here a placeholder instead gets the component added, and
			// that component has already run Awake and OnEnable if its object is active.
			if (placeholder && !destroyed && Placeholders.CanMake(type))
			{
				return AddComponent(type);
			}
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && TypeFinder.NameMatches(c.GetType(), type))
				{
					return c;
				}
			}
			if (placeholder && !destroyed)
			{
				Type t = TypeFinder.Find(type);
				if (t is not null && Placeholders.CanMake(t))
				{
					return AddComponent(t);
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			return Convert<T>(GetComponents(typeof(T)));
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed)
				{
					list.Add(c);
				}
			}
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)GetComponentInChildren(typeof(T));
		}

		/// <summary>The first such component in this object or its active children (depth first).</summary>
		public Component GetComponentInChildren(Type type)
		{
			if (!activeInHierarchy && !isAsset)
			{
				return null;
			}
			foreach (Transform t in transform.AllInTree())
			{
				if (!t.owner.activeInHierarchy && !isAsset)
				{
					continue;
				}
				foreach (Component c in t.owner.components)
				{
					if (type.IsInstanceOfType(c) && !c.destroyed)
					{
						return c;
					}
				}
			}
			// Unity returns null here too. Here a placeholder gets the component added on itself,
			// not on a child.
			if (placeholder && Placeholders.CanMake(type))
			{
				return AddComponent(type);
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return Convert<T>(GetComponentsInChildren(typeof(T), includeInactive));
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			foreach (Transform t in transform.AllInTree())
			{
				if (!includeInactive && !isAsset && !t.owner.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in t.owner.components)
				{
					if (type.IsInstanceOfType(c) && !c.destroyed)
					{
						list.Add(c);
					}
				}
			}
			return list.ToArray();
		}

		static T[] Convert<T>(Component[] found)
		{
			T[] result = new T[found.Length];
			for (int i = 0; i < found.Length; i++)
			{
				result[i] = (T)(object)found[i];
			}
			return result;
		}

		/// <summary>Calls the method of that name (private too) on every script of this object.</summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			Deliver(new Transform[] { transform }, "SendMessage", methodName, value, options);
		}

		static void Deliver(IEnumerable<Transform> targets, string how, string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Transform t in targets)
			{
				received |= Messenger.Send(t.owner, methodName, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError(how + " " + methodName + " has no receiver!");
			}
		}

		/// <summary>An active object by name, or by path "a/b/c" ("/a/b" from a root).</summary>
		public static GameObject Find(string name)
		{
			return PlayerLoop.FindGameObject(name, false);
		}
	}
}
