using System;
using System.Linq;
using System.Text;
using Ionic.Zlib;
using Talrora;
using Talrora.Net;
using Talrora.Net.Cache;
using UnityEngine;
using Xunit;

namespace Talrora.Tests
{
	/// <summary>
	/// The market's ticket purchase, the free-ticket offer page, the news page, and the rules the market's screens rest on.
	/// </summary>
	public class MarketTests
	{
		/// <summary>Scene_RewardAds opens the offer page for the player in the web view, and its contact page on the button.</summary>
		[Fact]
		public void RewardAdsOpensTheOfferPageAndItsContactPage()
		{
			using (TestGame game = new TestGame())
			{
				PushBehindCheck(game, "Scene_RewardAds");
				Assert.Contains("[web] http://adm.example/adlist/?api_key=YOUR_API_KEY&identifier=0&device_id=1", Player.Screen());
				Assert.True(UICamera.allowInput);

				Assert.True(Player.Send("Scene_RewardAds", "OnClickContact"));
				Assert.Contains("[web] http://adm.example/adlist/contact?api_key=YOUR_API_KEY&identifier=0&device_id=1", Player.Screen());
			}
		}

		/// <summary>Scene_News shows the news portal for this version, keyed by the compressed "uuid-gid-version".</summary>
		[Fact]
		public void NewsShowsThePortalPageKeyedByTheCompressedDeviceIds()
		{
			using (TestGame game = new TestGame())
			{
				PushBehindCheck(game, "Scene_News");
				WebViewObject web = (WebViewObject)UnityEngine.Object.FindObjectOfType(typeof(WebViewObject));
				const string page = "https://appinfo.newsportal.example/1.0.0/ios/?player_id=";
				Assert.StartsWith(page, web.Url);
				Assert.True(web.Visible);

				// The key is hex of a zlib buffer whose bytes were XORed with 0x9A. XOR with the
				// same byte is its own inverse, so the loop restores the UTF-8 text.
				byte[] key = Convert.FromHexString(web.Url.Substring(page.Length));
				byte[] raw = ZlibStream.UncompressBuffer(key);
				for (int i = 0; i < raw.Length; i++)
				{
					raw[i] ^= 0x9A;
				}
				// With no stored uuid, the expected text starts with "-".
				string uuid = KeyChainBinding.GetItem(ClientDefine.UuidKey) ?? "";
				Assert.Equal(uuid + "-" + MeldavelMC.Unity.GameCenter.GameCenterId + "-1.0.0", Encoding.UTF8.GetString(raw));
			}
		}

		/// <summary>The store's half of the ticket purchase: the App Store answers unpaid, so the listener clears the receipt ids the purchase
		/// started (a second start of the same product keeps the first id) and shows the failure.</summary>
		[Fact]
		public void AnUnpaidPurchaseClearsTheStartedReceiptIdsAndShowsTheFailure()
		{
			using (TestGame game = new TestGame())
			{
				game.BootToTitle();
				ReceiptIDCacheManager cache = ReceiptIDCacheManager.SharedInstance;
				Talrora.Net.roc_payment_ios_start started = new Talrora.Net.roc_payment_ios_start { talrora_receipt_id = "R-1" };
				cache.Add("jp.talrora.ticket.00500001", started);
				// A second Add for the same product must not replace the first entry. The
				// assertion checks for the first object itself, not an equal one.
				cache.Add("jp.talrora.ticket.00500001", new Talrora.Net.roc_payment_ios_start { talrora_receipt_id = "R-2" });
				Assert.Same(started, cache.Get("jp.talrora.ticket.00500001"));

				// This compares with the count before the purchase, not with zero.
				int purchases = StoreKitBinding.PurchaseRequests.Count;
				StoreKitBinding.purchaseProduct("jp.talrora.ticket.00500001", 1);
				// The store's answer and the listener's clearing take effect over the next frames.
				Player.RunFrames(2);
				Assert.Equal(purchases + 1, StoreKitBinding.PurchaseRequests.Count);
				Assert.Null(cache.Get("jp.talrora.ticket.00500001"));
				Assert.Contains("(" + StoreKitBinding.PurchaseError + ")", Player.Screen());
				Assert.True(UICamera.allowInput);
			}
		}

