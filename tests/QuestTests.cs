/*
 * Exercises quest progress, the main-quest story scene, the tutorial and the gacha, mostly with a
 * game entered as a test-server account through EnterWithGameData. Screens are checked through
 * Player.Screen and object lookups, and server effects through Server.Read on that player's id
 * (1001 for uuid-hana, 1003 for uuid-mio, 1004 for uuid-sora). Scene options are caught while
 * Scene_MainQuest is loaded, before the game moves on. The gacha tests share EnterGacha, Enter and
 * DrawAtServer, which press the box and draw buttons and wait for the server to record the draw.
 */
extern alias GameServerStub;

using System.Collections;
using Talrora;
using Talrora.Net;
using UnityEngine;
using Xunit;

namespace Talrora.Tests
{
	/// <summary>
	/// Quests and their progress, the main-quest story scene, the tutorial, the gacha.
	/// </summary>
	public class QuestTests
	{
		[Fact]
		public void MainQuestGoPassesTheChapterAndWithNoChapterHeldGoesOnToTheNextScene()
		{
			using (TestGame game = new TestGame())
			{
				game.BootToTitle();
				game.RunUntil(() => UICamera.allowInput, 10f, "the title's input");
				// Loads player 1001's save data, whose quest list IsShow consults.
				SaveDataManager.Init(1001);
				Assert.True(MainQuest.IsShow(3));
				Assert.False(MainQuest.IsShow(0));

				MainQuest.Go(3, "Scene_Option");
				Hashtable options = null;
				// The options are captured during each frame in Scene_MainQuest, since the wait
				// only ends in Scene_Option.
				game.RunUntil(() =>
				{
					if (Application.loadedLevelName == "Scene_MainQuest")
					{
						options = TalroraApp.SharedInstance.SceneManager.sceneOptions;
					}
					return Application.loadedLevelName == "Scene_Option";
				}, 30f, "Scene_MainQuest, then Scene_Option");
				// The path is the chapter number padded to 8 digits: 3 gives "00000003".
				Assert.Equal("00000003", options["Path"]);
				Assert.Equal("Scene_Option", options["NextScene"]);
				Assert.False(MainQuest.IsShow(3));
				// Having played chapter 3, it is no longer shown, and the flag was saved: a fresh
				// Load of 1001 reports it.
				Assert.True(SaveDataManager.Load(1001) && SaveDataManager.SaveData.questList.IsShowProduction(3));
			}
		}

		[Fact]
		public void TheTownOpensItsMainQuestChapterWhoseLinesShowTapByTapAndAtItsEndGoesOnToTheQuestList()
		{
			using (TestGame game = new TestGame())
			{
				// the town, its chapter not yet seen on this device: MainMenuController opens it as the town comes up
				game.EnterWithGameData("uuid-hana");
				((Cockpit)Object.FindObjectOfType(typeof(Cockpit))).enabled = false;
				game.WaitScene("Scene_MainQuest");
				string label = "Label_QuestEv [UISysFontLabel.Text=\"";
				foreach (string line in new string[] { "町がにぎやかになってきたね。", "毎日町に遊びに来てね。", "3回ログインするとごほうびがもらえるよ！" })
				{
					// a tap while the line types shows all of it, the next goes on
					game.RunUntil(() => Player.Screen().Contains(label + line[0]), 10f, line);
					Assert.True(Player.Tap("messagePrefab(Clone)"));
					Assert.Contains(label + line + "\"]", Player.Screen());
					Assert.True(Player.Tap("messagePrefab(Clone)"));
				}
				game.WaitScene("Scene_Quest");
			}
		}

