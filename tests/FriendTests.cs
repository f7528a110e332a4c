/*
 * Drives the client's friend screens against a seeded stub server, reached through the
 * GameServerStub alias. Each test opens a TestGame and enters a scene with a player's game data.
 * It then acts by sending messages or tapping objects, waits for the refused answer to take the
 * client to Scene_Title, and checks the server's state or access log. EnterFriendTown fills the
 * client cache with a friend's data, so town tests can start inside that friend's town. The tests
 * share static client state, such as the save data, the map, PlayerPrefs and local notifications.
 */
extern alias GameServerStub;

using System.Collections;
using System.Linq;
using Talrora;
using Talrora.Net;
using Talrora.Net.Cache;
using UnityEngine;
using Xunit;

namespace Talrora.Tests
{
	/// <summary>
	/// Friends, behind the end-of-service checks, with the seed's Hana (1001), her friend Ren (1002),
	/// Mio (1003, has asked to be Hana's friend) and Sora (1004, nobody's friend). Every answer outside Scene_Loading is refused
	/// by ReqApiBase.DidLoad's check: a request is asserted where it lands (the server's state or access log) and the client is
	/// seen taking the closed-service path to the title.
	/// </summary>
	public class FriendTests
	{
		/// <summary>
		/// Ids of the seed players; Link and the theory rows pass them as the player and friend
		/// sides of a link.
		/// </summary>
		const uint Hana = 1001, Ren = 1002, Mio = 1003, Sora = 1004;

		/// <summary>
		/// The requests EnterFriendTown answers, in this order, each aimed at the visited friend;
		/// every request type listed needs a settable target_player_id property for the reflection
		/// below.
		/// </summary>
		static readonly TalroraNetCommand[] FriendTownCommands =
		{
			TalroraNetCommand.REQ_GET_FRIEND_PLAYER_INFO, TalroraNetCommand.REQ_GET_FRIEND_TOWN_INFO, TalroraNetCommand.REQ_GET_FRIEND_HOUSE_LIST,
			TalroraNetCommand.REQ_GET_FRIEND_SHOP_LIST, TalroraNetCommand.REQ_GET_FRIEND_OBJECT_LIST, TalroraNetCommand.REQ_GET_FRIEND_PUZZLE_LIST,
			TalroraNetCommand.REQ_GET_FRIEND_PLANTER_LIST,
		};

		/// <summary>Starts at Scene_FriendTown behind the check: the player's game data, then the seven answers Loading_FriendGameData
		/// asks for that friend, read by the client's TalroraNetResponse into its cache, the loader's own set-up, and the town.</summary>
		static void EnterFriendTown(TestGame game, string uuid, uint friend)
		{
			// Enters at the friend list first, so the player's own game data and session exist
			// before the friend's answers are cached.
			game.EnterWithGameData(uuid, "Scene_FriendList");
			foreach (TalroraNetCommand command in FriendTownCommands)
			{
				ReqApiBase request = command.ToRequest();
				// Set by reflection on each concrete request type; GetProperty gives null for a
				// type without that property, and the SetValue call then throws.
				request.GetType().GetProperty("target_player_id").SetValue(request, friend);
				// Each answer goes into the client's cache under the current session id without a
				// server round trip, which the closed service would refuse.
				GameDataSetup.Answer(game, request, TalroraNetCache.SharedInstance.ResultBase.NewSessionID);
			}
			// These resets run here because the loading scene is skipped; otherwise character
			// data, the watering grid or camera state from the player's own town would carry into
			// the friend's.
			CharaDataCacheManager.Clear();
			FriendWatering.ResetWateringGrid();
			Map.world = SaveDataManager.SaveData.lastWorld;
			CameraController.ResetCamInfo();
			// The option names the scene the town goes back to, here the list the helper started
			// from.
			TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_FriendTown", new Hashtable { { FriendTown.SceneOptionKey, "Scene_FriendList" } });
			game.WaitScene("Scene_FriendTown");
			bool loaded = false;
			// Subscribed after the scene is up, so an object-loaded event raised before this line
			// is missed and RunUntil fails after 20 seconds; the handler is never removed.
			GameMainManager.SharedInstance.ObjectLoadedEvent += () => loaded = true;
			game.RunUntil(() => loaded && UICamera.allowInput, 20f, "the friend's objects");
			Player.RunFrames(5);
		}

