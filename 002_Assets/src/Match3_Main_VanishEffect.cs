/*
 * Plays a one-shot vanish animation each time the object is enabled and hands itself back to the
 * drop controller when it ends, so the object can be reused.
 */
using UnityEngine;
using System.Collections;
using Talrora.Net;

public class Match3_Main_VanishEffect : MonoBehaviour 
{
	public Animation anim = null;
	
	private string[] animationNames = new string[]
	{
		"Match3_Ef_Vanish01",
		"Match3_Ef_Vanish02"
	};

	private int index = 0;

    private bool bStart = false;

	public void Init(int combo)
	{
		// Combos above 5 use the second clip, e.g. 6 does and 5 does not.
		this.index = (combo > 5) ? 1 : 0;
	}
	
	private void Start()
	{
		var panel = this.GetComponent<UIPanel>();
		if (panel != null) {
			Destroy(panel);
		}
	}
	
	private void OnEnable()
	{
		this.StartCoroutine(this.StartAnimation());
	}
	
	private IEnumerator StartAnimation()
	{
		this.anim.wrapMode = WrapMode.Once;
		this.anim.Play(animationNames[this.index]);
		while (this.anim.isPlaying) {
			yield return null;
		}

		if (Match3_Main_DropController.SharedInstance != null) {
			Match3_Main_DropController.SharedInstance.CollectVanishEff(this);
		}
	}
}
