/*
 * Queues HTTP requests and runs at most MaxConnections at once as WWW coroutines. StartWaiting
 * runs on each StartConnect, each Update and each finish, and moves the waiting entry with the
 * lowest priority, then lowest order, into running. Connect polls until the request is done,
 * stopped or past TimeoutSeconds, then hands didLoad an MCNetConnection; stopped entries quit with
 * no callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

namespace MeldavelMC.Unity
{
	/// <summary>
	/// HTTP connections over WWW: queued by priority (smaller first), a few at a time, stoppable by tag.
	/// </summary>
	public class MCNetManager : MonoBehaviour
	{
		private class Entry
		{
			public string tag;
			public int priority;
			/// <summary>
			/// Ticket from the shared counter; it breaks priority ties so equal priorities start in
			/// the order they were queued.
			/// </summary>
			public int order;
			public string url;
			public byte[] postBytes;
			public string typeName;
			public Action<MCNetConnection> didLoad;
			public bool stopped;
		}

		private static MCNetManager sharedInstance;

		/// <summary>The manager; made (and kept across scenes) on first use.</summary>
		public static MCNetManager SharedInstance
		{
			get
			{
				if (sharedInstance == null)
				{
					GameObject go = new GameObject("MCNetManager");
					DontDestroyOnLoad(go);
					sharedInstance = go.AddComponent<MCNetManager>();
				}
				return sharedInstance;
			}
		}

		/// <summary>Headers sent with every request.</summary>
		public Dictionary<string, string> HttpHeaders = new Dictionary<string, string>();
		public int MaxConnections = 4;
		public float TimeoutSeconds = 30f;

		private readonly List<Entry> waiting = new List<Entry>();
		private readonly List<Entry> running = new List<Entry>();
		private int order;

		void Awake()
		{
			// A second component leaves the first instance in place; only this component is
			// destroyed, not its GameObject.
			if (sharedInstance != null && sharedInstance != this)
			{
				Destroy(this);
				return;
			}
			sharedInstance = this;
		}

		void OnDestroy()
		{
			if (sharedInstance == this)
			{
				sharedInstance = null;
			}
		}

		/// <summary>Queues a request: GET when postBytes is null, else POST. didLoad gets the finished connection.</summary>
		public void StartConnect(string tag, int priority, string url, byte[] postBytes, string typeName, Action<MCNetConnection> didLoad)
		{
			Entry entry = new Entry();
			entry.tag = tag;
			entry.priority = priority;
			entry.order = order++;
			entry.url = url;
			entry.postBytes = postBytes;
			entry.typeName = typeName;
			entry.didLoad = didLoad;
			waiting.Add(entry);
			StartWaiting();
		}

		/// <summary>Drops the queued and running requests of a tag; their didLoad is not called.</summary>
		public void StopForTag(string tag)
		{
			Stop((Entry e) => e.tag == tag);
		}

		/// <summary>Drops every request.</summary>
		public void StopAll()
		{
			Stop((Entry e) => true);
		}

		public bool IsConnecting(string tag)
		{
			return waiting.Exists((Entry e) => e.tag == tag) || running.Exists((Entry e) => e.tag == tag);
		}

		private void Stop(Predicate<Entry> match)
		{
			waiting.RemoveAll(match);
			// Running entries get the flag because their coroutines keep polling; it makes them
			// exit before removing themselves or calling didLoad.
			foreach (Entry entry in running.FindAll(match))
			{
				entry.stopped = true;
			}
			running.RemoveAll(match);
		}

		void Update()
		{
			StartWaiting();
		}

		private void StartWaiting()
		{
			while (running.Count < MaxConnections && waiting.Count > 0)
			{
				Entry next = waiting[0];
				foreach (Entry e in waiting)
				{
					// Example: waiting priorities 100 (order 3), 0 (order 5) and 0 (order 4) pick
					// the entry with order 4.
					if (e.priority < next.priority || (e.priority == next.priority && e.order < next.order))
					{
						next = e;
					}
				}
				waiting.Remove(next);
				running.Add(next);
				StartCoroutine(Connect(next));
			}
		}

		private IEnumerator Connect(Entry entry)
		{
			MCDebug.Log("MCNetManager " + entry.typeName + " " + entry.url);
			// A copy of HttpHeaders is passed, so edits made while the request runs do not reach
			// it.
			WWW www = new WWW(entry.url, entry.postBytes, new Dictionary<string, string>(HttpHeaders));
			Stopwatch watch = Stopwatch.StartNew();
			while (!www.isDone && !entry.stopped && watch.Elapsed.TotalSeconds < TimeoutSeconds)
			{
				yield return null;
			}
			if (entry.stopped)
			{
				www.Dispose();
				yield break;
			}
			running.Remove(entry);

			MCNetConnection con;
			// Still not done here means the timeout ended the loop; the connection gets a null
			// body and the error "timeout".
			if (!www.isDone)
			{
				www.Dispose();
				con = new MCNetConnection(entry.tag, entry.url, entry.typeName, null, "timeout");
			}
			else
			{
				con = new MCNetConnection(entry.tag, entry.url, entry.typeName, www.bytes, www.error);
			}
			// Refills the freed slot from the queue before the callback, which may itself queue
			// more requests.
			StartWaiting();
			if (entry.didLoad != null)
			{
				entry.didLoad(con);
			}
		}
	}
}
