/*
 * Runs a match-3 session as a state machine. Setting GameState stops all coroutines on this
 * component and starts the one named after the new state. GameStart reveals the drops, shows an
 * optional tutorial and the start notice, then hands over to GameMain. Each frame, GameMain counts
 * time down, updates the drops and branches to Shuffle, GameStalemate, GameLevelup or GameOver.
 * Those states rebuild the board through DropShuffle, which sets bFinishedDropShuffle when done,
 * and then return to GameMain. The Clicked* handlers spend item counts held in Match3.GameData,
 * and UICamera.allowInput is switched off around transitions and dialogs.
 */
using UnityEngine;
using System.Collections;

public class Match3_Main : MonoBehaviour
{
	public enum State
	{
		None = 0,
		GameStart,
		GameMain,
		Shuffle,
		GameStalemate,
		GameLevelup,
		GameOver,
	}

	public UICamera uiCamera = null;
	public GameObject pausePrefab = null;
	public GameObject marketPrefab = null;
	public GameObject continuePrefab = null;
	public GameObject gameClearPrefab = null;
	public GameObject gameOverPrefab = null;
	public GameObject noticePrefab = null;
	public GameObject termsOfLevelPrefab = null;
	public GameObject tutorial01Prefab = null;
	public GameObject tutorial02Prefab = null;
	public GameObject tutorial03Prefab = null;
	public AudioClip seMinigameStart = null;
	public AudioClip seMinigameOver = null;
	public AudioClip seMinigameShuffleA = null;
	public AudioClip seMinigameShuffleB = null;
	public AudioClip bgmMinigame = null;
	/// <summary>
	/// Set in Awake and cleared in OnDestroy; drops read it every frame for pause and game-over
	/// status.
	/// </summary>
	public static Match3_Main SharedInstance { get; private set; }
	public bool IsPause { get; private set; }
	public bool IsGameOver { get; private set; }

	private State _gameState = State.None;
	/// <summary>
	/// The setter is private, so only this class changes state. Assigning the current state does
	/// not restart its coroutine.
	/// </summary>
	public State GameState
	{
		private set
		{
			if(_gameState != value)
			{
				_gameState = value;
				StartProc(_gameState);
			}
		}
		get { return _gameState; }
	}

	Match3_Main_UIController uiController = null;
	Match3_Main_DropController dropController = null;

	bool bFinishedDropShuffle = false;
	bool bUseShuffle = false;
	bool bVanishSe = false;

	void Awake()
	{
		SharedInstance = this;

		// Input stays off until GameStart has finished its intro sequence.
		UICamera.allowInput = false;
		uiController = GetComponentInChildren<Match3_Main_UIController>();
		dropController = GetComponentInChildren<Match3_Main_DropController>();
	}

	void OnDestroy()
	{
		SharedInstance = null;
	}

	void Start()
	{
		Init();
		if (Fade.SharedInstance != null)
		{
			Fade.SharedInstance.In(0.5f);			
		}
		if(SoundPlayer.SharedInstance != null)
		{
			SoundPlayer.SharedInstance.PlayBGM(SoundPlayer.BGM.Match3, bgmMinigame);
		}
	}

	/// <summary>
	/// Returns early if either controller is missing, leaving the state at None, so no game
	/// coroutine ever starts.
	/// </summary>
	void Init()
	{
		if(IsValid() == false)
		{
			return;
		}

		IsPause = false;
		IsGameOver = false;
		Match3.GameData.InitGame();
		Match3.GameData.InitLevel();
		uiController.InitCurrentLevel();
		dropController.InitGame(false);
		GameState = State.GameStart;
	}

	/// <summary>
	/// StopAllCoroutines also ends any DropShuffle or dialog wait that is in flight, so every state
	/// change fully replaces the previous flow.
	/// </summary>
	void StartProc(State state)
	{
		StopAllCoroutines();
		StartCoroutine(state.ToString());
	}

	IEnumerator None()
	{
		yield break;
	}

