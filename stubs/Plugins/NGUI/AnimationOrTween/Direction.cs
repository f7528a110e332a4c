// Stand-in for NGUI 2.x AnimationOrTween.Direction: the direction an animation or tween plays in.
namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
