// Stand-in for UnityEngine.AnimationClip (an animation asset: name, length, wrap mode; no curves).
namespace UnityEngine
{
	/// <summary>An animation asset; a blank one lasts no time.</summary>
	public class AnimationClip : Object
	{
		float clipLength;

		/// <summary>Seconds the clip lasts (0 for a blank clip).</summary>
		public float length
		{
			get { return clipLength; }
			set { clipLength = value < 0f ? 0f : value; }
		}

		public WrapMode wrapMode { get; set; }
	}
}
