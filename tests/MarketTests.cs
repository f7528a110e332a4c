using System;
using System.Text;
using Ionic.Zlib;
using UnityEngine;
using Xunit;

namespace Talrora.Tests
{
	/// <summary>
	/// Issue 8: the market's ticket purchase, the free-ticket offer page, the news page, and the rules the market's screens rest on.
	/// </summary>
	public class MarketTests
	{
		/// <summary>J26: Scene_RewardAds opens the offer page for the player in the web view, and its contact page on the button.</summary>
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

		/// <summary>J12: Scene_News shows the news portal for this version, keyed by the compressed "uuid-gid-version".</summary>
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

				byte[] key = Convert.FromHexString(web.Url.Substring(page.Length));
				byte[] raw = ZlibStream.UncompressBuffer(key);
				for (int i = 0; i < raw.Length; i++)
				{
					raw[i] ^= 0x9A;
				}
				string uuid = KeyChainBinding.GetItem(ClientDefine.UuidKey) ?? "";
				Assert.Equal(uuid + "-" + MeldavelMC.Unity.GameCenter.GameCenterId + "-1.0.0", Encoding.UTF8.GetString(raw));
			}
		}

		/// <summary>J25, the store's half: the App Store answers unpaid, so the listener clears the receipt ids the purchase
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
				cache.Add("jp.talrora.ticket.00500001", new Talrora.Net.roc_payment_ios_start { talrora_receipt_id = "R-2" });
				Assert.Same(started, cache.Get("jp.talrora.ticket.00500001"));

				int purchases = StoreKitBinding.PurchaseRequests.Count;
				StoreKitBinding.purchaseProduct("jp.talrora.ticket.00500001", 1);
				Player.RunFrames(2);
				Assert.Equal(purchases + 1, StoreKitBinding.PurchaseRequests.Count);
				Assert.Null(cache.Get("jp.talrora.ticket.00500001"));
				Assert.Contains("(" + StoreKitBinding.PurchaseError + ")", Player.Screen());
				Assert.True(UICamera.allowInput);
			}
		}

		/// <summary>J33: Scene_Levelup lists what the town's level unlocks (tm_unlock_trigger_info), named from the language text.</summary>
		[Fact]
		public void LevelupListsTheLevelsUnlocks()
		{
			using (TestGame game = new TestGame())
			{
				game.DownloadBehindCheck();
				game.EnterWithGameData("uuid-hana", "Scene_Levelup");
				Player.Wait(1f);
				string screen = Player.Screen();
				Assert.Contains("labelLevel [UISysFontLabel.Text=\"5\"]", screen);
				Assert.Contains("ticketSprite [UISprite.spriteName=\"00110002_th\"]", screen);
				Assert.Contains("ticketSprite [UISprite.spriteName=\"00170000_th\"]", screen);
				Assert.Equal(2, screen.Split("listItemPrefab(Clone)").Length - 1);
			}
		}

		/// <summary>J28: Scene_LoginStamp shows the card from the login-bonus master data; a ticket stamps the day on the server
		/// (REQ_PAYMENT_LOGIN_BONUS), whose answer the end-of-service check refuses: back to the title.</summary>
		[Fact]
		public void LoginStampShowsTheCardAndATicketStampsTheDayOnTheServer()
		{
			using (TestGame game = new TestGame())
			{
				game.DownloadBehindCheck();
				game.EnterWithGameData("uuid-hana", "Scene_LoginStamp");
				Player.Wait(3f);
				string screen = Player.Screen();
				Assert.Contains("itemPrefab(06)", screen);
				Assert.DoesNotContain("itemPrefab(07)", screen);
				Assert.Contains("spriteThumbnail [UISprite.spriteName=\"00100008_th\"]", screen);
				Assert.True(Player.Send("Scene_LoginStamp", "OnClickTicket"));
				Player.Frame();
				Assert.True(Player.Tap("YesButtonMessage"));
				game.WaitScene("Scene_Title");
				Assert.Equal("1 3", game.Server.Read(1001u, p => p.login_bonus_count + " " + p.ticket));
			}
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
			Assert.Equal("01H02M05S", Market.InformationTimerToString(3725));
			Assert.Equal("30M", Market.InformationTimerToString(1800));
			Assert.Equal("02H05S", Market.InformationTimerToString(7205));
			Assert.Equal("--------", Market.InformationTimerToString(0));
			Assert.Equal("250", Market.InformationValueToString(250));
			Assert.Equal("--------", Market.InformationValueToString(0));
		}
	}
}
