/*
 * Tests for the start path. Each test builds a TestGame, which starts the local server stub, sets
 * up a fresh data folder and resets the client's statics. The test then drives the game through
 * Player taps and sends. It checks the client (scenes, labels, PlayerPrefs, files, caches) and the
 * server's state read through Server.Read. Most tests go behind the end-of-service check: Loading
 * is disabled and its coroutines are sent by hand. In these tests a login answer is refused and
 * the game ends back at Scene_Title, so the server's state shows what the request did.
 */
extern alias GameServerStub;

using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Talrora;
using Talrora.Net;
using UnityEngine;
using Xunit;

namespace Talrora.Tests
{
	/// <summary>
	/// The start path: boot, loading, title, options, registration, game data, re-login.
	/// </summary>
	public class StartTests
	{
		/// <summary>Before any download, Boot's Localization holds the shipped texts in the device's language: the start button
		/// opens the end-of-service notice, the options show their labels.</summary>
		[Fact]
		public void BootKeepsThePersistentObjectsAndTheClosedServiceEndsAtTheTitleWithTheShippedTexts()
		{
			// Each test owns its TestGame inside a using, so the stub server is disposed and the
			// data folder deleted even when an assertion throws.
			using (TestGame game = new TestGame())
			{
				// Boot runs with the end-of-service check left on, so the loading scene hands over
				// to the title without downloading anything.
				game.BootToTitle();
				Assert.NotNull(GameObject.Find("TalroraApp"));
				Assert.True(TalroraApp.SharedInstance.IsInitialized);
				// Scene_Loading's root object is gone once the title has loaded, while TalroraApp
				// stays across scenes.
				Assert.Null(GameObject.Find("Scene_Loading"));

				// The title counts as ready only once its Announcement object exists and UICamera
				// allows input; taps are sent only after that.
				game.RunUntil(() => GameObject.Find("Announcement") != null && UICamera.allowInput, 10f, "the title's fade-in");
				Assert.True(Player.Tap("ButtonStart"));
				// Player.OpenedURLs records each URL the game opened, so the start button is
				// checked by the last entry rather than by a login.
				Assert.Equal("https://appinfo.newsportal.example/close/", Player.OpenedURLs.Last());
				Assert.True(Player.Tap("ButtonOption"));
				game.WaitScene("Scene_Option");
				game.RunUntil(() => UICamera.allowInput, 10f, "the options");
				Option option = (Option)Object.FindObjectOfType(typeof(Option));
				// No download has run, so these labels come from the shipped Localization in the
				// device language.
				Assert.Equal(("Twitter連携", "データの再ダウンロード"), (option.labelTwitter.Text, option.labelRedownload.Text));
			}
		}

		/// <summary>
		/// DownloadBehindCheck sends StartDownload and DispLoading itself, so the download runs
		/// even though the check is disabled.
		/// </summary>
		[Fact]
		public void DownloadBehindTheCheckCachesTheBundlesAndLoadsTheMasterData()
		{
			using (TestGame game = new TestGame())
			{
				game.DownloadBehindCheck();
				TemplateDataManager templates = (TemplateDataManager)TalroraApp.SharedInstance.ItemTemplateManager;
				// The NG-word table is read back from the loaded master data, and "admin" is one
				// of its rows.
				Assert.Contains(templates.Get<tm_ng_word_text>().items, row => row.ng_word == "admin");
				// The version file and the table's JSON are both cached on disk under the paths
				// the game computes.
				Assert.True(File.Exists(TalroraApp.SharedInstance.VersionManager.VersionPath));
				Assert.True(File.Exists(Path.Combine(templates.LocalDirectory, "tm_ng_word_text.json")));
				// The API server named in the downloaded version data is the stub's own BaseUrl.
				Assert.Equal(game.Server.BaseUrl, TalroraApp.SharedInstance.VersionManager.GetApiServer());
			}
		}
		[Fact]
		public void WithTheServerDownTheDownloadRetriesShowsTheErrorAndItsOkTriesAgain()
		{
			using (TestGame game = new TestGame())
			{
				// A device that has started before holds its UUID (on the very first start the debug report of the failed
				// download is sent without one, and its EscapeURL(null) stops the request queue: see the report).
				KeyChainBinding.SetItem(ClientDefine.UuidKey, "uuid-hana");
				// The port is read before disposing so a second server can be started on the same
				// address later, where the retry will find it.
				int port = new System.Uri(game.Server.BaseUrl).Port;
				game.Server.Dispose();
				SendDownload(game);
				// With no server the download fails, and the dialog shows the message with the
				// code (404); the scene stays at Scene_Loading.
				Assert.Equal("データの取得に失敗しました。\n再度お試しください。\n(404)", DialogText(game));
				Assert.Equal("Scene_Loading", Application.loadedLevelName);

				// A new stub on the old port with the repo data is up before OK is tapped, so the
				// retry succeeds and reaches the title.
				using (GameServerStub::GameServer.Server back = GameServerStub::GameServer.Server.Start(port, Path.Combine(TestGame.RepoRoot, "data")))
				{
					Assert.True(Player.Tap("Popup_Ok(Clone)/ButtonMessage"));
					game.WaitScene("Scene_Title");
				}
			}
		}

