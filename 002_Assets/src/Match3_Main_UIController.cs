/*
 * Keeps the match-3 HUD in step with GameData. Score events only set a target, which Update eases
 * toward while redrawing the rank sprites and the gauge toward the next rank. Time events resize
 * the bar, move the slider and blend its colour, and the timer hand turns faster as time runs low.
 * InitCurrentLevel sets up the boxes and pushes every current value once. Buttons forward to
 * Match3_Main when it exists.
 */
using UnityEngine;
using System;
using Talrora.Net;
using Match3;

public class Match3_Main_UIController : MonoBehaviour 
{
    public UILabel labelScore = null;
    public UISysFontLabel labelLevel = null;
    public UILabel labelHintNum = null;
	public UILabel labelRandomVanishNum = null;
	public UILabel labelShuffleNum = null;
	public UILabel labelTimeAddNum = null;
    public Transform transProgressBarRoot = null;
	public Transform transSliderRoot = null;
	public Transform transScoreGage = null;
	public Transform transIconTimerHand = null;
	public Match3_Main_Box[] boxes = null;
	public Color colorVanishedOver;
	public Color colorTimebar;
	public UISprite spriteProgressBar = null;
	public UISprite spriteRank01 = null;
	public UISprite spriteRankA = null;
	public float fColorChangeStartRatio;
	

	private float initSliderX;
	private float destSliderX;

    private uint currentScore = 0;
    private uint currentDisplayedScore = 0;

	private Color colorTimebarBase;
	
	private void Awake()
	{
		GameData.SharedInstance.OnChangeScoreEvent += new Action<uint>(OnChangeScore);
		GameData.SharedInstance.OnChangeTimeEvent += new Action<float>(OnChangeTime);
		GameData.SharedInstance.OnChangeHintEvent += new Action<int>(OnChangeHint);
		GameData.SharedInstance.OnChangeRandomVanishEvent += new Action<int>(OnChangeRandomVanish);
		GameData.SharedInstance.OnChangeShuffleEvent += new Action<int>(OnChangeShuffle);
		GameData.SharedInstance.OnChangeTimeAddEvent += new Action<int>(OnChangeTimeAdd);

		this.initSliderX = this.transSliderRoot.localPosition.x;
		// Progress-bar root's x in the slider's space; OnChangeTime shifts the slider by this
		// times the elapsed fraction.
		this.destSliderX = this.transSliderRoot.InverseTransformPoint(this.transProgressBarRoot.position).x;
	
		this.colorTimebarBase = this.spriteProgressBar.color;
	}
	
	private void OnDestroy()
	{
		// A new delegate for the same instance method compares equal, so each removal undoes the
		// matching subscription in Awake.
		GameData.SharedInstance.OnChangeScoreEvent -= new Action<uint>(OnChangeScore);
		GameData.SharedInstance.OnChangeTimeEvent -= new Action<float>(OnChangeTime);
		GameData.SharedInstance.OnChangeHintEvent -= new Action<int>(OnChangeHint);
		GameData.SharedInstance.OnChangeRandomVanishEvent -= new Action<int>(OnChangeRandomVanish);
		GameData.SharedInstance.OnChangeShuffleEvent -= new Action<int>(OnChangeShuffle);
		GameData.SharedInstance.OnChangeTimeAddEvent -= new Action<int>(OnChangeTimeAdd);
	}

	private void Update()
	{
        if (this.currentDisplayedScore != this.currentScore) {
            // Moves 40% of the remaining gap per frame, e.g. 0 toward 1000 shows 400, 640, 784;
            // once the truncated step is zero the target is set directly.
            uint dest = this.currentDisplayedScore + (uint)((float)(this.currentScore - this.currentDisplayedScore) * 0.4f);
            if (dest == this.currentDisplayedScore) {
                dest = this.currentScore;
            }
            this.UpdateScore(dest);
        }
		
		this.UpdateTimerHand();
	}
	
	public void InitCurrentLevel()
	{
		tm_minigame_levelup_info_0_list current = Match3.GameData.LevelupInfo;
		
		for (int i = 0; i < this.boxes.Length; ++i) {
			if (this.boxes[i] == null) {
				continue;
			}
			
			// Box i is shown only for drop kinds below drop_kind_num; every non-null box, hidden
			// or not, gets the level's clear count.
			this.boxes[i].gameObject.SetActive(i < current.drop_kind_num);
			this.boxes[i].Init(current.lvup_cond_num, this.colorVanishedOver);
		}

		// Sets the target and draws it at once, so a new level starts without easing.
		this.OnChangeScore(Match3.GameData.Score);
		this.UpdateScore(Match3.GameData.Score);
		this.OnChangeHint(Match3.GameData.HintNum);
		this.OnChangeRandomVanish(Match3.GameData.RandomVanishNum);
		this.OnChangeShuffle(Match3.GameData.ShuffleNum);
		this.OnChangeTimeAdd(Match3.GameData.TimeAddNum);
		
		this.SetCurrentVanishedNum();
		
		this.labelLevel.Text = string.Format(Localization.instance.Get("MATCH3_003"), Match3.GameData.Level);
	}

