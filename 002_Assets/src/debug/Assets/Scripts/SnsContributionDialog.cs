/*
 * Confirmation dialog that posts a message, with or without an image, to Twitter or Facebook and
 * reports the outcome through callbacks. Init must run before Start, which fills the input and the
 * preview label from the given type and text. OnSubmit copies edited input back into text and
 * refreshes the preview, and OnClickOk picks the post method for the type. Each post method sends
 * the preview label's text and marks a request as running. Each one ends in Finished, which
 * restores input, passes the error flag to the finished callback and destroys the dialog.
 */
using UnityEngine;

public class SnsContributionDialog : MonoBehaviour
{
	/// <summary>
	/// 本文ラベル
	/// </summary>
	public UISysFontLabel labelText;
	
	/// <summary>
	/// 投稿アニメーション
	/// </summary>
	public Animation wndSendAnimation;

	/// <summary>
	/// 投稿内容入力
	/// </summary>
	public UISysFontInput inputConfilm;

	SnsType type;
	System.Action<bool> contributionFinishedCallback;
	System.Action canceledCallback;
	/// <summary>
	/// Set when a post starts and never cleared, so for the rest of the dialog's life it blocks
	/// repeat posts and OnClickCancel.
	/// </summary>
	bool bRequesting;
	string text;
	string imagePath;

	/// <summary>
	/// SNSタイプ
	/// </summary>
	public enum SnsType
	{
		None,
		Twitter,
		Facebook,
		TwitterWithImage,
		FacebookWithImage,
	}