	/// <summary>
	/// The tutorial appears only when the save data says it is unfinished and the cached server
	/// start record has a nonzero first_flag. Each tutorial dialog is awaited by waiting until its
	/// object is destroyed.
	/// </summary>
	IEnumerator GameStart()
	{
		if(IsValid() == false)
		{
			yield break;
		}

		dropController.IsEnableInput = false;
		UICamera.allowInput = false;

		//ドロップ出現
		yield return new WaitForSeconds(1f);
		dropController.AppearDrops();
		while(dropController.IsAppearDrop)
		{
			yield return null;
		}

		//チュートリアル
		var ms = Talrora.Net.Cache.TalroraNetCache.SharedInstance.Get(Talrora.Net.ServerClassCode.roc_minigame_start) as Talrora.Net.roc_minigame_start;
		var bNeedTutorial = ((SaveDataManager.SaveData.match3.IsFinishedTutorial == false) && (ms != null && ms.first_flag != 0));
		if(bNeedTutorial)
		{
			UICamera.allowInput = true;
			yield return StartCoroutine(TutorialDialog(tutorial01Prefab));
			yield return StartCoroutine(TutorialDialog(tutorial02Prefab));
			yield return StartCoroutine(TutorialDialog(tutorial03Prefab));
			SaveDataManager.SaveData.match3.IsFinishedTutorial = true;
			SaveDataManager.Save();
			UICamera.allowInput = false;
		}
		
		//START
		var go = Instantiate(noticePrefab) as GameObject;
		go.transform.parent = transform;
		go.transform.localPosition = new Vector3(0, 0, -100);
		var notice = go.GetComponent<Match3_Notice>();
		if(notice != null)
		{
			notice.Init(Localization.instance.Get("MATCH3_034"));
		}
		// A destroyed Unity object compares as false, so this loop waits until the notice removes
		// itself.
		while(go)
		{
			yield return null;
		}

		NGUITools.PlaySound(seMinigameStart);
		dropController.IsEnableInput = true;
		UICamera.allowInput = true;
		
		GameState = State.GameMain;
	}
	
	IEnumerator TutorialDialog(GameObject prefab)
	{
		var go = Instantiate(prefab) as GameObject;
		go.transform.parent = transform;
		go.transform.localPosition = new Vector3(0, 0, -100);
		
		while(go)
		{
			yield return null;
		}
	}

	/// <summary>
	/// A vanish sound queued by PlayVanishSe plays at most once per frame, and a shuffle request is
	/// handled before any time passes. On level-up, input is cut at once, but the switch waits
	/// until every drop is Free so that falls in flight can finish. A stalemate is checked only
	/// when no level-up is pending.
	/// </summary>
	IEnumerator GameMain()
	{
		if(IsValid() == false)
		{
			yield break;
		}
		
		bUseShuffle = false;
		bVanishSe = false;

		while (true)
		{
			if(bVanishSe)
			{
				bVanishSe = false;
				SoundPlayer.PlaySE(SoundPlayer.SE.MinigameErase);
			}
			if(bUseShuffle)
			{
				GameState = State.Shuffle;
				yield break;
			}
			
			//時間経過
			var time = Time.deltaTime;
			TimeDesc(time);
			if (IsGameOver)
			{
				GameState = State.GameOver;
				yield break;
			}
			
			//ドロップ経過
			dropController.FrameUpdate(time);
			
			if (Match3.GameData.IsLevelup())
			{
				dropController.IsEnableInput = false;
				if (dropController.IsAllFree())
				{
					UICamera.allowInput = false;
					GameState = State.GameLevelup;
				}
			}
			else if (dropController.IsStalemate())
			{
				GameState = State.GameStalemate;
			}

			yield return null;
		}
	}

	/// <summary>
	/// Runs a player-requested shuffle with sounds and alignment enabled, then returns to GameMain.
	/// </summary>
	IEnumerator Shuffle()
	{
		if(IsValid() == false)
		{
			yield break;
		}

		dropController.IsEnableInput = false;
		UICamera.allowInput = false;

		yield return new WaitForSeconds(0.2f);
		
		bFinishedDropShuffle = false;
		StartCoroutine(DropShuffle(true, true));
		while (bFinishedDropShuffle == false)
		{
			yield return null;
		}

		dropController.IsEnableInput = true;
		UICamera.allowInput = true;
		GameState = State.GameMain;
		bUseShuffle = false;
	}