		/// <summary>The store's half of the ticket purchase: a paid ticket whose receipt id was not cached starts one at the server for the item
		/// that the seed's product id ends in (hex); the answer meets the end-of-service check.</summary>
		[Fact]
		public void APaidTicketWithNoCachedReceiptStartsOneForTheItemItsProductIdNames()
		{
			using (TestGame game = new TestGame())
			{
				game.EnterWithGameData("uuid-hana", "Scene_Title");
				StoreKitBinding.SimulatePaidTransactionForTests(game.Server.State.TicketShop[1].apple_id);
				game.RunUntil(() => game.Server.Calls.Any(c => c.StartsWith("ios_payment_start ")), 10f, "the payment start");
				// 0x500002 is 5242882, the value the server stores as the receipt template.
				Assert.Equal(0x500002, game.Server.Read(1001u, p => p.last_receipt_template));
			}
		}

		/// <summary>Scene_Levelup lists what the town's level unlocks (tm_unlock_trigger_info), named from the language text.</summary>
		[Fact]
		public void LevelupListsTheLevelsUnlocks()
		{
			using (TestGame game = new TestGame())
			{
				game.EnterWithGameData("uuid-hana", "Scene_Levelup");
				Player.Wait(1f);
				string screen = Player.Screen();
				Assert.Contains("labelLevel [UISysFontLabel.Text=\"5\"]", screen);
				Assert.Contains("ticketSprite [UISprite.spriteName=\"00110002_th\"]", screen);
				Assert.Contains("ticketSprite [UISprite.spriteName=\"00170000_th\"]", screen);
				// Split gives one more part than there are matches, so two list items give three
				// parts.
				Assert.Equal(2, screen.Split("listItemPrefab(Clone)").Length - 1);
			}
		}

		/// <summary>Scene_LoginStamp shows the card from the login-bonus master data; a ticket stamps the day on the server
		/// (REQ_PAYMENT_LOGIN_BONUS), whose answer the end-of-service check refuses: back to the title.</summary>
		[Fact]
		public void LoginStampShowsTheCardAndATicketStampsTheDayOnTheServer()
		{
			using (TestGame game = new TestGame())
			{
				game.EnterWithGameData("uuid-hana", "Scene_LoginStamp");
				Player.Wait(3f);
				string screen = Player.Screen();
				Assert.Contains("itemPrefab(06)", screen);
				// The card must stop at item 06, and a seventh item must not exist.
				Assert.DoesNotContain("itemPrefab(07)", screen);
				Assert.Contains("spriteThumbnail [UISprite.spriteName=\"00100008_th\"]", screen);
				Assert.Contains("期間：2026/01/01～2030/12/31", screen);
				Assert.True(Player.Tap("ButtonTicket"));
				Player.Frame();
				Assert.True(Player.Tap("YesButtonMessage"));
				game.WaitScene("Scene_Title");
				// The login-bonus count and the ticket count are joined by a space. The server is
				// read after the refusal, to show the stamp got there.
				Assert.Equal("2 3", game.Server.Read(1001u, p => p.login_bonus_count + " " + p.ticket));
			}
		}

		/// <summary>Entering the town on a new day (Ren's last stamp was yesterday) stamps the day at the server
		/// (REQ_CHECK_LOGIN_BONUS, the last of the login's requests) and opens the card on today's stamp and its reward;
		/// entering again the same day opens no card.</summary>
		[Fact]
		public void ANewDaysLoginOpensTheCardOnTodaysStampAndTheSameDayNone()
		{
			using (TestGame game = new TestGame())
			{
				game.EnterTownScene("uuid-ren");
				game.WaitScene("Scene_LoginStamp");
				game.RunUntil(() => GameObject.Find("informationPrefab(Clone)") != null && UICamera.allowInput, 10f, "the card's information");
				Assert.True(Player.Tap("informationPrefab(Clone)/ButtonOk"));
				game.RunUntil(() => GameObject.Find("itemGetWindowPrefab(Clone)") != null, 10f, "today's stamp");
				Player.Frame();
				string screen = Player.Screen();
				// Item 02 holds the third day, which is stamped, and nothing sits between it and
				// item 03.
				Assert.Contains("itemPrefab(02)\n      labelDays [UISysFontLabel.Text=\"3\"]\n      spriteBg [UISprite.spriteName=\"LoginStamp_06a\"]\n"
					+ "      spriteThumbnail [UISprite.spriteName=\"icon000_Big\"]\n      goStamp\n    itemPrefab(03)", screen);
				Assert.Contains("labelDescription [UISysFontLabel.Text=\"コイン×300を手に入れました！\"]", screen);
				Assert.Equal("3 300", game.Server.Read(Ren, p => p.login_bonus_count + " " + p.presents.Single().get_money));
				Assert.True(Player.Tap("itemGetWindowPrefab(Clone)/ButtonOk"));
				game.RunUntil(() => GameObject.Find("itemGetWindowPrefab(Clone)") == null && UICamera.allowInput, 10f, "the card");
				Assert.True(Player.Tap("ButtonBack"));
				game.WaitScene("Scene_GameMain");

				// This is a second entry on the same day. It must open no card, stay in the town,
				// and add no present.
				game.EnterTown("uuid-ren");
				Player.Wait(1f);
				Assert.Equal("Scene_GameMain", Application.loadedLevelName);
				// The count stays at 3 and the single present stays single, so nothing new was
				// stamped.
				Assert.Equal("3 1", game.Server.Read(Ren, p => p.login_bonus_count + " " + p.presents.Count));
			}
		}

