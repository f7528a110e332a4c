extern alias GameServerStub;

using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Talrora;
using Talrora.Net;
using UnityEngine;
using Xunit;

namespace Talrora.Tests
{
	/// <summary>
	/// Issue 5's start path (J1-J10, J45): boot, loading, title, options, registration, game data, re-login.
	/// </summary>
	public class StartTests
	{
		[Fact]
		public void BootKeepsThePersistentObjectsAndTheClosedServiceEndsAtTheTitle()
		{
			using (TestGame game = new TestGame())
			{
				game.BootToTitle();
				Assert.NotNull(GameObject.Find("TalroraApp"));
				Assert.True(TalroraApp.SharedInstance.IsInitialized);
				Assert.Null(GameObject.Find("Scene_Loading"));
			}
		}

		[Fact]
		public void DownloadBehindTheCheckCachesTheBundlesAndLoadsTheMasterData()
		{
			using (TestGame game = new TestGame())
			{
				game.DownloadBehindCheck();
				TemplateDataManager templates = (TemplateDataManager)TalroraApp.SharedInstance.ItemTemplateManager;
				Assert.Contains(templates.Get<tm_ng_word_text>().items, row => row.ng_word == "admin");
				Assert.True(File.Exists(TalroraApp.SharedInstance.VersionManager.VersionPath));
				Assert.True(File.Exists(Path.Combine(templates.LocalDirectory, "tm_ng_word_text.json")));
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
				int port = new System.Uri(game.Server.BaseUrl).Port;
				game.Server.Dispose();
				SendDownload(game);
				Assert.Equal("CONNECTION_ERROR_003\n(404)", DialogText(game));
				Assert.Equal("Scene_Loading", Application.loadedLevelName);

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
				string data = Directory.CreateTempSubdirectory("talrora-data").FullName;
				string from = Path.Combine(TestGame.RepoRoot, "data");
				foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
				{
					string to = Path.Combine(data, Path.GetRelativePath(from, file));
					Directory.CreateDirectory(Path.GetDirectoryName(to));
					File.Copy(file, to);
				}
				string version = Path.Combine(data, "version.json");
				File.WriteAllText(version, File.ReadAllText(version).Replace("\"asset_server\": \"\"", "\"asset_server\": \"" + game.Server.BaseUrl + "\""));
				game.Server.Dispose();
				using (GameServerStub::GameServer.Server api = GameServerStub::GameServer.Server.Start(0, data))
				{
					System.Environment.SetEnvironmentVariable("TALRORA_SERVER", api.BaseUrl);
					SendDownload(game);
					Assert.Equal("CONNECTION_ERROR_002\n(1)", DialogText(game));
				}
				Directory.Delete(data, true);
			}
		}

		[Fact]
		public void UnderMaintenanceTheLoadingShowsTheMaintenanceWindowAndGoesOnOnceItEnds()
		{
			using (TestGame game = new TestGame())
			{
				game.Server.Maintenance = true;
				SendDownload(game);
				Match shown = Regex.Match(DialogText(game), @"^CONNECTION_ERROR_011\n\n(.+)~(.+)$");
				Assert.True(shown.Success, DialogText(game));
				System.TimeSpan length = System.DateTime.Parse(shown.Groups[2].Value) - System.DateTime.Parse(shown.Groups[1].Value);
				Assert.Equal(70, length.TotalMinutes);
				Assert.Equal("Scene_Loading", Application.loadedLevelName);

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
				Title before = (Title)Object.FindObjectOfType(typeof(Title));
				game.ClickStartAs("uuid-hana");
				game.RunUntil(() => before == null, 30f, "the title reloaded");
				Assert.Equal("Scene_Title", Application.loadedLevelName);
				Assert.NotEqual("0", game.Server.Read(1001u, p => p.session_id));
				Assert.Equal(0u, ReqApiBase.CurrentPlayerID);
				Assert.Null(GameDataManager.LoginPlayer);
			}
		}

