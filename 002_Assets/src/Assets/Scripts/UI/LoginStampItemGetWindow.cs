/*
 * Shows one received login-bonus reward and offers Twitter, Facebook and LINE share buttons, each
 * backed by its own login-bonus request. The caller must call Init right after instantiating,
 * because Start reads type, item and countType to fill the title, description and thumbnail. Each
 * share button is disabled when the matching last_*_count in GameDataManager.LoginBonusInfo
 * already equals item.login_count, and the click handlers repeat that check. A successful share
 * writes login_count into that field, so the button stays off. The caller yields on WaitEnd, which
 * destroys the window once OnClickOk sets bFinished.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Talrora;
using Talrora.Net;
using Talrora.Net.Cache;

public class LoginStampItemGetWindow : MonoBehaviour
{
	public enum Type
	{
		Ticket,
		Coin,
		Exp,
		TicketPiece,
		Item,
	}

	public enum CountType
	{
		Normal,
		Complete,
		Bonus,
	}

	public UISprite spriteTwitter;
	public UISprite spriteFacebook;
	public UISprite spriteLine;

	public UIButtonMessage buttonTwitter;
	public UIButtonMessage buttonFacebook;
	public UIButtonMessage buttonLine;

	public UISysFontLabel labelTitle;
	public UISysFontLabel labelDescription;

	public UISprite spriteThumbnail;

	public GameObject snsPostConfirmPrefab;
	public GameObject snsPostSendPrefab;

	private Type type;
	private tm_login_bonus_item_info_list item;
	private CountType countType;

	/// <summary>
	/// Set by OnClickOk; it ends WaitEnd and stops a pending thumbnail coroutine from touching the
	/// sprite.
	/// </summary>
	private bool bFinished;

	private LoginStamp loginStamp;

	/// <summary>
	/// Filled in Start and reused by GetContributionText, so share text is only complete once Start
	/// has run.
	/// </summary>
	private string itemText;

	/// <summary>
	/// Stores the values Start depends on, so it must run before this component's first frame.
	/// </summary>
	public void Init(Type _type, tm_login_bonus_item_info_list _item, CountType _countType, LoginStamp _parent)
	{
		type = _type;
		item = _item;
		countType = _countType;
		loginStamp = _parent;
	}

	// Use this for initialization
	void Awake()
	{
		bFinished = false;
	}

	void Start()
	{
		// タイトル・説明文の設定
		labelTitle.Text = Localization.instance.Get(countType == CountType.Complete ? "LOGIN_007" : "LOGIN_018");

		int itemCount = 0;	// 贈り物数
		switch (type)
		{
		case Type.Ticket:
			itemText = Localization.instance.Get("PRESENTGET_003");
			itemCount = item.get_ticket;
			spriteThumbnail.spriteName = "icon001_Big";
			break;

		case Type.Coin:
			itemText = Localization.instance.Get("PRESENTGET_004");
			itemCount = item.get_money;
			spriteThumbnail.spriteName = "icon000_Big";
			break;

		case Type.Exp:
			itemText = Localization.instance.Get("LOGIN_012");
			itemCount = item.get_exp;
			spriteThumbnail.spriteName = "icon002_Big";
			break;

		case Type.TicketPiece:
			itemText = Localization.instance.Get("GARDENING_006");
			itemCount = item.get_ticket_piece;
			spriteThumbnail.spriteName = "icon005_Big";
			break;

		case Type.Item:
			// Item names and sprites use the template id as eight uppercase hex digits; for
			// example, 255 becomes 000000FF.
			itemText = Localization.instance.Get("ITEM_NAME_" + item.get_item_template_id.ToString("X8"));
			itemCount = item.get_item_count;
			StartCoroutine(SetItemThumbnail((uint)item.get_item_template_id));
			break;
		}

		string description = string.Format(Localization.instance.Get("LOGIN_019"), itemText, itemCount);
		if (type == Type.Item)
		{
			description += "\n" + Localization.instance.Get("LOGIN_020");
		}

		labelDescription.Text = description;

		// Button messages are routed to this object's On* handlers; clearing target below leaves a
		// disabled button with nowhere to send.
		buttonTwitter.target = gameObject;
		buttonFacebook.target = gameObject;
		buttonLine.target = gameObject;

		// ツイートボタン無効化
		if (GameDataManager.LoginBonusInfo.last_tweet_count == item.login_count)
		{
			buttonTwitter.enabled = false;
			buttonTwitter.target = null;

			spriteTwitter.spriteName = "Icon_Twitter_Dis";
		}

		// Facebookボタン無効化
		if (GameDataManager.LoginBonusInfo.last_feed_count == item.login_count)
		{
			buttonFacebook.enabled = false;
			buttonFacebook.target = null;

			spriteFacebook.spriteName = "Icon_Facebook_Dis";
		}

		// Lineボタン無効化
		if (GameDataManager.LoginBonusInfo.last_line_count == item.login_count)
		{
			buttonLine.enabled = false;
			buttonLine.target = null;

			spriteLine.spriteName = "Icon_Line_Dis";
		}

		UICamera.allowInput = true;
	}

	/// <summary>
	/// Waits frame by frame until the parent's thumbnail atlas exists, then swaps the icon for the
	/// item sprite. The scale read before MakePixelPerfect resizes the sprite is passed to FixScale
	/// afterwards.
	/// </summary>
	private IEnumerator SetItemThumbnail(uint item_template_id)
	{
		while (loginStamp.ItemThumbnailAtlas == null)
			yield return null;
		if (bFinished)
			yield break;

		Vector3 baseScale = spriteThumbnail.transform.localScale;
		spriteThumbnail.enabled = true;
		spriteThumbnail.atlas = loginStamp.ItemThumbnailAtlas;
		spriteThumbnail.spriteName = item_template_id.ToString("X8") + "_th";
		spriteThumbnail.MakePixelPerfect();

		GameObjectUtil.FixThumbnailAtlasScale(spriteThumbnail.transform);
		GameObjectUtil.FixScale(baseScale, spriteThumbnail.transform);
	}

	/// <summary>
	/// Meant for the caller to yield on; it returns control only after OK has been tapped.
	/// </summary>
	public IEnumerator WaitEnd()
	{
		while (bFinished == false)
			yield return null;

		Destroy(gameObject);
	}

	// 受け取ります
	private void OnClickOk()
	{
		// Only flags completion; WaitEnd performs the destroy.
		bFinished = true;
	}

	// Facebook登録
	private void OnClickFacebook()
	{
		if (GameDataManager.LoginBonusInfo.last_feed_count == item.login_count)
		{
			return;
		}

		ReqWait(SnsContributionDialog.SnsType.Facebook);
	}

	// ツイッター登録
	private void OnClickTwitter()
	{
		if (GameDataManager.LoginBonusInfo.last_tweet_count == item.login_count)
		{
			return;
		}

		ReqWait(SnsContributionDialog.SnsType.Twitter);
	}

	// LINE登録
	private void OnClickLine()
	{
		if (GameDataManager.LoginBonusInfo.last_line_count == item.login_count)
		{
			return;
		}

		PopUpWindowFactory.CreateOkLocalize("SNS_LINE_000", delegate
		{
			string contributionText = GetContributionText();
			string urlText = Localization.instance.Get("SNS_URL_LINE");
			if (string.IsNullOrEmpty(urlText) == false)
			{
				contributionText += " " + urlText;
			}

			// When the LINE URL scheme can't be opened, the text is sent without a server request
			// and last_line_count is left unchanged, so the button stays usable.
			if (SysDevice.CanOpenURL("line://msg/text/") == false)
			{
				Line.SendText(contributionText);
				UICamera.allowInput = true;
				return;
			}

			UICamera.allowInput = false;

			// Input stays blocked until the request answers. Only success records the count and
			// greys the icon; the button itself stays enabled, but the check at the top of
			// OnClickLine then returns early.
			ReqLineLoginBonusBonus req = Talrora.Net.TalroraNetCommand.REQ_LINE_LOGIN_BONUS_BONUS.ToRequest() as ReqLineLoginBonusBonus;
			req.bonus_id = item.BonusId;
			req.login_count = (short)item.login_count;

			req.Connect(delegate (bool IsError, TalroraNetResponse res)
			{
				if (IsError == false)
				{
					GameDataManager.LoginBonusInfo.last_line_count = item.login_count;

					Line.SendText(contributionText);

					spriteLine.spriteName = "Icon_Line_Dis";
					UICamera.allowInput = true;
				}
				else
				{
					UICamera.allowInput = true;
				}
			});
		}, false);
	}

	// 通信待機
	private void ReqWait(SnsContributionDialog.SnsType type)
	{
		// The parameter type hides the field of the same name, so the switch below picks the
		// network, not the reward kind. On confirm, the matching request is sent, and on success a
		// send-complete dialog appears. The count is recorded only when that dialog's OK is
		// tapped; a failed request shows nothing.
		string text = GetContributionText();

		UICamera.allowInput = true;

		GameObject go = (GameObject)Instantiate(snsPostConfirmPrefab);
		go.transform.parent = this.transform;
		SnsContributionDialog dialog = go.GetComponent<SnsContributionDialog>();

		dialog.Init(type,
			(bool dialogError) =>
			{
				if (dialogError)
				{
					// ダイアログエラー
					PopUpWindowFactory.CreateOkLocalize("SNS_008", delegate
					{
						UICamera.allowInput = true;
					}, false);
				}
				else
				{
					switch (type)
					{
					case SnsContributionDialog.SnsType.Twitter:
						{
							ReqTweetLoginBonusBonus req = TalroraNetCommand.REQ_TWEET_LOGIN_BONUS_BONUS.ToRequest() as ReqTweetLoginBonusBonus;
							req.bonus_id = this.item.BonusId;
							req.login_count = (short)this.item.login_count;

							req.Connect(delegate (bool IsError ,TalroraNetResponse res)
							{
								if(IsError == false)
								{
									MakePostSendDialog(delegate
									{
										//ツイート登録成功
										GameDataManager.LoginBonusInfo.last_tweet_count = this.item.login_count;

										//ボタン無効化
										this.spriteTwitter.spriteName = "Icon_Twitter_Dis";
									});
								}
							});
						}
						break;

					case SnsContributionDialog.SnsType.Facebook:
						{
							ReqFeedLoginBonusBonus req = TalroraNetCommand.REQ_FEED_LOGIN_BONUS_BONUS.ToRequest() as ReqFeedLoginBonusBonus;
							req.bonus_id = this.item.BonusId;
							req.login_count = (short)this.item.login_count;

							req.Connect(delegate (bool IsError, TalroraNetResponse res)
							{
								if (IsError == false)
								{
									MakePostSendDialog(delegate
									{
										//フィード登録成功
										GameDataManager.LoginBonusInfo.last_feed_count = this.item.login_count;

										//ボタン無効化
										this.spriteFacebook.spriteName = "Icon_Facebook_Dis";
									});
								}
							});
						}
						break;
					}
				}
			}, delegate
			{
				// キャンセル
				UICamera.allowInput = true;
			}, text, string.Empty);
	}

	// LINE・Twitter・facebook共通投稿文章取得
	private string GetContributionText()
	{
		// Normal passes both login_count and itemText to the template, while Complete and Bonus
		// pass only itemText; any other value yields an empty string.
		switch (countType)
		{
		case CountType.Normal:
			return string.Format(Localization.instance.Get("SNS_010"), item.login_count, itemText);

		case CountType.Complete:
			return string.Format(Localization.instance.Get("SNS_011"), itemText);

		case CountType.Bonus:
			return string.Format(Localization.instance.Get("SNS_012"), itemText);
		}

		return string.Empty;
	}

	// 投稿完了ダイアログの作成
	private void MakePostSendDialog(System.Action callback)
	{
		GameObject go = (GameObject)Instantiate(snsPostSendPrefab);
		go.transform.parent = this.transform;
		UIButtonMessage ok = go.transform.Find("Wnd_Send/Btn_Yes").GetComponent<UIButtonMessage>();
		ok.target = this.gameObject;
		ok.functionName = "OnClickSendOk";
		// Only one send dialog is tracked; calling again before OK replaces both the stored object
		// and the callback.
		snsPostSendGo = go;

		snsPostSendFinishedCallback = callback;
	}

	private System.Action snsPostSendFinishedCallback;
	private GameObject snsPostSendGo;

	/// <summary>
	/// Reached by name from the send dialog's Yes button; it runs the stored callback before
	/// destroying that dialog.
	/// </summary>
	private void OnClickSendOk()
	{
		// 送信終了コールバック
		if (snsPostSendFinishedCallback != null)
		{
			snsPostSendFinishedCallback();
		}

		Destroy(snsPostSendGo);
	}
}