	/// <summary>
	/// The board reshuffle and the stalemate notice run in parallel, and play resumes only after
	/// both have finished.
	/// </summary>
	IEnumerator GameStalemate()
	{
		if(IsValid() == false)
		{
			yield break;
		}

		dropController.IsEnableInput = false;
		UICamera.allowInput = false;

		yield return new WaitForSeconds(0.2f);
		bFinishedDropShuffle = false;
		StartCoroutine(DropShuffle(false, false));

		var go = Instantiate(noticePrefab) as GameObject;
		go.transform.parent = transform;
		go.transform.localPosition = new Vector3(0, 0, -100);
		var notice = go.GetComponent<Match3_Notice>();
		if(notice != null)
		{
			notice.Init(Localization.instance.Get("MATCH3_036"));
		}
		while(go)
		{
			yield return null;
		}
		while(bFinishedDropShuffle == false)
		{
			yield return null;
		}
		
		dropController.IsEnableInput = true;
		UICamera.allowInput = true;
		GameState = State.GameMain;
	}

	/// <summary>
	/// Advances the level and reloads its data first, so that the terms dialog and the reshuffle
	/// use the new level. The reshuffle runs while the dialog is shown.
	/// </summary>
	IEnumerator GameLevelup()
	{
		if(IsValid() == false)
		{
			yield break;
		}

		dropController.IsEnableInput = false;
		Match3.GameData.Level ++;
		Match3.GameData.InitLevel();
		uiController.InitCurrentLevel();
		bFinishedDropShuffle = false;
		StartCoroutine(DropShuffle(false, false));

		SoundPlayer.PlaySE(SoundPlayer.SE.MinigameLevelup);
		yield return StartCoroutine(DisplayTermsOfLevel());
		while (bFinishedDropShuffle == false)
		{
			yield return null;
		}
		
		dropController.IsEnableInput = true;
		UICamera.allowInput = true;
		GameState = State.GameMain;
	}

	/// <summary>
	/// Removes the drops, rebuilds the board and shows it again, then runs CheckAlign. An erase
	/// sound queued during that check is played here because GameMain is not running. Callers clear
	/// bFinishedDropShuffle before starting this and poll it.
	/// </summary>
	IEnumerator DropShuffle(bool bEnableAlign, bool bPlaySe)
	{
		if(bPlaySe)
		{
			NGUITools.PlaySound(seMinigameShuffleA);
		}
		dropController.DisappearDrops();
		while (dropController.IsDisappearDrop)
		{
			yield return null;
		}

		dropController.InitGame(bEnableAlign);

		if(bPlaySe)
		{
			NGUITools.PlaySound(seMinigameShuffleB);
		}
		dropController.AppearDrops();
		while (dropController.IsAppearDrop)
		{
			yield return null;
		}

		dropController.CheckAlign();

		if (bVanishSe)
		{
			bVanishSe = false;
			SoundPlayer.PlaySE(SoundPlayer.SE.MinigameErase);
		}

		bFinishedDropShuffle = true;
	}

	IEnumerator DisplayTermsOfLevel()
	{
		UICamera.allowInput = false;

		var go = Instantiate(termsOfLevelPrefab) as GameObject;
		go.transform.parent = transform;
		go.transform.localPosition = new Vector3(0, 0, -100);
		while (go)
		{
			yield return null;
		}

		UICamera.allowInput = true;
	}

