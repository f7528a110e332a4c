// Stand-in for UnityEngine.Screen (the display: an iPhone 5's 640x1136).
namespace UnityEngine
{
	/// <summary>The display size.</summary>
	public static class Screen
	{
		static int screenWidth = 640;
		static int screenHeight = 1136;

		public static int width
		{
			get { return screenWidth; }
		}

		public static int height
		{
			get { return screenHeight; }
		}
	}
}