		static int CallCount(TestGame game, string api)
		{
			// Counts access-log entries for one API; the space after the name stops it from also
			// counting a longer API name that begins with the same text.
			return game.Server.Calls.Count(c => c.StartsWith(api + " "));
		}

		/// <summary>Opens the town's present list, picks the present of that price and says yes to sending it.</summary>
		static void SendPresent(string price)
		{
			Assert.True(Player.Send("Scene_FriendTown", "OnClickPresent"));
			Player.Frame();
			// Single throws unless exactly one present item shows that price, so the price labels
			// must stay unique in the list.
			FriendSendPresentItem item = GameObject.Find("Scene_FriendTown").GetComponentsInChildren<FriendSendPresentItem>().Single(i => i.label.Text == price);
			item.gameObject.SendMessage("OnClickItem");
			Player.Frame();
			Assert.True(Player.Tap("Popup_YesNo(Clone)/YesButtonMessage"));
		}

		static FriendListTown Card(string name)
		{
			// Cards are matched by their town-name label; Single fails on a missing or duplicated
			// name.
			return GameObject.Find("ScrollView").GetComponentsInChildren<FriendListTown>().Single(c => c.labelTownName.Text == name);
		}

		static FriendTown Town()
		{
			return (FriendTown)Object.FindObjectOfType(typeof(FriendTown));
		}

		static byte Link(TestGame game, uint player, uint friend)
		{
			// Returns the status of the player's link to the friend on the server, or 0 when no
			// link exists. These tests expect 1 for a sent request, 3 for friends, and 0 after a
			// refusal, cancel or removal.
			return game.Server.Read(player, p => (byte)(p.Friend(friend)?.status ?? 0));
		}

		[Fact]
		public void TheListShowsFriendsAndRequestsAndRefusingARequestReachesTheServer()
		{
			using (TestGame game = new TestGame())
			{
				game.EnterWithGameData("uuid-hana", "Scene_FriendList");
				Player.Frame();
				// Only Ren counts toward the 50: Mio's incoming request gives her a card but not a
				// friend slot.
				Assert.Equal("1/50", GameObject.Find("labelFriendNum").GetComponent<UISysFontLabel>().Text);
				Assert.Equal(string.Empty, Card("Ren").labelRequest.Text);
				Assert.Equal("申請が届いています", Card("Mio").labelRequest.Text);
				Assert.True(GameObject.Find("Scene_FriendList").GetComponent<FriendList>().goButtonSearch.activeSelf);

				// The card's request button opens a yes/no popup; yes sends the refusal, and the
				// refused answer takes the client to the title.
				Card("Mio").gameObject.SendMessage("OnClickRequest");
				Player.Frame();
				Assert.True(Player.Tap("Popup_YesNo(Clone)/YesButtonMessage"));
				game.WaitScene("Scene_Title");
				// The refusal removed the pending link in both directions, and Hana's friendship
				// with Ren stays at 3.
				Assert.Equal(0, Link(game, Hana, Mio));
				Assert.Equal(0, Link(game, Mio, Hana));
				Assert.Equal(3, Link(game, Hana, Ren));
			}
		}

		[Fact]
		public void TheHistoryListsTheFriendsActionsNewestFirstAndClosesOnATap()
		{
			using (TestGame game = new TestGame())
			{
				// The test's input: Ren sent Hana a flower present a day and a half ago and watered her town two hours ago.
				int now = GameServerStub::GameServer.Call.Now;
				// Read runs the lambda on Hana's server data and is used here to write to it; the
				// returned 0 only satisfies its result type.
				game.Server.Read(Hana, p =>
				{
					// 129600 s is 36 hours, shown as 1日前; 7300 s is about 2 hours 2 minutes, shown
					// as 2時間前.
					p.play_logs.Add(new GameServerStub::GameServer.PlayLog { player_id = Ren, target_player_id = Hana, type = 2, item_template_id = 0x800001, value = 1, time = now - 129600 });
					p.play_logs.Add(new GameServerStub::GameServer.PlayLog { player_id = Ren, target_player_id = Hana, type = 1, item_template_id = 3, value = 1, time = now - 7300 });
					return 0;
				});
				game.EnterWithGameData("uuid-hana", "Scene_FriendList");
				game.RunUntil(() => UICamera.allowInput, 5f, "the list's fade-in");
				Assert.True(Player.Tap("ButtonHistory"));
				Player.Frame();
				// Newest first: the 7300-second-old entry comes before the 129600-second-old one,
				// one line each, joined by a newline.
				Assert.Contains("labelHistory [UISysFontLabel.Text=\"Ren チケットのかけら×1 2時間前\nRen お花のプレゼントを手に入れました！ 1日前\"]", Player.Screen());
				// Opening the history saves the newest entry's time, now - 7300, not the time of
				// the opening.
				Assert.Equal(now - 7300, SaveDataManager.SaveData.lastGetFriendHistoryTime);

				// A tap anywhere on the history window closes it and leaves the list scene in
				// place.
				Assert.True(Player.Tap("friendHistoryPrefab(Clone)"));
				Player.Frame();
				Assert.Null(GameObject.Find("friendHistoryPrefab(Clone)"));
				Assert.Equal("Scene_FriendList", Application.loadedLevelName);
			}
		}

