using UnityEngine;

/// <summary>
/// サウンドオブジェクトクラス
/// </summary>
public class SoundObject : MonoBehaviour
{
	/// <summary>
	/// BGMのID
	/// </summary>
	public SoundPlayer.BGM BgmID { get; private set; }
	
	/// <summary>
	/// オーディオソースプロパティ
	/// </summary>
	public AudioSource AudioSource { get; private set; }
	
	/// <summary>
	/// 停止したかどうか
	/// </summary>
	public bool IsStop { get; private set; }
	
	/// <summary>
	/// 再生してからの経過時間
	/// </summary>
	private float playTime = 0.0f;
	
	/// <summary>
	/// 再生する
	/// </summary>
	/// <param name='clip'>サウンドイベントのAudioClip.</param>
	public void Play(AudioClip clip, SoundPlayer.BGM bgmId, float volume, bool isLoop, bool isMute)
	{
		// An existing AudioSource is reused, so repeated Play calls on one object do not add more
		// sources.
		AudioSource audioSource = gameObject.GetComponent<AudioSource>();
		if (audioSource == null)
		{
			audioSource = gameObject.AddComponent<AudioSource>();
		}
		
		// 音量をセット
		audioSource.volume = volume;
		
		// ミュート設定
		audioSource.mute = isMute;
        
        audioSource.playOnAwake = true;
		
		// ループ設定
		audioSource.loop = isLoop;
		
		// 歌詞検索のためにAudioClip設定
		// fix. AudioClip.Play()で再生させちゃうと
		// 秒数設定の処理が何をしても効かない場合があった。
		audioSource.clip = clip;	
		
		// BGMID設定
		BgmID = bgmId;
		
		// クラス変数初期化
		this.playTime = 0.0f;
		// Resetting IsStop lets a stopped object play again. Update does nothing while it is true.
		this.IsStop = false;
		
		// オーディオソースプロパティの設定
		this.AudioSource = audioSource;
        
        // 再生
        AudioSource.Play();
	}

	/// <summary>
	/// サウンドを止めて消去する処理を行う
	/// </summary>
	private void Update()
	{
		// 再生しているサウンドが存在しているかどうか
		if (AudioSource == null || AudioSource.clip == null || IsStop)
        {
            // Stopped objects and objects without a clip are never timed or destroyed here.
            // Otherwise scaled Time.deltaTime is summed against clip.length, so a time scale other
            // than 1 shifts when the object is destroyed. Looping sounds are never destroyed here.
            return;
        }

		// 再生してからの経過時間を追加
		playTime += Time.deltaTime;

		// 再生時間を経過した場合はもはや必要無いので破棄処理を行う
		if (playTime >= AudioSource.clip.length && !AudioSource.loop)
		{
			// エラー対策に再生完了フラグをしてあるデータに格納しておく
			IsStop = true;
			// 破棄処理
			Destroy(this.gameObject);
			return;
		}
	}
	
	/// <summary>
	/// サウンドを止めるメソッド(こちらはデータを破棄をせずに止めるだけ)
	/// </summary>
	public void Stop()
	{
		IsStop = true;
		if (AudioSource != null)
		{
			AudioSource.Stop();
		}
	}
}