		[Fact]
		public void WithTheAssetServerDownTheDownloadSaysItCouldNotConnect()
		{
			using (TestGame game = new TestGame())
			{
				// The repo data is copied into a temp folder so version.json can be edited without
				// touching the repo.
				string data = Directory.CreateTempSubdirectory("talrora-data").FullName;
				string from = Path.Combine(TestGame.RepoRoot, "data");
				foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
				{
					string to = Path.Combine(data, Path.GetRelativePath(from, file));
					Directory.CreateDirectory(Path.GetDirectoryName(to));
					File.Copy(file, to);
				}
				string version = Path.Combine(data, "version.json");
				// The text is replaced only where it is exactly "asset_server": "" (empty), which
				// points the asset server at the first stub's URL.
				File.WriteAllText(version, File.ReadAllText(version).Replace("\"asset_server\": \"\"", "\"asset_server\": \"" + game.Server.BaseUrl + "\""));
				// Disposing the first stub leaves the asset URL unreachable while the second stub
				// below still answers the API.
				game.Server.Dispose();
				using (GameServerStub::GameServer.Server api = GameServerStub::GameServer.Server.Start(0, data))
				{
					// This redirects the game's API to the second stub; the next TestGame sets
					// TALRORA_SERVER again for its own server.
					System.Environment.SetEnvironmentVariable("TALRORA_SERVER", api.BaseUrl);
					SendDownload(game);
					// The unreachable asset server gives the cannot-connect message with code (1).
					Assert.Equal("サーバーに接続できませんでした。\n通信環境の良い所で再度お試しください。\n(1)", DialogText(game));
				}
				Directory.Delete(data, true);
			}
		}

		[Fact]
		public void UnderMaintenanceTheLoadingShowsTheMaintenanceWindowAndGoesOnOnceItEnds()
		{
			using (TestGame game = new TestGame())
			{
				// The stub answers as under maintenance, which the loading scene shows as a window
				// with the period.
				game.Server.Maintenance = true;
				SendDownload(game);
				// The two groups capture the start and end of the period on either side of the
				// tilde; the message must match from start to end.
				Match shown = Regex.Match(DialogText(game), @"^下記の時間はメンテナンス中です。\n終了後に再度お試しください。\n\n(.+)~(.+)$");
				Assert.True(shown.Success, DialogText(game));
				// For example, a period from 10:00 to 11:10 gives a TimeSpan of 70 minutes, which
				// is what the stub is expected to announce.
				System.TimeSpan length = System.DateTime.Parse(shown.Groups[2].Value) - System.DateTime.Parse(shown.Groups[1].Value);
				Assert.Equal(70, length.TotalMinutes);
				Assert.Equal("Scene_Loading", Application.loadedLevelName);

				// Maintenance is lifted before OK is tapped, so the retry that the tap starts
				// passes and goes on to the title.
				game.Server.Maintenance = false;
				Assert.True(Player.Tap("Popup_Ok(Clone)/ButtonMessage"));
				game.WaitScene("Scene_Title");
			}
		}

