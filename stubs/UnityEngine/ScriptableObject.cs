// Stand-in for UnityEngine.ScriptableObject (a data asset class).
namespace UnityEngine
{
	/// <summary>A data object outside the scene.</summary>
	public class ScriptableObject : Object
	{
	}
}
