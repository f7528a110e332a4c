// Stand-in for UnityEngine.Screen (the display: an iPhone 5's 640x1136 unless set).
namespace UnityEngine
{
	/// <summary>The display size; SetResolution changes it.</summary>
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

		public static float dpi
		{
			get { return 326f; }
		}

		public static bool fullScreen { get; set; } = true;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			screenWidth = width;
			screenHeight = height;
			fullScreen = fullscreen;
		}
	}
}
