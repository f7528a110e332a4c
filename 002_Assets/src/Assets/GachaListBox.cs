/*
 * One selectable gacha box on the gacha list. Init stores the template row, the selection delegate
 * and the Gacha object, and records the current open state. Start applies that state, sets the
 * price label and currency icon, and plays the swing-in animation after half a second. Update
 * polls IsOpen every frame and calls ChangeOpenFlag only when the state changes, which switches
 * the thumbnail, price objects, collider and complete marker. Clicks reach the delegate only while
 * the box is open.
 */
using UnityEngine;
using System.Collections;
using Talrora;
using Talrora.Net;


public class GachaListBox : MonoBehaviour
{
	public UISprite spriteTicketIcon;
	public UISysFontLabel labelNum;
	public UISprite spriteBoxIcon;
	public GameObject[] priceObjs;
	public GameObject completeGo;
	
	public tm_gacha_list_list TemplateData { get; private set; }
	private System.Action<GachaListBox> selectedDelegate;
	
	private Gacha gachaObj;
	
	/// <summary>
	/// The last open state that was applied, so Update rebuilds the visuals only on a change.
	/// </summary>
	private bool bOldOpenFlag = false;
	/// <summary>
	/// The atlas set in the prefab is captured before SetIcon can replace it, and it is put back
	/// when the box closes.
	/// </summary>
	private UIAtlas baseAtlas;
	
	public void Init(tm_gacha_list_list _templateData, System.Action<GachaListBox> _selectedDelegate, Gacha _gachaObj)
	{
		this.TemplateData = _templateData;
		this.selectedDelegate = _selectedDelegate;
		this.gachaObj = _gachaObj;
		bOldOpenFlag = this.TemplateData.IsOpen();
	}
	
    void Start()
	{
		this.baseAtlas = spriteBoxIcon.atlas;
		this.SetPriceLabel();
		
		// A positive payment picks the icon001 sprite and anything else picks icon000. This is the
		// same test GetPayPrice uses to choose payment or price.
		spriteTicketIcon.spriteName = this.TemplateData.payment > 0 ? "icon001" : "icon000";
		spriteTicketIcon.MakePixelPerfect();
		
		ChangeOpenFlag(this.bOldOpenFlag);
		
		StartCoroutine(Play());
	}

	private IEnumerator Play()
	{
		yield return new WaitForSeconds(0.5f);
		
		// Expects a child named "Anime" that carries an Animation.
		Transform t = this.transform.Find("Anime");
		UnityEngine.Animation an = t.animation;
		an.Play("UI_Gacha_Swing_In");
		
		while(an.isPlaying)
		{
			yield return null;
		}
	}
	
	void Update()
	{
		bool bOpenFlag = this.TemplateData.IsOpen();
		
		if (this.bOldOpenFlag != bOpenFlag)
		{
			this.bOldOpenFlag = bOpenFlag;
			ChangeOpenFlag(bOpenFlag);
		}
	}
	
	private void OnClick()
	{
		if (!this.TemplateData.IsOpen())
		{
			return;
		}
		this.selectedDelegate(this);
	}
	
	private void ChangeOpenFlag(bool flag)
	{
		if (flag)
		{
			StartCoroutine(this.SetIcon());
			foreach (GameObject go in priceObjs)
			{
				go.SetActive(true);
			}
			if (this.collider != null)
			{
				this.collider.enabled = true;
			}
			this.SetComplete();
		}
		else
		{
			spriteBoxIcon.atlas = this.baseAtlas;
			spriteBoxIcon.spriteName = "Gacha_Tm_Dammy";
			foreach (GameObject go in priceObjs)
			{
				go.SetActive(false);
			}
			if (this.collider != null)
			{
				this.collider.enabled = false;
			}
			this.completeGo.SetActive(false);
		}
	}
	
	/// <summary>
	/// first_payment applies only when the check is on and no gacha_info exists yet for this id.
	/// With payment 5 and first_payment 0 the result is 0 before any gacha_info exists and 5 after.
	/// With payment 0 the plain price is returned.
	/// </summary>
	public int GetPayPrice(bool bCheckFirstPayment = true)
	{
		if (this.TemplateData == null)
		{
			return 0;
		}
		
		gacha_info gachaInfo = GameDataManager.GachaList.Get(this.TemplateData.Id);
		
		if (this.TemplateData.payment > 0)
		{
			// 初回計算が必要かどうか
			return bCheckFirstPayment && (gachaInfo == null) ? this.TemplateData.first_payment : this.TemplateData.payment;
		}
		else
		{
			return this.TemplateData.price;
		}
	}
	
	public void SetPriceLabel()
	{
		gacha_info gachaInfo = GameDataManager.GachaList.Get(this.TemplateData.Id);
		
		// A special label is used only when the first price differs and this gacha has no
		// gacha_info yet. A first price of 0 shows the GACHA_019 text, any other first price is
		// formatted into GACHA_015, and every other case shows the bare number.
		if (this.TemplateData.payment > 0 && gachaInfo == null && this.TemplateData.payment != this.TemplateData.first_payment)
		{
			if (this.TemplateData.first_payment == 0)
			{
				labelNum.Text = Localization.instance.Get("GACHA_019");
			}
			else
			{
				labelNum.Text = string.Format(Localization.instance.Get("GACHA_015"), this.GetPayPrice());
			}
		}
		else
		{
			labelNum.Text = this.GetPayPrice().ToString();
		}
	}

	public void SetComplete()
	{
		this.completeGo.SetActive(Gacha.IsComplete(this.TemplateData.Id));
	}
	
	private IEnumerator SetIcon()
	{
		// ガシャのアトラスヒモづけされるまで待つ
		while (gachaObj.GachaThumbAtlas == null)
		{
			yield return null;
		}
		
		spriteBoxIcon.atlas = gachaObj.GachaThumbAtlas;
		
		spriteBoxIcon.spriteName = this.TemplateData.Id.ToString("X8")+"_Tm";
	}
}
