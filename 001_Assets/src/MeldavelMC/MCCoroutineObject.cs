using System.Collections;
using UnityEngine;

namespace MeldavelMC.Unity
{
	/// <summary>
	/// Runs coroutines for code that is not a MonoBehaviour (or may be destroyed before they end).
	/// </summary>
	public class MCCoroutineObject : MonoBehaviour
	{
		private static MCCoroutineObject sharedInstance;

		public static Coroutine ExecCoroutine(IEnumerator routine)
		{
			if (sharedInstance == null)
			{
				GameObject go = new GameObject("MCCoroutineObject");
				DontDestroyOnLoad(go);
				sharedInstance = go.AddComponent<MCCoroutineObject>();
			}
			return sharedInstance.StartCoroutine(routine);
		}
	}
}
