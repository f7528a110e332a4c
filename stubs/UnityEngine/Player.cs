// Part of the engine stand-in: the player (scene list, frame loop, and the typed commands screen / tap / send / wait / quit).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	public static class Player
	{
		static readonly Dictionary<Type, MemberInfo[]> shownMembers = new Dictionary<Type, MemberInfo[]>();
		static bool quitDone;

		/// <summary>Adds a scene to the scene list: its root objects and their scripts.</summary>
		public static void RegisterScene(string scene, params SceneRoot[] roots)
		{
			PlayerLoop.RegisterScene(scene, roots);
		}

		/// <summary>A serialized field that the project's prefabs and scenes leave empty: placeholders don't fill it.</summary>
		public static void RegisterEmptyField(Type script, string field)
		{
			Placeholders.LeaveEmpty(script, field);
		}

		/// <summary>A named point of the project's models (a placeholder child made on Find) is placed where the models held it.</summary>
		public static void RegisterPlaceholderChild(string name, Action<Transform> place)
		{
			Placeholders.PlaceChild(name, place);
		}

		/// <summary>Resets and loads the first scene.</summary>
		public static void Start(string firstScene)
		{
			Reset();
			Application.LoadLevel(firstScene);
		}

		/// <summary>Destroys everything and sets the clock back (for tests).</summary>
		public static void Reset()
		{
			PlayerLoop.Reset();
			Application.openedURLs.Clear();
			Application.quitRequested = false;
			quitDone = false;
		}

		/// <summary>One frame; while a download is pending, lets a millisecond of real time pass.</summary>
		public static void Frame()
		{
			PlayerLoop.Frame();
			if (PlayerLoop.WaitingOnDownload())
			{
				Thread.Sleep(1);
			}
		}

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++)
			{
				Frame();
			}
		}

		/// <summary>Runs frames for that much game time.</summary>
		public static void Wait(float seconds)
		{
			RunFrames(Math.Max(1, (int)Math.Ceiling(seconds / PlayerLoop.FrameStep - 0.001)));
		}

		/// <summary>Runs frames until the condition holds (true) or that much game time has passed (false).</summary>
		public static bool RunUntil(Func<bool> cond, float timeoutSeconds)
		{
			float end = PlayerLoop.time + timeoutSeconds;
			while (!cond())
			{
				if (PlayerLoop.time >= end)
				{
					return false;
				}
				Frame();
			}
			return true;
		}

		/// <summary>The URLs given to Application.OpenURL.</summary>
		public static IList<string> OpenedURLs
		{
			get { return Application.openedURLs.AsReadOnly(); }
		}

		/// <summary>Sends OnApplicationPause(paused) to every script, as the device does on going to the background and back.</summary>
		public static void Pause(bool paused)
		{
			PlayerLoop.Broadcast("OnApplicationPause", paused);
		}

		/// <summary>The active hierarchy, indented, with the label texts and sprite names of its components.</summary>
		public static string Screen()
		{
			StringBuilder sb = new StringBuilder();
			foreach (GameObject root in PlayerLoop.Roots())
			{
				if (root.activeInHierarchy)
				{
					Print(root.transform, 0, sb);
				}
			}
			return sb.ToString();
		}

		static void Print(Transform t, int depth, StringBuilder sb)
		{
			sb.Append(' ', depth * 2).Append(t.owner.name);
			foreach (Component c in t.owner.components)
			{
				if (c.destroyed)
				{
					continue;
				}
				foreach (MemberInfo m in Shown(c.GetType()))
				{
					object value = m is PropertyInfo p ? SafeGet(p, c) : ((FieldInfo)m).GetValue(c);
					if (value is not null)
					{
						sb.Append(" [").Append(c.GetType().Name).Append('.').Append(m.Name).Append("=\"").Append(value).Append("\"]");
					}
				}
			}
			sb.Append('\n');
			foreach (Transform child in t.children)
			{
				if (!child.owner.destroyed && child.owner.activeSelf)
				{
					Print(child, depth + 1, sb);
				}
			}
		}

		static object SafeGet(PropertyInfo p, Component c)
		{
			try
			{
				return p.GetValue(c);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>The public string members named text, Text or spriteName of a component type.</summary>
		static MemberInfo[] Shown(Type type)
		{
			MemberInfo[] found;
			if (!shownMembers.TryGetValue(type, out found))
			{
				List<MemberInfo> list = new List<MemberInfo>();
				foreach (string name in new string[] { "text", "Text", "spriteName" })
				{
					PropertyInfo p = type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
					FieldInfo f = type.GetField(name, BindingFlags.Instance | BindingFlags.Public);
					if (p is not null && p.PropertyType == typeof(string) && p.GetIndexParameters().Length == 0 && p.GetGetMethod() is not null)
					{
						list.Add(p);
					}
					else if (f is not null && f.FieldType == typeof(string))
					{
						list.Add(f);
					}
				}
				found = list.ToArray();
				shownMembers[type] = found;
			}
			return found;
		}

		/// <summary>True unless NGUI's UICamera.allowInput is false.</summary>
		static bool InputAllowed()
		{
			Type camera = TypeFinder.Find("UICamera");
			if (camera is null)
			{
				return true;
			}
			const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
			FieldInfo f = camera.GetField("allowInput", flags);
			if (f is not null && f.FieldType == typeof(bool))
			{
				return (bool)f.GetValue(null);
			}
			PropertyInfo p = camera.GetProperty("allowInput", flags);
			if (p is not null && p.PropertyType == typeof(bool))
			{
				return (bool)p.GetValue(null);
			}
			return true;
		}

		/// <summary>Clicks the object as NGUI's UICamera would: OnPress(true), OnPress(false), then OnClick to it, unless input is not allowed.</summary>
		public static bool Tap(string nameOrPath)
		{
			GameObject go = PlayerLoop.FindGameObject(nameOrPath, false);
			if (go is null || !InputAllowed())
			{
				return false;
			}
			go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
			return true;
		}

		/// <summary>SendMessage to an active object, as a scene's button would have. False if not found or no receiver.</summary>
		public static bool Send(string nameOrPath, string method, string arg = null)
		{
			GameObject go = PlayerLoop.FindGameObject(nameOrPath, false);
			if (go is null)
			{
				return false;
			}
			return Messenger.Send(go, method, arg);
		}

		/// <summary>One typed command: screen / tap NAME|PATH / send NAME|PATH METHOD [ARG] / wait SECONDS / quit.</summary>
		public static string Execute(string line)
		{
			string text = (line ?? "").Trim();
			if (text.Length == 0)
			{
				return "";
			}
			string[] words = text.Split(new char[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
			string command = words[0].ToLowerInvariant();
			string rest = words.Length > 1 ? words[1].Trim() : "";
			switch (command)
			{
				case "screen":
					return Screen().TrimEnd('\n');
				case "tap":
					if (rest.Length == 0)
					{
						return "usage: tap NAME|PATH";
					}
					if (PlayerLoop.FindGameObject(rest, false) is null)
					{
						return "not found";
					}
					return Tap(rest) ? "ok" : "input not allowed";
				case "send":
				{
					string[] parts = rest.Split(new char[] { ' ', '\t' }, 3, StringSplitOptions.RemoveEmptyEntries);
					if (parts.Length < 2)
					{
						return "usage: send NAME|PATH METHOD [ARG]";
					}
					if (PlayerLoop.FindGameObject(parts[0], false) is null)
					{
						return "not found";
					}
					return Send(parts[0], parts[1], parts.Length > 2 ? parts[2] : null) ? "ok" : "no receiver";
				}
				case "wait":
				{
					float seconds;
					if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0f)
					{
						return "usage: wait SECONDS";
					}
					Wait(seconds);
					return "ok";
				}
				case "quit":
					Quit();
					return "bye";
				default:
					return "unknown command: " + command;
			}
		}

		/// <summary>OnApplicationQuit to every script, once.</summary>
		static void Quit()
		{
			Application.quitRequested = true;
			if (!quitDone)
			{
				quitDone = true;
				PlayerLoop.Broadcast("OnApplicationQuit", null);
			}
		}

		/// <summary>The interactive loop: frames paced to real time, typed lines answered, until quit or end of input.</summary>
		public static void Run(TextReader input, TextWriter output)
		{
			BlockingCollection<string> lines = new BlockingCollection<string>();
			Thread reader = new Thread(() =>
			{
				try
				{
					string l;
					while ((l = input.ReadLine()) is not null)
					{
						lines.Add(l);
					}
				}
				catch (Exception)
				{
				}
				lines.CompleteAdding();
			});
			reader.IsBackground = true;
			reader.Start();
			Stopwatch clock = Stopwatch.StartNew();
			long frames = 0;
			while (!Application.quitRequested)
			{
				PlayerLoop.Frame();
				frames++;
				string line;
				while (lines.TryTake(out line))
				{
					string answer = Execute(line);
					if (answer.Length > 0)
					{
						output.WriteLine(answer);
						output.Flush();
					}
					if (Application.quitRequested)
					{
						break;
					}
				}
				if (lines.IsCompleted)
				{
					break;
				}
				double ahead = frames * PlayerLoop.FrameStep - clock.Elapsed.TotalSeconds;
				if (ahead > 0)
				{
					Thread.Sleep(TimeSpan.FromSeconds(ahead));
				}
				else if (ahead < -1.0)
				{
					frames = (long)(clock.Elapsed.TotalSeconds / PlayerLoop.FrameStep);
				}
			}
			Quit();
		}
	}
}