		[Fact]
		public void ASentRequestIsCancelledAtTheServerAndWithoutTheInviteFlagThereIsNoSearch()
		{
			using (TestGame game = new TestGame())
			{
				game.EnterWithGameData("uuid-mio", "Scene_FriendList");
				Player.Frame();
				// Mio's seed data lacks the invite flag, so the search button is hidden.
				Assert.False(GameObject.Find("Scene_FriendList").GetComponent<FriendList>().goButtonSearch.activeSelf);
				// From Mio's side, Hana's card reads 申請中 for the request Mio sent.
				Assert.Equal("申請中", Card("Hana").labelRequest.Text);
				Card("Hana").gameObject.SendMessage("OnClickRequest");
				Player.Frame();
				Assert.True(Player.Tap("Popup_YesNo(Clone)/YesButtonMessage"));
				game.WaitScene("Scene_Title");
				// Exactly one friend_cancel reached the server, and it cleared the link both ways
				// before the client went to the title.
				Assert.Equal(1, CallCount(game, "friend_cancel"));
				Assert.Equal(0, Link(game, Mio, Hana));
				Assert.Equal(0, Link(game, Hana, Mio));
			}
		}

		[Fact]
		public void SearchByCodeSendsTheCodeAndAnEmptyCodeIsRefusedBeforeAnyRequest()
		{
			using (TestGame game = new TestGame())
			{
				game.EnterWithGameData("uuid-hana", "Scene_FriendList");
				Assert.True(Player.Send("Scene_FriendList", "OnClickFriendSearch"));
				Player.Frame();
				FriendSearchInviteCode search = (FriendSearchInviteCode)Object.FindObjectOfType(typeof(FriendSearchInviteCode));
				// An empty code is checked on the client: a popup asks for the ID and no
				// get_player_invite_code call is logged.
				search.labelInviteCode.Text = string.Empty;
				search.gameObject.SendMessage("OnClickOK");
				Player.Frame();
				Assert.Contains("招待IDを入力してください。", Player.Screen());
				Assert.True(Player.Tap("Popup_Ok(Clone)/ButtonMessage"));
				Assert.Equal(0, CallCount(game, "get_player_invite_code"));

				// The same search window is used again after the popup closes; the code travels as
				// the invite_code parameter.
				search.labelInviteCode.Text = "REN1002";
				search.gameObject.SendMessage("OnClickOK");
				game.WaitScene("Scene_Title");
				Assert.Contains(game.Server.Calls, c => c.StartsWith("get_player_invite_code ") && c.Contains("invite_code=REN1002"));
			}
		}

		/// <summary>
		/// Each row names a list button, the API it must call, and a parameter the logged call must
		/// carry; player_id=1001 is Hana's own id.
		/// </summary>
		[Theory]
		[InlineData("OnClickRandom", "get_random_player_id ", "count=1")]
		[InlineData("OnClickInvitation", "get_invite_info ", "player_id=1001")]
		public void ARandomTownAndTheInviteInfoAreAskedOfTheServer(string button, string call, string parameter)
		{
			using (TestGame game = new TestGame())
			{
				game.EnterWithGameData("uuid-hana", "Scene_FriendList");
				Assert.True(Player.Send("Scene_FriendList", button));
				game.WaitScene("Scene_Title");
				Assert.Contains(game.Server.Calls, c => c.StartsWith(call) && c.Contains(parameter));
			}
		}

