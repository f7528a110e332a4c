/*
 * Tests Talrora.SceneManager's scene stack on three registered scenes. Setup resets Player,
 * registers a root object for each scene and goes to Scene_A. Each manager call takes effect only
 * after a Player.Frame, so every call is followed by one before the loaded level is checked.
 */
using System.Collections;
using UnityEngine;
using Xunit;

namespace Talrora.Tests
{
	/// <summary>
	/// Talrora.SceneManager's scene stack on the engine stand-in.
	/// </summary>
	public class SceneManagerTests
	{
		private static SceneManager Setup()
		{
			Player.Reset();
			foreach (string scene in new[] { "Scene_A", "Scene_B", "Scene_C" })
			{
				// Each root carries its scene's name, so GameObject.Find(scene) tells whether that
				// scene is loaded.
				Player.RegisterScene(scene, new SceneRoot(scene));
			}
			SceneManager manager = new SceneManager();
			manager.GoToScene("Scene_A");
			Player.Frame();
			return manager;
		}

		[Fact]
		public void PushThenPopReturnsWithTheOptions()
		{
			SceneManager manager = Setup();
			manager.PushScene("Scene_B", new Hashtable { { "Path", "x" } });
			Player.Frame();
			Assert.Equal("Scene_B", Application.loadedLevelName);
			// Pushing unloads Scene_A, while the options given to the push stay readable from the
			// manager.
			Assert.Null(GameObject.Find("Scene_A"));
			Assert.Equal("x", manager.sceneOptions["Path"]);

			Assert.True(manager.PopScene());
			Player.Frame();
			Assert.Equal("Scene_A", Application.loadedLevelName);
			// PopScene returns false when only the root scene is left.
			Assert.False(manager.PopScene());
		}

		[Fact]
		public void ReplaceKeepsTheSceneToReturnTo()
		{
			SceneManager manager = Setup();
			manager.PushScene("Scene_B");
			Player.Frame();
			// Replace swaps only the top scene, so the stack is A then C and one pop returns to A.
			manager.ReplaceScene("Scene_C");
			Player.Frame();
			Assert.Equal("Scene_C", Application.loadedLevelName);
			manager.PopScene();
			Player.Frame();
			Assert.Equal("Scene_A", Application.loadedLevelName);
		}

		[Fact]
		public void GoToRootLeavesOnlyTheFirstScene()
		{
			SceneManager manager = Setup();
			manager.PushScene("Scene_B");
			Player.Frame();
			manager.PushScene("Scene_C");
			Player.Frame();
			Assert.True(manager.GoToRoot());
			Player.Frame();
			Assert.Equal("Scene_A", Application.loadedLevelName);
			// GoToRoot returns false when already at the root.
			Assert.False(manager.GoToRoot());
		}

		[Fact]
		public void PushSceneAddHidesTheSceneAndPopSceneSubBringsItBack()
		{
			SceneManager manager = Setup();
			GameObject child = new GameObject("Child");
			child.transform.parent = GameObject.Find("Scene_A").transform;
			GameObject hidden = new GameObject("Hidden");
			hidden.transform.parent = child.transform;
			hidden.SetActive(false);

			manager.PushSceneAdd("Scene_B");
			Player.Frame();
			Assert.NotNull(GameObject.Find("Scene_B"));
			// PushSceneAdd loads Scene_B on top and deactivates Scene_A's children instead of
			// unloading it.
			Assert.False(child.activeSelf);

			Assert.True(manager.PopSceneSub());
			Player.Frame();
			Assert.True(child.activeSelf);
			// PopSceneSub reactivates only what it hid, so the child that was already inactive
			// stays inactive.
			Assert.False(hidden.activeSelf);
			Assert.Null(GameObject.Find("Scene_B"));
		}
	}
}
