// Stand-in for UnityEngine.SystemInfo (the device stood in: an iPhone 5 on iOS 8).
namespace UnityEngine
{
	/// <summary>What the device says about itself.</summary>
	public static class SystemInfo
	{
		public static string operatingSystem
		{
			get { return "iPhone OS 8.1"; }
		}
	}
}