		[Fact]
		public void TheInvitationShowsTheCachedInviteCodeAndTheSnsAndMailRoutesStayOff()
		{
			using (TestGame game = new TestGame())
			{
				game.EnterWithGameData("uuid-hana", "Scene_FriendList");
				// The invite info is answered into the cache first, so the invitation scene can
				// show HANA1001 without a request.
				GameDataSetup.Answer(game, TalroraNetCommand.REQ_GET_INVITE_INFO.ToRequest(), TalroraNetCache.SharedInstance.ResultBase.NewSessionID);
				TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_FriendInvitation");
				game.WaitScene("Scene_FriendInvitation");
				Player.Frame();
				FriendInvitation invitation = (FriendInvitation)Object.FindObjectOfType(typeof(FriendInvitation));
				// Expects the invitation prefab whose name ends in 2 to be the one instantiated.
				Assert.Equal("prefabFriendList_Invitation2(Clone)", invitation.name);
				Assert.Equal("HANA1001", invitation.labelInvitationId.Text);
				// Snapshot of the access log's length; the Twitter, Game Center and mail routes
				// below must add no call to it.
				int calls = game.Server.Calls.Length;

				invitation.OnClickTwitter();
				Player.Frame();
				Assert.True(Player.Tap("Popup_YesNo(Clone)/YesButtonMessage"));
				// Waits for the Twitter sign-in object and the loading overlay to go before the
				// next route is tried.
				game.RunUntil(() => GameObject.Find("TALRORATwitter") == null && GameObject.Find("SystematicLoading") == null, 10f, "Twitter's sign-in");
				invitation.OnClickGameCenter();
				Player.Frame();
				// Without a Game Center sign-in, the route stops at this popup.
				Assert.Contains("Game Centerにログインしていません。\nログインしてから再度お試しください。", Player.Screen());
				Assert.True(Player.Tap("Popup_Ok(Clone)/ButtonMessage"));
				invitation.OnClickMail();
				Player.Wait(1f);
				// Mail shows no tweet confirmation, and the invitation scene stays loaded.
				Assert.DoesNotContain("Twitterで招待をツイートしました。", Player.Screen());
				Assert.Equal("Scene_FriendInvitation", Application.loadedLevelName);
				Assert.Equal(calls, game.Server.Calls.Length);
			}
		}

		[Fact]
		public void ATapOnAFriendsCardLoadsThatFriendsTown()
		{
			using (TestGame game = new TestGame())
			{
				game.EnterWithGameData("uuid-hana", "Scene_FriendList");
				game.RunUntil(() => UICamera.allowInput, 10f, "the list's fade-in");
				// the second card (Ren's is the first): the one the player picks by its name on screen
				Card("Mio").gameObject.name = "MioCard";
				Assert.True(Player.Tap("MioCard"));
				// The loading scene comes up first; its request is refused, which sends the client
				// to the title.
				game.WaitScene("Scene_LoadingFriendGameData");
				game.WaitScene("Scene_Title");
				// The logged request targets 1003, Mio's id, taken from the card that was tapped.
				Assert.Contains(game.Server.Calls, c => c.StartsWith("get_friend_player_info ") && c.Contains("target_player_id=1003"));
			}
		}

		[Fact]
		public void AFriendsTownShowsTheirObjectsAndWateringAGrowingPlanterSendsTheTapBonus()
		{
			using (TestGame game = new TestGame())
			{
				EnterFriendTown(game, "uuid-hana", Ren);
				FriendTown town = Town();
				Assert.Equal("Ren", town.labelName.Text);
				Assert.Equal("3", town.labelLevel.Text);
				// Ren is already a friend, so the town's friend button is wired to removal.
				Assert.Equal("OnClickFriendKill", town.buttonFriendRequest.functionName);
				// The Map holds one child per object in Ren's server data.
				Assert.Equal(game.Server.Read(Ren, p => p.objects.Count), GameObject.Find("Scene_FriendTown/Map").transform.childCount);
				MapObject planter = Map.GetMapObjectFromType(MapObjectInfo.Type.Planter).Single();
				Assert.Equal(MapObjectPutList.State.GrowFlower, planter.state);
				Assert.NotNull(planter.GetComponentInChildren<FriendMagicWateringCan>());
				// Entering the town records the visit to Ren in the save data.
				Assert.True(SaveDataManager.SaveData.friendVisit.IsVisit(Ren));

				uint pieces = game.Server.Read(Ren, p => p.ticket_piece);
				// The tap is aimed by putting the last touch position on the planter's screen
				// point, computed with the camera for layer 9.
				Camera camera = UICamera.FindCameraForLayer(9).cachedCamera;
				Vector3 screen = camera.WorldToScreenPoint(planter.transform.position);
				UICamera.lastTouchPosition = new Vector2(screen.x, screen.y);
				Assert.True(Player.Tap("FriendWatering"));
				game.WaitScene("Scene_Title");
				// The tap bonus is counted on Hana's link to Ren and pays Ren ticket pieces.
				Assert.Equal(1, game.Server.Read(Hana, p => p.Friend(Ren).send_tap_count));
				Assert.True(game.Server.Read(Ren, p => p.ticket_piece) > pieces);
			}
		}