		const uint Hana = 1001;
		const uint Ren = 1002;

		/// <summary>The market (main menu) lists each tab from tm_npc_shop_list in view order with prices, ticket prices
		/// and level locks; a locked item does nothing; an affordable one hands over to the put menu, nothing sent yet.</summary>
		[Fact]
		public void TheMarketListsEachTabWithPricesAndLocksAndBuyingHandsOverToThePutMenu()
		{
			using (TestGame game = new TestGame())
			{
				OpenMarket(game);
				// The call count is taken once the market is open, so later asserts show the taps
				// sent nothing.
				int calls = game.Server.Calls.Length;
				string screen = Player.Screen();
				Assert.Contains("labelMoney [UISysFontLabel.Text=\"1500\"]", screen);
				Assert.Single(Market.itemObject);
				Assert.Contains("Level [UISysFontLabel.Text=\"Lv.10で解放\"]", screen);
				Assert.Contains("coin [UISprite.spriteName=\"icon001\"]", screen);
				// 0x100003 is the level-locked item. Tapping it must not open the put menu.
				TapItem(Market.GetItemObjectFromID(0x100003));
				Assert.Null(GameObject.Find("Menus/putPrefab(Clone)"));

				Assert.True(Player.Send("Menus/marketPrefab(Clone)", "SelectTabDecoration"));
				Player.RunFrames(2);
				Assert.Equal(new[] { 0x100001, 0x100002, 0x100004 }, Market.itemObject.Select(o => o.GetComponent<MarketItem>().itemID));
				Assert.Equal(new[] { "100", "300", "10" }, Market.itemObject.Select(o => o.transform.Find("Root/money").GetComponent<UISysFontLabel>().Text));
				Assert.Contains("Label_itemname [UISysFontLabel.Text=\"花壇\"]", Player.Screen());
				Assert.Contains("LabelInfo [UISysFontLabel.Text=\"町をいろどる小さな花壇。\"]", Player.Screen());

				TapItem(Market.GetItemObjectFromID(0x100002));
				Assert.NotNull(GameObject.Find("Menus/putPrefab(Clone)"));
				Assert.Null(GameObject.Find("Menus/marketPrefab(Clone)"));
				// Handing over to the put menu sends nothing; the purchase is left to that menu.
				Assert.Equal(calls, game.Server.Calls.Length);
			}
		}

		/// <summary>Too few coins offers the coin tab, too few tickets for an exchange offers the ticket tab (declined
		/// here): refused on the client, nothing reaches the server.</summary>
		[Fact]
		public void TooFewCoinsOrTicketsIsRefusedBeforeAnyRequest()
		{
			using (TestGame game = new TestGame())
			{
				// The coins are lowered before entering, so the login already reads 200. That is
				// less than the 300 that item 0x100002 costs.
				game.Server.Read(Hana, p => p.money = 200);
				OpenMarket(game);
				int calls = game.Server.Calls.Length;
				Assert.True(Player.Send("Menus/marketPrefab(Clone)", "SelectTabDecoration"));
				Player.RunFrames(2);
				TapItem(Market.GetItemObjectFromID(0x100002));
				Assert.Contains("コインが足りません。\nコインを購入しますか？", Player.Screen());
				Assert.True(Player.Tap("YesButtonMessage"));
				Player.RunFrames(2);
				// After Yes, the coin tab lists its exchanges priced in tickets.
				Assert.Equal(new[] { "1", "5", "10" }, Market.itemObject.Select(o => o.transform.Find("Root/money").GetComponent<UISysFontLabel>().Text));

				// The third exchange costs 10 tickets, more than the player's 4.
				TapItem(Market.itemObject[2]);
				Assert.Contains("チケットが足りません。\nチケットを購入しますか？", Player.Screen());
				Assert.True(Player.Tap("NoButtonMessage"));
				Player.RunFrames(2);
				Assert.Equal("Scene_GameMain", Application.loadedLevelName);
				// The No answer leaves the player in the town, and no request was made on either
				// path.
				Assert.Equal(calls, game.Server.Calls.Length);
			}
		}