		[Fact]
		public void TheRewardIconOfAnUnfinishedQuestShowsItsRewardAndHintAndItsCloseButtonRemovesTheWindow()
		{
			using (TestGame game = new TestGame())
			{
				game.EnterWithGameData("uuid-hana", "Scene_Quest");
				// Item names count from 0, so QuestListITem1 is the second quest.
				game.RunUntil(() => GameObject.Find("QuestListITem1") != null && UICamera.allowInput, 10f, "the quest list");
				Assert.True(Player.Tap("QuestListITem1/expGo"));
				Player.Frame();
				string screen = Player.Screen();
				// The window's exact part of the screen dump, child lines indented under
				// Quest_Exp(Clone).
				Assert.Contains("Quest_Exp(Clone)\n        close_Button\n        item_Thumbnail [UISprite.spriteName=\"Quest_Icon004\"]\n"
					+ "        quest_Label_Buttom [UISysFontLabel.Text=\"ミッションをクリアしよう！\"]\n        quest_Labels [UISysFontLabel.Text=\"報酬：チケット1枚\"]", screen);
				Assert.True(Player.Tap("Quest_Exp(Clone)/close_Button"));
				Player.Frame();
				Assert.Null(GameObject.Find("Quest_Exp(Clone)"));
			}
		}

		[Fact]
		public void QuestProgressFollowsItsClearTypeOnlyWhileUnderWayAndStaysWithin0To100()
		{
			using (TestGame game = new TestGame())
			{
				game.DownloadBehindCheck();
				SaveDataManager.Init(1001);
				// Quest 1 counts logins: 2 of 3 gives 2 * 100 / 3 = 66 after truncation and 1
				// left; a third login clears it.
				roc_total_info totals = new roc_total_info { login_count = 2, send_present_total_count = 4 };
				GameDataManager.SetTotalInfo(totals);
				MapObjectPutList.Init();

				quest_info login = new quest_info { quest_id = 1, status = 1 };
				Assert.Equal(66, login.GetProgress());
				Assert.Equal(1, login.Left());
				Assert.False(login.IsClear());
				totals.login_count = 3;
				Assert.True(login.IsClear());

				// Quest 2 reads 100 while under way (status 1), 0 once its status is 2, and an
				// unknown quest id reads 0.
				Assert.Equal(100, new quest_info { quest_id = 2, status = 1 }.GetProgress());
				Assert.Equal(0, new quest_info { quest_id = 2, status = 2 }.GetProgress());
				Assert.Equal(0, new quest_info { quest_id = 999, status = 1 }.GetProgress());

				quest_info release = new quest_info { quest_id = 3, status = 1 };
				quest_info grade = new quest_info { quest_id = 4, status = 1 };
				// Shop 0x120001 at status 1 leaves quest 3 at 0 and puts quest 4 at 50; at status
				// 0 both reach 100.
				Assert.Equal(0, release.GetProgress());
				MapObjectPutList.AddShopInfo(new shop_info { item_template_id = 0x120001, status = 1 });
				Assert.Equal(0, release.GetProgress());
				Assert.Equal(50, grade.GetProgress());
				MapObjectPutList.AddShopInfo(new shop_info { item_template_id = 0x120001, status = 0 });
				Assert.Equal(100, release.GetProgress());
				Assert.Equal(100, grade.GetProgress());

				Assert.Equal(0, new quest_info { quest_id = 6, status = 1 }.GetProgress());
				// With no totals held, progress reads 0 instead of failing.
				GameDataManager.SetTotalInfo(null);
				Assert.Equal(0, login.GetProgress());
			}
		}

		[Fact]
		public void QuestListShowsTheRunningQuestsProgressAndClaimingOneSendsTheClearAndTheLevelUpItMade()
		{
			using (TestGame game = new TestGame())
			{
				game.EnterWithGameData("uuid-hana", "Scene_Quest");
				game.RunUntil(() => GameObject.Find("QuestListITem2") != null, 10f, "the quest list");
				QuestListItem[] items = { Item(0), Item(1), Item(2) };
				Assert.Null(GameObject.Find("QuestListITem3"));
				// Hana has three running quests, 1 to 3, in list order, and no fourth item.
				Assert.Equal(new uint[] { 1, 2, 3 }, System.Array.ConvertAll(items, i => i.QuestInfo.quest_id));
				// Compared to 2 decimal places, since 1/3 has no exact float.
				Assert.Equal(1f / 3f, items[0].progressBar.sliderValue, 2);
				Assert.Equal(0f, items[1].progressBar.sliderValue);
				Assert.False(items[2].expGo.activeSelf);
				Assert.Equal("Quest_Icon002", items[2].rewardIconSprite.spriteName);

				// Calls the item's OnClickDone directly rather than tapping a button.
				Assert.True(Player.Send("QuestListITem2", "OnClickDone"));
				Player.Frame();
				Assert.Contains("経験値を50手に入れました！", Player.Screen());
				Assert.True(Player.Tap("Popup_Ok(Clone)/ButtonMessage"));
				// The claim's level-up reaches the server: town level 6, quest 3 at status 2,
				// experience 1040, and the client's town info follows.
				game.RunUntil(() => game.Server.Read(1001, p => p.town_level) == 6, 10f, "the town level-up at the server");
				Assert.Equal(2, game.Server.Read(1001, p => p.quests.Find(q => q.quest_id == 3).status));
				Assert.Equal(1040u, game.Server.Read(1001, p => p.experience));
				Assert.Equal(6, GameDataManager.TownInfo.level);
				game.WaitScene("Scene_Title");
			}
		}

