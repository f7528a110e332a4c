/*
 * Instantiates the invite-code nickname prefab when the login player's invite flag is nonzero,
 * under this transform.
 */
using UnityEngine;
using Talrora;
using MeldavelMC.Unity;

public class Scene_NickName : MonoBehaviour 
{
	public GameObject nickNamePrefab;
	public GameObject nickNameCodePrefab;
	
	void Awake () 
	{
		GameObject go = Instantiate(GameDataManager.LoginPlayer.invite_flag != 0 ? nickNameCodePrefab : nickNamePrefab) as GameObject;
		go.transform.parent = transform;
	}	
}
