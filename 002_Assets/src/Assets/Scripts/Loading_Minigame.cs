/*
 * Runs a tap minigame while something loads. About a second after each round, GameStart spawns a
 * copy of the mory prefab at a random spot and hooks a click delegate. WaitMoryAnimation then
 * waits for the spawn's animation and destroys it, and the loop starts again. Each tap on the
 * current spawn adds a point, and the high score is kept in PlayerPrefs under "mmhs", read in
 * Awake and written in OnDestroy.
 */
using System.Collections;
using UnityEngine;

public class Loading_Minigame : MonoBehaviour
{
	public GameObject mory			= null;
	public GameObject tapedEffect	= null;
	public UISysFontLabel labelHiScore;
	public UISysFontLabel labelScore;
	private int hiScore				= 0;

	private int score				= 0;
	/// <summary>
	/// Refers to the current spawn's delegate; it is cleared after a tap so each spawn scores at
	/// most once.
	/// </summary>
	private CharaClickDelegate currentDelegate = null;
	
	void Awake()
	{
		hiScore = PlayerPrefs.GetInt("mmhs", 0);
		score = 0;
		labelScore.enabled = labelHiScore.enabled = false;
		labelScore.Text    = "Score:0";
		labelHiScore.Text  = "Hi Score:" + hiScore.ToString();
	}
	
	void Start()
	{
		StartCoroutine(WaitGameStart());
	}
	
	void OnDestroy()
	{
		PlayerPrefs.SetInt("mmhs", hiScore);
		PlayerPrefs.Save();
	}
	
	IEnumerator WaitGameStart()
	{
		yield return new WaitForSeconds(1.0f);
		
		StartCoroutine(GameStart());
	}
	
	IEnumerator GameStart()
	{
		labelScore.enabled = labelHiScore.enabled = true;
		
		var go = Instantiate(mory) as GameObject;
		go.transform.parent = this.transform;
		// x stays 90 units inside each half-screen edge (on a 640-wide screen, from -230 to 230);
		// y runs from -120 up to 240 below the top.
		go.transform.localPosition = new Vector3(
													Random.Range(-MCCameraResizer2D.ScreenSize.x/2.0f+90, MCCameraResizer2D.ScreenSize.x/2.0f-90),
													Random.Range(-120,  MCCameraResizer2D.ScreenSize.y/2.0f-240),
													-3
													);

		currentDelegate = go.GetComponent<CharaClickDelegate>();

		if( currentDelegate == null )
		{
			currentDelegate = go.AddComponent<CharaClickDelegate>();
		}
		currentDelegate.OnClickDelegate = OnClickMory;

		yield return StartCoroutine(WaitMoryAnimation(go));
		
		StartCoroutine(WaitGameStart());
	}

	IEnumerator WaitMoryAnimation(GameObject go)
	{
		// Waits one frame, then looks for the child "f_act00_l"; if the child or its Animation is
		// missing, the spawn is destroyed at once.
		yield return null;

		var m = go.transform.Find("f_act00_l");
		if( m != null )
		{
			var a = m.gameObject.GetComponent<Animation>();
			if( a != null )
			{
				a.wrapMode = WrapMode.Once;
				while( a.isPlaying )
				{
					yield return null;
				}
			}
		}

		Destroy(go);
		yield return null;
	}

	void OnClickMory()
	{
		// Guards against a second tap on a spawn that already scored.
		if( currentDelegate != null )
		{
			SoundPlayer.PlaySE(SoundPlayer.SE.SE_LEVELUP);

			score ++;
			if( hiScore < score )
			{
				hiScore = score;
			}
			labelScore.Text   = "Score:" + score.ToString();
			labelHiScore.Text = "Hi Score:" + hiScore.ToString();

			if( tapedEffect != null )
			{
				var go = Instantiate(tapedEffect) as GameObject;
				go.transform.parent = this.transform;
				go.transform.localPosition = currentDelegate.gameObject.transform.localPosition;
			}

			// Removes only the delegate component; the object keeps playing until
			// WaitMoryAnimation destroys it.
			Destroy(currentDelegate);
			currentDelegate = null;			
		}
	}

}
