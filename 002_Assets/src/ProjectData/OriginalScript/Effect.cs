/*
 * Plays one-shot effects on the map. Play starts a coroutine per type that instantiates the prefab
 * under the Map and places it at pos with z 10 and a 180-degree Y rotation. The coroutine then
 * waits for the named child's Animation to stop and destroys the copy.
 */
using UnityEngine;
using System.Collections;

public class Effect : MonoBehaviour {
	public enum Type
	{
		CoinGet,
		Open,
	}

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so callers must check for null.
	/// </summary>
	public static Effect instance {get; private set;}

	public GameObject effectCoinGet;
	public GameObject effectOpen ;

	void Awake() {
		instance = this;
	}
	
	void OnDestroy()
	{
		instance = null;
	}

	public void Play (Type type,Vector3 pos )
	{
		// A type without a case starts nothing.
		switch (type)
		{
		case Type.CoinGet:
			StartCoroutine(CoinGet(pos));
			break;
		case Type.Open:
			StartCoroutine(Open(pos));
			break;
		}
    }

	IEnumerator CoinGet(Vector3 pos) {
		GameObject go = Instantiate(effectCoinGet) as GameObject;
		go.transform.parent = Map.sharedInstance.transform;
		go.transform.localPosition = new Vector3 ( pos.x, pos.y, 10 );
		go.transform.localRotation = Quaternion.Euler ( 0.0f, 180.0f, 0.0f );
		Animation anm = go.transform.Find ( "coin_get" ).GetComponent< Animation >();
		while ( anm.isPlaying ) {
			yield return null;
		}
		Destroy ( go );
	}
	
	IEnumerator Open(Vector3 pos) {
		GameObject go = Instantiate(effectOpen) as GameObject;
		go.transform.parent = Map.sharedInstance.transform;
		go.transform.localPosition = new Vector3 ( pos.x, pos.y, 10 );
		go.transform.localRotation = Quaternion.Euler ( 0.0f, 180.0f, 0.0f );
		// Only the Open effect has its layer set, recursively, to the game layer.
		GameObjectUtil.SetLayerRecursively(go.transform, TalroraDirector.LayerSetting.Game);
		Animation anm = go.transform.Find ( "store_open" ).GetComponent< Animation >();
		while ( anm.isPlaying ) {
			yield return null;
		}
    	Destroy ( go );
    }
}