		[Fact]
		public void AnAreaUpQuestShowsOneLeftUntilItsAreaIsOpened()
		{
			using (TestGame game = new TestGame())
			{
				// Adds a running quest 5 at the server before entering; the lambda returns 0 only
				// because Read needs a value.
				game.Server.Read(1001, p => { p.quests.Add(new GameServerStub::GameServer.QuestState { quest_id = 5, status = 1 }); return 0; });
				game.EnterWithGameData("uuid-hana", "Scene_Quest");
				game.RunUntil(() => GameObject.Find("QuestListITem3") != null, 10f, "the quest list");
				Assert.Equal(5u, Item(3).QuestInfo.quest_id);
				Assert.Equal("あと1", Item(3).labelExpRate.Text);
				GameDataManager.TownInfo.sizeup_flag = 1;
				// Once the area is opened (sizeup_flag 1), progress reads 100 and nothing is left.
				Assert.Equal((100, 0), (Item(3).QuestInfo.GetProgress(), Item(3).QuestInfo.Left()));
			}
		}

		[Fact]
		public void GachaListsTheBoxesAndTheirItemsAndACoinDrawReachesTheServer()
		{
			using (TestGame game = new TestGame())
			{
				EnterGacha(game, "uuid-hana");
				Player.Frame();
				// Box 000 is labelled with its coin price and box 001 with its first-time ticket
				// price; there are only two boxes.
				Assert.Equal("1000", GameObject.Find("GachaListBox_000").GetComponent<GachaListBox>().labelNum.Text);
				Assert.Equal("初回3", GameObject.Find("GachaListBox_001").GetComponent<GachaListBox>().labelNum.Text);
				Assert.Null(GameObject.Find("GachaListBox_002"));

				Assert.True(Player.Send("GachaListBox_000", "OnClick"));
				Assert.True(Player.Send("Scene_Gacha", "OnClickLook"));
				Player.Frame();
				GachaAppearList list = (GachaAppearList)UnityEngine.Object.FindObjectOfType(typeof(GachaAppearList));
				// Box 000's appearance list shows 0 of 4 items found, with items 000 to 003
				// listed.
				Assert.Equal("0/4", list.labelItemNumGo.Text);
				Assert.NotNull(GameObject.Find("GachaListItem_003"));
				Assert.Null(GameObject.Find("GachaListItem_004"));

				short index = DrawAtServer(game, null, 1);
				// The coins left depend on the drawn item: index 0 leaves 1000, any other 500.
				Assert.Equal(index == 0 ? 1000u : 500u, game.Server.Read(1001, p => p.money));
				Assert.Equal(4u, game.Server.Read(1001, p => p.ticket));
				game.WaitScene("Scene_Title");
			}
		}

		[Fact]
		public void ATicketGachaNeverDrawnCostsItsFirstPaymentAndSaysSoToTheServer()
		{
			using (TestGame game = new TestGame())
			{
				EnterGacha(game, "uuid-hana");
				GachaListBox tickets = GameObject.Find("GachaListBox_001").GetComponent<GachaListBox>();
				// The first payment is 3 tickets; passing false gives the later price of 5.
				Assert.Equal(3, tickets.GetPayPrice());
				Assert.Equal(5, tickets.GetPayPrice(false));

				short index = DrawAtServer(game, "GachaListBox_001", 2);
				// The tickets left depend on the drawn item: index 1 leaves 4, any other 1.
				Assert.Equal(index == 1 ? 4u : 1u, game.Server.Read(1001, p => p.ticket));
				Assert.Equal(1500u, game.Server.Read(1001, p => p.money));
				game.WaitScene("Scene_Title");
			}
		}