		[Fact]
		public void TheServerLogsTheSeededPlayerInButTheClosedServiceRefusesTheAnswerAndReloadsTheTitle()
		{
			using (TestGame game = new TestGame())
			{
				game.DownloadBehindCheck();
				// Unity's overloaded == makes a destroyed component compare equal to null, so
				// "before == null" detects that the title was reloaded.
				Title before = (Title)Object.FindObjectOfType(typeof(Title));
				game.ClickStartAs("uuid-hana");
				game.RunUntil(() => before == null, 30f, "the title reloaded");
				Assert.Equal("Scene_Title", Application.loadedLevelName);
				// The server gave Hana a session id other than "0", so the login reached it.
				Assert.NotEqual("0", game.Server.Read(1001u, p => p.session_id));
				Assert.Equal(0u, ReqApiBase.CurrentPlayerID);
				// The client dropped the answer: no player id and no login player are kept.
				Assert.Null(GameDataManager.LoginPlayer);
			}
		}

		[Fact]
		public void TheTermsOpenTheWebMenuWhenAcceptedAndAskBeforeLeavingWhenRefused()
		{
			// InEnglish makes the title show the terms first; the variable is cleared again even
			// if the test fails.
			InEnglish(() =>
			{
				using (TestGame game = new TestGame())
				{
					game.DownloadBehindCheck();
					game.RunUntil(() => UICamera.allowInput, 10f, "the terms");
					Assert.StartsWith("Terms of Service\n\n1. These terms apply", GameObject.Find("Scene_Title/Kiyaku/UISysFontLabel").GetComponent<UISysFontLabel>().Text);
					Assert.True(Player.Tap("Kiyaku/ButtonNext"));
					// ButtonNext and ButtonPrevious step the pagination between pages 1 and 2 of
					// 3.
					Assert.Equal("2/3", GameObject.Find("Pagination").GetComponent<UISysFontLabel>().Text);
					Assert.True(Player.Tap("Kiyaku/ButtonPrevious"));
					Assert.Equal("1/3", GameObject.Find("Pagination").GetComponent<UISysFontLabel>().Text);

					Assert.True(Player.Tap("Kiyaku/ButtonDisagree"));
					// One frame lets the disagree tap take effect: the terms close and the yes/no
					// popup appears.
					Player.Frame();
					Assert.Null(GameObject.Find("Scene_Title/Kiyaku"));
					Assert.Equal("You cannot play without agreeing to the terms of service.\nLeave without agreeing?", GameObject.Find("Popup_YesNo(Clone)/Message").GetComponent<UISysFontLabel>().Text);
					// Answering No brings the terms back after a frame.
					Assert.True(Player.Tap("Popup_YesNo(Clone)/NoButtonMessage"));
					Player.Frame();
					Assert.NotNull(GameObject.Find("Scene_Title/Kiyaku"));
					Assert.True(Player.Tap("Kiyaku/ButtonDisagree"));
					Player.Frame();
					Assert.True(Player.Tap("Popup_YesNo(Clone)/YesButtonMessage"));
					// Answering Yes restarts the game at Scene_Boot; the check then sends it on to
					// the title, where the terms show again.
					game.WaitScene("Scene_Boot");

					// Back at the title (the end-of-service check sends the start there), the terms again.
					game.WaitScene("Scene_Title");
					game.RunUntil(() => UICamera.allowInput, 10f, "the terms");
					Assert.True(Player.Tap("Kiyaku/ButtonAgree"));
					// Agreeing stores the button's text under Kiyaku_OK in PlayerPrefs.
					Assert.Equal("I agree", PlayerPrefs.GetString("Kiyaku_OK"));
					WebViewObject web = (WebViewObject)Object.FindObjectOfType(typeof(WebViewObject));
					// Only the part before the query string is compared, so parameters added to
					// the menu URL do not matter.
					Assert.Equal(game.Server.BaseUrl + "/site/web/menu.php", web.Url.Split('?')[0]);
				}
			});
		}

