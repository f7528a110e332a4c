// Stand-in for UnityEngine.MonoBehaviour: scripts, with coroutines run by the player loop.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		/// <summary>Runs the routine up to its first yield now, the rest in the frames to come.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return PlayerLoop.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		/// <summary>Starts the IEnumerator method of that name (private ones too).</summary>
		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = Messenger.CallForEnumerator(this, methodName, value);
			if (routine == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return PlayerLoop.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName)
		{
			PlayerLoop.StopCoroutines(this, methodName, null);
		}

		public void StopAllCoroutines()
		{
			PlayerLoop.StopCoroutines(this, null, null);
		}
	}
}
