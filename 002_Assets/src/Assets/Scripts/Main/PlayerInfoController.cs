/*
 * Keeps the header labels for level, experience, coins and tickets in step with GameDataManager.
 * Start subscribes the four setters to its change delegates and calls each once so the labels
 * start filled. OnDestroy removes the same handlers so no callback reaches a destroyed label.
 */
using UnityEngine;
using Talrora;
using Talrora.Net;

public class PlayerInfoController : MonoBehaviour
{
    public UISysFontLabel labelLevel;
    public UISlider expBar;
	public UISysFontLabel labelPlayerName;
	public UISysFontLabel labelExpPercent;
	public UISysFontLabel labelMoney;
	public UISysFontLabel labelTicket;

	// 開始
	void Start()
	{
		GameDataManager.ChangeExpDelegate += SetExp;
		GameDataManager.ChangeMoneyDelegate += SetMoney;
		GameDataManager.ChangeTicketDelegate += SetTicket;
		GameDataManager.LevelupDelegate += SetLevel;
		labelPlayerName.Text = GameDataManager.PlayerInfo.player_name;
		labelPlayerName.FontName = string.Empty;

		SetLevel();
		SetExp();
		SetMoney();
		SetTicket();
	}

	void OnDestroy()
	{
		GameDataManager.ChangeExpDelegate -= SetExp;
		GameDataManager.ChangeMoneyDelegate -= SetMoney;
		GameDataManager.ChangeTicketDelegate -= SetTicket;
		GameDataManager.LevelupDelegate -= SetLevel;
	}

	// 経験値更新
	void SetExp()
	{
		if( enabled == false )
		{	// TownScene
			return ;
		}
		roc_town_info townInfo = GameDataManager.TownInfo;
		// The difference is taken in long, so a next_exp not above base_exp gives zero or less and
		// takes the Max branch.
		long calcSelf = (long)townInfo.next_exp - (long)townInfo.base_exp;
		if( calcSelf > 0 )
		{
			// Computes progress within the current level: base 100, next 200 and experience 150
			// give 0.5, shown as "50%".
			float selfPer = Mathf.Clamp01( (float)( townInfo.experience - townInfo.base_exp ) / (float)calcSelf );
			expBar.sliderValue = selfPer;

			// パーセント 整数値を文字列に
			int tempPerInt = (int)( Mathf.Clamp( selfPer * 100, 0, 99 ) );
			labelExpPercent.Text = tempPerInt.ToString() + "%";
		}
		else
		{	// レベルMAX(999)
			expBar.sliderValue = 0;
			labelExpPercent.Text = "Max";
		}
    }
	// Lvアップ
	void SetLevel()
	{
		if( enabled == false )
		{	// TownScene
			return ;
		}
		roc_town_info townInfo = GameDataManager.TownInfo;
		labelLevel.Text = townInfo.level.ToString();
	}
	// 所持金(コイン)
	void SetMoney()
	{
		if( enabled == false )
		{	// TownScene
			return ;
		}
		roc_player_info playerInfo = GameDataManager.PlayerInfo;
		labelMoney.Text = playerInfo.money.ToString();
	}
	// 所持金(チケット)
	void SetTicket()
	{
		if( enabled == false )
		{	// TownScene
			return ;
		}
		roc_player_info playerInfo = GameDataManager.PlayerInfo;
		labelTicket.Text = playerInfo.total_ticket.ToString();
	}
}
