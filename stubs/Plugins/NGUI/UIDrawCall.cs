// Stand-in for NGUI 2.x UIDrawCall: only its Clipping kinds (nothing is drawn).
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping
	{
		None,
		SoftClip,
	}
}
