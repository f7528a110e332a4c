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

				using (GameServer.Server back = GameServer.Server.Start(port, Path.Combine(TestGame.RepoRoot, "data")))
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
				using (GameServer.Server api = GameServer.Server.Start(0, data))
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
