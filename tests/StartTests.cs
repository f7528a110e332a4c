using System.IO;
using System.Linq;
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
	}
}
