// Stand-in for UnityEngine.Touch (one finger on the screen).
namespace UnityEngine
{
	/// <summary>One finger touching the screen.</summary>
	public struct Touch
	{
		public int fingerId { get; set; }

		public Vector2 position { get; set; }
	}
}