		[Fact]
		public void TappedOptionCheckboxesKeepTheirStateInThePrefsAndLabelsAndTheRedownloadDeletesTheData()
		{
			using (TestGame game = new TestGame())
			{
				game.DownloadBehindCheck();
				game.RunUntil(() => UICamera.allowInput, 10f, "the title");
				Assert.True(Player.Tap("ButtonOption"));
				game.WaitScene("Scene_Option");
				game.RunUntil(() => UICamera.allowInput, 10f, "the options");
				Option option = (Option)Object.FindObjectOfType(typeof(Option));
				// Facebook and Twitter start both unchecked and disabled.
				Assert.False(option.checkboxFacebook.isChecked || option.checkboxFacebook.enabled);
				Assert.False(option.checkboxTwitter.isChecked || option.checkboxTwitter.enabled);
				Assert.Equal("BGM ON|SE ON|通知 ON|お知らせ ON", OptionLabels(option));

				// Each checkbox is tapped once, turning off each setting that starts on; Facebook
				// stays unchecked because it is disabled.
				foreach (string checkbox in new string[] { "Sound", "Se", "PushNotif", "LocalNotif", "Facebook" })
				{
					Assert.True(Player.Tap("Checkbox_" + checkbox));
				}
				// The key names are checked as the game stores them; each is 1 after its checkbox
				// is turned off.
				Assert.Equal("1 1 1", PlayerPrefs.GetInt("BgmDisable") + " " + PlayerPrefs.GetInt("PushNotifDisable") + " " + PlayerPrefs.GetInt("NortificationDisable"));
				Assert.Equal("BGM OFF|SE OFF|通知 OFF|お知らせ OFF", OptionLabels(option));
				Assert.True(SoundPlayer.SharedInstance.BgmObject.AudioSource.mute);
				// SE off is seen as NGUI's sound volume at 0, and BGM off as the BGM source being
				// muted.
				Assert.Equal(0f, NGUITools.soundVolume);
				Assert.False(option.checkboxFacebook.isChecked);

				Assert.True(Player.Tap("ButtonBack"));
				game.WaitScene("Scene_Title");
				// The mute outlives the scene change, since the sound player is kept across
				// scenes.
				Assert.True(SoundPlayer.SharedInstance.BgmObject.AudioSource.mute);
				game.RunUntil(() => UICamera.allowInput, 10f, "the title");
				Assert.True(Player.Tap("ButtonOption"));
				game.WaitScene("Scene_Option");
				// One frame passes before the new scene's Option is looked up and its checkboxes
				// read back from the prefs.
				Player.Frame();
				option = (Option)Object.FindObjectOfType(typeof(Option));
				Assert.False(option.checkboxSound.isChecked);
				Assert.False(option.checkboxSe.isChecked);
				Assert.Equal("BGM OFF|SE OFF|通知 OFF|お知らせ OFF", OptionLabels(option));

				// The version path is taken before the redownload, which deletes the file at that
				// path.
				string version = TalroraApp.SharedInstance.VersionManager.VersionPath;
				Assert.True(File.Exists(version));
				Assert.True(Player.Tap("ButtonRedownload"));
				Player.Frame();
				Assert.True(Player.Tap("Popup_YesNo(Clone)/YesButtonMessage"));
				// After Yes the game restarts at Scene_Boot, with the version file gone and the
				// map bundle folder emptied.
				game.WaitScene("Scene_Boot");
				Assert.False(File.Exists(version));
				Assert.Empty(Directory.GetFiles(ClientDefine.LocalMapAssetBundleDirectory));
			}
		}

		/// <summary>The options' sound, SE, push and local notification labels.</summary>
		static string OptionLabels(Option option)
		{
			// The labels are joined in the order sound, SE, push, local, to match the expected
			// strings.
			return string.Join("|", option.labelSound.Text, option.labelSe.Text, option.labelPushNotif.Text, option.labelLocalNotif.Text);
		}

		[Fact]
		public void NgWordsAreRefusedWholeAndAsPartsOfAName()
		{
			using (TestGame game = new TestGame())
			{
				game.DownloadBehindCheck();
				// The first row of the part-word table is used, so the test follows whatever the
				// data holds.
				string part = ((TemplateDataManager)TalroraApp.SharedInstance.ItemTemplateManager).Get<tm_ng_word_part_text>().items[0].ng_word;
				Assert.True(NickNameController.IsNgWord("admin"));
				// The part word embedded in a longer name is still refused, while "Hana" passes.
				Assert.True(NickNameController.IsNgWord("my" + part + "town"));
				Assert.False(NickNameController.IsNgWord("Hana"));
			}
		}

