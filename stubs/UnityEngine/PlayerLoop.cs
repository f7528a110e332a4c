// Part of the engine stand-in: the player loop (objects, life cycle, coroutines, Destroy, scenes, clock).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class PlayerLoop
	{
		public const float FrameStep = 1f / 30f;

		static readonly List<GameObject> sceneObjects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(Object obj, float time)> pendingDestroys = new List<(Object, float)>();
		static readonly List<(string scene, bool additive)> pendingLoads = new List<(string, bool)>();
		static readonly Dictionary<string, SceneRoot[]> scenes = new Dictionary<string, SceneRoot[]>();
		static readonly List<string> sceneOrder = new List<string>();
		static bool inFrame;
		static bool loading;

		public static float time;
		public static float deltaTime = FrameStep;
		public static float timeScale = 1f;
		public static int frameCount;
		public static string loadedLevelName = "";
		public static int loadedLevel = -1;

		static PlayerLoop()
		{
			NativeResolver.Install();
		}

		// ---- objects ----

		public static void Register(GameObject go)
		{
			sceneObjects.Add(go);
		}

		public static List<GameObject> SceneObjects()
		{
			return new List<GameObject>(sceneObjects);
		}

		public static List<GameObject> Roots()
		{
			List<GameObject> roots = new List<GameObject>();
			foreach (GameObject go in sceneObjects)
			{
				if (go.transform.parentTransform is null && !go.destroyed)
				{
					roots.Add(go);
				}
			}
			return roots;
		}

		/// <summary>Moves a tree into or out of the assets (outside the scene).</summary>
		public static void SetAssetTree(Transform top, bool asset)
		{
			foreach (Transform t in top.AllInTree())
			{
				if (t.owner.isAsset == asset)
				{
					continue;
				}
				t.owner.isAsset = asset;
				if (asset)
				{
					sceneObjects.Remove(t.owner);
				}
				else
				{
					sceneObjects.Add(t.owner);
				}
			}
		}

		public static IEnumerable<Object> FindObjects(Type type)
		{
			foreach (GameObject go in SceneObjects())
			{
				if (type == typeof(GameObject))
				{
					if (go.activeInHierarchy)
					{
						yield return go;
					}
					continue;
				}
				if (!go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in go.components.ToArray())
				{
					if (type.IsInstanceOfType(c) && !c.destroyed)
					{
						yield return c;
					}
				}
			}
		}

		/// <summary>An object by name or path ("a/b": b under a, anywhere; "/a/b": from a root).</summary>
		public static GameObject FindGameObject(string name, bool includeInactive)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}
			bool fromRoot = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in SceneObjects())
			{
				if (go.destroyed || (!includeInactive && !go.activeInHierarchy))
				{
					continue;
				}
				Transform t = go.transform;
				bool match = true;
				for (int i = parts.Length - 1; i >= 0; i--)
				{
					if (t is null || t.owner.name != parts[i])
					{
						match = false;
						break;
					}
					t = t.parentTransform;
				}
				if (match && (!fromRoot || t is null))
				{
					return go;
				}
			}
			return null;
		}

		// ---- life cycle ----

		static void CallLife(MonoBehaviour mb, string method)
		{
			if (Messenger.HasMethod(mb.GetType(), method))
			{
				Messenger.Call(mb, method, null);
			}
		}

		static void AwakeAndEnable(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb is null || mb.destroyed || !mb.owner.activeInHierarchy)
			{
				return;
			}
			if (!mb.awoken)
			{
				mb.awoken = true;
				CallLife(mb, "Awake");
			}
			if (mb.enabled && !mb.enableDelivered && !mb.destroyed && mb.owner.activeInHierarchy)
			{
				mb.enableDelivered = true;
				CallLife(mb, "OnEnable");
			}
		}

		static void Disable(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb is not null && mb.enableDelivered)
			{
				mb.enableDelivered = false;
				CallLife(mb, "OnDisable");
			}
		}

		/// <summary>Adds a component; Awake and OnEnable run now when the object is active.</summary>
		public static Component AddComponent(GameObject go, Type type, bool fillFields)
		{
			Component c = CreateComponent(go, type, fillFields);
			if (c is not null)
			{
				AwakeAndEnable(c);
			}
			return c;
		}

		static Component CreateComponent(GameObject go, Type type, bool fillFields)
		{
			if (go.destroyed)
			{
				return null;
			}
			if (type is null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
			{
				Debug.LogError("AddComponent: '" + type + "' is not a component type that can be added");
				return null;
			}
			if (type == typeof(Transform))
			{
				return go.transform;
			}
			foreach (object attr in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				RequireComponent rc = (RequireComponent)attr;
				foreach (Type need in new Type[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
				{
					if (need is not null && go.GetComponents(need).Length == 0 && !need.IsAbstract)
					{
						AddComponent(go, need, fillFields);
					}
				}
			}
			Component c;
			try
			{
				c = (Component)Activator.CreateInstance(type, true);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
			c.owner = go;
			go.components.Add(c);
			if (fillFields)
			{
				Placeholders.FillFields(c);
			}
			return c;
		}

		/// <summary>The object became active or inactive in the hierarchy: Awake/OnEnable or OnDisable below it.</summary>
		public static void HierarchyActiveChanged(GameObject go, bool active)
		{
			if (go.isAsset)
			{
				return;
			}
			foreach (Transform t in go.transform.AllInTree())
			{
				foreach (Component c in t.owner.components.ToArray())
				{
					if (active)
					{
						AwakeAndEnable(c);
					}
					else if (!t.owner.activeInHierarchy)
					{
						Disable(c);
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb is not null)
						{
							StopCoroutines(mb, null, null);
						}
					}
				}
			}
		}

		public static void EnabledChanged(Behaviour b)
		{
			if (b.owner is null || b.destroyed || !b.owner.activeInHierarchy)
			{
				return;
			}
			if (b.enabled)
			{
				AwakeAndEnable(b);
			}
			else
			{
				Disable(b);
			}
		}

		/// <summary>Behaviours of active objects, in object order.</summary>
		static List<MonoBehaviour> ActiveBehaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in sceneObjects)
			{
				if (go.destroyed || !go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in go.components)
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb is not null && !mb.destroyed)
					{
						list.Add(mb);
					}
				}
			}
			return list;
		}

		static bool Runs(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.enabled && mb.awoken && mb.owner.activeInHierarchy;
		}

		/// <summary>Start for every enabled script not yet started; then those its Start made.</summary>
		static void StartPass()
		{
			for (int round = 0; round < 10; round++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in ActiveBehaviours())
				{
					if (!mb.started && Runs(mb))
					{
						mb.started = true;
						any = true;
						CallLife(mb, "Start");
					}
				}
				if (!any)
				{
					return;
				}
			}
		}

		static void UpdatePass(string method)
		{
			foreach (MonoBehaviour mb in ActiveBehaviours())
			{
				if (mb.started && Runs(mb))
				{
					CallLife(mb, method);
				}
			}
		}

		/// <summary>Sends a life-cycle message (OnApplicationPause, OnApplicationQuit...) to every active script.</summary>
		public static void Broadcast(string method, object value)
		{
			foreach (MonoBehaviour mb in ActiveBehaviours())
			{
				if (!mb.destroyed && Messenger.HasMethod(mb.GetType(), method))
				{
					Messenger.Call(mb, method, value);
				}
			}
		}

		// ---- the frame ----

		/// <summary>One frame: Start, Update, coroutines, LateUpdate, end of frame, Destroy, scene loads.</summary>
		public static void Frame()
		{
			if (inFrame)
			{
				return;
			}
			inFrame = true;
			try
			{
				if (frameCount > 0)
				{
					// Game time moves a fixed FrameStep times timeScale each frame, for example
					// 1/60 s at timeScale 0.5. Unity measures real elapsed time instead.
					deltaTime = FrameStep * timeScale;
					time += deltaTime;
				}
				StartPass();
				UpdatePass("Update");
				StepCoroutines(false);
				UpdatePass("LateUpdate");
				StepCoroutines(true);
				ProcessDestroys();
				ProcessLoads();
				frameCount++;
			}
			finally
			{
				inFrame = false;
			}
		}

		// ---- coroutines ----

		public static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine is null)
			{
				return null;
			}
			if (owner.destroyed || owner.owner is null || !owner.owner.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine, methodName);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			c.lastStepFrame = inFrame ? frameCount : frameCount - 1;
			c.waitingOn = null;
			c.kind = Coroutine.Wait.NextFrame;
			object y;
			try
			{
				if (!c.routine.MoveNext())
				{
					c.finished = true;
					return;
				}
				y = c.routine.Current;
			}
			catch (Exception e)
			{
				Debug.LogException(e, c.owner);
				for (Coroutine caller = c; caller is not null; caller = caller.nestedIn)
				{
					caller.finished = true;
				}
				return;
			}
			if (c.finished)
			{
				return;
			}
			if (y is WaitForSeconds w)
			{
				c.kind = Coroutine.Wait.Seconds;
				c.resumeTime = time + w.seconds;
			}
			else if (y is WaitForEndOfFrame)
			{
				c.kind = Coroutine.Wait.EndOfFrame;
			}
			else if (y is Coroutine inner)
			{
				c.kind = Coroutine.Wait.Other;
				c.waitingOn = inner;
			}
			else if (y is IEnumerator nested)
			{
				Coroutine inner2 = StartCoroutine(c.owner, nested, null);
				if (inner2 is not null)
				{
					inner2.nestedIn = c;
					c.kind = Coroutine.Wait.Other;
					c.waitingOn = inner2;
				}
			}
			else if (y is not null && DoneProbe.Has(y))
			{
				c.kind = Coroutine.Wait.Other;
				c.waitingOn = y;
			}
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			switch (c.kind)
			{
				case Coroutine.Wait.EndOfFrame:
					return endOfFrame;
				case Coroutine.Wait.Seconds:
					return !endOfFrame && time >= c.resumeTime && c.lastStepFrame != frameCount;
				case Coroutine.Wait.Other:
					Coroutine inner = c.waitingOn as Coroutine;
					if (inner is not null)
					{
						return inner.finished;
					}
					return DoneProbe.IsDone(c.waitingOn);
				default:
					return !endOfFrame && c.lastStepFrame != frameCount;
			}
		}

		static bool Alive(Coroutine c)
		{
			return !c.finished && !c.owner.destroyed && c.owner.owner is not null && !c.owner.owner.destroyed && c.owner.owner.activeInHierarchy;
		}

		static void StepCoroutines(bool endOfFrame)
		{
			bool progress = true;
			for (int round = 0; progress && round < 100; round++)
			{
				progress = false;
				foreach (Coroutine c in coroutines.ToArray())
				{
					if (!Alive(c))
					{
						c.finished = true;
						coroutines.Remove(c);
						continue;
					}
					if (round > 0 && c.kind != Coroutine.Wait.Other)
					{
						continue;
					}
					if (Ready(c, endOfFrame))
					{
						Step(c);
						progress = true;
					}
				}
			}
			coroutines.RemoveAll(c => c.finished);
		}

		/// <summary>True while a coroutine waits on something not done yet (a download).</summary>
		public static bool WaitingOnDownload()
		{
			if (WWW.pending > 0)
			{
				return true;
			}
			foreach (Coroutine c in coroutines)
			{
				if (!c.finished && c.kind == Coroutine.Wait.Other && !(c.waitingOn is Coroutine) && !DoneProbe.IsDone(c.waitingOn))
				{
					return true;
				}
			}
			return false;
		}

		public static void StopCoroutines(MonoBehaviour owner, string methodName, IEnumerator routine)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (!ReferenceEquals(c.owner, owner))
				{
					continue;
				}
				if (methodName is not null && c.methodName != methodName)
				{
					continue;
				}
				if (routine is not null && !ReferenceEquals(c.routine, routine))
				{
					continue;
				}
				c.Stop();
			}
		}

		// ---- Destroy ----

		public static void ScheduleDestroy(Object obj, float delay)
		{
			pendingDestroys.Add((obj, time + delay));
		}

		static void ProcessDestroys()
		{
			foreach (var p in pendingDestroys.ToArray())
			{
				if (p.time <= time)
				{
					pendingDestroys.Remove(p);
					DestroyNow(p.obj);
				}
			}
		}

		/// <summary>Destroys now: OnDisable, then OnDestroy for scripts that were awake; the object then counts as null.</summary>
		public static void DestroyNow(Object obj)
		{
			if (obj is null || obj.destroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			if (go is not null)
			{
				List<Transform> tree = new List<Transform>(go.transform.AllInTree());
				if (go.activeInHierarchy)
				{
					foreach (Transform t in tree)
					{
						foreach (Component c in t.owner.components.ToArray())
						{
							Disable(c);
						}
					}
				}
				foreach (Transform t in tree)
				{
					foreach (Component c in t.owner.components.ToArray())
					{
						EndComponent(c);
					}
				}
				if (go.transform.parentTransform is not null)
				{
					go.transform.parentTransform.children.Remove(go.transform);
				}
				foreach (Transform t in tree)
				{
					t.owner.destroyed = true;
					sceneObjects.Remove(t.owner);
				}
				return;
			}
			Component comp = obj as Component;
			if (comp is not null)
			{
				if (comp is Transform)
				{
					Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
					return;
				}
				Disable(comp);
				EndComponent(comp);
				if (comp.owner is not null)
				{
					comp.owner.components.Remove(comp);
				}
				return;
			}
			obj.destroyed = true;
		}

		static void EndComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb is not null)
			{
				if (mb.awoken && !mb.destroyed)
				{
					CallLife(mb, "OnDestroy");
				}
				StopCoroutines(mb, null, null);
			}
			c.destroyed = true;
		}

		// ---- scenes ----

		public static void RegisterScene(string name, SceneRoot[] roots)
		{
			if (!scenes.ContainsKey(name))
			{
				sceneOrder.Add(name);
			}
			scenes[name] = roots;
		}

		/// <summary>LoadLevel/LoadLevelAdditive: done at the end of the frame (now, outside a frame).</summary>
		public static void LoadLevel(string name, bool additive)
		{
			if (name is null || !scenes.ContainsKey(name))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			pendingLoads.Add((name, additive));
			if (!inFrame && !loading)
			{
				ProcessLoads();
			}
		}

		static void ProcessLoads()
		{
			loading = true;
			try
			{
				while (pendingLoads.Count > 0)
				{
					var load = pendingLoads[0];
					pendingLoads.RemoveAt(0);
					DoLoad(load.scene, load.additive);
				}
			}
			finally
			{
				loading = false;
			}
		}

		static void DoLoad(string name, bool additive)
		{
			if (!additive)
			{
				foreach (GameObject root in Roots())
				{
					if (!root.keepOnLoad)
					{
						DestroyNow(root);
					}
				}
				pendingDestroys.RemoveAll(p => !p.obj);
			}
			bool first = loadedLevel < 0;
			loadedLevelName = name;
			loadedLevel = sceneOrder.IndexOf(name);
			List<Component> made = new List<Component>();
			List<KeyValuePair<SceneRoot, GameObject>> built = new List<KeyValuePair<SceneRoot, GameObject>>();
			foreach (SceneRoot root in scenes[name])
			{
				int slash = root.name.LastIndexOf('/');
				GameObject go = new GameObject(slash < 0 ? root.name : root.name.Substring(slash + 1));
				if (slash > 0)
				{
					GameObject parent = built.FindLast(b => b.Key.name == root.name.Substring(0, slash)).Value;
					if (parent is not null)
					{
						go.transform.SetParent(parent.transform, false);
					}
				}
				go.layer = root.layer;
				go.activeSelfFlag = root.active;
				built.Add(new KeyValuePair<SceneRoot, GameObject>(root, go));
				foreach (Type t in root.scripts)
				{
					Component c = CreateComponent(go, t, true);
					if (c is not null)
					{
						made.Add(c);
					}
				}
			}
			foreach (KeyValuePair<SceneRoot, GameObject> b in built)
			{
				SceneLinks(b.Key, b.Value, p => FindGameObject(p, true));
			}
			built.FindAll(b => b.Key.asset).ForEach(b => SetAssetTree(b.Value.transform, true));
			foreach (Component c in made)
			{
				foreach (Transform t in c.owner.transform.AllInTree())
				{
					foreach (Component d in t.owner.components.ToArray())
					{
						AwakeAndEnable(d);
					}
				}
			}
			if (!first)
			{
				Broadcast("OnLevelWasLoaded", loadedLevel);
			}
		}

		/// <summary>Sets the references the scene file held: prefab fields to prefabs holding their scripts (so a link may reach a prefab's field), fields linked to scene objects (found by find), prefabs' parts.</summary>
		static void SceneLinks(SceneRoot root, GameObject go, Func<string, GameObject> find)
		{
			foreach (KeyValuePair<string, Type[]> prefab in root.prefabs)
			{
				Component owner;
				FieldInfo f = SceneField(go, prefab.Key, out owner);
				GameObject asset = f is null ? null : f.GetValue(owner) as GameObject;
				if (asset is not null && asset.placeholder && asset.transform.parentTransform == owner.owner.transform)
				{
					// A prefab field not named like one, or a prefab's prefab field: its placeholder leaves the scene (or the prefab) for the assets.
					asset.transform.parent = null;
					SetAssetTree(asset.transform, true);
				}
				if (asset is null || !asset.isAsset)
				{
					Debug.LogError("Scene " + loadedLevelName + ": no prefab field " + root.name + "." + prefab.Key);
					continue;
				}
				foreach (Type t in prefab.Value)
				{
					CreateComponent(asset, t, true);
				}
			}
			foreach (KeyValuePair<string, string> link in root.links)
			{
				Component owner;
				FieldInfo f = SceneField(go, link.Key, out owner);
				GameObject target = find(link.Value);
				if (f is null || target is null)
				{
					Debug.LogError("Scene " + loadedLevelName + ": can't link " + root.name + "." + link.Key + " to " + link.Value);
					continue;
				}
				GameObject old = f.GetValue(owner) is Component oc ? oc.owner : f.GetValue(owner) as GameObject;
				object value = f.FieldType == typeof(GameObject) ? target : target.GetComponent(f.FieldType);
				f.SetValue(owner, value);
				if (old is not null && old.placeholder && old.transform.parentTransform == owner.owner.transform)
				{
					DestroyNow(old);
				}
			}
			foreach (KeyValuePair<string, string[]> link in root.arrayLinks)
			{
				GameObject[] targets = Array.ConvertAll(link.Value, p => find(p));
				SetArray(go, link.Key, targets, root.name);
			}
			foreach (KeyValuePair<string, object> value in root.values)
			{
				Component owner;
				FieldInfo f = SceneField(go, value.Key, out owner);
				if (f is null && SetSetting(go, value.Key, value.Value))
				{
					continue;
				}
				if (f is null)
				{
					Debug.LogError("Scene " + loadedLevelName + ": no field " + root.name + "." + value.Key);
					continue;
				}
				f.SetValue(owner, Convert.ChangeType(value.Value, f.FieldType));
			}
			foreach (KeyValuePair<string[], string[]> array in root.prefabArrays)
			{
				GameObject asset = PrefabAsset(root, go, array.Key[0]);
				if (asset is not null)
				{
					SetArray(asset, array.Key[1], Array.ConvertAll(array.Value, n => Placeholders.MakeChild(asset.transform, n).owner), root.name + "." + array.Key[0]);
				}
			}
			foreach (KeyValuePair<string, SceneRoot> part in root.prefabParts)
			{
				GameObject asset = PrefabAsset(root, go, part.Key);
				Transform made = asset is null ? null : asset.transform.Find(part.Value.name);
				if (made is null)
				{
					continue;
				}
				foreach (Type t in part.Value.scripts)
				{
					CreateComponent(made.owner, t, true);
				}
				SceneLinks(part.Value, made.owner, p => asset.transform.Find(p)?.owner);
			}
		}

		/// <summary>The prefab that a prefab field of the object's scripts refers to; null (logged) if none.</summary>
		static GameObject PrefabAsset(SceneRoot root, GameObject go, string field)
		{
			Component owner;
			FieldInfo f = SceneField(go, field, out owner);
			GameObject asset = f is null ? null : f.GetValue(owner) as GameObject;
			if (asset is null || !asset.isAsset)
			{
				Debug.LogError("Scene " + loadedLevelName + ": no prefab field " + root.name + "." + field);
				return null;
			}
			return asset;
		}

		/// <summary>An engine component's setting the scene held (Camera.orthographic, cullingMask...), a property here; false if none.</summary>
		static bool SetSetting(GameObject go, string name, object value)
		{
			foreach (Component c in go.components)
			{
				PropertyInfo p = c.GetType().GetProperty(name);
				if (p is not null && p.CanWrite)
				{
					p.SetValue(c, Convert.ChangeType(value, p.PropertyType));
					return true;
				}
			}
			return false;
		}

		/// <summary>Sets an array field of the object's scripts to these objects (or their components of the element type).</summary>
		static void SetArray(GameObject go, string field, GameObject[] targets, string where)
		{
			Component owner;
			FieldInfo f = SceneField(go, field, out owner);
			if (f is null || !f.FieldType.IsArray || Array.IndexOf(targets, null) >= 0)
			{
				Debug.LogError("Scene " + loadedLevelName + ": can't link the array " + where + "." + field);
				return;
			}
			Type element = f.FieldType.GetElementType();
			Array value = Array.CreateInstance(element, targets.Length);
			for (int i = 0; i < targets.Length; i++)
			{
				value.SetValue(element == typeof(GameObject) ? targets[i] : (object)targets[i].GetComponent(element), i);
			}
			f.SetValue(owner, value);
		}

		/// <summary>A field of the object's scripts; "prefabField.field" is a field of the scripts of the prefab that field holds.</summary>
		static FieldInfo SceneField(GameObject go, string field, out Component owner)
		{
			int dot = field.IndexOf('.');
			if (dot > 0)
			{
				FieldInfo outer = SceneField(go, field.Substring(0, dot), out owner);
				GameObject prefab = outer is null ? null : outer.GetValue(owner) as GameObject;
				owner = null;
				return prefab is null ? null : SceneField(prefab, field.Substring(dot + 1), out owner);
			}
			foreach (Component c in go.components)
			{
				foreach (FieldInfo f in Placeholders.OwnFields(c.GetType()))
				{
					if (f.Name == field)
					{
						owner = c;
						return f;
					}
				}
			}
			owner = null;
			return null;
		}

		/// <summary>Destroys everything and clears the clock, coroutines and pending work.</summary>
		public static void Reset()
		{
			pendingLoads.Clear();
			foreach (GameObject root in Roots())
			{
				DestroyNow(root);
			}
			foreach (GameObject go in SceneObjects())
			{
				DestroyNow(go);
			}
			sceneObjects.Clear();
			coroutines.Clear();
			pendingDestroys.Clear();
			Resources.Clear();
			time = 0f;
			deltaTime = FrameStep;
			timeScale = 1f;
			frameCount = 0;
			loadedLevelName = "";
			loadedLevel = -1;
		}
	}
}
