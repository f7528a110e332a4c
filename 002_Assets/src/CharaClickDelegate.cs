/*
 * Forwards OnClick to OnClickDelegate when one is assigned.
 */
using UnityEngine;

public class CharaClickDelegate : MonoBehaviour {
	public System.Action OnClickDelegate;

	void OnClick()
	{
		if (OnClickDelegate != null) {
			OnClickDelegate();
		}
	}
}