		[Fact]
		public void OnceTappedTodayNoWateringCanShowsAndTooFewTicketsRefuseATicketPresentBeforeAnyRequest()
		{
			using (TestGame game = new TestGame())
			{
				// A tap time of now marks today's tap as spent, so the planter gets no watering
				// can; zero tickets make the 3-ticket present unaffordable.
				game.Server.Read(Hana, p => p.Friend(Ren).last_tap_time = GameServerStub::GameServer.Call.Now);
				game.Server.Read(Hana, p => p.ticket = 0);
				EnterFriendTown(game, "uuid-hana", Ren);
				Assert.Null(Map.GetMapObjectFromType(MapObjectInfo.Type.Planter).Single().GetComponentInChildren<FriendMagicWateringCan>());

				Assert.True(Player.Send("Scene_FriendTown", "OnClickPresent"));
				Player.Frame();
				// The item priced 3 is the ticket present, the same one the present theories pay
				// for with tickets.
				FriendSendPresentItem ticketItem = GameObject.Find("Scene_FriendTown").GetComponentsInChildren<FriendSendPresentItem>().Single(i => i.label.Text == "3");
				ticketItem.gameObject.SendMessage("OnClickItem");
				Player.Frame();
				Assert.Contains("チケットが足りません。", Player.Screen());
				Assert.True(Player.Tap("Popup_Ok(Clone)/ButtonMessage"));
				Player.Wait(1f);
				Assert.Equal("Scene_FriendTown", Application.loadedLevelName);
				// Neither a present nor a tap bonus was requested.
				Assert.Equal(0, CallCount(game, "payment_friend_present") + CallCount(game, "friend_tap_bonus"));
			}
		}

		/// <summary>
		/// Each row gives the price label, the API, Hana's coins and tickets afterwards, and the
		/// money and tickets in Ren's new present. The rows imply 1500 coins and 4 tickets at the
		/// start: 1500 - 100 = 1400 for the coin present and 4 - 3 = 1 for the ticket present, with
		/// the other currency unchanged.
		/// </summary>
		[Theory]
		[InlineData("100", "buy_friend_present", 1400u, 4u, 100, 0)]
		[InlineData("3", "payment_friend_present", 1500u, 1u, 0, 1)]
		public void APresentForCoinsOrTicketsIsPaidAndReachesTheFriendsPresentBox(string price, string api, uint money, uint tickets, long sentMoney, long sentTickets)
		{
			using (TestGame game = new TestGame())
			{
				EnterFriendTown(game, "uuid-hana", Ren);
				int presents = game.Server.Read(Ren, p => p.presents.Count);
				SendPresent(price);
				game.WaitScene("Scene_Title");
				Assert.Equal(1, CallCount(game, api));
				Assert.Equal(money, game.Server.Read(Hana, p => p.money));
				Assert.Equal(tickets, game.Server.Read(Hana, p => p.ticket));
				Assert.Equal(presents + 1, game.Server.Read(Ren, p => p.presents.Count));
				// The newest present in Ren's box carries what was paid, and Hana's id as its
				// sender.
				Assert.Equal(sentMoney, game.Server.Read(Ren, p => (long)p.presents.Last().get_money));
				Assert.Equal(sentTickets, game.Server.Read(Ren, p => (long)p.presents.Last().get_ticket));
				Assert.Equal(Hana, game.Server.Read(Ren, p => p.presents.Last().target_player_id));
			}
		}

