/*
 * Runs the in-game shop screen, where the player scrolls sideways through items grouped by tab and
 * a panel shows details for whichever item sits nearest the screen centre. Tab buttons set the
 * static selectTab, and LateUpdate rebuilds the list whenever it differs from localTab, the tab
 * last built. Shop and coin tabs are built from local templates. The ticket tab first asks the
 * game server for a product list, then asks the store for prices, and builds its cards when the
 * store answers. The static fields outlive each Market instance, so tab choice and per-tab scroll
 * offsets carry over when the scene is reloaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Talrora;
using Talrora.Net;
using MeldavelMC.Unity;
using UnityEngine;

public class Market : MonoBehaviour
{
	/// <summary>
	/// Instance of the building atlas bundle loaded in Start. It is parented to this object, so it
	/// is destroyed along with it.
	/// </summary>
	public static GameObject thmAtlas;

	public GameObject itemPrefab;

	public GameObject coinPrefab;

	public GameObject information00Prefab;

	public GameObject information01Prefab;

	public GameObject information02Prefab;

	public GameObject information03Prefab;

	public GameObject information05Prefab;

	public GameObject information06Prefab;

	public GameObject purchaseItemPrefab;

	public GameObject goCameraButton;

	public UISysFontLabel labelMoney;

	public UISysFontLabel labelTicket;

	/// <summary>
	/// Cards in the current list, in left-to-right order. Each card is spaced 240 units from the
	/// previous one, and every builder replaces this array.
	/// </summary>
	public static GameObject[] itemObject;

	/// <summary>
	/// The detail panel for the current tab. SetSuitableInfoObj recreates it, and the Reinformation
	/// methods write into its labels.
	/// </summary>
	public static GameObject informationObject;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy. Static tab handlers check it for null before using
	/// it.
	/// </summary>
	public static Market instance
	{
		get;
		private set;
	}

	private MapObjectInfo.Item[] itemList;

	/// <summary>
	/// Each value from Special to Beginner is used directly as an index into listOffset, so the
	/// order of these entries matters.
	/// </summary>
	public enum Tab
	{
		None = -1,
		Special,
		House,
		Decoration,
		Ticket,
		Coin,
		Carpet,
		Planter,
		Beginner,
		Max
	}

	/// <summary>
	/// Scroll offset saved for each tab (eight slots, Special through Beginner), so returning to a
	/// tab restores where the player left it.
	/// </summary>
	private static float[] listOffset = new float[8];

	/// <summary>
	/// The tab whose list is currently built. When it differs from selectTab, LateUpdate rebuilds
	/// the list.
	/// </summary>
	private static Market.Tab localTab = Market.Tab.None;

	/// <summary>
	/// The tab the player asked for. Handlers only write this field, and the rebuild happens in the
	/// next LateUpdate.
	/// </summary>
	private static Market.Tab selectTab = Market.Tab.Special;

	private static UIPanel listUIPanel;

	/// <summary>
	/// Id of the item whose details are shown. Zero means none, which lets the first item shown
	/// appear without a sound.
	/// </summary>
	private static int informationID;

	/// <summary>
	/// Static, so a value passed to ReceiveTicketID can still be read from a later instance.
	/// </summary>
	private static int ticket_ID;

	private string Beginner_Shop;

	/// <summary>
	/// True when town level is below 15. It decides whether the Beginner tab button exists and
	/// whether end_time 6 ticket products are listed.
	/// </summary>
	private bool Beginner_flg;

	private List<Talrora.Net.apple_shop_info> infoList;

	/// <summary>
	/// The main game camera. It is switched off while the market is open and switched back on in
	/// Destroy.
	/// </summary>
	private GameObject cameraGame;

	/// <summary>
	/// Item template id to scroll to once the list appears. Zero means none; WaitAppear uses it and
	/// then clears it.
	/// </summary>
	private int centeredObjectId;

	/// <summary>
	/// Gates LateUpdate. It stays false until WaitAppear finishes and is cleared before any scene
	/// change or teardown.
	/// </summary>
	private bool bEnableUpdate;

	private void Awake()
	{
		this.centeredObjectId = 0;
		this.bEnableUpdate = false;
		Market.instance = this;
	}

	private void Start()
	{
		// Records the market as the current top scene for tutorial checks.
		TutorialCompletion.topScene = TutorialCompletion.SceneID.Market;
		this.UpdateTicketLabel();
		this.cameraGame = GameObject.Find("Camera (Game)");
		// At town level 15 or above the Beginner tab is hidden, and a remembered Beginner
		// selection falls back to Special so a hidden tab is never built.
		if (15 <= Talrora.GameDataManager.TownInfo.level)
		{
			GameObject.Find("ButtonTab18").SetActive(false);
			if (Market.selectTab == Market.Tab.Beginner)
			{
				Market.selectTab = Market.Tab.Special;
			}
			this.Beginner_flg = false;
		}
		else
		{
			GameObject.Find("ButtonTab18").SetActive(true);
			this.Beginner_flg = true;
		}
		this.Beginner_Shop = PlayerPrefs.GetString("Beginner_Shop");
		if (this.Beginner_Shop == null)
		{
			this.Beginner_Shop = "0";
		}
		// A banner tap from the main menu chooses the tab before the list is built below.
		if (Application.loadedLevelName == "Scene_GameMain" && MainMenuController.instance.bMarketFlg)
		{
			this.BannerMarket();
		}
		if (Application.loadedLevelName == "Scene_GameMain")
		{
			// Input stays blocked until WaitAppear finishes. The list and the centre detection
			// depend on the atlas bundle, which loads asynchronously.
			UICamera.allowInput = false;
			TalroraApp.SharedInstance.MapAssetManager.Load("Thm_Building_Atlas" + Talrora.ClientDefine.AssetBundleExtension, delegate(UnityEngine.Object bundle, bool IsError)
			{
				// On a load error or a missing bundle, the list is not built and WaitAppear is not
				// started.
				if (IsError || bundle == null)
				{
					return;
				}
				Market.thmAtlas = (GameObject)UnityEngine.Object.Instantiate(bundle);
				Market.thmAtlas.transform.parent = base.transform;
				this.CreateItemList();
				base.StartCoroutine(this.WaitAppear());
			});
		}
		else
		{
			// Outside the main game scene no atlas is loaded and the camera button is hidden. This
			// scene fades in on its own.
			this.goCameraButton.SetActive(false);
			this.CreateItemList();
			base.StartCoroutine(this.WaitAppear());
			Fade.SharedInstance.In(0.5f, null);
		}
	}

	/// <summary>
	/// Waits two frames so the cards instantiated in Start have run their own setup before
	/// SetCenter moves the panel and input is re-enabled.
	/// </summary>
	private IEnumerator WaitAppear()
	{
		yield return null;
		yield return null;
		if (0 != this.centeredObjectId)
		{
			this.SetCenter(this.centeredObjectId);
			this.centeredObjectId = 0;
		}
		if (this.cameraGame != null)
		{
			this.cameraGame.camera.enabled = false;
			this.cameraGame.GetComponent<UICamera>().enabled = false;
		}
		UICamera.allowInput = true;
		this.bEnableUpdate = true;
		yield break;
	}

	private void OnDestroy()
	{
		Market.instance = null;
	}

	/// <summary>
	/// Teardown used when the market closes inside the main scene. Coroutines are stopped first so
	/// WaitAppear cannot disable the game camera again after it is restored.
	/// </summary>
	public void Destroy()
	{
		this.bEnableUpdate = false;
		base.StopAllCoroutines();
		this.ResetTab();
		if (this.cameraGame != null)
		{
			this.cameraGame.camera.enabled = true;
			this.cameraGame.GetComponent<UICamera>().enabled = true;
		}
		if (TouchWorld.SharedInstance != null)
		{
			TouchWorld.SharedInstance.IsTouchEnabled = true;
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Sends the selected tab to its builder. The ticket tab builds asynchronously, so its cards
	/// appear after the store responds.
	/// </summary>
	private void CreateItemList()
	{
		if (Market.selectTab == Market.Tab.Ticket)
		{
			this.RequestProductIDList(Market.selectTab);
		}
		else if (Market.selectTab == Market.Tab.Coin)
		{
			this.CreateCoinList(Market.selectTab);
		}
		else
		{
			this.CreateItemList(Market.selectTab);
		}
		this.ChangeTabImageButton();
	}

	/// <summary>
	/// Sets both fields to the same value, so LateUpdate does not trigger an extra rebuild; the
	/// next CreateItemList in Start builds this tab.
	/// </summary>
	public static void SetTab(Market.Tab t)
	{
		Market.localTab = (Market.selectTab = t);
	}

	/// <summary>
	/// Every tab handler follows this pattern. In the main scene, setting selectTab is enough
	/// because LateUpdate rebuilds the list. In any other scene, the handler pops back to the main
	/// scene, which reopens the market on the stored tab.
	/// </summary>
	private void SelectTabHouse()
	{
		if (!TutorialCompletion.UnlockButton(TutorialCompletion.ButtonID.Lock))
		{
			return;
		}
		SoundPlayer.PlaySE(SoundPlayer.SE.DECIDE);
		Market.selectTab = Market.Tab.House;
		if (Application.loadedLevelName != "Scene_GameMain")
		{
			this.ReturnGameMainMarket();
		}
	}

	private void SelectTabDecoration()
	{
		if (!TutorialCompletion.UnlockButton(TutorialCompletion.ButtonID.Lock))
		{
			return;
		}
		SoundPlayer.PlaySE(SoundPlayer.SE.DECIDE);
		Market.selectTab = Market.Tab.Decoration;
		if (Application.loadedLevelName != "Scene_GameMain")
		{
			this.ReturnGameMainMarket();
		}
	}

	private void SelectTabSpecial()
	{
		if (!TutorialCompletion.UnlockButton(TutorialCompletion.ButtonID.Lock))
		{
			return;
		}
		SoundPlayer.PlaySE(SoundPlayer.SE.DECIDE);
		Market.selectTab = Market.Tab.Special;
		if (Application.loadedLevelName != "Scene_GameMain")
		{
			this.ReturnGameMainMarket();
		}
	}

	private void _SelectTabTicket()
	{
		Market.SelectTabTicket();
	}

	/// <summary>
	/// Works only from the main scene. selectTab is changed inside the fade callback so that
	/// LateUpdate does not start a ticket rebuild before the ticket scene is pushed.
	/// </summary>
	public static void SelectTabTicket()
	{
		if (!TutorialCompletion.UnlockButton(TutorialCompletion.ButtonID.Lock))
		{
			return;
		}
		SoundPlayer.PlaySE(SoundPlayer.SE.DECIDE);
		if (Application.loadedLevelName == "Scene_GameMain")
		{
			UICamera.allowInput = false;
			Fade.SharedInstance.Out(0.5f, delegate
			{
				if (null != Market.instance)
				{
					Market.instance.bEnableUpdate = false;
				}
				Market.selectTab = Market.Tab.Ticket;
				TalroraApp.SharedInstance.SceneManager.PushScene("Scene_MarketTicket", null);
			});
		}
	}

	private void _SelectTabCoin()
	{
		Market.SelectTabCoin();
	}

	/// <summary>
	/// Unlike the instance handlers, this sets selectTab before checking the scene, and it goes
	/// through instance because it is static.
	/// </summary>
	public static void SelectTabCoin()
	{
		if (!TutorialCompletion.UnlockButton(TutorialCompletion.ButtonID.Lock))
		{
			return;
		}
		SoundPlayer.PlaySE(SoundPlayer.SE.DECIDE);
		Market.selectTab = Market.Tab.Coin;
		if (Application.loadedLevelName != "Scene_GameMain" && null != Market.instance)
		{
			Market.instance.ReturnGameMainMarket();
		}
	}

	private void SelectTabCarpet()
	{
		if (!TutorialCompletion.UnlockButton(TutorialCompletion.ButtonID.Lock))
		{
			return;
		}
		SoundPlayer.PlaySE(SoundPlayer.SE.DECIDE);
		Market.selectTab = Market.Tab.Carpet;
		if (Application.loadedLevelName != "Scene_GameMain")
		{
			this.ReturnGameMainMarket();
		}
	}

	private void SelectTabPlanter()
	{
		if (!TutorialCompletion.UnlockButton(TutorialCompletion.ButtonID.Lock))
		{
			return;
		}
		SoundPlayer.PlaySE(SoundPlayer.SE.DECIDE);
		Market.selectTab = Market.Tab.Planter;
		if (Application.loadedLevelName != "Scene_GameMain")
		{
			this.ReturnGameMainMarket();
		}
	}

	private void SelectTabBeginner()
	{
		if (!TutorialCompletion.UnlockButton(TutorialCompletion.ButtonID.Lock))
		{
			return;
		}
		SoundPlayer.PlaySE(SoundPlayer.SE.DECIDE);
		Market.selectTab = Market.Tab.Beginner;
		if (Application.loadedLevelName != "Scene_GameMain")
		{
			this.ReturnGameMainMarket();
		}
	}

	/// <summary>
	/// Pops back to the main scene with the GoMarketNormal option. Updates stop first so no rebuild
	/// runs during the fade.
	/// </summary>
	private void ReturnGameMainMarket()
	{
		UICamera.allowInput = false;
		this.bEnableUpdate = false;
		Fade.SharedInstance.Out(0.5f, delegate
		{
			Hashtable option = new Hashtable
			{
				{
					MainMenuController.SceneOptionKey,
					MainMenuController.SceneOption.GoMarketNormal
				}
			};
			TalroraApp.SharedInstance.SceneManager.PopScene(option);
		});
	}

	/// <summary>
	/// The selected tab's button uses the sprite name ending in "b", and every other button uses
	/// the plain name. Example: with House selected, ButtonTab00 gets "05bt02b" and ButtonTab02
	/// keeps "05bt03". Both the button's normal sprite and its Background sprite are set so they
	/// match.
	/// </summary>
	private void ChangeTabImageButton()
	{
		UIImageButton component = base.transform.Find("ButtonTab00").GetComponent<UIImageButton>();
		component.normalSprite = ((Market.selectTab != Market.Tab.House) ? "05bt02" : "05bt02b");
		component = base.transform.Find("ButtonTab02").GetComponent<UIImageButton>();
		component.normalSprite = ((Market.selectTab != Market.Tab.Decoration) ? "05bt03" : "05bt03b");
		component = base.transform.Find("ButtonTab10").GetComponent<UIImageButton>();
		component.normalSprite = ((Market.selectTab != Market.Tab.Special) ? "05bt01" : "05bt01b");
		component = base.transform.Find("ButtonTab04").GetComponent<UIImageButton>();
		component.normalSprite = ((Market.selectTab != Market.Tab.Carpet) ? "05bt05" : "05bt05b");
		component = base.transform.Find("ButtonTab08").GetComponent<UIImageButton>();
		component.normalSprite = ((Market.selectTab != Market.Tab.Planter) ? "05bt04" : "05bt04b");
		// ButtonTab18 is found globally rather than under this transform. It is touched only when
		// Start left it active, because GameObject.Find does not return inactive objects.
		if (this.Beginner_flg)
		{
			component = GameObject.Find("ButtonTab18").GetComponent<UIImageButton>();
			component.normalSprite = ((Market.selectTab != Market.Tab.Beginner) ? "market_clover" : "market_clover_B");
		}
		UISprite component2 = base.transform.Find("ButtonTab00/Background").GetComponent<UISprite>();
		component2.spriteName = ((Market.selectTab != Market.Tab.House) ? "05bt02" : "05bt02b");
		component2.MakePixelPerfect();
		component2 = base.transform.Find("ButtonTab02/Background").GetComponent<UISprite>();
		component2.spriteName = ((Market.selectTab != Market.Tab.Decoration) ? "05bt03" : "05bt03b");
		component2.MakePixelPerfect();
		component2 = base.transform.Find("ButtonTab10/Background").GetComponent<UISprite>();
		component2.spriteName = ((Market.selectTab != Market.Tab.Special) ? "05bt01" : "05bt01b");
		component2.MakePixelPerfect();
		component2 = base.transform.Find("ButtonTab04/Background").GetComponent<UISprite>();
		component2.spriteName = ((Market.selectTab != Market.Tab.Carpet) ? "05bt05" : "05bt05b");
		component2.MakePixelPerfect();
		component2 = base.transform.Find("ButtonTab08/Background").GetComponent<UISprite>();
		component2.spriteName = ((Market.selectTab != Market.Tab.Planter) ? "05bt04" : "05bt04b");
		component2.MakePixelPerfect();
		if (this.Beginner_flg)
		{
			component2 = GameObject.Find("ButtonTab18/Background").GetComponent<UISprite>();
			component2.spriteName = ((Market.selectTab != Market.Tab.Beginner) ? "market_clover" : "market_clover_B");
			component2.MakePixelPerfect();
		}
	}

	/// <summary>
	/// Runs after each frame's scrolling. It rebuilds if the tab changed, refreshes the detail
	/// panel when a different card reaches the centre, and saves the scroll position for the
	/// current tab.
	/// </summary>
	private void LateUpdate()
	{
		if (!this.bEnableUpdate)
		{
			return;
		}
		if (Market.localTab != Market.selectTab)
		{
			this.CreateItemList();
		}
		if (Market.selectTab == Market.Tab.Coin)
		{
			int itemID = this.GetCenterObject().GetComponent<MarketItemCoin>().itemID;
			if (Market.informationID != itemID)
			{
				// No sound for the first item after a rebuild, since ResetInformationID sets the
				// id to 0.
				if (Market.informationID != 0)
				{
					SoundPlayer.PlaySE(SoundPlayer.SE.DECIDE);
				}
				Market.informationID = itemID;
				this.ReinformationCoin(Market.informationID);
			}
		}
		else if (Market.selectTab == Market.Tab.Ticket)
		{
			GameObject centerObject = this.GetCenterObject();
			if (centerObject)
			{
				MarketItemPurchase component = centerObject.GetComponent<MarketItemPurchase>();
				if (component)
				{
					int iD = component.ID;
					if (Market.informationID != iD)
					{
						if (Market.informationID != 0)
						{
							SoundPlayer.PlaySE(SoundPlayer.SE.DECIDE);
						}
						Market.informationID = iD;
						this.ReinformationPurchase(component);
					}
				}
			}
		}
		else
		{
			GameObject centerObject = this.GetCenterObject();
			if (null != centerObject)
			{
				int itemID2 = centerObject.GetComponent<MarketItem>().itemID;
				if (Market.informationID != itemID2)
				{
					if (Market.informationID != 0)
					{
						SoundPlayer.PlaySE(SoundPlayer.SE.DECIDE);
					}
					Market.informationID = itemID2;
					this.Reinformation(Market.informationID);
				}
			}
		}
		// Stores the negated clip x, because the builders restore the position with MoveRelative
		// using this value.
		if (null != Market.listUIPanel)
		{
			Market.listOffset[(int)Market.localTab] = -Market.listUIPanel.clipRange.x;
		}
	}

	/// <summary>
	/// Fills the detail panel from the item template. Zero values become dashes and times become an
	/// H/M/S string. Localization keys use the id as eight uppercase hex digits; for example, id
	/// 255 becomes "ITEM_NAME_000000FF".
	/// </summary>
	private void Reinformation(int itemID)
	{
		MapObjectInfo.Item itemFromID = MapObjectInfo.GetItemFromID(itemID);
		if (itemFromID == null)
		{
			return;
		}
		this.RewriteInformation("Label/LabelTime", Market.InformationTimerToString(itemFromID.BuildTime));
		this.RewriteInformation("Label/LabelXP", Market.InformationValueToString(itemFromID.BuildXP));
		this.RewriteInformation("Label/LabelBonusMoney", Market.InformationValueToString(itemFromID.get_money));
		this.RewriteInformation("Label/LabelBonusTime", Market.InformationTimerToString(itemFromID.get_time));
		this.RewriteInformation("Label/LabelBonusXP", Market.InformationValueToString(itemFromID.get_exp));
		this.RewriteInformation("Label/Label_itemname", Localization.instance.Get("ITEM_NAME_" + itemFromID.ID.ToString("X8")));
		string text = Localization.instance.Get("ITEM_TEXT_" + itemFromID.ID.ToString("X8"));
		// A localized text of "-" is shown as blank.
		if (text == "-")
		{
			this.RewriteInformation("Label/LabelInfo", string.Empty);
		}
		else
		{
			this.RewriteInformation("Label/LabelInfo", text);
		}
		Transform transform = Market.informationObject.transform.Find("Label/Label_number");
		if (transform)
		{
			UISysFontLabel component = transform.GetComponent<UISysFontLabel>();
			component.Text = Market.InformationLimitNumber(itemFromID);
			// The owned/limit count turns red when bit 8 of the centred card's unlockFlag is set,
			// and uses the dark label colour otherwise.
			if ((this.GetCenterObject().GetComponent<MarketItem>().unlockFlag & 8) != 0)
			{
				component.color = new Color(1f, 0f, 0f, 1f);
			}
			else
			{
				component.color = new Color(0.19607843f, 0.15686275f, 0.078431375f, 1f);
			}
		}
	}

	/// <summary>
	/// The coin detail panel shows only the name, and the label path has no "Label/" prefix because
	/// that prefab's layout differs.
	/// </summary>
	private void ReinformationCoin(int itemID)
	{
		this.RewriteInformation("Label_itemname", Localization.instance.Get("ITEM_NAME_" + itemID.ToString("X8")));
	}

	/// <summary>
	/// Reward cards and store products use different pairs of localized texts.
	/// </summary>
	private void ReinformationPurchase(MarketItemPurchase item)
	{
		this.RewriteInformation("Label_itemname", item.Title);
		this.RewriteInformation("LabelInfo", Localization.instance.Get((!item.IsRewardItem) ? "MARKET_003" : "MARKET_019"));
		this.RewriteInformation("LabelInfo2", Localization.instance.Get((!item.IsRewardItem) ? "MARKET_002" : "MARKET_018"));
	}

	/// <summary>
	/// A label that the current prefab does not contain is skipped, which lets one caller write
	/// labels that only some panels have.
	/// </summary>
	private void RewriteInformation(string name, string text)
	{
		Transform transform = Market.informationObject.transform.Find(name);
		if (!transform)
		{
			return;
		}
		UISysFontLabel component = transform.GetComponent<UISysFontLabel>();
		component.Text = text;
	}

	/// <summary>
	/// Zero shows as dashes, and other values as plain digits; for example, 1500 becomes "1500".
	/// </summary>
	public static string InformationValueToString(int value)
	{
		if (value == 0)
		{
			return "--------";
		}
		return string.Empty + value;
	}

	/// <summary>
	/// Splits seconds into hours, minutes and seconds and leaves out zero parts. For example, 3725
	/// gives 1, 2 and 5, which becomes "01H02M05S", and 3600 becomes "01H". Hours above 99 print
	/// with more digits.
	/// </summary>
	public static string InformationTimerToString(int value)
	{
		if (value == 0)
		{
			return "--------";
		}
		int num = value / 3600;
		int num2 = value % 3600 / 60;
		int num3 = value % 60;
		string text = string.Empty;
		if (num != 0)
		{
			text = text + num.ToString("D2") + "H";
		}
		if (num2 != 0)
		{
			text = text + num2.ToString("D2") + "M";
		}
		if (num3 != 0)
		{
			text = text + num3.ToString("D2") + "S";
		}
		return string.Empty + text;
	}

	/// <summary>
	/// A set_max of 999 produces no count. Otherwise the built count is capped at the limit; for
	/// example, 7 built with a limit of 5 gives "5/5".
	/// </summary>
	public static string InformationLimitNumber(MapObjectInfo.Item info)
	{
		if (info.set_max == 999)
		{
			return string.Empty;
		}
		int num = Math.Min(MapObjectPutList.GetItemBuildCount(info.ID), info.set_max);
		return string.Concat(new object[]
		{
			num,
			"/",
			info.set_max
		});
	}

	/// <summary>
	/// Picks the card whose world x is closest to zero. Equal distances go to the later card,
	/// because only a strictly larger distance is skipped. Returns null when there are no cards.
	/// </summary>
	private GameObject GetCenterObject()
	{
		if (Market.itemObject == null)
		{
			return null;
		}
		GameObject result = null;
		for (int i = 0; i < Market.itemObject.Length; i++)
		{
			if (null != result && Mathf.Abs(Market.itemObject[i].transform.position.x) > Mathf.Abs(result.transform.position.x))
			{
				continue;
			}
			result = Market.itemObject[i];
		}
		return result;
	}

	/// <summary>
	/// Expects each card to carry a MarketItem, so it is meant for shop-item tabs.
	/// </summary>
	public static GameObject GetItemObjectFromID(int itemID)
	{
		if (Market.itemObject == null)
		{
			return null;
		}
		for (int i = 0; i < Market.itemObject.Length; i++)
		{
			if (Market.itemObject[i].GetComponent<MarketItem>().itemID == itemID)
			{
				return Market.itemObject[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Destroys the cards but leaves the array in place. Every caller assigns a new array
	/// afterwards.
	/// </summary>
	private void RemoveItemList()
	{
		if (Market.itemObject == null)
		{
			return;
		}
		for (int i = 0; i < Market.itemObject.Length; i++)
		{
			UnityEngine.Object.Destroy(Market.itemObject[i]);
		}
	}

	/// <summary>
	/// Builds a shop-item tab from the npc shop template. Entries are filtered, ordered by
	/// view_priority ascending, and placed 240 units apart. The detail panel and scroll position
	/// are then restored.
	/// </summary>
	private void CreateItemList(Market.Tab tab)
	{
		Market.localTab = tab;
		Talrora.Net.tm_npc_shop_list tm_npc_shop_list = TalroraApp.SharedInstance.ItemTemplateManager.Get<Talrora.Net.tm_npc_shop_list>();
		List<Talrora.Net.tm_npc_shop_list_list> list = new List<Talrora.Net.tm_npc_shop_list_list>();
		for (int i = 0; i < tm_npc_shop_list.items.Length; i++)
		{
			Talrora.Net.tm_npc_shop_list_list tm_npc_shop_list_list = tm_npc_shop_list.items[i];
			// Entries with draw_flag 0 or not currently open never appear on any tab.
			if (tm_npc_shop_list_list.draw_flag == 0 || !tm_npc_shop_list_list.IsOpen())
			{
				continue;
			}
			// A shop_tag ending in digit 9 marks Beginner items, and these are dropped everywhere
			// once the town reaches level 15.
			if (15 <= Talrora.GameDataManager.TownInfo.level && tm_npc_shop_list_list.shop_tag % 10 == 9)
			{
				continue;
			}
			// House, Decoration, Carpet and Planter each accept one value of the masked template
			// id. Special accepts only IsSpecial entries, whatever their id.
			if (tab == Market.Tab.House)
			{
				if ((tm_npc_shop_list_list.item_template_id & 16711680) != 1179648)
				{
					continue;
				}
			}
			else if (tab == Market.Tab.Decoration)
			{
				if ((tm_npc_shop_list_list.item_template_id & 16711680) != 1048576)
				{
					continue;
				}
				// Special decorations go only to the Special tab.
				if ((tm_npc_shop_list_list.item_template_id & 16711680) == 1048576 && tm_npc_shop_list_list.IsSpecial())
				{
					continue;
				}
			}
			else if (tab == Market.Tab.Special)
			{
				if (!tm_npc_shop_list_list.IsSpecial())
				{
					continue;
				}
			}
			else if (tab == Market.Tab.Carpet)
			{
				if ((tm_npc_shop_list_list.item_template_id & 16711680) != 1245184)
				{
					continue;
				}
			}
			else if (tab == Market.Tab.Planter)
			{
				if ((tm_npc_shop_list_list.item_template_id & 16711680) != 1114112)
				{
					continue;
				}
			}
			else
			{
				// Any other tab keeps nothing except Beginner-tagged entries on the Beginner tab.
				if (tab != Market.Tab.Beginner)
				{
					continue;
				}
				if (tm_npc_shop_list_list.shop_tag % 10 != 9)
				{
					continue;
				}
			}
			list.Add(tm_npc_shop_list_list);
		}
		list.Sort((Talrora.Net.tm_npc_shop_list_list a, Talrora.Net.tm_npc_shop_list_list b) => a.view_priority - b.view_priority);
		this.RemoveItemList();
		Market.itemObject = new GameObject[list.Count];
		GameObject gameObject = base.transform.Find("MoveList/Panel/Grid").gameObject;
		for (int i = 0; i < list.Count; i++)
		{
			Talrora.Net.tm_npc_shop_list_list tm_npc_shop_list_list = list[i];
			GameObject gameObject2 = UnityEngine.Object.Instantiate(this.itemPrefab) as GameObject;
			gameObject2.transform.parent = gameObject.transform;
			gameObject2.transform.localPosition = new Vector3((float)(i * 240), 0f, 0f);
			MarketItem component = gameObject2.GetComponent<MarketItem>();
			component.Init(tm_npc_shop_list_list);
			Market.itemObject[i] = gameObject2;
			// For a banner-opened market, the saved offset is set so the banner's card lands in
			// the centre. For example, a card at x 480 stores -480. The flag is then cleared so
			// this happens only once.
			if (MainMenuController.instance.bMarketFlg && list[i].item_template_id.ToString("X8") == MainMenuController.instance.bannerItemID)
			{
				Market.listOffset[(int)Market.localTab] = -gameObject2.transform.localPosition.x;
				MainMenuController.instance.bMarketFlg = false;
			}
		}
		this.ResetScroll();
		// An empty Beginner tab shows a notice, and closing it switches to Special.
		if (list.Count <= 0 && tab == Market.Tab.Beginner)
		{
			PopUpWindowFactory.CreateOkLocalize("MARKET_011", delegate
			{
				this.SelectTabSpecial();
			}, false);
		}
		this.SetSuitableInfoObj(tab);
		this.ResetInformationID();
		GameObject gameObject3 = base.transform.Find("MoveList/Panel").gameObject;
		Market.listUIPanel = gameObject3.GetComponent<UIPanel>();
		UIDraggablePanel component2 = gameObject3.GetComponent<UIDraggablePanel>();
		// The panel was just reset to zero, so moving it by the saved offset restores the last
		// position. onDragFinished lets the panel settle as if the player had let go.
		component2.MoveRelative(new Vector3(Market.listOffset[(int)tab], 0f, 0f));
		component2.onDragFinished();
	}

	/// <summary>
	/// Same layout as the shop list, but built from the money-exchange template with coin cards.
	/// Only draw_flag is used to filter.
	/// </summary>
	private void CreateCoinList(Market.Tab tab)
	{
		Market.localTab = tab;
		Talrora.Net.tm_change_money_list tm_change_money_list = TalroraApp.SharedInstance.ItemTemplateManager.Get<Talrora.Net.tm_change_money_list>();
		List<Talrora.Net.tm_change_money_list_list> list = new List<Talrora.Net.tm_change_money_list_list>();
		for (int i = 0; i < tm_change_money_list.items.Length; i++)
		{
			Talrora.Net.tm_change_money_list_list tm_change_money_list_list = tm_change_money_list.items[i];
			if (tm_change_money_list_list.draw_flag != 0)
			{
				list.Add(tm_change_money_list_list);
			}
		}
		list.Sort((Talrora.Net.tm_change_money_list_list a, Talrora.Net.tm_change_money_list_list b) => a.view_priority - b.view_priority);
		this.RemoveItemList();
		Market.itemObject = new GameObject[list.Count];
		GameObject gameObject = base.transform.Find("MoveList/Panel/Grid").gameObject;
		for (int i = 0; i < list.Count; i++)
		{
			Talrora.Net.tm_change_money_list_list tm_change_money_list_list = list[i];
			GameObject gameObject2 = UnityEngine.Object.Instantiate(this.coinPrefab) as GameObject;
			gameObject2.transform.parent = gameObject.transform;
			gameObject2.transform.localPosition = new Vector3((float)(i * 240), 0f, 0f);
			MarketItemCoin component = gameObject2.GetComponent<MarketItemCoin>();
			component.Init(tm_change_money_list_list);
			Market.itemObject[i] = gameObject2;
		}
		this.ResetScroll();
		this.SetSuitableInfoObj(tab);
		this.ResetInformationID();
		GameObject gameObject3 = base.transform.Find("MoveList/Panel").gameObject;
		Market.listUIPanel = gameObject3.GetComponent<UIPanel>();
		UIDraggablePanel component2 = gameObject3.GetComponent<UIDraggablePanel>();
		component2.MoveRelative(new Vector3(Market.listOffset[(int)tab], 0f, 0f));
		component2.onDragFinished();
	}

	/// <summary>
	/// Clears the old panel and cards before the asynchronous ticket build. When payments are
	/// disabled, a notice is shown and no request is made.
	/// </summary>
	private void RequestProductIDList(Market.Tab tab)
	{
		Market.localTab = tab;
		this.DestroyInformationObject();
		this.RemoveItemList();
		if (!StoreKitBinding.canMakePayments())
		{
			PopUpWindowFactory.CreateOkLocalize("MARKET_007", null, false);
		}
		else
		{
			base.StartCoroutine(this.RequestPurchaseItemInfo());
		}
	}

	/// <summary>
	/// Blocks input behind a loading indicator, frees asset caches, then polls the server request
	/// once per frame. Each exit path must reach DidRequestPurchase, directly or through the store
	/// callbacks, to lift the block.
	/// </summary>
	private IEnumerator RequestPurchaseItemInfo()
	{
		UICamera.allowInput = false;
		SystematicLoading.Create();
		yield return base.StartCoroutine(this.ReleaseResources());
		Talrora.Net.ReqGetAppleShopList req = (Talrora.Net.TalroraNetCommand.REQ_GET_APPLE_SHOP_LIST.ToRequest() as Talrora.Net.ReqGetAppleShopList);
		req.Connect(null, 1000);
		while (req.IsConnecting)
		{
			yield return null;
		}
		if (req.IsError)
		{
			this.DidRequestPurchase();
		}
		else
		{
			int num = 0;
			Talrora.Net.apple_shop_info[] roc_apple_shop_info = (req.Response.Result[Talrora.Net.ServerClassCode.roc_apple_shop_list] as Talrora.Net.roc_apple_shop_list).roc_apple_shop_info;
			foreach (Talrora.Net.apple_shop_info apple_shop_info in roc_apple_shop_info)
			{
				// First pass: each end_time 6 product seen for the first time is recorded in
				// PlayerPrefs with value 1. The filter below drops only products stored with 0.
				if (apple_shop_info.end_time == 6L && !PlayerPrefs.HasKey(apple_shop_info.apple_id))
				{
					PlayerPrefs.SetInt(apple_shop_info.apple_id, 1);
					PlayerPrefs.Save();
				}
			}
			this.infoList = new List<Talrora.Net.apple_shop_info>();
			foreach (Talrora.Net.apple_shop_info info in roc_apple_shop_info)
			{
				MCDebug.Log(string.Concat(new object[]
				{
					"\n==================== apple_shop_info[",
					num,
					"] ===================="
				}));
				MCDebug.Log(string.Concat(new object[]
				{
					"item_template_id : 0x",
					info.item_template_id.ToString("X8"),
					"\napple_id : ",
					info.apple_id,
					"\nticket : ",
					info.ticket,
					"\nstart_time : ",
					info.start_time,
					"\nend_time : ",
					info.end_time,
					"\ndraw_flag : ",
					info.draw_flag,
					"\nnew_arrived : ",
					info.new_arrived,
					"\nsale_flag : ",
					info.sale_flag
				}));
				if (0 < info.draw_flag)
				{
					// end_time 6 products are listed only while the player is below level 15.
					if (!this.Beginner_flg && info.end_time == 6L)
					{
						continue;
					}
					if (PlayerPrefs.HasKey(info.apple_id) && PlayerPrefs.GetInt(info.apple_id) == 0)
					{
						continue;
					}
					this.infoList.Add(info);
				}
				// Counts every entry, listed or not, and is used only for the log index.
				num++;
			}
			this.RequestProductInfoList(this.infoList);
		}
		yield break;
	}

	/// <summary>
	/// Handlers are subscribed before the store request is sent, so a fast reply is not missed.
	/// </summary>
	private void RequestProductInfoList(List<Talrora.Net.apple_shop_info> _infoList)
	{
		this.RegistProductListRequestEvent();
		List<string> list = new List<string>();
		foreach (Talrora.Net.apple_shop_info apple_shop_info in _infoList)
		{
			list.Add(apple_shop_info.apple_id);
		}
		string[] productIdentifiers = list.ToArray();
		StoreKitBinding.requestProductData(productIdentifiers);
	}

	private void RegistProductListRequestEvent()
	{
		// Each callback unsubscribes both handlers, so one request triggers one response.
		StoreKitManager.productListReceivedEvent += new Action<List<StoreKitProduct>>(this.ProductListReceivedSuccess);
		StoreKitManager.productListRequestFailedEvent += new Action<string>(this.ProductListRequestFailed);
	}

	private void UnregistProductListRequestEvent()
	{
		StoreKitManager.productListReceivedEvent -= new Action<List<StoreKitProduct>>(this.ProductListReceivedSuccess);
		StoreKitManager.productListRequestFailedEvent -= new Action<string>(this.ProductListRequestFailed);
	}

	private void ProductListRequestFailed(string error)
	{
		this.UnregistProductListRequestEvent();
		this.DidRequestPurchase();
		PopUpWindowFactory.CreateOkLocalize("MARKET_011", null, false);
	}

	private void ProductListReceivedSuccess(List<StoreKitProduct> productList)
	{
		this.UnregistProductListRequestEvent();
		this.CreatePurchaseItemList(productList);
	}

	/// <summary>
	/// Builds ticket cards in infoList order, skipping products the store did not return. The array
	/// is sized exactly from GetPurchaseItemNum so every slot is filled.
	/// </summary>
	private void CreatePurchaseItemList(List<StoreKitProduct> productList)
	{
		if (null == productList || productList.Count <= 0)
		{
			this.DidRequestPurchase();
			PopUpWindowFactory.CreateOkLocalize("MARKET_011", null, false);
			return;
		}
		int purchaseItemNum = this.GetPurchaseItemNum(productList);
		GameObject gameObject = base.transform.Find("MoveList/Panel/Grid").gameObject;
		int num = 0;
		// A reward card takes slot 0 when the player's reward_flag is nonzero and either the
		// Tapjoy plugin is enabled and configured, or the device language is Japanese. Example: 3
		// matched products give an array of 4, and the products go in slots 1 to 3.
		if (0u != Talrora.GameDataManager.PlayerInfo.reward_flag && ((TapjoyPlugin.IsEnable && Talrora.ClientDefine.IsUseTapjoy) || NCLanguageHelper.GetCurrentLanguage() == NCLanguage.Japanese))
		{
			Market.itemObject = new GameObject[purchaseItemNum + 1];
			GameObject gameObject2 = UnityEngine.Object.Instantiate(this.purchaseItemPrefab) as GameObject;
			gameObject2.transform.parent = gameObject.transform;
			gameObject2.transform.localPosition = new Vector3((float)(num * 240), 0f, 0f);
			MarketItemPurchase component = gameObject2.GetComponent<MarketItemPurchase>();
			component.InitRewardItem();
			Market.itemObject[num++] = gameObject2;
		}
		else
		{
			Market.itemObject = new GameObject[purchaseItemNum];
		}
		foreach (Talrora.Net.apple_shop_info info in this.infoList)
		{
			StoreKitProduct pairInfo = this.GetPairInfo(info.apple_id, productList);
			if (null != pairInfo)
			{
				GameObject gameObject3 = UnityEngine.Object.Instantiate(this.purchaseItemPrefab) as GameObject;
				gameObject3.transform.parent = gameObject.transform;
				gameObject3.transform.localPosition = new Vector3((float)(num * 240), 0f, 0f);
				MarketItemPurchase component2 = gameObject3.GetComponent<MarketItemPurchase>();
				component2.Init(pairInfo, info);
				Market.itemObject[num++] = gameObject3;
			}
		}
		this.ResetScroll();
		this.ResetInformationID();
		this.SetSuitableInfoObj(Market.localTab);
		this.DidRequestPurchase();
	}

	/// <summary>
	/// Uses the same matching as the placement loop, so the count equals the number of cards
	/// placed.
	/// </summary>
	private int GetPurchaseItemNum(List<StoreKitProduct> productList)
	{
		int num = 0;
		foreach (Talrora.Net.apple_shop_info info in this.infoList)
		{
			if (null != this.GetPairInfo(info.apple_id, productList))
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Returns the first product with a matching identifier, or null if none matches.
	/// </summary>
	private StoreKitProduct GetPairInfo(string appleID, List<StoreKitProduct> productList)
	{
		StoreKitProduct result = null;
		foreach (StoreKitProduct storeKitProduct in productList)
		{
			if (storeKitProduct.productIdentifier == appleID)
			{
				result = storeKitProduct;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Clears the character, map and gacha caches one after another, then forces a collection
	/// before the store request.
	/// </summary>
	private IEnumerator ReleaseResources()
	{
		yield return base.StartCoroutine(TalroraApp.SharedInstance.CharaAssetManager.ClearCacheAll(null));
		yield return base.StartCoroutine(TalroraApp.SharedInstance.MapAssetManager.ClearCacheAll(null));
		yield return base.StartCoroutine(TalroraApp.SharedInstance.GachaAssetManager.ClearCacheAll(null));
		GC.Collect();
		yield break;
	}

	/// <summary>
	/// Ends the loading state started in RequestPurchaseItemInfo.
	/// </summary>
	private void DidRequestPurchase()
	{
		SystematicLoading.Destroy();
		UICamera.allowInput = true;
	}

	/// <summary>
	/// Lets ticket cards refresh after a purchase. Cards without a MarketItemPurchase, such as
	/// other tabs' cards, are skipped.
	/// </summary>
	public void UpdatePurchaseState()
	{
		if (Market.selectTab != Market.Tab.Ticket)
		{
			return;
		}
		foreach (GameObject gameObject in Market.itemObject)
		{
			MarketItemPurchase component = gameObject.GetComponent<MarketItemPurchase>();
			if (component != null)
			{
				component.UpdatePurchaseState();
			}
		}
	}

	/// <summary>
	/// With the id at 0, the next LateUpdate treats the centred card as new and fills the panel
	/// without a sound.
	/// </summary>
	private void ResetInformationID()
	{
		Market.informationID = 0;
	}

	/// <summary>
	/// Puts the panel back at the origin, with a clip width equal to the screen width, before a
	/// saved offset is applied.
	/// </summary>
	private void ResetScroll()
	{
		GameObject gameObject = base.transform.Find("MoveList/Panel").gameObject;
		gameObject.transform.localPosition = new Vector3(0f, 0f, -2f);
		gameObject.GetComponent<UIPanel>().clipRange = new Vector4(0f, 0f, MCCameraResizer2D.ScreenSize.x, 0f);
	}

	private void DestroyInformationObject()
	{
		if (Market.informationObject != null)
		{
			UnityEngine.Object.Destroy(Market.informationObject);
		}
	}

	/// <summary>
	/// House and Special share one panel prefab, and Planter and Beginner share another. For None
	/// or Max, the old panel is destroyed and no new one is created.
	/// </summary>
	private void SetSuitableInfoObj(Market.Tab tab)
	{
		this.DestroyInformationObject();
		if (tab == Market.Tab.House || tab == Market.Tab.Special)
		{
			Market.informationObject = (UnityEngine.Object.Instantiate(this.information00Prefab) as GameObject);
			Market.informationObject.transform.parent = base.transform.Find("Information");
			Market.informationObject.transform.localPosition = Vector3.zero;
		}
		else if (tab == Market.Tab.Decoration)
		{
			Market.informationObject = (UnityEngine.Object.Instantiate(this.information01Prefab) as GameObject);
			Market.informationObject.transform.parent = base.transform.Find("Information");
			Market.informationObject.transform.localPosition = Vector3.zero;
		}
		else if (tab == Market.Tab.Ticket)
		{
			Market.informationObject = (UnityEngine.Object.Instantiate(this.information02Prefab) as GameObject);
			Market.informationObject.transform.parent = base.transform.Find("Information");
			Market.informationObject.transform.localPosition = Vector3.zero;
		}
		else if (tab == Market.Tab.Coin)
		{
			Market.informationObject = (UnityEngine.Object.Instantiate(this.information03Prefab) as GameObject);
			Market.informationObject.transform.parent = base.transform.Find("Information");
			Market.informationObject.transform.localPosition = Vector3.zero;
		}
		else if (tab == Market.Tab.Carpet)
		{
			Market.informationObject = (UnityEngine.Object.Instantiate(this.information05Prefab) as GameObject);
			Market.informationObject.transform.parent = base.transform.Find("Information");
			Market.informationObject.transform.localPosition = Vector3.zero;
		}
		else if (tab == Market.Tab.Planter)
		{
			Market.informationObject = (UnityEngine.Object.Instantiate(this.information06Prefab) as GameObject);
			Market.informationObject.transform.parent = base.transform.Find("Information");
			Market.informationObject.transform.localPosition = Vector3.zero;
		}
		else if (tab == Market.Tab.Beginner)
		{
			Market.informationObject = (UnityEngine.Object.Instantiate(this.information06Prefab) as GameObject);
			Market.informationObject.transform.parent = base.transform.Find("Information");
			Market.informationObject.transform.localPosition = Vector3.zero;
		}
	}

	/// <summary>
	/// In the main scene the market closes in place. Otherwise this scene is popped after a fade.
	/// </summary>
	private void ButtonReturn()
	{
		if (!TutorialCompletion.UnlockButton(TutorialCompletion.ButtonID.Lock))
		{
			return;
		}
		if (Application.loadedLevelName == "Scene_GameMain")
		{
			SoundPlayer.PlaySE(SoundPlayer.SE.CANCEL);
			MainMenuController.ReturnMainMenu();
			this.Destroy();
		}
		else
		{
			UICamera.allowInput = false;
			Fade.SharedInstance.Out(0.5f, delegate
			{
				this.bEnableUpdate = false;
				this.ResetTab();
				TalroraApp.SharedInstance.SceneManager.PopScene(null);
			});
		}
	}

	/// <summary>
	/// Before going to the title, this saves data, stops requests, saves and then empties the async
	/// queue, and turns off further queue saving. Only then does the fade start.
	/// </summary>
	private void ButtonGoToTitle()
	{
		if (!TutorialCompletion.UnlockButton(TutorialCompletion.ButtonID.Lock))
		{
			return;
		}
		SoundPlayer.PlaySE(SoundPlayer.SE.CANCEL);
		UICamera.allowInput = false;
		SaveDataManager.Save();
		TalroraRequestManager.SharedInstance.StopRequest();
		TalroraRequestManager.SharedInstance.SaveAsyncQueue();
		TalroraRequestManager.SharedInstance.ClearAsyncQueue();
		TalroraRequestManager.SharedInstance.IsAsyncQueueSavable = false;
		Fade.SharedInstance.Out(0.5f, delegate
		{
			this.bEnableUpdate = false;
			this.ResetTab();
			TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_Title", null);
		});
	}

	/// <summary>
	/// The ticket tab is not remembered. Leaving it resets to Special, and None forces a rebuild
	/// the next time a market opens.
	/// </summary>
	private void ResetTab()
	{
		if (Market.localTab == Market.Tab.Ticket)
		{
			Market.localTab = Market.Tab.None;
			Market.selectTab = Market.Tab.Special;
		}
	}

	public void UpdateTicketLabel()
	{
		this.labelMoney.Text = Talrora.GameDataManager.PlayerInfo.money.ToString();
		this.labelTicket.Text = Talrora.GameDataManager.PlayerInfo.total_ticket.ToString();
	}

	/// <summary>
	/// Blocked while the tutorial is playing, and when there is no main menu to hand photo mode to.
	/// </summary>
	private void OnClickCamera()
	{
		if (TutorialCompletion.PlayFlag())
		{
			return;
		}
		if (MainMenuController.instance == null)
		{
			return;
		}
		SoundPlayer.PlaySE(SoundPlayer.SE.CANCEL);
		MainMenuController.instance.GoPhotoMode();
		this.Destroy();
	}

	private void OnClickLoginStamp()
	{
		if (TutorialCompletion.PlayFlag())
		{
			return;
		}
		SoundPlayer.PlaySE(SoundPlayer.SE.CANCEL);
		UICamera.allowInput = false;
		Fade.SharedInstance.Out(0.5f, delegate
		{
			TalroraApp.SharedInstance.SceneManager.PushScene("Scene_LoginStamp", null);
		});
	}

	/// <summary>
	/// Stores the id only. WaitAppear scrolls to it after the list exists.
	/// </summary>
	public void SetCenterObjectId(int item_id)
	{
		this.centeredObjectId = item_id;
	}

	/// <summary>
	/// Scrolls so the card with the given template id is centred. For example, a card at local x
	/// 480 moves the panel by -480. Cards without a MarketItem (coin and ticket cards) are never
	/// matched.
	/// </summary>
	private void SetCenter(int item_id)
	{
		if (Market.itemObject == null)
		{
			return;
		}
		GameObject[] array = Market.itemObject;
		for (int i = 0; i < array.Length; i++)
		{
			GameObject gameObject = array[i];
			MarketItem component = gameObject.GetComponent<MarketItem>();
			if (component == null)
			{
				continue;
			}
			if (component.shopInfo.item_template_id != item_id)
			{
				continue;
			}
			GameObject gameObject2 = base.transform.Find("MoveList/Panel").gameObject;
			Market.listUIPanel = gameObject2.GetComponent<UIPanel>();
			UIDraggablePanel component2 = gameObject2.GetComponent<UIDraggablePanel>();
			component2.MoveRelative(new Vector3(-gameObject.transform.localPosition.x, 0f, 0f));
			component2.onDragFinished();
			return;
		}
	}

	public void ReceiveTicketID(int ID)
	{
		Market.ticket_ID = ID;
	}

	public int SendTicketID()
	{
		return Market.ticket_ID;
	}

	/// <summary>
	/// Finds the template whose id, as eight hex digits, equals the banner id, and picks its tab. A
	/// nonzero tens part of shop_tag means Special. A last digit of 9 means Beginner, or Special at
	/// level 15 or above. Otherwise the masked template id decides, with Special as the fallback.
	/// Only the first match is used.
	/// </summary>
	public void BannerMarket()
	{
		Talrora.Net.tm_npc_shop_list tm_npc_shop_list = TalroraApp.SharedInstance.ItemTemplateManager.Get<Talrora.Net.tm_npc_shop_list>();
		for (int i = 0; i < tm_npc_shop_list.items.Length; i++)
		{
			Talrora.Net.tm_npc_shop_list_list tm_npc_shop_list_list = tm_npc_shop_list.items[i];
			if (tm_npc_shop_list_list.item_template_id.ToString("X8") == MainMenuController.instance.bannerItemID)
			{
				if (tm_npc_shop_list_list.shop_tag / 10 != 0)
				{
					Market.selectTab = Market.Tab.Special;
				}
				else
				{
					int num = tm_npc_shop_list_list.shop_tag % 10;
					if (num == 9)
					{
						if (15 <= Talrora.GameDataManager.TownInfo.level)
						{
							Market.selectTab = Market.Tab.Special;
						}
						else
						{
							Market.selectTab = Market.Tab.Beginner;
						}
					}
					else if ((tm_npc_shop_list_list.item_template_id & 16711680) == 1179648)
					{
						Market.selectTab = Market.Tab.House;
					}
					else if ((tm_npc_shop_list_list.item_template_id & 16711680) == 1048576)
					{
						Market.selectTab = Market.Tab.Decoration;
					}
					else if ((tm_npc_shop_list_list.item_template_id & 16711680) == 1245184)
					{
						Market.selectTab = Market.Tab.Carpet;
					}
					else if ((tm_npc_shop_list_list.item_template_id & 16711680) == 1114112)
					{
						Market.selectTab = Market.Tab.Planter;
					}
					else
					{
						Market.selectTab = Market.Tab.Special;
					}
				}
				break;
			}
		}
	}
}
