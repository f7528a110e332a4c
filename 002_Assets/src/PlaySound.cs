using UnityEngine;

/// <summary>
/// ゲーム内で使われるサウンドを再生する
/// </summary>
public class PlaySound : MonoBehaviour {

    /// <summary>
    /// 再生するクリップ
    /// </summary>
    public AudioClip se;
    /// <summary>
    /// クリップを再生する
    /// </summary>
    private void PlaySE() {
        // Does nothing when no clip is assigned; otherwise plays at full volume and normal pitch.
        if (se == null) { return; }
        NGUITools.PlaySound(se, 1f, 1f);
    }
}
