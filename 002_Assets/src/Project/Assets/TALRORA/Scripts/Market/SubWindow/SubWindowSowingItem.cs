/*
 * Builds one seed row in the sowing picker and decides whether tapping it may plant that seed in
 * every selected planter. Init reads the seed template, adds up coin and exp for each planter with
 * its boost applied, and fills the labels. It also works out the lock state and starts loading the
 * thumbnail. Init sets bUseMagicCan to true so that its own SetTimeText(false) call draws the grow
 * time. SetTimeText can be called again later when the watering-can option changes. OnPress uses
 * the touch and unlock bit flags to refuse the tap or pass the seed to SubWindowSowing.SelectItem.
 */
using System.Collections;
using System.Collections.Generic;
using Talrora.Net;
using Talrora;
using MeldavelMC.Unity;
using UnityEngine;

public class SubWindowSowingItem : MonoBehaviour
{
	public UISprite spriteAbilityCoin;

	public UISprite spriteAbilityTime;

	public UISprite spriteAbilityExp;

	public int itemID;

	private tm_seed_info_list itemInfo;

	/// <summary>
	/// Bit 1 is set on press and bit 2 on drag. A release acts only if the value is still exactly
	/// 1, meaning no drag happened during the touch.
	/// </summary>
	public int touchFlag;

	/// <summary>
	/// Bit 1 means the unlock trigger is not yet met. Bit 2 means the player cannot afford the
	/// price for all planters.
	/// </summary>
	public int unlockFlag;

	/// <summary>
	/// Static, so one value is shared by every row. When it is true, tapping a row first asks for
	/// confirmation with the planter count.
	/// </summary>
	public static bool clickSeedAll = false;

	private Color colorTimeTextBase;

	private SubWindowSowing subWindowSowing;

	private MapObjectInfo.Item[] planterInfos;

	private bool bDestroy;

	private bool bUseMagicCan;

