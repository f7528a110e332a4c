using UnityEngine;

/// <summary>
/// BGM と SE の再生 (オプションの BgmDisable を守る)
/// </summary>
public class SoundPlayer : MonoBehaviour
{
	/// <summary>
	/// BGM の種類
	/// </summary>
	public enum BGM
	{
		BGM_TITLE,
		BGM_01,
		Main,
		Normal,
		Explore,
		Match3,
	}

	/// <summary>
	/// SE の種類
	/// </summary>
	public enum SE
	{
		CANCEL,
		DECIDE,
		SHOP,
		Sys_Disable,
		Sys_Enable,
		DENY,
		TAP_TNP,
		SE_001,
		SE_002,
		SE_005,
		SE_009,
		SE05_010,
		SE_OK,
		SE_NG,
		SE_SELECT,
		SE_CURSOR,
		SE_NEW_OBJECT,
		SE_LEVELUP,
		WARNING,
		MinigameErase,
		MinigameLevelup,
		FRIENDLY,
		CASH,
		Coin,
		se24_invalid,
		contents0004,
		Watering,
		Select0,
		SETTING,
		DEAD,
		CANDYBATTLE_TA_WIN,
		BUTTON_TAP,
		BUILT,
		BUILD,
	}

	public static SoundPlayer SharedInstance { get; private set; }

	/// <summary>
	/// BGM のクリップ (BGM の値の順)
	/// </summary>
	public AudioClip[] bgmClips = new AudioClip[0];

	/// <summary>
	/// SE のクリップ (SE の値の順)
	/// </summary>
	public AudioClip[] seClips = new AudioClip[0];

	/// <summary>
	/// 再生中の BGM
	/// </summary>
	public SoundObject BgmObject { get; private set; }

	private void Awake()
	{
		SharedInstance = this;
	}

	/// <summary>
	/// サウンドが切られているか (オプション画面の設定)
	/// </summary>
	public static bool IsMute
	{
		get { return PlayerPrefs.GetInt("BgmDisable", 0) == 1; }
	}

	/// <summary>
	/// BGM を再生する (同じ BGM が鳴っていればそのまま)
	/// </summary>
	public void PlayBGM(BGM bgm, AudioClip clip = null)
	{
		if (BgmObject != null && BgmObject.BgmID == bgm && !BgmObject.IsStop)
		{
			return;
		}
		StopBGM();
		GameObject go = new GameObject("BGM_" + bgm);
		go.transform.parent = transform;
		BgmObject = go.AddComponent<SoundObject>();
		BgmObject.Play(clip != null ? clip : GetClip(bgmClips, (int)bgm), bgm, 1f, true, IsMute);
	}

	/// <summary>
	/// BGM を止める
	/// </summary>
	public void StopBGM()
	{
		if (BgmObject == null)
		{
			return;
		}
		BgmObject.Stop();
		Destroy(BgmObject.gameObject);
		BgmObject = null;
	}

	/// <summary>
	/// 再生中の BGM のミュートを切り替える
	/// </summary>
	public static void ChangeMuteBGMPlayingObject(bool mute)
	{
		if (SharedInstance != null && SharedInstance.BgmObject != null)
		{
			SharedInstance.BgmObject.AudioSource.mute = mute;
		}
	}

	/// <summary>
	/// SE を鳴らす (サウンドが切られていれば鳴らさない)
	/// </summary>
	public static void PlaySE(SE se)
	{
		if (SharedInstance == null || IsMute)
		{
			return;
		}
		NGUITools.PlaySound(GetClip(SharedInstance.seClips, (int)se), 1f, 1f);
	}

	private static AudioClip GetClip(AudioClip[] clips, int index)
	{
		return (clips != null && index < clips.Length) ? clips[index] : null;
	}
}
