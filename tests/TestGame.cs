extern alias GameServerStub;

using System;
using System.IO;
using System.Reflection;
using Talrora;
using UnityEngine;
using Xunit;

namespace Talrora.Tests
{
	/// <summary>
	/// One run of the game for a test: the server's stand-in on 127.0.0.1, a fresh data folder, the scene list and the player.
	/// </summary>
	public sealed class TestGame : IDisposable
	{
		/// <summary>
		/// Searched for once per test process.
		/// </summary>
		public static readonly string RepoRoot = FindRepoRoot();

		public GameServerStub::GameServer.Server Server { get; private set; }
		public string DataDir { get; private set; }

		public TestGame()
		{
			// Port 0 lets the system pick a free port; BaseUrl gives the one taken.
			Server = GameServerStub::GameServer.Server.Start(0, Path.Combine(RepoRoot, "data"));
			// One folder per process, emptied for each game: paths the game keeps in statics (SaveDataManager's) stay valid.
			DataDir = Path.Combine(Path.GetTempPath(), "talrora-test-" + Environment.ProcessId);
			// Leftovers from an earlier game in this process are removed first.
			if (Directory.Exists(DataDir))
			{
				Directory.Delete(DataDir, true);
			}
			Directory.CreateDirectory(DataDir);
			// The game reads its server and data folder from these variables, so they are set
			// before it is reset.
			Environment.SetEnvironmentVariable("TALRORA_SERVER", Server.BaseUrl);
			Environment.SetEnvironmentVariable("TALRORA_DATA", DataDir);
			// PlayerPrefs keep the folder's settings in memory: the same folder, emptied, starts with none.
			PlayerPrefs.DeleteAll();
			Player.Reset();
			Game.Scenes.Register();
			// A fresh process: no answer of an earlier test's login (session id, player id) is left in the client.
			Talrora.Net.Cache.TalroraNetCache.SharedInstance.Clear();
			Talrora.Net.ReqApiBase.CurrentPlayerID = 0;
			// Nor an earlier test's game data: GameDataManager keeps it in statics, which a fresh process starts without.
			foreach (PropertyInfo data in typeof(GameDataManager).GetProperties(BindingFlags.Static | BindingFlags.Public))
			{
				// Only reference-type properties with a setter are nulled; value types keep
				// whatever an earlier test left.
				if (!data.PropertyType.IsValueType && data.SetMethod != null)
				{
					data.SetValue(null, null);
				}
			}
			// Nor an earlier test's save data (the last world chosen...): SaveDataManager keeps it in a static.
			SaveDataManager.Init(0);
			// Nor a map model load left pending by an earlier game (its asset manager reset with the player): it never calls back.
			MapObject.loadingFlag = false;
		}

		/// <summary>Runs frames until the condition holds; fails the test after that much game time.</summary>
		public void RunUntil(Func<bool> cond, float seconds = 60f, string what = "condition")
		{
			// On timeout, the message includes the current screen to show where the game stopped.
			Assert.True(Player.RunUntil(cond, seconds), "timed out waiting for " + what + "\n" + Player.Screen());
		}

		/// <summary>Runs until that scene is loaded.</summary>
		public void WaitScene(string scene, float seconds = 60f)
		{
			RunUntil(() => Application.loadedLevelName == scene, seconds, scene);
		}

		/// <summary>The start command's path: Scene_Boot, then Scene_Loading, where the end-of-service check sends it to Scene_Title.</summary>
		public void BootToTitle()
		{
			Player.Start("Scene_Boot");
			WaitScene("Scene_Title");
		}

		/// <summary>Behind the end-of-service check: Boot, then Scene_Loading with Loading disabled before its Start, and the
		/// coroutines the check guards sent to it (StartDownload, DispLoading); ends at Scene_Title with the master data loaded.</summary>
		public void DownloadBehindCheck()
		{
			ToLoadingBehindCheck();
			Assert.True(Player.Send("Scene_Loading", "StartDownload"));
			Assert.True(Player.Send("Scene_Loading", "DispLoading"));
			WaitScene("Scene_Title");
		}

		/// <summary>Boot to Scene_Loading, whose Loading is disabled before its Start runs; the rest of Start's set-up, nothing sent yet.</summary>
		public void ToLoadingBehindCheck()
		{
			Player.Start("Scene_Boot");
			WaitScene("Scene_Loading");
			((Loading)UnityEngine.Object.FindObjectOfType(typeof(Loading))).enabled = false;
			// What Loading.Start does after the check, before it starts the download.
			MeldavelMC.Unity.MCNetConnection.LastError = string.Empty;
			UICamera.allowInput = true;
		}

		/// <summary>At the title, once its fade-in is done: sets the keychain UUID the login reads and sends Title.ClickStart.</summary>
		public void ClickStartAs(string uuid)
		{
			KeyChainBinding.SetItem(ClientDefine.UuidKey, uuid);
			Title title = (Title)UnityEngine.Object.FindObjectOfType(typeof(Title));
			// The fade-in wait applies only to a live, enabled Title; otherwise ClickStart is sent
			// at once.
			if (title != null && title.enabled)
			{
				RunUntil(() => GameObject.Find("Announcement") != null && UICamera.allowInput, 10f, "the title's fade-in");
			}
			Assert.True(Player.Send("Scene_Title", "ClickStart"));
		}

		public void Dispose()
		{
			Player.Reset();
			Server.Dispose();
			// A file still held open leaves the folder behind; the next TestGame in this process
			// deletes it before starting.
			try
			{
				Directory.Delete(DataDir, true);
			}
			catch (IOException)
			{
			}
		}

		private static string FindRepoRoot()
		{
			// Walks up from the build output until the folder holding Talrora.slnx.
			for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
			{
				if (File.Exists(Path.Combine(dir.FullName, "Talrora.slnx")))
				{
					return dir.FullName;
				}
			}
			// Fails with the start path when no parent folder holds the solution.
			throw new DirectoryNotFoundException("Talrora.slnx not found above " + AppContext.BaseDirectory);
		}
	}
}
