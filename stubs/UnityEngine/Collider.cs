// Stand-in for UnityEngine.Collider (the base of colliders: enabled, isTrigger, world bounds; no physics).
namespace UnityEngine
{
	/// <summary>A collider; it keeps its settings and answers its world bounds. No physics runs.</summary>
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		public bool isTrigger { get; set; }

		/// <summary>The world-space box around the collider (a point at the object for a plain Collider).</summary>
		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}
	}
}