		[Fact]
		public void GachaWithTooFewCoinsOrTicketsOffersTheMarketAndSendsNothing()
		{
			using (TestGame game = new TestGame())
			{
				// Mio (1003) has too few coins and tickets for either box.
				EnterGacha(game, "uuid-mio");
				Enter("GachaListBox_000");
				Assert.Contains("コインが足りません。\nマーケットへ行きますか？", Player.Screen());
				Assert.True(Player.Tap("Popup_YesNo(Clone)/NoButtonMessage"));

				Enter("GachaListBox_001");
				Assert.Contains("チケットが足りません。\nチケットを購入しますか？", Player.Screen());
				Assert.True(Player.Tap("Popup_YesNo(Clone)/NoButtonMessage"));
				Player.Wait(1f);
				// Answering No keeps the game in Scene_Gacha, and the server's money and plays are
				// untouched.
				Assert.Equal("Scene_Gacha", Application.loadedLevelName);
				Assert.Equal(300u, game.Server.Read(1003, p => p.money));
				Assert.Empty(game.Server.Read(1003, p => p.gacha_plays));
			}
		}

		[Fact]
		public void ANewPlayersFirstTutorialStepCountsAtTheServerAndPlaysTheOpeningChapter()
		{
			using (TestGame game = new TestGame())
			{
				// A new player (1004, uuid-sora) entering the main game starts the tutorial.
				game.EnterWithGameData("uuid-sora", "Scene_GameMain");
				Hashtable options = null;
				game.RunUntil(() =>
				{
					if (Application.loadedLevelName == "Scene_MainQuest")
					{
						options = TalroraApp.SharedInstance.SceneManager.sceneOptions;
					}
					return options != null;
				}, 20f, "the tutorial's opening chapter");
				Assert.Equal("00800000", options["Path"]);
				Assert.Equal("Scene_GameMain", options["NextScene"]);
				// The client counts the step before the server does; the server's count is awaited
				// next.
				Assert.Equal(1, GameDataManager.LoginPlayer.tutorial_count);
				game.RunUntil(() => game.Server.Read(1004, p => p.tutorial_count) == 1, 10f, "REQ_ADD_TUTORIAL_COUNT at the server");
				// The count's answer is refused by the end-of-service check; the next count waits on a harvest, after a sowing
				// (REQ_BUY_SEED) whose answer the check refuses too. The refusal's fade reaches the title, though the tutorial's fades follow it.
				game.WaitScene("Scene_Title");
			}
		}

		private static void EnterGacha(TestGame game, string uuid)
		{
			game.EnterWithGameData(uuid, "Scene_Gacha");
			game.RunUntil(() => GameObject.Find("GachaListBox_001") != null, 10f, "the gacha list");
		}

		/// <summary>Selects that box (null: the one selected) and presses the draw button.</summary>
		private static void Enter(string box)
		{
			// A null box skips selection and presses draw on whatever box is already selected.
			Assert.True(box == null || Player.Send(box, "OnClick"));
			Assert.True(Player.Send("Scene_Gacha", "OnClickEnter"));
			Player.Frame();
		}

		/// <summary>Enter, then Yes: Hana's one draw as the server's stand-in keeps it; answers the drawn item's Index.</summary>
		private static short DrawAtServer(TestGame game, string box, uint gachaId)
		{
			Enter(box);
			Assert.True(Player.Tap("Popup_YesNo(Clone)/YesButtonMessage"));
			// Waits until the server holds exactly one draw, checks its gacha id and returns the
			// drawn index.
			game.RunUntil(() => game.Server.Read(1001, p => p.gacha_draws.Count) == 1, 10f, "the draw at the server");
			Assert.Equal(gachaId, game.Server.Read(1001, p => p.gacha_draws[0].gacha_id));
			return game.Server.Read(1001, p => p.gacha_draws[0].get_index);
		}

		private static QuestListItem Item(int n)
		{
			// Throws if no item with that number exists.
			return GameObject.Find("QuestListITem" + n).GetComponent<QuestListItem>();
		}
	}
}
