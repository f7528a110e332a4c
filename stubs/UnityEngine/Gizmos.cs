// Stand-in for UnityEngine.Gizmos (editor debug drawing: keeps the colour, draws nothing).
namespace UnityEngine
{
	/// <summary>Editor debug drawing; the draws do nothing here.</summary>
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawWireCube(Vector3 center, Vector3 size)
		{
		}
	}
}