	/// <summary>
	/// Nothing is shown if the seed ID has no template. In that case the early return leaves the
	/// row's labels as they are in the prefab.
	/// </summary>
	public void Init(SubWindowSowing subWindow, int _itemID, MapObjectInfo.Item[] infos)
	{
		this.subWindowSowing = subWindow;
		this.itemID = _itemID;
		this.planterInfos = infos;
		tm_seed_info seedInfo = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_seed_info>();
		this.itemInfo = seedInfo.GetFromID(this.itemID);
		if (this.itemInfo == null)
		{
			return;
		}
		int baseCoin = 0;
		int baseExp = 0;
		int coin = 0;
		int exp = 0;
		// Each planter adds the unboosted amount to the base totals. It adds the boosted amount to
		// coin/exp: boostType 4 scales money and 3 scales exp, by boostValue percent. For example,
		// get_money 100 with boostValue 150 gives 150. Integer division drops any fraction.
		foreach (MapObjectInfo.Item item in this.planterInfos)
		{
			baseCoin += this.itemInfo.get_money;
			baseExp += this.itemInfo.get_exp;
			int boostType = item.boostType;
			if (boostType != 3)
			{
				if (boostType != 4)
				{
					coin += this.itemInfo.get_money;
					exp += this.itemInfo.get_exp;
				}
				else
				{
					coin += this.itemInfo.get_money * item.boostValue / 100;
					exp += this.itemInfo.get_exp;
				}
			}
			else
			{
				exp += this.itemInfo.get_exp * item.boostValue / 100;
				coin += this.itemInfo.get_money;
			}
		}
		UISysFontLabel label = base.transform.Find("Panel/label/label_time").GetComponent<UISysFontLabel>();
		this.colorTimeTextBase = label.color;
		label = base.transform.Find("Panel/label/label_flower_name").GetComponent<UISysFontLabel>();
		label.Text = Localization.instance.Get("ITEM_NAME_" + this.itemID.ToString("X8"));
		label = base.transform.Find("Panel/label/label_get_coin").GetComponent<UISysFontLabel>();
		label.Text = "+" + coin.ToString();
		// A differing total is drawn in blue, with an up or down arrow that compares the total to
		// the base. An equal total hides the arrow.
		if (coin != baseCoin)
		{
			label.color = new Color(0f, 0f, 1f, 1f);
			this.spriteAbilityCoin.spriteName = ((coin >= baseCoin) ? "Icon_AbilityUp" : "Icon_AbilityDown");
		}
		else
		{
			this.spriteAbilityCoin.enabled = false;
		}
		label = base.transform.Find("Panel/label/label_get_exp").GetComponent<UISysFontLabel>();
		label.Text = "+" + exp.ToString();
		if (exp != baseExp)
		{
			label.color = new Color(0f, 0f, 1f, 1f);
			this.spriteAbilityExp.spriteName = ((exp >= baseExp) ? "Icon_AbilityUp" : "Icon_AbilityDown");
		}
		else
		{
			this.spriteAbilityExp.enabled = false;
		}
		// SetTimeText returns early when its argument matches the current flag. Setting true here
		// forces the following call with false to run and fill in the time.
		this.bUseMagicCan = true;
		this.SetTimeText(false);
		tm_unlock_trigger_info unlockInfo = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_unlock_trigger_info>();
		tm_unlock_trigger_info_list unlockData = unlockInfo.GetFromID(this.itemID);
		if (unlockData == null)
		{
			base.transform.Find("Unlock").gameObject.SetActive(false);
		}
		else if (unlockData.Unlock())
		{
			base.transform.Find("Unlock").gameObject.SetActive(false);
		}
		else
		{
			UISysFontLabel levelLabel = base.transform.Find("Unlock/Level").GetComponent<UISysFontLabel>();
			if (unlockData.unlock_type == 0)
			{
				levelLabel.Text = string.Format(Localization.instance.Get("GARDENING_001"), unlockData.unlock_value);
			}
			this.unlockFlag |= 1;
		}
		// The cost scales with the planter count. For example, price 50 with 3 planters needs 150
		// money. The unsigned multiply is widened before the comparison.
		if (Talrora.GameDataManager.PlayerInfo.money < (ulong)((long)(this.itemInfo.price * (uint)this.planterInfos.Length)))
		{
			this.unlockFlag |= 2;
		}
		UISprite sprite = base.transform.Find("Panel/thumbnail").GetComponent<UISprite>();
		sprite.enabled = false;
		// The thumbnail stays hidden until LoadSprite finds the window's atlas loaded.
		base.StartCoroutine(this.LoadSprite(sprite));
		label = base.transform.Find("Panel/label/label_price").GetComponent<UISysFontLabel>();
		// A seed with a payment value shows payment times the planter count and switches the
		// currency icon to icon001. Otherwise it shows the price total with the default icon.
		if (this.itemInfo.payment > 0)
		{
			label.Text = (this.itemInfo.payment * this.planterInfos.Length).ToString();
			sprite = base.transform.Find("Panel/Sprite (icon000)").GetComponent<UISprite>();
			sprite.spriteName = "icon001";
			sprite.MakePixelPerfect();
		}
		else
		{
			label.Text = (this.itemInfo.price * (uint)this.planterInfos.Length).ToString();
		}
		if ((this.unlockFlag & 6) != 0)
		{
			label.color = new Color(1f, 0f, 0f, 1f);
		}
	}

	private void OnDestroy()
	{
		this.bDestroy = true;
	}

	private IEnumerator LoadSprite(UISprite sprite)
	{
		// Polls each frame until the parent window's thumbnail atlas exists. It then exits if the
		// row was destroyed while it waited.
		while (this.subWindowSowing.thmAtlas == null)
		{
			yield return null;
		}
		if (this.bDestroy)
		{
			yield break;
		}
		Vector3 baseScale = sprite.transform.localScale;
		sprite.enabled = true;
		sprite.atlas = this.subWindowSowing.thmAtlas.GetComponent<UIAtlas>();
		sprite.spriteName = this.itemID.ToString("X8") + "_th";
		sprite.MakePixelPerfect();
		GameObjectUtil.FixThumbnailAtlasScale(sprite.transform);
		GameObjectUtil.FixScale(baseScale, sprite.transform);
		yield break;
	}

	private void OnDrag()
	{
		this.touchFlag |= 2;
	}

