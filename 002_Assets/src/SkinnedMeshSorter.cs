using UnityEngine;

/// <summary>
/// Keeps a skinned character model's meshes on the layer of the camera that draws it.
/// </summary>
public class SkinnedMeshSorter : MonoBehaviour
{
	public int layer;

	/// <summary>Puts the model's meshes on the layer again (after a clip change).</summary>
	public void SortMesh()
	{
		GameObjectUtil.SetLayerRecursively(transform, layer);
	}
}
