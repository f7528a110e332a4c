/*
 * Plays the assigned animation once at start, then a coroutine polls it each frame and destroys
 * this GameObject once it stops.
 */
using UnityEngine;
using System.Collections;

// 　花に水魔法
public class MagicWateringCan : MonoBehaviour
{
	public Animation animationDo;
	
	private void Start(){
		animationDo.wrapMode = WrapMode.Once;
		animationDo.Play();
		StartCoroutine( WaitAnimation() );
	}
	
	IEnumerator WaitAnimation(){
		while( animationDo.isPlaying ){
			yield return null;
        }
        
		GameObject.Destroy( this.gameObject );
    }

}