	/// <summary>
	/// A rank below 7, or no rank info, gets a 5 s hint and a continue offer. Continuing clears the
	/// board, refills time to max_time, sets hints to 4 and restarts from GameStart. Otherwise the
	/// game-over or game-clear dialog is shown, and the game then fades to the result scene.
	/// </summary>
	IEnumerator GameOver()
	{
		GameObject go = null;
		
		UICamera.allowInput = false;

		NGUITools.PlaySound(seMinigameOver);
		
		go = Instantiate(noticePrefab) as GameObject;
		go.transform.parent = transform;
		go.transform.localPosition = new Vector3(0, 0, -100);
		var notice = go.GetComponent<Match3_Notice>();
		if(notice != null)
		{
			notice.Init(Localization.instance.Get("MATCH3_035"));
		}
		while(go)
		{
			yield return null;
		}
		
		var rankInfo = Match3.GameData.GetCurrentRankInfo();
		if(rankInfo == null || rankInfo.rank < 7)
		{
			dropController.ExecuteHint();
			yield return new WaitForSeconds(5f);
			
			UICamera.allowInput = true;

			bool bContinue = false;
			go = Instantiate(continuePrefab) as GameObject;
			go.transform.parent = transform;
			go.transform.localPosition = new Vector3(0, 0, -100);
			var con = go.GetComponent<Match3_Main_Continue>();
			if(con != null)
			{
				// The callback sets bContinue before the dialog destroys itself, so the value is
				// ready once the wait loop below ends.
				con.Init((flag) => { bContinue = flag; });
			}
			while(go)
			{
				yield return null;
			}
			if(bContinue)
			{
				UICamera.allowInput = false;
				IsGameOver = false;
				dropController.DisappearDrops();
				while (dropController.IsDisappearDrop)
				{
					yield return null;
				}
				
				dropController.InitGame(false);
				Match3.GameData.Time = Match3.GameData.MinigameInfo.max_time;
				Match3.GameData.HintNum = 4;
				GameState = State.GameStart;
				yield break;
			}
			
			go = Instantiate(gameOverPrefab) as GameObject;
			go.transform.parent = transform;
			go.transform.localPosition = new Vector3(0, 0, -100);
			var dlg = go.GetComponent<Match3_Main_Dialog>();
			if(dlg != null)
			{
				var msgs = new string[] { "MATCH3_047", "MATCH3_048", "MATCH3_049", "MATCH3_050" };
				// The integer Random.Range excludes its upper bound, so one of the four message
				// keys is picked.
				dlg.Init(Localization.instance.Get(msgs[Random.Range(0, msgs.Length)]));
				dlg.IsDontDestroy = true;

				while (dlg.IsFinished == false)
				{
					yield return null;
				}
			}
		}
		else
		{
			UICamera.allowInput = true;
			go = Instantiate(gameClearPrefab) as GameObject;
			go.transform.parent = transform;
			go.transform.localPosition = new Vector3(0, 0, -100);
			var dlg = go.GetComponent<Match3_Main_Dialog>();
			if(dlg != null)
			{
				dlg.Init(Localization.instance.Get("MATCH3_052"));
				dlg.IsDontDestroy = true;

				while (dlg.IsFinished == false)
				{
					yield return null;
				}
			}
		}

		UICamera.allowInput = false;
		Fade.SharedInstance.Out(0.5f, () =>
		{
			TalroraApp.SharedInstance.SceneManager.ReplaceScene("Scene_Match3_Result");
		});
	}

	/// <summary>
	/// Time drops at time_desc units per second; for example, 1.5 × 0.02 s takes off 0.03. The
	/// clock stops while paused or while a level-up is waiting, so the player cannot run out of
	/// time during the transition.
	/// </summary>
	void TimeDesc(float deltaTime)
	{
		if (IsPause)
		{
			return;
		}

		if (Match3.GameData.IsLevelup())
		{
			return;
		}

		Match3.GameData.Time -= deltaTime * Match3.GameData.LevelupInfo.time_desc;
		if (Match3.GameData.Time <= 0)
		{
			IsGameOver = true;
		}
	}

	/// <summary>
	/// Pause is allowed only during GameMain. The pause dialog's callback clears IsPause and turns
	/// input back on.
	/// </summary>
	public void ClickedPause()
	{
		if (IsPause)
		{
			return;
		}
		if (GameState != State.GameMain)
		{
			return;
		}

		IsPause = true;
		UICamera.allowInput = false;
		var go = Instantiate(pausePrefab) as GameObject;
		go.transform.parent = transform;
		go.transform.localPosition = new Vector3(0, 0, -100);
		var pause = go.GetComponent<Match3_Main_Pause>();
		pause.Init(() =>
		{
			IsPause = false;
			UICamera.allowInput = true;
		});
	}

