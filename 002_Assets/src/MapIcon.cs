/*
 * Forwards a click on a map icon to its linked MapObject's tap handling.
 */
using UnityEngine;

public class MapIcon : MonoBehaviour
{
	[HideInInspector] public MapObject mapObject;

	void OnClick() {
		if(mapObject == null)
			return;

		mapObject.SelectObject();
	}

	public void Init(MapObject _mapObject) {
		mapObject = _mapObject;
	}
}
