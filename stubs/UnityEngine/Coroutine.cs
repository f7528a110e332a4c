// Stand-in for UnityEngine.Coroutine: a running IEnumerator stepped by the player loop.
using System.Collections;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait
		{
			NextFrame,
			Seconds,
			EndOfFrame,
			Other,
		}

		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal Wait kind;
		internal object waitingOn;
		internal float resumeTime;
		internal int lastStepFrame;
		internal bool finished;
		internal Coroutine nestedIn;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.routine = routine;
			this.methodName = methodName;
		}

		/// <summary>Stops this coroutine and the nested one it waits on.</summary>
		internal void Stop()
		{
			finished = true;
			Coroutine inner = waitingOn as Coroutine;
			if (inner is not null && ReferenceEquals(inner.nestedIn, this))
			{
				inner.Stop();
			}
		}
	}
}
