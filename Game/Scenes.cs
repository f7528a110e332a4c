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
			Player.RegisterScene("Scene_Quest", new SceneRoot("Scene_Quest", typeof(Quest)), new SceneRoot("Listitem", typeof(UIPanel)),
				new SceneRoot("Quest_All_Tab", typeof(UIImageButton)), new SceneRoot("Quest_Normal_Tab", typeof(UIImageButton)),
				new SceneRoot("Quest_Event_Tab", typeof(UIImageButton)), new SceneRoot("Quest_Pro_Tab", typeof(UIImageButton)));
			Player.RegisterScene("Scene_MainQuest", new SceneRoot("Scene_MainQuest", typeof(MainQuest)), new SceneRoot("Camera (Default)", typeof(Camera)));
			Scene("Scene_Gacha", typeof(Gacha));
			// The OK dialogs' prefabs hold no kitty animation (that closes a seed or harvest pop-up by itself): they wait for their button.
			Player.RegisterEmptyField(typeof(PopUpWindowOk), "Kitty_Anime");
			MarketTicket();
			Scene("Scene_RewardAds", typeof(Scene_RewardAds));
			Scene("Scene_LoginStamp", typeof(LoginStamp));
			Scene("Scene_Levelup", typeof(Levelup));
		}

		/// <summary>The market on its ticket tab: the market with its item list, information frame and tab buttons.</summary>
		private static void MarketTicket()
		{
			System.Collections.Generic.List<SceneRoot> roots = new System.Collections.Generic.List<SceneRoot>
			{
				new SceneRoot("Scene_MarketTicket", typeof(Market)),
				new SceneRoot("Scene_MarketTicket/MoveList"),
				new SceneRoot("Scene_MarketTicket/MoveList/Panel", typeof(UIPanel), typeof(UIDraggablePanel)),
				new SceneRoot("Scene_MarketTicket/MoveList/Panel/Grid"),
				new SceneRoot("Scene_MarketTicket/Information"),
			};
			foreach (string tab in new string[] { "ButtonTab00", "ButtonTab02", "ButtonTab04", "ButtonTab08", "ButtonTab10", "ButtonTab18" })
			{
				roots.Add(new SceneRoot("Scene_MarketTicket/" + tab, typeof(UIImageButton)));
				roots.Add(new SceneRoot("Scene_MarketTicket/" + tab + "/Background", typeof(UISprite)));
			}
			Player.RegisterScene("Scene_MarketTicket", roots.ToArray());
		}

		private static void Scene(string name, params System.Type[] rootScripts)
		{
			Player.RegisterScene(name, new SceneRoot(name, rootScripts));
		}
	}
}
