// Stand-in for UnityEngine.WrapMode (how an animation behaves at its end).
namespace UnityEngine
{
	public enum WrapMode
	{
		Once = 1,
		Loop = 2,
		PingPong = 4,
		Default = 0,
		ClampForever = 8
	}
}