		/// <summary>The coin exchange takes the tickets and gives the coins on the HUD and at the server (REQ_PAYMENT_CHANGE),
		/// whose answer the end-of-service check refuses: back to the title.</summary>
		[Fact]
		public void TheCoinExchangeReachesTheServerAndItsAnswerIsRefused()
		{
			using (TestGame game = new TestGame())
			{
				OpenMarket(game);
				Assert.True(Player.Send("Menus/marketPrefab(Clone)", "_SelectTabCoin"));
				Player.RunFrames(2);
				TapItem(Market.itemObject[0]);
				Assert.True(Player.Tap("YesButtonMessage"));
				Player.Frame();
				string screen = Player.Screen();
				// The HUD changes before the server answers. 1500 plus 1000 gives 2500 coins, and
				// 4 minus 1 gives 3 tickets.
				Assert.Contains("labelMoney [UISysFontLabel.Text=\"2500\"]", screen);
				Assert.Contains("labelTicket [UISysFontLabel.Text=\"3\"]", screen);
				game.WaitScene("Scene_Title");
				Assert.Equal("2500 3", game.Server.Read(Hana, p => p.money + " " + p.ticket));
				// 7340033 is 0x700001 written in decimal.
				Assert.Contains(game.Server.Calls, c => c.StartsWith("payment_change ") && c.Contains("item_template_id=7340033"));
			}
		}

		/// <summary>The ticket tab pushes Scene_MarketTicket, whose product list request (REQ_GET_APPLE_SHOP_LIST) reaches
		/// the server and is refused: back to the title, no product listed, no purchase started, no ticket added.</summary>
		[Fact]
		public void TheTicketTabsProductListReachesTheServerAndIsRefused()
		{
			using (TestGame game = new TestGame())
			{
				OpenMarket(game);
				int purchases = StoreKitBinding.PurchaseRequests.Count;
				Assert.True(Player.Send("Menus/marketPrefab(Clone)", "_SelectTabTicket"));
				game.WaitScene("Scene_MarketTicket");
				game.WaitScene("Scene_Title");
				Assert.Contains(game.Server.Calls, c => c.StartsWith("get_apple_shop_list "));
				Assert.DoesNotContain(game.Server.Calls, c => c.StartsWith("ios_payment_start "));
				Assert.Equal(purchases, StoreKitBinding.PurchaseRequests.Count);
				Assert.Equal(4u, game.Server.Read(Hana, p => p.ticket));
				// This leaves the market's tab as OpenMarket sets it.
				Market.SetTab(Market.Tab.Special);
			}
		}

		/// <summary>The banner's free-ticket link counts the reward check at the server (REQ_ADD_REWARD_CHECK_COUNT); the
		/// refused answer sends the client to the title instead of the offer page.</summary>
		[Fact]
		public void TheRewardCheckReachesTheServer()
		{
			using (TestGame game = new TestGame())
			{
				game.EnterTown("uuid-hana");
				Assert.True(Player.Send("WebViewObject", "CallFromJS", "BannerReward"));
				game.WaitScene("Scene_Title");
				Assert.Equal(1, game.Server.Read(Hana, p => p.reward_check_count));
			}
		}

