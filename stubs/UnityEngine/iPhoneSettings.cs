// Stand-in for UnityEngine.iPhoneSettings (Unity 3 iOS device settings: the device's generation).
namespace UnityEngine
{
	/// <summary>The iOS device stood in, as iPhone.generation answers it.</summary>
	public static class iPhoneSettings
	{
		public static iPhoneGeneration generation
		{
			get { return iPhone.generation; }
		}
	}
}