	private void OnPress(bool bFlag)
	{
		// Presses are ignored for items that the tutorial has not yet released.
		if (!TutorialCompletion.UnlockItem(this.itemID))
		{
			return;
		}
		if (bFlag)
		{
			this.touchFlag = 1;
			return;
		}
		if (this.touchFlag != 1)
		{
			return;
		}
		// Checked in order: the unlock bit only plays the deny sound, the money bit also opens a
		// popup, and any other nonzero flag is denied silently.
		if ((this.unlockFlag & 1) != 0)
		{
			SoundPlayer.PlaySE(SoundPlayer.SE.DENY);
			return;
		}
		if ((this.unlockFlag & 2) != 0)
		{
			SoundPlayer.PlaySE(SoundPlayer.SE.DENY);
			PopUpWindowFactory.CreateOkLocalize("MARKET_004_2", null, false);
			return;
		}
		if (this.unlockFlag != 0)
		{
			SoundPlayer.PlaySE(SoundPlayer.SE.DENY);
			return;
		}
		if (SubWindowSowingItem.clickSeedAll)
		{
			PopUpWindowFactory.CreateYesNoSeed(string.Format(Localization.instance.Get("GARDENING_010"), Localization.instance.Get("ITEM_NAME_" + this.itemID.ToString("X8")), this.planterInfos.Length), delegate()
			{
				this.subWindowSowing.SelectItem(this.itemInfo);
			}, delegate()
			{
			}, this.itemID.ToString("X8") + "_th", false);
		}
		else
		{
			this.subWindowSowing.SelectItem(this.itemInfo);
		}
	}

	/// <summary>
	/// Only redraws when the flag changes. The shown time is the longest grow time across the
	/// planters, because all of them are sown at once. boostType 1 scales a planter's time by
	/// boostValue percent, and the magic can halves the result.
	/// </summary>
	public void SetTimeText(bool _bUseMagicCan)
	{
		if (this.bUseMagicCan == _bUseMagicCan)
		{
			return;
		}
		this.bUseMagicCan = _bUseMagicCan;
		UISysFontLabel label = base.transform.Find("Panel/label/label_time").GetComponent<UISysFontLabel>();
		label.Text = string.Empty;
		int maxTime = 0;
		foreach (MapObjectInfo.Item item in this.planterInfos)
		{
			int growTime = this.itemInfo.grow_time;
			if (item.boostType == 1)
			{
				growTime = growTime * item.boostValue / 100;
			}
			if (maxTime < growTime)
			{
				maxTime = growTime;
			}
		}
		if (this.bUseMagicCan)
		{
			maxTime /= 2;
		}
		// For example, 3661 seconds gives 01H01M and then a line break before 01S, because a line
		// break is added when both hours and minutes were printed. Zero parts are left out, so
		// 5400 seconds gives 01H30M.
		int totalSeconds = maxTime;
		int hours = totalSeconds / 3600;
		int minutes = totalSeconds % 3600 / 60;
		int seconds = totalSeconds % 60;
		int partCount = 0;
		if (hours != 0)
		{
			label.Text += hours.ToString("D2") + "H";
			partCount++;
		}
		if (minutes != 0)
		{
			label.Text += minutes.ToString("D2") + "M";
			partCount++;
		}
		if (seconds != 0)
		{
			if (partCount == 2)
			{
				label.Text += "\n";
			}
			label.Text += seconds.ToString("D2") + "S";
		}
		label.color = ((maxTime != (int)this.itemInfo.grow_time) ? new Color(0f, 0f, 1f, 1f) : this.colorTimeTextBase);
		// A time shorter than the template grow time shows the up arrow and a longer one shows the
		// down arrow. When the time matches, the arrow is hidden and the original label colour is
		// restored.
		if (maxTime != (int)this.itemInfo.grow_time)
		{
			label.color = new Color(0f, 0f, 1f, 1f);
			this.spriteAbilityTime.enabled = true;
			this.spriteAbilityTime.spriteName = ((maxTime <= (int)this.itemInfo.grow_time) ? "Icon_AbilityUp" : "Icon_AbilityDown");
		}
		else
		{
			label.color = this.colorTimeTextBase;
			this.spriteAbilityTime.enabled = false;
		}
	}
}