		[Theory]
		[InlineData("100", "buy_friend_present")]
		[InlineData("3", "payment_friend_present")]
		public void APresentTheServerRefusesTakesNoCoinsOrTicketsFromTheClient(string price, string api)
		{
			using (TestGame game = new TestGame())
			{
				EnterFriendTown(game, "uuid-hana", Ren);
				// The client's values are read before the server's currencies are zeroed, so the
				// server refuses a payment the client still believes it can make.
				uint money = GameDataManager.PlayerInfo.money, tickets = GameDataManager.PlayerInfo.total_ticket;
				game.Server.Read(Hana, p => p.money = 0);
				game.Server.Read(Hana, p => p.ticket = 0);
				SendPresent(price);
				game.WaitScene("Scene_Title");
				Assert.Equal(1, CallCount(game, api));
				// The refused answer leaves the client's coins and tickets as they were.
				Assert.Equal(money, GameDataManager.PlayerInfo.money);
				Assert.Equal(tickets, GameDataManager.PlayerInfo.total_ticket);
			}
		}

		/// <summary>
		/// Each row gives the visited friend, the handler the button must be wired to, the API it
		/// calls, and Hana's link status afterwards: 1 applied, 3 accepted, 0 removed.
		/// </summary>
		[Theory]
		[InlineData("uuid-hana", Sora, "OnClickFriendRequest", "friend_application", 1)]
		[InlineData("uuid-hana", Mio, "OnClickFriendOk", "friend_ok", 3)]
		[InlineData("uuid-hana", Ren, "OnClickFriendKill", "friend_kill", 0)]
		public void TheTownsFriendButtonAppliesAcceptsOrRemovesAtTheServer(string uuid, uint friend, string button, string api, byte status)
		{
			using (TestGame game = new TestGame())
			{
				EnterFriendTown(game, uuid, friend);
				// The button's handler is chosen from the current link before any tap.
				Assert.Equal(button, Town().buttonFriendRequest.functionName);
				Assert.True(Player.Tap("ButtonFriendRequest"));
				Player.Frame();
				Assert.True(Player.Tap("Popup_YesNo(Clone)/YesButtonMessage"));
				game.WaitScene("Scene_Title");
				Assert.Equal(1, CallCount(game, api));
				Assert.Equal(status, Link(game, Hana, friend));
			}
		}

		[Fact]
		public void TheTownsFriendButtonTellsAPlayerWhoseRequestIsPendingThatSheAlreadyAsked()
		{
			using (TestGame game = new TestGame())
			{
				EnterFriendTown(game, "uuid-mio", Hana);
				Assert.True(Player.Tap("ButtonFriendRequest"));
				Player.Frame();
				// Mio's pending request to Hana brings a notice instead of a new request, and the
				// link stays at 1.
				Assert.Contains("Hanaさんにはすでにフレンド申請しています。", Player.Screen());
				Assert.Equal(1, Link(game, Mio, Hana));
			}
		}

		[Fact]
		public void AFullListRefusesAFriendRequestBeforeAnyRequest()
		{
			using (TestGame game = new TestGame())
			{
				game.Server.Read(Hana, p =>
				{
					// Adds links with ids counting up from 2000 until Hana holds exactly 50
					// entries; if she already holds 50 or more, nothing is added.
					for (uint id = 2000; p.friends.Count < 50; id++)
					{
						p.friends.Add(new GameServerStub::GameServer.FriendLink { player_id = id, status = 3 });
					}
					return 0;
				});
				EnterFriendTown(game, "uuid-hana", Sora);
				// With the list full, the check happens on the client, so the popup shows and
				// friend_application is never logged.
				Assert.True(Player.Send("Scene_FriendTown", "OnClickFriendRequest"));
				Player.Frame();
				Assert.Contains("フレンドがいっぱいです。", Player.Screen());
				Assert.True(Player.Tap("Popup_Ok(Clone)/ButtonMessage"));
				Player.Wait(1f);
				Assert.Equal("Scene_FriendTown", Application.loadedLevelName);
				Assert.Equal(0, CallCount(game, "friend_application"));
			}
		}

