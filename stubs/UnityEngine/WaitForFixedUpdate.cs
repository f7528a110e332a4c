// Stand-in for UnityEngine.WaitForFixedUpdate: a coroutine resumes on the next frame's step.
namespace UnityEngine
{
	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}
}