		/// <summary>With no new-present flag the box opens empty without a request; the history tab lists this device's
		/// log, which keeps only presents from players; the list (the server's answer, which the check refuses, put in the cache as
		/// GameDataSetup does) titles the team's present; back shows the cockpit again.</summary>
		[Fact]
		public void ThePresentBoxAndItsHistoryTab()
		{
			using (TestGame game = new TestGame())
			{
				game.EnterTown("uuid-hana");
				PresentGet.AddPresentLog(new Talrora.Net.present_info { type = 1, target_player_id = 1002, target_name = "Ren", get_money = 100, get_time = 1700000000 });
				PresentGet.AddPresentLog(new Talrora.Net.present_info { comment_id = 4, get_ticket = 2, get_time = 1700000000 });
				// This request goes straight to the server, outside the client's queue, and before
				// the call count is taken. Its answer only fills the cache for InitList below.
				GameDataSetup.Answer(game, TalroraNetCommand.REQ_GET_PRESENT_LIST.ToRequest(), TalroraNetCache.SharedInstance.ResultBase.NewSessionID);
				int calls = game.Server.Calls.Length;
				Assert.True(Player.Send("Menus", "OnClickPresent"));
				Player.Frame();
				string screen = Player.Screen();
				Assert.Contains("labelTitle [UISysFontLabel.Text=\"プレゼント\"]", screen);
				Assert.Contains("labelNothing [UISysFontLabel.Text=\"受け取れるプレゼントはありません。\"]", screen);
				Assert.Null(GameObject.Find("Cockpit"));

				Assert.True(Player.Send("Menus/PresentGetPrefab(Clone)", "OnClickChangeType"));
				screen = Player.Screen();
				Assert.Contains("labelTitle [UISysFontLabel.Text=\"受け取り履歴\"]", screen);
				// The log keeps only the entry from a player (type 1, with a target). The entry
				// with only a comment id is dropped.
				Assert.Single(SaveDataManager.SaveData.presentLog.GetList());
				Assert.NotNull(GameObject.Find("Item0"));
				Assert.Null(GameObject.Find("Item1"));
				// The list is rebuilt from the cached answer. The second toggle returns to the
				// present tab and shows it.
				PresentGet.InitList();
				Assert.True(Player.Send("Menus/PresentGetPrefab(Clone)", "OnClickChangeType"));
				Assert.Contains("日前 Talrora運営チームより\"]", Player.Screen());

				Assert.True(Player.Send("Menus/PresentGetPrefab(Clone)", "OnClickBack"));
				Player.Frame();
				Assert.NotNull(GameObject.Find("Cockpit"));
				// Neither opening the box, switching its tabs, nor going back sent a request.
				Assert.Equal(calls, game.Server.Calls.Length);
			}
		}

		/// <summary>With the new-present flag the box asks for the list (REQ_GET_PRESENT_LIST), whose answer the check
		/// refuses: back to the title, the presents untouched at the server (receiving one needs that answer).</summary>
		[Fact]
		public void ThePresentListRequestReachesTheServerAndIsRefused()
		{
			using (TestGame game = new TestGame())
			{
				game.EnterTown("uuid-hana");
				SaveDataManager.SaveData.updateFlag.Present = true;
				Assert.True(Player.Send("Menus", "OnClickPresent"));
				game.WaitScene("Scene_Title");
				Assert.Contains(game.Server.Calls, c => c.StartsWith("get_present_list "));
				// All three presents remain, because receiving one needs the refused answer.
				Assert.Equal(3, game.Server.Read(Hana, p => p.presents.Count));
			}
		}

		/// <summary>The main menu's news opens Scene_News; not shared today, the SNS icons stay lit and the share text
		/// request (REQ_GET_TWEET_TIME_TEXT) reaches the server, refused: back to the title.</summary>
		[Fact]
		public void TheNewsAsksForTheShareTextWhenNotSharedToday()
		{
			using (TestGame game = new TestGame())
			{
				game.EnterTown("uuid-hana");
				Assert.True(Player.Send("Menus", "OnClickNews"));
				game.WaitScene("Scene_News");
				Player.Frame();
				Assert.DoesNotContain("_Dis\"", Player.Screen());
				game.WaitScene("Scene_Title");
				// The language id is sent as the number of NCLanguage.Japanese.
				Assert.Contains(game.Server.Calls, c => c.StartsWith("get_tweet_time_text ") && c.Contains("language_id=" + (int)NCLanguage.Japanese));
			}
		}

		/// <summary>All three shares done today: the icons are greyed and no share text is asked for.</summary>
		[Fact]
		public void SharedTodayGreysTheIconsAndSendsNothing()
		{
			using (TestGame game = new TestGame())
			{
				// All three share times are set to now in UTC seconds, so each counts as today.
				int now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
				game.Server.Read(Hana, p => p.tweet_time = p.feed_time = p.line_time = now);
				game.EnterTown("uuid-hana");
				int calls = game.Server.Calls.Length;
				Assert.True(Player.Send("Menus", "OnClickNews"));
				game.WaitScene("Scene_News");
				Player.Wait(1f);
				string screen = Player.Screen();
				Assert.Contains("spriteTwitter [UISprite.spriteName=\"Icon_Twitter_Dis\"]", screen);
				Assert.Contains("spriteFacebook [UISprite.spriteName=\"Icon_Facebook_Dis\"]", screen);
				Assert.Contains("spriteLine [UISprite.spriteName=\"Icon_Line_Dis\"]", screen);
				Assert.Equal("Scene_News", Application.loadedLevelName);
				// The scene stays on Scene_News and no call is made, so no share text was asked
				// for.
				Assert.Equal(calls, game.Server.Calls.Length);
			}
		}

