/*
 * Forwards NGUI OnClick to a delegate with Tag and this object, doing nothing if none is set.
 */
using UnityEngine;

[AddComponentMenu("Scripts/UI/OnClickDelegate")]
public class OnClickDelegate : MonoBehaviour {
	
	public delegate void Delegate(int index, GameObject obj);
	
	public Delegate delegateFunction;
	public int	Tag;

	private void OnClick() {
		if (delegateFunction != null) {
			delegateFunction(Tag, gameObject);
		}
	}
}