	/// <summary>
	/// Init
	/// </summary>
	public void Init(SnsType _type, System.Action<bool> _finishedCallback, System.Action _canceledCallback, string _text, string _imagePath = "")
	{
		type = _type;
		contributionFinishedCallback = _finishedCallback;
		canceledCallback = _canceledCallback;
		text = _text;
		imagePath = _imagePath;

		bRequesting = false;
	}


	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		// For Facebook with image, the input starts empty and the label shows the SNS_009 hint at
		// 0.78 alpha; other types show the composed text at full alpha.
		if (type == SnsType.FacebookWithImage)
		{
			inputConfilm.text = string.Empty;
			labelText.Text = Localization.instance.Get("SNS_009");
			Color col = labelText.color;
			col.a = 0.78f;
			labelText.color = col;
		}
		else
		{
			inputConfilm.text = text;
			labelText.Text = GetText();
			Color col = labelText.color;
			col.a = 1.0f;
			labelText.color = col;
		}
	}


	/// <summary>
	/// Raises the click ok event.
	/// </summary>
	void OnClickOk()
	{
		// Input stays off from here until Finished; the None type and an empty text turn it back
		// on at once.
		UICamera.allowInput = false;
		switch (type)
		{
			case SnsType.Twitter:
				ReqTwitter();
				break;
			case SnsType.TwitterWithImage:
				ReqTwitterWithImage();
				break;
			case SnsType.Facebook:
				ReqFacebook();
				break;
			case SnsType.FacebookWithImage:
				ReqFacebookWithImage();
				break;
			default:
				UICamera.allowInput = true;
				break;
		}
	}


	/// <summary>
	/// Req twitter
	/// </summary>
	void ReqTwitter()
	{
		// 入力値が無い場合、終了
		if (string.IsNullOrEmpty(text) == true)
		{
			UICamera.allowInput = true;
			return;
		}

		if (bRequesting == true)
		{
			return;
		}
		bRequesting = true;
		inputConfilm.enabled = false;

		// Posts the label text, which GetText has already extended with the link and the SNS_006
		// text.
		TALRORATwitter.Create(TALRORATwitter.RequestType.PostOnlyMessage, labelText.Text, string.Empty, (TALRORATwitter _twitter) => {
			UICamera.allowInput = false;
			Finished(_twitter.isError());
		});
	}


	/// <summary>
	/// Req twitter with image
	/// </summary>
	void ReqTwitterWithImage()
	{
		// 入力値が無い場合、終了
		if (string.IsNullOrEmpty(text) == true)
		{
			UICamera.allowInput = true;
			return;
		}

		if (bRequesting == true)
		{
			return;
		}
		bRequesting = true;
		inputConfilm.enabled = false;

		Talrora.SystematicLoading.Create();

		// メッセージを消す
		gameObject.SetActive(false);

		string ttext = (labelText != null)?labelText.Text : string.Empty;

		TALRORATwitter.Create(TALRORATwitter.RequestType.PostWithImage, ttext, imagePath, (TALRORATwitter _twitter) => {
			Talrora.SystematicLoading.Destroy();
			UICamera.allowInput = false;
			Finished(_twitter.isError());
		});
	}


	/// <summary>
	/// Req facebook
	/// </summary>
	void ReqFacebook()
	{
		// 入力値が無い場合、終了
		if (string.IsNullOrEmpty(text) == true)
		{
			UICamera.allowInput = true;
			return;
		}
		
		if (bRequesting == true)
		{
			return;
		}
		bRequesting = true;
		inputConfilm.enabled = false;

		string ftext = (labelText != null)?labelText.Text : string.Empty;
		TALRORAFacebook.Create(TALRORAFacebook.RequestType.PostOnlyMessage, ftext, string.Empty, (TALRORAFacebook _facebook) => {
			UICamera.allowInput = false;
			Finished(_facebook.isError());
		});
	}


	/// <summary>
	/// Req facebook with image
	/// </summary>
	void ReqFacebookWithImage()
	{
		// 入力値が無い場合、終了
		if (string.IsNullOrEmpty(text) == true)
		{
			UICamera.allowInput = true;
			return;
		}

		if (bRequesting == true)
		{
			return;
		}
		bRequesting = true;
		inputConfilm.enabled = false;

		Talrora.SystematicLoading.Create();

		// メッセージを消す
		gameObject.SetActive(false);

		string ftext = (labelText != null)?labelText.Text : string.Empty;
		TALRORAFacebook.Create(TALRORAFacebook.RequestType.PostWithImage, ftext, imagePath, (TALRORAFacebook _facebook) => {
			Talrora.SystematicLoading.Destroy();
			UICamera.allowInput = false;
			Finished(_facebook.isError());
		});
	}


	/// <summary>
	/// Finished
	/// </summary>
	void Finished(bool bError)
	{
		UICamera.allowInput = true;

		if (contributionFinishedCallback != null)
		{
			contributionFinishedCallback( bError );
		}

		Destroy(gameObject);
	}


	/// <summary>
	/// OnClickCancel
	/// </summary>
	void OnClickCancel()
	{
		if (bRequesting == true)
		{
			return;
		}

		if(canceledCallback != null)
		{
			canceledCallback();
		}

		Destroy(gameObject);
	}


	/// <summary>
	/// OnSubmit
	/// </summary>
	void OnSubmit()
	{
		text = inputConfilm.text;
		// An empty input for Facebook with image falls back to the hint text.
		if (type == SnsType.FacebookWithImage && text.Length == 0)
		{
			labelText.Text = Localization.instance.Get("SNS_009");
			Color col = labelText.color;
			col.a = 0.78f;
			labelText.color = col;
		}
		else
		{
			labelText.Text = GetText();
			Color col = labelText.color;
			col.a = 1.0f;
			labelText.color = col;
		}
	}


	/// <summary>
	/// GetText
	/// </summary>
	string GetText()
	{
		string txt = text;
		if (type == SnsType.FacebookWithImage)
		{
			return txt;
		}

		// The text "Hi" becomes "Hi " + SNS_URL_IOS + " " + SNS_006 for Twitter, gets only the
		// link for Facebook and stays as typed for Facebook with image.
		txt += (" " + Localization.instance.Get("SNS_URL_IOS"));
		if (type == SnsType.Twitter || type == SnsType.TwitterWithImage)
		{
			txt += ( " " + Localization.instance.Get("SNS_006") );
		}

		return txt;
	}
}