		[Fact]
		public void GameCenterFriendSyncStopsAtTheSignInAndAsksTheServerNothing()
		{
			using (TestGame game = new TestGame())
			{
				game.EnterWithGameData("uuid-hana", "Scene_FriendList");
				Player.Frame();
				int calls = game.Server.Calls.Length;
				Assert.True(Player.Send("Scene_FriendList", "OnClickGameCenter"));
				Player.Frame();
				Assert.Contains("Game Centerにログインしていません。\nログインしてから再度お試しください。", Player.Screen());
				Assert.True(Player.Tap("Popup_Ok(Clone)/ButtonMessage"));
				// Waits for the Game Center helper object to be destroyed before checking that
				// nothing followed it.
				game.RunUntil(() => GameObject.Find("TALRORAGameCenter") == null, 5f, "the Game Center request's end");
				Assert.DoesNotContain("フレンドリストを更新しました。", Player.Screen());
				Assert.True(UICamera.allowInput);
				Player.Wait(1f);
				Assert.Equal("Scene_FriendList", Application.loadedLevelName);
				Assert.Equal(calls, game.Server.Calls.Length);
				// The failed sync wrote no friend entry into the save data.
				Assert.Null(SaveDataManager.SaveData.friendList.getFriendInfo(0));
			}
		}

		[Fact]
		public void WhileTheServiceIsClosedAPauseSchedulesNothingAndBehindTheCheckTheTimersAreScheduled()
		{
			using (TestGame game = new TestGame())
			{
				game.EnterWithGameData("uuid-hana", "Scene_FriendList");
				// One notification is presented first, so the pause can be seen resetting the
				// count.
				NotificationServices.CancelAllLocalNotifications();
				NotificationServices.PresentLocalNotificationNow(new LocalNotification());
				// While the service is closed, the pause leaves no scheduled notification and
				// resets the count to zero.
				Assert.True(Player.Send("ApplicatinEventsBridge", "OnApplicationPause", "true"));
				Assert.Empty(NotificationServices.scheduledLocalNotifications);
				Assert.Equal(0, NotificationServices.localNotificationCount);

				// Called directly, the scheduler queues seven alerts: a bloom, a finished
				// building, then five reminders.
				Assert.True(Player.Send("ApplicatinEventsBridge", "PushLocalNotification"));
				LocalNotification[] scheduled = NotificationServices.scheduledLocalNotifications;
				Assert.Equal(new[] { "お花が咲きました！", "建物が完成しました！見に来てね。" }.Concat(Enumerable.Repeat("町のみんなが待っています。", 5)),
					scheduled.Select(n => n.alertBody));
				Assert.All(scheduled, n => Assert.Equal("遊ぶ", n.alertAction));
				// The first alert fires about 400 to 600 seconds from now, and the seventh about
				// 14 days out.
				Assert.InRange((scheduled[0].fireDate - System.DateTime.Now).TotalSeconds, 400, 600);
				Assert.InRange((scheduled[6].fireDate - System.DateTime.Now).TotalDays, 13.9, 14.1);

				// This PlayerPrefs key turns scheduling off; it is deleted afterwards so later
				// tests start with notifications on.
				PlayerPrefs.SetInt("NortificationDisable", 1);
				Assert.True(Player.Send("ApplicatinEventsBridge", "PushLocalNotification"));
				Assert.Empty(NotificationServices.scheduledLocalNotifications);
				PlayerPrefs.DeleteKey("NortificationDisable");
			}
		}

		[Fact]
		public void TheGameDataLoaderSendsTheEmptyPushToken()
		{
			using (TestGame game = new TestGame())
			{
				game.EnterWithGameData("uuid-hana", "Scene_FriendList");
				// A non-empty token on the server shows that the update really overwrote it.
				game.Server.Read(Hana, p => p.device_token = "old");
				TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_LoadingGameData");
				game.WaitScene("Scene_LoadingGameData");
				((Loading_GameData)Object.FindObjectOfType(typeof(Loading_GameData))).enabled = false;
				Assert.True(Player.Send("Scene_LoadingGameData", "ReqUpdateDeviceToken"));
				game.WaitScene("Scene_Title");
				// The server now holds an empty token with push notifications turned on.
				Assert.Equal(string.Empty, game.Server.Read(Hana, p => p.device_token));
				Assert.Equal(1, game.Server.Read(Hana, p => p.is_push_notification));
			}
		}
	}
}