		/// <summary>The banner page is shown over the cockpit; its links reach the main menu: the present box, the market
		/// on the tab of a banner's item, and the login stamp card through the market.</summary>
		[Fact]
		public void TheBannerShowsItsPageAndItsLinksReachTheMainMenu()
		{
			using (TestGame game = new TestGame())
			{
				game.EnterTown("uuid-hana");
				WebViewObject web = GameObject.Find("Cockpit/WebViewObject").GetComponent<WebViewObject>();
				Assert.Equal("https://info.banner-host.example/1.0.0/ios/banner/banner.html", web.Url);
				Assert.True(web.Visible);

				Assert.True(Player.Send("WebViewObject", "CallFromJS", "BannerPresent"));
				Player.Frame();
				Assert.NotNull(GameObject.Find("Menus/PresentGetPrefab(Clone)"));
				Assert.True(Player.Send("Menus/PresentGetPrefab(Clone)", "OnClickBack"));
				Player.Frame();

				// The eight-digit id selects the tab that holds item 0x110002. That tab lists
				// 0x110000 and 0x110002 in that order.
				Assert.True(Player.Send("Cockpit/WebViewObject", "CallFromJS", "ItemID:00110002"));
				Player.Frame();
				game.RunUntil(() => UICamera.allowInput, 10f, "the market");
				Assert.Equal(new[] { 0x110000, 0x110002 }, Market.itemObject.Select(o => o.GetComponent<MarketItem>().itemID));
				Assert.True(Player.Send("Menus/marketPrefab(Clone)", "ButtonReturn"));
				Player.Frame();

				Assert.True(Player.Send("Cockpit/WebViewObject", "CallFromJS", "BannerLoginBonus"));
				game.WaitScene("Scene_LoginStamp");
			}
		}

		/// <summary>Hana's town with the market open on its special tab (the tab a market opens on unless the player left it elsewhere).</summary>
		private static void OpenMarket(TestGame game)
		{
			game.EnterTown("uuid-hana");
			Market.SetTab(Market.Tab.Special);
			Assert.True(Player.Send("Menus", "OnClickMarket"));
			Player.Frame();
			game.RunUntil(() => UICamera.allowInput, 10f, "the market");
		}

		/// <summary>Taps a list item's button (its Root) as NGUI would; the items share one name, so the object is given.</summary>
		private static void TapItem(GameObject item)
		{
			// SendMessage skips NGUI's input blocking, so the test checks input is allowed first,
			// as a real tap would need.
			Assert.True(UICamera.allowInput);
			item.transform.Find("Root").gameObject.SendMessage("OnClick");
			Player.Frame();
		}

		/// <summary>Behind the end-of-service check: the download, then that scene pushed over the title.</summary>
		private static void PushBehindCheck(TestGame game, string scene)
		{
			game.DownloadBehindCheck();
			TalroraApp.SharedInstance.SceneManager.PushScene(scene, null);
			game.WaitScene(scene);
			Player.Frame();
		}

		/// <summary>The market's information frame: build and bonus timers as hours/minutes/seconds, values as numbers, zero as dashes.</summary>
		[Fact]
		public void MarketInformationShowsTimersAndValuesAndDashesForNone()
		{
			// 3725 seconds is 1h 2m 5s. Zero parts are left out, so 1800 gives only "30M" and 7205
			// gives "02H05S". A zero value shows dashes.
			Assert.Equal("01H02M05S", Market.InformationTimerToString(3725));
			Assert.Equal("30M", Market.InformationTimerToString(1800));
			Assert.Equal("02H05S", Market.InformationTimerToString(7205));
			Assert.Equal("--------", Market.InformationTimerToString(0));
			Assert.Equal("250", Market.InformationValueToString(250));
			Assert.Equal("--------", Market.InformationValueToString(0));
		}
	}
}