		[Fact]
		public void ANewPlayerIsCreatedAtTheServerButTheClosedServiceRefusesItsLoginBeforeTheNickName()
		{
			using (TestGame game = new TestGame())
			{
				game.DownloadBehindCheck();
				Title before = (Title)Object.FindObjectOfType(typeof(Title));
				game.ClickStartAs("uuid-new");
				game.RunUntil(() => before == null, 30f, "the title reloaded");
				Assert.Equal("Scene_Title", Application.loadedLevelName);
				// The client read the answer (is_create_player 0 would lead to Scene_NickName), but refused it: no login player.
				roc_login_player answer = (roc_login_player)Talrora.Net.Cache.TalroraNetCache.SharedInstance.Get(ServerClassCode.roc_login_player);
				Assert.Equal(0, answer.is_create_player);
				// On the server the new player exists with uuid-new and is_create_player 0.
				Assert.Equal("uuid-new 0", game.Server.Read(answer.player_id, p => p.uuid + " " + p.is_create_player));
				Assert.Equal(0u, ReqApiBase.CurrentPlayerID);
			}
		}

		[Fact]
		public void TheDataMismatchAsksForBothAccountsButTheRefusedAnswerEndsItBeforeTheChoice()
		{
			using (TestGame game = new TestGame())
			{
				game.DownloadBehindCheck();
				game.RunUntil(() => GameObject.Find("Announcement") != null && UICamera.allowInput, 10f, "the title's fade-in");
				KeyChainBinding.SetItem(ClientDefine.UuidKey, "uuid-hana");
				Title before = (Title)Object.FindObjectOfType(typeof(Title));
				// The SysAlert on the title is taken now; its text staying null later shows the
				// choice dialog never opened.
				SysAlert choice = before.GetComponent<SysAlert>();
				// Game Center is never signed in (gid empty), so the server never answers a login with E_ASSOCIATE_DATAMISMATCH:
				// the branch is sent as ClickStart would after such an answer.
				Assert.True(Player.Send("Scene_Title", "DataMismatch"));
				game.RunUntil(() => before == null, 30f, "the title reloaded");
				roc_player_info deviceData = (roc_player_info)Talrora.Net.Cache.TalroraNetCache.SharedInstance.Get(ServerClassCode.roc_player_info);
				Assert.Equal("Hana", deviceData.player_name);
				// The two-account choice (DATASELECT_000) was never shown.
				Assert.Null(choice.text);
				// Neither REQ_USE_GID nor REQ_USE_UUID was sent: both of Hana's ids stay.
				Assert.Equal("G:1001 uuid-hana", game.Server.Read(1001u, p => p.gid + " " + p.uuid));
			}
		}

		[Fact]
		public void ThePresentCodeScreenRefusesAnEmptyCodeAndSendsAGoodOneForThePlayerItFound()
		{
			InEnglish(() =>
			{
				using (TestGame game = new TestGame())
				{
					game.DownloadBehindCheck();
					// While the service is closed only the accepted terms open the web menu (Title.Start's own opening is behind the
					// check), and the terms are shown outside Japanese.
					game.RunUntil(() => UICamera.allowInput, 10f, "the terms");
					// Agreeing opens the web view, which the next lines drive through CallFromJS.
					Assert.True(Player.Tap("Kiyaku/ButtonAgree"));
					KeyChainBinding.SetItem(ClientDefine.UuidKey, "uuid-hana");
					WebViewObject web = (WebViewObject)Object.FindObjectOfType(typeof(WebViewObject));
					// Calling from the page with the present_code URL opens the PresentCode
					// screen.
					web.CallFromJS(game.Server.BaseUrl + "/site/web/present_code.php");
					PresentCode screen = (PresentCode)Object.FindObjectOfType(typeof(PresentCode));
					Assert.True(Player.Send(screen.gameObject.name, "OnClickOK"));
					// OK with no code shows the English invalid-code dialog.
					Assert.Equal("Please enter a valid present code.", DialogText(game));
					Assert.True(Player.Tap("Popup_Ok(Clone)/ButtonMessage"));

					// REQ_CHECK_PLAYER_GID_UUID: refused, yet read on (DidLoad parses after the check): the screen takes Hana's id
					// while the title fades out.
					game.RunUntil(() => ReqApiBase.CurrentPlayerID == 1001u, 30f, "the player check");
					// The present count is taken before the code is sent, so the new present can
					// be counted against it.
					int presents = game.Server.Read(1001u, p => p.presents.Count);
					screen.labelPresentCode.Text = "TALRORA2014";
					Assert.True(Player.Send(screen.gameObject.name, "OnClickOK"));
					game.RunUntil(() => screen == null && Application.loadedLevelName == "Scene_Title", 30f, "the title reloaded");
					game.RunUntil(() => game.Server.Read(1001u, p => p.presents.Count) == presents + 1, 30f, "the code's present");
					// The newest present on the server carries 3 tickets for this code.
					Assert.Equal(3, game.Server.Read(1001u, p => p.presents[p.presents.Count - 1].get_ticket));
				}
			});
		}

