// Stand-in for UnityEngine.RuntimePlatform.
namespace UnityEngine
{
	/// <summary>
	/// Unity's enum has many more platforms; this stub keeps only these four.
	/// </summary>
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		IPhonePlayer = 8,
		Android = 11,
	}
}
