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

		public int frequency { get; set; } = 44100;

		public int channels { get; set; } = 2;

		public int samples
		{
			get { return (int)(clipLength * frequency); }
		}

		public bool isReadyToPlay
		{
			get { return true; }
		}
	}
}