		[Fact]
		public void TheNickNameRefusesAnEmptyNameAndAnNgWordAndSendsAGoodOne()
		{
			using (TestGame game = new TestGame())
			{
				game.EnterWithGameData("uuid-new", "Scene_NickName");
				// is_create_player 0 marks a player without a name, which is why this player is
				// taken to Scene_NickName.
				Assert.Equal(0, GameDataManager.LoginPlayer.is_create_player);
				uint newPlayer = ReqApiBase.CurrentPlayerID;
				NickNameController form = (NickNameController)Object.FindObjectOfType(typeof(NickNameController));
				game.RunUntil(() => UICamera.allowInput, 10f, "the nickname form");

				Assert.True(Player.Send(form.gameObject.name, "OnClickOK"));
				// An empty name is refused on the client with the enter-a-name message.
				Assert.Equal("名前を入力してください。", DialogText(game));
				Assert.True(Player.Tap("Popup_Ok(Clone)/ButtonMessage"));

				form.inputName.text = "admin";
				Assert.True(Player.Send(form.gameObject.name, "OnClickOK"));
				Player.Frame();
				// An NG word still gets the yes/no confirmation first, and is refused only after
				// Yes.
				Assert.True(Player.Tap("Popup_YesNo(Clone)/YesButtonMessage"));
				Assert.Equal("その名前は使えません。", DialogText(game));
				Assert.True(Player.Tap("Popup_Ok(Clone)/ButtonMessage"));
				// The refused name leaves the server's player unnamed, with is_create_player still
				// 0.
				Assert.Equal(0, game.Server.Read(newPlayer, p => p.is_create_player));

				form.inputName.text = "Nana";
				Assert.True(Player.Send(form.gameObject.name, "OnClickOK"));
				Player.Frame();
				Assert.True(Player.Tap("Popup_YesNo(Clone)/YesButtonMessage"));
				game.WaitScene("Scene_Title");
				// A good name reaches the server, which stores it and sets is_create_player to 1.
				Assert.Equal("Nana 1", game.Server.Read(newPlayer, p => p.player_name + " " + p.is_create_player));
			}
		}

		[Fact]
		public void LoadingTheGameDataAsksTheServerButTheFirstAnswerIsRefused()
		{
			using (TestGame game = new TestGame())
			{
				game.EnterWithGameData("uuid-hana", "Scene_LoadingGameData");
				// The helper is found while Scene_LoadingGameData is up; the reference is kept to
				// inspect it after the scene changes.
				game.RunUntil(() => Object.FindObjectOfType(typeof(RequestHelper)) != null, 10f, "the request helper");
				RequestHelper helper = (RequestHelper)Object.FindObjectOfType(typeof(RequestHelper));
				game.WaitScene("Scene_Title");
				Assert.Equal(TalroraNetCommand.REQ_GET_PLAYER_INFO, helper.FailedReq.Command);
				Assert.Equal(ServerResultCode.E_OK, helper.FailedReq.Response.ResultCode);
				Assert.Equal(0, helper.ReqFinishCount);
				// The first request (REQ_GET_PLAYER_INFO) failed on the client although the server
				// answered E_OK, so 0 of 19 requests finished.
				Assert.Equal(19, helper.ReqMaxCount);
				// With the data in place, Loading_GameData would go on to the news: Hana is past the tutorial.
				Assert.True(Scene_News.IsShowNews());
			}
		}