		[Fact]
		public void TheTermsOpenTheWebMenuWhenAcceptedAndAskBeforeLeavingWhenRefused()
		{
			System.Environment.SetEnvironmentVariable("TALRORA_LANGUAGE", "en");
			try
			{
				using (TestGame game = new TestGame())
				{
					game.DownloadBehindCheck();
					game.RunUntil(() => UICamera.allowInput, 10f, "the terms");
					Assert.Equal(Localization.instance.Get("TITLE_010"), GameObject.Find("Scene_Title/Kiyaku/UISysFontLabel").GetComponent<UISysFontLabel>().Text);
					Assert.True(Player.Send("Scene_Title", "PaginateForward"));
					Assert.Equal("2/3", GameObject.Find("Pagination").GetComponent<UISysFontLabel>().Text);

					Assert.True(Player.Send("Scene_Title", "Kiyaku_No"));
					Player.Frame();
					Assert.Null(GameObject.Find("Scene_Title/Kiyaku"));
					Assert.Equal(Localization.instance.Get("TITLE_013"), GameObject.Find("Popup_YesNo(Clone)/Message").GetComponent<UISysFontLabel>().Text);
					Assert.True(Player.Tap("Popup_YesNo(Clone)/NoButtonMessage"));
					Player.Frame();
					Assert.NotNull(GameObject.Find("Scene_Title/Kiyaku"));

					Assert.True(Player.Send("Scene_Title", "Kiyaku_Ok"));
					Assert.Equal(Localization.instance.Get("TITLE_007"), PlayerPrefs.GetString("Kiyaku_OK"));
					WebViewObject web = (WebViewObject)Object.FindObjectOfType(typeof(WebViewObject));
					Assert.Equal(game.Server.BaseUrl + "/site/web/menu.php", web.Url.Split('?')[0]);

					Assert.True(Player.Send("Scene_Title", "Kiyaku_No"));
					Player.Frame();
					Assert.True(Player.Tap("Popup_YesNo(Clone)/YesButtonMessage"));
					game.WaitScene("Scene_Boot");
				}
			}
			finally
			{
				System.Environment.SetEnvironmentVariable("TALRORA_LANGUAGE", null);
			}
		}

		[Fact]
		public void OptionsKeepSoundAndSeInThePrefsAndTheRedownloadDeletesTheData()
		{
			using (TestGame game = new TestGame())
			{
				game.DownloadBehindCheck();
				game.RunUntil(() => UICamera.allowInput, 10f, "the title");
				Assert.True(Player.Send("Scene_Title", "OnClickOption"));
				game.WaitScene("Scene_Option");
				game.RunUntil(() => UICamera.allowInput, 10f, "the options");
				Option option = (Option)Object.FindObjectOfType(typeof(Option));
				Assert.False(option.checkboxFacebook.isChecked || option.checkboxFacebook.enabled);
				Assert.False(option.checkboxTwitter.isChecked || option.checkboxTwitter.enabled);

				Assert.True(Player.Send("Scene_Option", "OnActivateSound", "false"));
				Assert.True(Player.Send("Scene_Option", "OnActivateSe", "false"));
				Assert.Equal(1, PlayerPrefs.GetInt("BgmDisable"));
				Assert.True(SoundPlayer.SharedInstance.BgmObject.AudioSource.mute);
				Assert.Equal(0f, NGUITools.soundVolume);

				Assert.True(Player.Send("Scene_Option", "OnBack"));
				game.WaitScene("Scene_Title");
				Assert.True(SoundPlayer.SharedInstance.BgmObject.AudioSource.mute);
				game.RunUntil(() => UICamera.allowInput, 10f, "the title");
				Assert.True(Player.Send("Scene_Title", "OnClickOption"));
				game.WaitScene("Scene_Option");
				option = (Option)Object.FindObjectOfType(typeof(Option));
				Assert.False(option.checkboxSound.isChecked);
				Assert.False(option.checkboxSe.isChecked);

				string version = TalroraApp.SharedInstance.VersionManager.VersionPath;
				Assert.True(File.Exists(version));
				Assert.True(Player.Send("Scene_Option", "OnClickRedownload"));
				Player.Frame();
				Assert.True(Player.Tap("Popup_YesNo(Clone)/YesButtonMessage"));
				game.WaitScene("Scene_Boot");
				Assert.False(File.Exists(version));
				Assert.Empty(Directory.GetFiles(ClientDefine.LocalMapAssetBundleDirectory));
			}
		}

		[Fact]
		public void NgWordsAreRefusedWholeAndAsPartsOfAName()
		{
			using (TestGame game = new TestGame())
			{
				game.DownloadBehindCheck();
				string part = ((TemplateDataManager)TalroraApp.SharedInstance.ItemTemplateManager).Get<tm_ng_word_part_text>().items[0].ng_word;
				Assert.True(NickNameController.IsNgWord("admin"));
				Assert.True(NickNameController.IsNgWord("my" + part + "town"));
				Assert.False(NickNameController.IsNgWord("Hana"));
			}
		}

		/// <summary>Boot to Scene_Loading behind the check and send the download.</summary>
		private static void SendDownload(TestGame game)
		{
			game.ToLoadingBehindCheck();
			Assert.True(Player.Send("Scene_Loading", "StartDownload"));
			Assert.True(Player.Send("Scene_Loading", "DispLoading"));
		}

		/// <summary>Waits for the OK dialog and reads its message.</summary>
		private static string DialogText(TestGame game)
		{
			game.RunUntil(() => GameObject.Find("Popup_Ok(Clone)") != null, 120f, "the dialog");
			return GameObject.Find("Popup_Ok(Clone)/Message").GetComponent<UISysFontLabel>().Text;
		}
	}
}
