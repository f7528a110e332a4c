// Stand-in for UnityEngine.AudioClip (a sound asset: name and length; no samples).
namespace UnityEngine
{
	/// <summary>A sound asset; a blank one lasts no time.</summary>
	public class AudioClip : Object
	{
		float clipLength;

		/// <summary>Seconds the clip lasts.</summary>
		public float length
		{
			get { return clipLength; }
			set { clipLength = value < 0f ? 0f : value; }
		}
	}
}
