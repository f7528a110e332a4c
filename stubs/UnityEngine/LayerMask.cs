// Stand-in for UnityEngine.LayerMask (Unity's built-in layer names).
namespace UnityEngine
{
	/// <summary>A mask of layers; names of the built-in layers.</summary>
	public struct LayerMask
	{
		static readonly string[] layerNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

		/// <summary>The index of a named layer, -1 when no layer has that name.</summary>
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
			{
				return -1;
			}
			return System.Array.IndexOf(layerNames, layerName);
		}
	}
}