	/// <summary>
	/// A hint is spent only when every drop is Free, so the board is settled when the hint is
	/// shown.
	/// </summary>
	public void ClickedHint()
	{
		if (IsPause)
		{
			return;
		}
		if (Match3.GameData.HintNum <= 0)
		{
			return;
		}

		if (dropController.IsAllFree() == false)
		{
			return;
		}

		dropController.ExecuteHint();
		Match3.GameData.HintNum --;
	}

	/// <summary>
	/// The item count drops only if ExecuteRandomVanish reports success, so a failed attempt costs
	/// nothing.
	/// </summary>
	public void ClickedRandomVanish()
	{
		if (IsPause)
		{
			return;
		}

		if (Match3.GameData.RandomVanishNum <= 0)
		{
			return;
		}

		if (dropController.IsAllFree() == false)
		{
			return;
		}

		if (dropController.ExecuteRandomVanish() == false)
		{
			return;
		}

		Match3.GameData.RandomVanishNum --;
		Match3.GameData.UseRandomVanishNum ++;
	}

	/// <summary>
	/// Only raises a flag; GameMain sees it on its next frame and switches to Shuffle. The flag
	/// check blocks a second use before then.
	/// </summary>
	public void ClickedShuffle()
	{
		if (IsPause)
		{
			return;
		}

		if (Match3.GameData.ShuffleNum <= 0)
		{
			return;
		}

		if (bUseShuffle)
		{
			return;
		}

		if (dropController.IsAllFree() == false)
		{
			return;
		}

		bUseShuffle = true;
		Match3.GameData.Combo = 0;
		Match3.GameData.ShuffleNum --;
		Match3.GameData.UseShuffleNum ++;
	}

	/// <summary>
	/// Adds 30 time units straight away, with no board-state check and no cap at max_time.
	/// </summary>
	public void ClickedTimeAdd()
	{
		if (IsPause)
		{
			return;
		}

		if (Match3.GameData.TimeAddNum <= 0)
		{
			return;
		}

		Match3.GameData.Time += 30f;
		Match3.GameData.TimeAddNum --;
		Match3.GameData.UseTimeAddNum ++;
	}

	/// <summary>
	/// Returns null if the controller is missing, there is no box array, or the index is out of
	/// range.
	/// </summary>
	public GameObject GetBoxGo(int index)
	{
		if (uiController == null)
		{
			return null;
		}
		if (uiController.boxes == null)
		{
			return null;
		}
		if (index < 0 || index >= uiController.boxes.Length)
		{
			return null;
		}

		return uiController.boxes[index].gameObject;
	}

	public void UpdateVanishedNum()
	{
		if (uiController == null)
		{
			return;
		}

		uiController.SetCurrentVanishedNum();
	}

	public void MakeMarket()
	{
		var go = Instantiate(marketPrefab) as GameObject;
		go.transform.parent = transform;
		go.transform.localPosition = new Vector3(0, 0, -200);
		var market = go.GetComponent<Match3_Market>();
		if(market != null)
		{
			market.Init(new uint[] { Match3.Define.HelpItemId_RandomVanish, Match3.Define.HelpItemId_Shuffle, Match3.Define.HelpItemId_TimeAdd, Match3.Define.HelpItemId_Hint });
		}
	}

	/// <summary>
	/// Several vanishes within one frame still produce a single erase sound, because GameMain or
	/// DropShuffle plays it once and clears the flag.
	/// </summary>
	public void PlayVanishSe()
	{
		bVanishSe = true;
	}

	/// <summary>
	/// Logs which controller is missing; every state coroutine and Init stop when this is false.
	/// </summary>
	bool IsValid()
	{
		if (uiController == null)
		{
			MeldavelMC.Unity.MCDebug.Log("uiController == null !!!!!!!!");
			return false;
		}
		if (dropController == null)
		{
			MeldavelMC.Unity.MCDebug.Log("dropController == null !!!!!!!!");
			return false;
		}

		return true;
	}
}
