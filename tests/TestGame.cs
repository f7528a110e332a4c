using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Talrora.Tests
{
	/// <summary>
	/// One run of the game for a test: the server's stand-in on 127.0.0.1, a fresh data folder, the scene list and the player.
	/// </summary>
	public sealed class TestGame : IDisposable
	{
		public static readonly string RepoRoot = FindRepoRoot();

		public GameServer.Server Server { get; private set; }
		public string DataDir { get; private set; }

		public TestGame()
		{
			Server = GameServer.Server.Start(0, Path.Combine(RepoRoot, "data"));
			DataDir = Directory.CreateTempSubdirectory("talrora-test").FullName;
			Environment.SetEnvironmentVariable("TALRORA_SERVER", Server.BaseUrl);
			Environment.SetEnvironmentVariable("TALRORA_DATA", DataDir);
			Player.Reset();
			Game.Scenes.Register();
		}

		/// <summary>Runs frames until the condition holds; fails the test after that much game time.</summary>
		public void RunUntil(Func<bool> cond, float seconds = 60f, string what = "condition")
		{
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

		public void Dispose()
		{
			Player.Reset();
			Server.Dispose();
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
			for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
			{
				if (File.Exists(Path.Combine(dir.FullName, "Talrora.slnx")))
				{
					return dir.FullName;
				}
			}
			throw new DirectoryNotFoundException("Talrora.slnx not found above " + AppContext.BaseDirectory);
		}
	}
}