    private void UpdateScore(uint score)
    {
		tm_minigame_rank_info_list nextRankInfo = this.GetNextRankInfo(score);
		
		tm_minigame_rank_info_list currentRankInfo = GameData.GetRankInfo(score);
		int scoreDifference = 0;
		tm_minigame_info_list minigameInfo = GameData.GetMinigameInfo();
		// At the top rank the first sprite pair is used; otherwise the letter counts up from A by
		// the distance to the top, e.g. rank_max 5 and rank 3 give Rank_C.
		if (nextRankInfo != null && currentRankInfo != null) {
			scoreDifference = nextRankInfo.rank_score - currentRankInfo.rank_score;
			
			if (minigameInfo != null) {
				if(minigameInfo.rank_max == currentRankInfo.rank) {
					this.spriteRank01.spriteName = "Rank01";
					this.spriteRankA.spriteName = "Rank_A";
				} else {
					this.spriteRank01.spriteName = "Rank02";
					this.spriteRankA.spriteName = "Rank_" + (char)((int)'A' + (minigameInfo.rank_max - currentRankInfo.rank));
				}
			}
		}
		
        this.currentDisplayedScore = score;
        this.labelScore.text = score.ToString();
        
		Vector3 localScale = this.transScoreGage.localScale;
		// Full at the top rank; otherwise the share of the way to the next rank, e.g. rank scores
		// 1000 and 2000 with score 1500 give 0.5, capped at 1.
		if(minigameInfo.rank_max == currentRankInfo.rank) {
			localScale.x = 1; 
		} else if (scoreDifference != 0) {
			localScale.x = (float)(score - currentRankInfo.rank_score) / (float)scoreDifference;
		} else {
			localScale.x = 0; 
		}
		if (localScale.x > 1f) {
			localScale.x = 1f;
		}
		this.transScoreGage.localScale = localScale;
	}
	
	private tm_minigame_rank_info_list GetNextRankInfo(uint score)
	{
		tm_minigame_rank_info_list[] listRankInfo = GameData.RankInfos;
		// Scans down for the highest rank score reached and returns the entry after it, or itself
		// if last; below every entry gives the first. Works only if RankInfos ascend by
		// rank_score.
		for(int i = listRankInfo.Length - 1; i >= 0; --i) {
			if(score >= listRankInfo[i].rank_score) {
				return listRankInfo[(i == listRankInfo.Length - 1) ? i : i + 1];
			}
		}
		
		return listRankInfo[0];
	}
	
	private void UpdateTimerHand()
	{
		if(Match3_Main.SharedInstance == null) {
			return ;
		}

		if(Match3_Main.SharedInstance.GameState != Match3_Main.State.GameMain) {
			return ;
		}

		if(Match3_Main.SharedInstance.IsPause) {
			return ;
		}

		Vector3 euler = this.transIconTimerHand.localEulerAngles;
		// Clockwise 6 degrees per second at a full bar, up to 16 times faster when empty; at half,
		// 6*(1+7.5)=51.
		euler.z -= (1f + (1 - this.transProgressBarRoot.localScale.x) * 15) * Time.deltaTime * 6;
		this.transIconTimerHand.localEulerAngles = euler;
	}
    
	private void OnClickPause()
	{
		if(Match3_Main.SharedInstance == null) {
			return ;
		}
		
		Match3_Main.SharedInstance.ClickedPause();
	}

    private void OnClickHint()
    {
		if(Match3_Main.SharedInstance == null) {
			return ;
		}
		
		Match3_Main.SharedInstance.ClickedHint();
    }
	
	private void OnClickRandomVanish()
	{
		if(Match3_Main.SharedInstance == null) {
			return ;
		}
		
		Match3_Main.SharedInstance.ClickedRandomVanish();
	}
	
	private void OnClickShuffle()
	{
		if(Match3_Main.SharedInstance == null) {
			return ;
		}
		
		Match3_Main.SharedInstance.ClickedShuffle();
	}

	private void OnClickTimeAdd()
	{
		if(Match3_Main.SharedInstance == null) {
			return ;
		}
		
		Match3_Main.SharedInstance.ClickedTimeAdd();
	}

    private void OnChangeScore(uint score)
    {
        this.currentScore = score;
	}
	
	private void OnChangeTime(float time)
	{
		// Fraction of maximum time left, clamped to 0..1.
		float ratio = Mathf.Clamp01(time / Match3.GameData.MinigameInfo.max_time);

		Vector3 localScale = this.transProgressBarRoot.localScale;
		localScale.x = ratio;
		this.transProgressBarRoot.localScale = localScale;
		
		Vector3 localPosition = this.transSliderRoot.localPosition;
		localPosition.x = this.initSliderX + this.destSliderX * (1f - ratio);
		this.transSliderRoot.localPosition = localPosition;

		if (ratio >= this.fColorChangeStartRatio) {
			this.spriteProgressBar.color = this.colorTimebarBase;
		} else {
			// Blend weight rises from 0 at the threshold to 1 at empty, e.g. threshold 0.3 and
			// ratio 0.15 give 0.5.
			ratio = (this.fColorChangeStartRatio - ratio) / this.fColorChangeStartRatio;
			this.spriteProgressBar.color = Color.Lerp(this.colorTimebarBase, this.colorTimebar, ratio);
		}
	}
	
	private void OnChangeHint(int num)
	{
		this.labelHintNum.text = num.ToString();
	}

	private void OnChangeRandomVanish(int num)
	{
		this.labelRandomVanishNum.text = num.ToString();
	}
	
	private void OnChangeShuffle(int num)
	{
		this.labelShuffleNum.text = num.ToString();
	}

	private void OnChangeTimeAdd(int num)
	{
		this.labelTimeAddNum.text = num.ToString();
	}

	public void SetCurrentVanishedNum()
	{
		for (int i = 0; i < this.boxes.Length; ++i) {
			// Only boxes shown for this level are updated; box i reads drop kind i's count.
			if (this.boxes[i].gameObject.activeSelf == false) {
				continue;
			}
			
			this.boxes[i].SetVanishedNum(GameData.GetVanishedNum(i));
		}
	}
}
