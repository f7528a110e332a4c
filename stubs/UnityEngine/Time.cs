// Stand-in for UnityEngine.Time: the player loop's clock (1/30 s of game time a frame).
namespace UnityEngine
{
	public static class Time
	{
		public static float time
		{
			get { return PlayerLoop.time; }
		}

		public static float deltaTime
		{
			get { return PlayerLoop.deltaTime; }
		}

		public static int frameCount
		{
			get { return PlayerLoop.frameCount; }
		}
	}
}