		[Fact]
		public void TheNewsIsSkippedInTheTutorialAndRightAfterItWasShown()
		{
			using (TestGame game = new TestGame())
			{
				game.EnterWithGameData("uuid-sora", "Scene_Title");
				// uuid-sora is the seed player the test expects to be in the tutorial, so no news
				// is shown.
				Assert.False(Scene_News.IsShowNews());
			}
			using (TestGame game = new TestGame())
			{
				game.EnterWithGameData("uuid-hana", "Scene_GameMain");
				// With lastShowNews at the server's time now the news is held back; 60 seconds
				// earlier it shows again. For example, at time 1000000 the value 1000000 gives
				// false and 999940 gives true.
				SaveDataManager.SaveData.lastShowNews = (int)MeldavelMC.Unity.MCSystem.GetUnixTimeServerTime();
				Assert.False(Scene_News.IsShowNews());
				SaveDataManager.SaveData.lastShowNews -= 60;
				Assert.True(Scene_News.IsShowNews());
			}
		}

		[Fact]
		public void AfterALongPauseTheTownGoesToTheReLoginWhoseLoginReachesTheServer()
		{
			using (TestGame game = new TestGame())
			{
				// The title's login (refused) is the last login ReqLoginHelper keeps.
				game.DownloadBehindCheck();
				// This reference detects the title reloading once the refused login ends.
				Title title = (Title)Object.FindObjectOfType(typeof(Title));
				game.ClickStartAs("uuid-hana");
				game.RunUntil(() => title == null, 30f, "the title reloaded");

				game.EnterWithGameData("uuid-hana", "Scene_GameMain");
				((Cockpit)Object.FindObjectOfType(typeof(Cockpit))).enabled = false;
				// The server's login_count is read before the pause so the re-login's login can be
				// counted.
				uint logins = game.Server.Read(1001u, p => p.totals["login_count"]);
				// While paused, the private static lastLoginTime is set to 21600 seconds (six
				// hours) before now. Resuming then sees a long gap and goes to Scene_ReLogin.
				Player.Pause(true);
				typeof(ReqLoginHelper).GetField("lastLoginTime", BindingFlags.NonPublic | BindingFlags.Static)
					.SetValue(null, MeldavelMC.Unity.MCSystem.GetUnixTimeNow() - 21600ul);
				Player.Pause(false);
				game.WaitScene("Scene_ReLogin");
				game.RunUntil(() => Object.FindObjectOfType(typeof(RequestHelper)) != null, 10f, "the re-login's request helper");
				RequestHelper helper = (RequestHelper)Object.FindObjectOfType(typeof(RequestHelper));
				game.WaitScene("Scene_Title");
				// The re-login's login reached the server: login_count rose by one.
				Assert.Equal(logins + 1, game.Server.Read(1001u, p => p.totals["login_count"]));
				// The login's answer was refused: the game data were never asked for again.
				Assert.False(helper.IsBlocking);
				// ReqFinishCount 0 shows no later request finished.
				Assert.Equal(0, helper.ReqFinishCount);
			}
		}

		/// <summary>Runs the test with the device language English (the title shows the terms first).</summary>
		private static void InEnglish(System.Action test)
		{
			// Setting the variable to null afterwards removes it, so later tests get the default
			// device language again.
			System.Environment.SetEnvironmentVariable("TALRORA_LANGUAGE", "en");
			try
			{
				test();
			}
			finally
			{
				System.Environment.SetEnvironmentVariable("TALRORA_LANGUAGE", null);
			}
		}

		/// <summary>Boot to Scene_Loading behind the check and send the download.</summary>
		private static void SendDownload(TestGame game)
		{
			// The coroutines are sent right away, with the check disabled by ToLoadingBehindCheck.
			game.ToLoadingBehindCheck();
			Assert.True(Player.Send("Scene_Loading", "StartDownload"));
			Assert.True(Player.Send("Scene_Loading", "DispLoading"));
		}

		/// <summary>Waits for the OK dialog and reads its message.</summary>
		private static string DialogText(TestGame game)
		{
			// Up to 120 seconds are allowed, since the dialog comes only after the download's
			// retries give up.
			game.RunUntil(() => GameObject.Find("Popup_Ok(Clone)") != null, 120f, "the dialog");
			// Its Start (next frame) allows input for its button; a fade still running may hold it a little longer.
			game.RunUntil(() => UICamera.allowInput, 10f, "the dialog's input");
			return GameObject.Find("Popup_Ok(Clone)/Message").GetComponent<UISysFontLabel>().Text;
		}
	}
}
