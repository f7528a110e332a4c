// Stand-in for UnityEngine.iPhoneGeneration (the iOS device model, Unity 4 numbering).
namespace UnityEngine
{
	public enum iPhoneGeneration
	{
		iPhone5 = 13,
		iPhone6Plus = 22
	}
}
