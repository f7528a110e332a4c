using UnityEngine;

namespace Game
{
	/// <summary>
	/// The scene list: each scene's root object is named after the scene and holds its root scripts
	/// (Talrora.SceneManager finds a scene's objects through that root).
	/// </summary>
	public static class Scenes
	{
		public static void Register()
		{
			Scene("Scene_Boot", typeof(Boot));
			Scene("Scene_Loading", typeof(Loading));
			Scene("Scene_Title", typeof(Title));
			Scene("Scene_Option", typeof(Option));
			Scene("Scene_NickName", typeof(Scene_NickName));
			Scene("Scene_LoadingGameData", typeof(Loading_GameData));
			Scene("Scene_ReLogin", typeof(ReLogin));
			Scene("Scene_News", typeof(Scene_News));
			// The OK dialogs' prefabs hold no kitty animation (that closes a seed or harvest pop-up by itself): they wait for their button.
			Player.RegisterEmptyField(typeof(PopUpWindowOk), "Kitty_Anime");
		}

		private static void Scene(string name, params System.Type[] rootScripts)
		{
			Player.RegisterScene(name, new SceneRoot(name, rootScripts));
		}
	}
}
