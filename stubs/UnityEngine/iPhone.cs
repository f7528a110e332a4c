// Stand-in for UnityEngine.iPhone (Unity 3/4 iOS device info: the device's generation).
namespace UnityEngine
{
	/// <summary>The iOS device stood in: an iPhone 5, whose screen is Screen's 640x1136.</summary>
	public static class iPhone
	{
		public static iPhoneGeneration generation
		{
			get { return iPhoneGeneration.iPhone5; }
		}
	}
}
