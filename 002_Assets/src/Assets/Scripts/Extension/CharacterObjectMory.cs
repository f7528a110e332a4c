/*
 * Plays one act animation once it is initialised and visible, then destroys itself. Only the Idle
 * state has a coroutine, and SetAnimation ignores the requested type and always selects ACT_L.
 */
using UnityEngine;
using System.Collections;

public class CharacterObjectMory : CharacterObject
{
	private static string[] lifecycles = {
		"Idle",	
	};
	
	private	bool	bTouched;
	
	// 初期化.
	protected override void Start ()
	{
		base.Start();

		State = CharaData.State.Idle;
		bTouched = false;
	}
	
	// あたり判定の更新.
	protected override void LateUpdate( )
	{
		base.LateUpdate();
	}
	
	// 有効コールバック.
	protected override void OnEnable()
	{
		base.OnEnable();
	}
	
	// 無効コールバック.
	protected override void OnDisable()
	{
		base.OnDisable();
	}
	
	// 状態変更応答.
	protected override void OnChangeState(CharaData.State oldState, CharaData.State newState)
	{
		if (string.IsNullOrEmpty(lifecycles[(int)newState])) {
			return;
		}
		
		// 動作を切り替えます
		StopAllCoroutines();
		StartCoroutine(lifecycles[(int)newState]);
	}
	
	// クリックされた.
	protected override void OnClick()
	{
		if (!IsInit) {
			return;
		}
		if (!Visible) {
			return;
		}
		// bTouched only makes later clicks return early.
		if (bTouched) {
			return;
		}
		bTouched = true;
	}

	// 待機中.
	private IEnumerator Idle()
	{
		while (!IsInit) {
			yield return null;
		}
		while (!Visible) {
			yield return null;
		}

		SetAnimation(AnimationType.ACT);
		while (charaAnim.CurrentAnimation && charaAnim.CurrentAnimation.isPlaying) {
			yield return null;
		}
		// Destroyed as soon as the animation stops or no current animation is set.
		Destroy ( gameObject );
	}

	protected override void SetAnimation(AnimationType type)
	{
		// 左アニメで固定
		charaAnim.CurrentAnimeNo = CharaAnimeManager.AnimeNo.ACT_L;
	}
}
