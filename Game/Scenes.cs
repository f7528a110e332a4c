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
			// The first scene's Localization holds the shipped language files, as NGUI's does in the game (Boot loads the device's).
			Player.RegisterScene("Scene_Boot", new SceneRoot("Scene_Boot", typeof(Boot)), new SceneRoot("_Localization", typeof(Localization))
				.Set("languages", ShippedTexts("localize")));
			Scene("Scene_Loading", typeof(Loading));
			// The title: its start and option buttons, the terms-of-use popup (its text, page number, scroll and buttons) and the present-code screen's prefab.
			Player.RegisterScene("Scene_Title",
				new SceneRoot("Scene_Title", typeof(Title)).Link("popupKiyakuPrefab", "Scene_Title/Kiyaku").Prefab("presentCodePrefab", typeof(PresentCode)),
				Button("Scene_Title/ButtonStart", "Scene_Title", "OnClickStart"), Button("Scene_Title/ButtonOption", "Scene_Title", "OnClickOption"),
				new SceneRoot("Scene_Title/Kiyaku"),
				new SceneRoot("Scene_Title/Kiyaku/UISysFontLabel", typeof(UISysFontLabel)),
				new SceneRoot("Scene_Title/Kiyaku/Pagination", typeof(UISysFontLabel)),
				new SceneRoot("Scene_Title/Kiyaku/Message_Scroll", typeof(UIDraggablePanel)),
				Button("Scene_Title/Kiyaku/ButtonAgree", "Scene_Title", "Kiyaku_Ok"), Button("Scene_Title/Kiyaku/ButtonDisagree", "Scene_Title", "Kiyaku_No"),
				Button("Scene_Title/Kiyaku/ButtonNext", "Scene_Title", "PaginateForward"), Button("Scene_Title/Kiyaku/ButtonPrevious", "Scene_Title", "PaginateBackward"));
			Options();
			Player.RegisterScene("Scene_NickName", new SceneRoot("Scene_NickName", typeof(Scene_NickName))
				.Prefab("nickNamePrefab", typeof(NickNameController)).Prefab("nickNameCodePrefab", typeof(NickNameController)));
			Scene("Scene_LoadingGameData", typeof(Loading_GameData));
			Scene("Scene_ReLogin", typeof(ReLogin));
			Scene("Scene_News", typeof(Scene_News));
			// The quest list: its items' prefabs and the reward window (its close button, the reward's icon and texts) that their reward icon opens.
			Player.RegisterScene("Scene_Quest",
				new SceneRoot("Scene_Quest", typeof(Quest)).QuestItemPrefab("questListItemProPrefab").QuestItemPrefab("questListItemNormalPrefab"),
				new SceneRoot("Listitem", typeof(UIPanel)),
				new SceneRoot("Quest_All_Tab", typeof(UIImageButton)), new SceneRoot("Quest_Normal_Tab", typeof(UIImageButton)),
				new SceneRoot("Quest_Event_Tab", typeof(UIImageButton)), new SceneRoot("Quest_Pro_Tab", typeof(UIImageButton)),
				new SceneRoot("Quest_Exp").Asset(), Button("Quest_Exp/close_Button", "Quest_Exp", "OnClickExpClose"),
				new SceneRoot("Quest_Exp/item_Thumbnail", typeof(UISprite)),
				new SceneRoot("Quest_Exp/quest_Label_Buttom", typeof(UISysFontLabel)), new SceneRoot("Quest_Exp/quest_Labels", typeof(UISysFontLabel)));
			// The story scene: its chapters (quest/*.txt), the message window's prefab (its balloon and typed label) and the door that Exit opens.
			Player.RegisterScene("Scene_MainQuest",
				new SceneRoot("Scene_MainQuest", typeof(MainQuest)).Set("questText", ShippedTexts("quest")).LinkArray("messagePrefab", "messagePrefab"),
				new SceneRoot("Scene_MainQuest/QuestEv", typeof(Animation)),
				new SceneRoot("messagePrefab").Asset(),
				new SceneRoot("messagePrefab/anm", typeof(Animation)),
				new SceneRoot("messagePrefab/anm/Moko4"),
				new SceneRoot("messagePrefab/anm/Moko4/Label_QuestEv", typeof(UISysFontLabel), typeof(TypewriterEffectSys)),
				new SceneRoot("Camera (Default)", typeof(Camera)));
			Scene("Scene_Gacha", typeof(Gacha));
			GameMain();
			// The OK dialogs' prefabs hold no kitty animation (that closes a seed or harvest pop-up by itself): they wait for their button.
			Player.RegisterEmptyField(typeof(PopUpWindowOk), "Kitty_Anime");
			// A quest item finds the reward window's parts as the window opens (QuestListItem.OnClickExp): its prefab holds none.
			foreach (string field in new string[] { "questButtomLabel", "quest_Labels", "expIconSprite" })
			{
				Player.RegisterEmptyField(typeof(QuestListItem), field);
			}
			Player.RegisterPlaceholderChild("LP00", PlaceEntrance);
			Player.RegisterScene("Scene_Match3_Title", new SceneRoot("Scene_Match3_Title", typeof(Match3_Title), typeof(Loading_Minigame)), new SceneRoot("LoadingChara", typeof(LoadingChara)));
			Match3Main();
			Scene("Scene_Match3_Result", typeof(Match3_Result));
			MarketTicket();
			Scene("Scene_RewardAds", typeof(Scene_RewardAds));
			// The login stamp card: its back and ticket buttons, and the OK buttons of its information and reward windows.
			Player.RegisterScene("Scene_LoginStamp", new SceneRoot("Scene_LoginStamp", typeof(LoginStamp)).Link("goButtonTickets", "Scene_LoginStamp/ButtonTicket")
				.PrefabPart("informationPrefab", Button("ButtonOk", "", "OnClickOk")).PrefabPart("itemGetWindowPrefab", Button("ButtonOk", "", "OnClickOk")),
				Button("Scene_LoginStamp/ButtonBack", "Scene_LoginStamp", "OnClickBack"), Button("Scene_LoginStamp/ButtonTicket", "Scene_LoginStamp", "OnClickTicket"));
			Scene("Scene_Levelup", typeof(Levelup));
			AirshipScene();
			Friends();
		}

		/// <summary>The text files that ship beside the program in that folder (quest: the main-quest chapters, each named by its
		/// path "00000001"; localize: the languages), as the game's build holds its text assets.</summary>
		private static TextAsset[] ShippedTexts(string folder)
		{
			return Talrora.Net.AssetBundleManager.LoadTextAssets(System.IO.Directory.GetFiles(System.IO.Path.Combine(System.AppContext.BaseDirectory, folder)));
		}

		/// <summary>A map object's entrance (LP00, MapObject.GetEntrancePosition), which its model holds in front of it: at the
		/// cell off the front corner of its cells, where characters come out of it and stop at it (the model is mirrored in x).</summary>
		private static void PlaceEntrance(Transform point)
		{
			// GetComponents: a placeholder model would be given a blank MapObject by GetComponent.
			Transform t = point;
			while (t != null && t.gameObject.GetComponents<MapObject>().Length == 0)
			{
				t = t.parent;
			}
			if (t == null)
			{
				return;
			}
			MapObject mapObject = t.gameObject.GetComponents<MapObject>()[0];
			MapObjectInfo.Item info = mapObject.templateData;
			bool turned = mapObject.rotate != 0;
			Vector3 front = Map.GridSizeToOffset(turned ? info.GridHeight : info.GridWidth, turned ? info.GridWidth : info.GridHeight) + Map.GridSizeToOffset(1, 1);
			point.localPosition = new Vector3(-front.x, front.y, 0f);
		}

		/// <summary>A quest list item's prefab, whose reward icon (expGo) opens the reward window Quest_Exp.</summary>
		private static SceneRoot QuestItemPrefab(this SceneRoot root, string field)
		{
			return root.Prefab(field, typeof(QuestListItem)).Link(field + ".questExpPrefab", "Quest_Exp")
				.PrefabPart(field, new SceneRoot("expGo", typeof(UIButtonMessage)).Set("functionName", "OnClickExp"));
		}

		/// <summary>The options: each checkbox tells Option of its state by its handler (OnActivateSound...), which shows it in the label;
		/// its back and re-download buttons.</summary>
		private static void Options()
		{
			SceneRoot option = new SceneRoot("Scene_Option", typeof(Option));
			System.Collections.Generic.List<SceneRoot> roots = new System.Collections.Generic.List<SceneRoot>
			{
				option, Button("Scene_Option/ButtonBack", "Scene_Option", "OnBack"), Button("Scene_Option/ButtonRedownload", "Scene_Option", "OnClickRedownload"),
			};
			foreach (string name in new string[] { "Sound", "Se", "PushNotif", "LocalNotif", "Facebook", "Twitter" })
			{
				option.Link("checkbox" + name, "Scene_Option/Checkbox_" + name);
				roots.Add(new SceneRoot("Scene_Option/Checkbox_" + name, typeof(UICheckbox)).Link("eventReceiver", "Scene_Option").Set("functionName", "OnActivate" + name));
			}
			Player.RegisterScene("Scene_Option", roots.ToArray());
		}

		/// <summary>The friend screens: the list (with its search, history and town-card prefabs, its history button; the history closes
		/// on a tap; the cards' scroll view starts before the list adds its cards, its arrows beside it), the invitation, the friend's
		/// town loader, and the friend's town (its map on layer 9, the game camera, the touch that waters planters, the friend button).</summary>
		private static void Friends()
		{
			Player.RegisterScene("Scene_FriendList",
				new SceneRoot("ScrollView", typeof(ScrollViewController))
					.Link("arrowLeft", "ArrowLeft").Link("arrowRight", "ArrowRight").Link("arrowUp", "ArrowUp").Link("arrowDown", "ArrowDown"),
				new SceneRoot("ArrowLeft"), new SceneRoot("ArrowRight"), new SceneRoot("ArrowUp"), new SceneRoot("ArrowDown"),
				new SceneRoot("Scene_FriendList", typeof(FriendList)).Link("scrollViewController", "ScrollView")
				.Prefab("listItemPrefab", typeof(FriendListTown)).Prefab("friendSearchPrefab", typeof(FriendSearchInviteCode))
				.FriendHistoryPrefab(),
				Button("Scene_FriendList/ButtonHistory", "Scene_FriendList", "OnClickFriendHistory"));
			Player.RegisterScene("Scene_FriendInvitation", new SceneRoot("Scene_FriendInvitation", typeof(FriendInvitationRoot))
				.Prefab("prefabFriendList_Invitation", typeof(FriendInvitation)).Prefab("prefabFriendList_Invitation2", typeof(FriendInvitation)));
			Scene("Scene_LoadingFriendGameData", typeof(Loading_FriendGameData));
			Player.RegisterScene("Scene_FriendTown",
				new SceneRoot("Scene_FriendTown", typeof(FriendTown), typeof(GameMainManager)).Prefab("friendPresentPrefab", typeof(FriendSendPresent))
					.Link("buttonFriendRequest", "Scene_FriendTown/ButtonFriendRequest"),
				Button("Scene_FriendTown/ButtonFriendRequest", "Scene_FriendTown", "OnClickFriendRequest"),
				new SceneRoot("Scene_FriendTown/Map", typeof(Map)).Layer(9),
				new SceneRoot("Camera (Game)", typeof(Camera), typeof(UICamera), typeof(CameraController)).Layer(9)
					.Set("orthographic", true).Set("cullingMask", 1 << 9).Set("distance", 568f).Set("nearDistance", 284f).Set("farDistance", 852f),
				new SceneRoot("FriendWatering", typeof(FriendWatering), typeof(BoxCollider)).Layer(9)
					.Prefab("magicWateringCan", typeof(FriendMagicWateringCan)));
		}

		/// <summary>The friend-history prefab, which closes on a tap: its UIButtonMessage, with no target, sends OnClickBack to itself.</summary>
		private static SceneRoot FriendHistoryPrefab(this SceneRoot root)
		{
			return root.Prefab("friendHistoryPrefab", typeof(FriendHistory), typeof(UIButtonMessage))
				.Set("friendHistoryPrefab.target", null).Set("friendHistoryPrefab.functionName", "OnClickBack");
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

		/// <summary>The town: the map (layer 9) under the scene's root, the main menu with its windows' prefabs, the cockpit (its hide
		/// animation, the put-in tab that brings it back) and HUD, the balloons, the touch on the world and the game camera.</summary>
		private static void GameMain()
		{
			Player.RegisterScene("Scene_GameMain",
				new SceneRoot("Scene_GameMain", typeof(GameMainManager)),
				new SceneRoot("Scene_GameMain/Map", typeof(Map)).Layer(9)
					.Prefab("worldSelectPrefab", typeof(WorldSelect)).PrefabArray("worldSelectPrefab", "transWorlds", "World00", "World01", "World02", "World03"),
				new SceneRoot("Camera (Game)", typeof(Camera), typeof(UICamera), typeof(CameraController)).Layer(9)
					.Set("orthographic", true).Set("cullingMask", 1 << 9).Set("distance", 568f).Set("nearDistance", 284f).Set("farDistance", 852f),
				new SceneRoot("TouchWorld", typeof(TouchWorld), typeof(BoxCollider)).Layer(9),
				new SceneRoot("BallonManager", typeof(BallonManager)),
				new SceneRoot("CharaManager", typeof(CharaManager)),
				new SceneRoot("Cockpit", typeof(Cockpit), typeof(Animation)).Prefab("cockpitPutInPrefab", typeof(UIButtonMessage))
					.Set("cockpitPutInPrefab.functionName", "OnClickAppear")
					.Link("harvestButton01", "Cockpit/button_Seed").Link("harvestButton02", "Cockpit/button_Seed2")
					.Link("ticketHarvestButton", "Cockpit/button_TicketHarvest").Link("simlpeWorldSelect", "Cockpit/SimpleWorldSelect"),
				new SceneRoot("Cockpit/SimpleWorldSelect", typeof(SimpleWorldSelect)).LinkArray("items",
					"Cockpit/SimpleWorldSelect/World00", "Cockpit/SimpleWorldSelect/World01", "Cockpit/SimpleWorldSelect/World02", "Cockpit/SimpleWorldSelect/World03"),
				new SceneRoot("Cockpit/SimpleWorldSelect/World00", typeof(SimpleWorldSelectItem)).Set("world", 0),
				new SceneRoot("Cockpit/SimpleWorldSelect/World01", typeof(SimpleWorldSelectItem)).Set("world", 1),
				new SceneRoot("Cockpit/SimpleWorldSelect/World02", typeof(SimpleWorldSelectItem)).Set("world", 2),
				new SceneRoot("Cockpit/SimpleWorldSelect/World03", typeof(SimpleWorldSelectItem)).Set("world", 3),
				new SceneRoot("Cockpit/PlayerInfo", typeof(PlayerInfoController)),
				new SceneRoot("Cockpit/button_Seed", typeof(UIButtonMessage), typeof(Animation)),
				new SceneRoot("Cockpit/button_Seed/Background", typeof(UISprite)),
				new SceneRoot("Cockpit/button_Seed/Unlock"),
				new SceneRoot("Cockpit/button_Seed2", typeof(UIButtonMessage), typeof(Animation)),
				new SceneRoot("Cockpit/button_Seed2/Background", typeof(UISprite)),
				new SceneRoot("Cockpit/button_Seed2/Unlock"),
				new SceneRoot("Cockpit/button_TicketHarvest", typeof(UIButtonMessage), typeof(Animation)),
				new SceneRoot("Cockpit/button_TicketHarvest/Background", typeof(UISprite)),
				new SceneRoot("Cockpit/button_TicketHarvest/Unlock"),
				// Photo mode's Back (section 0) and Close (section 2) icons: their section's out-animation, at its end OutAnimationFinished.
				new SceneRoot("Menus", typeof(MainMenuController)).Prefab("screenShotPrefab", typeof(ScreenShotController))
					.PrefabPart("screenShotPrefab", new SceneRoot("sec0", typeof(ScreenShot_Sec0))).PrefabPart("screenShotPrefab", PhotoOutIcon(0, "iconBackGo"))
					.PrefabPart("screenShotPrefab", new SceneRoot("sec2", typeof(ScreenShot_Sec2))).PrefabPart("screenShotPrefab", PhotoOutIcon(2, "iconCancelGo"))
					.Link("cockpitGo", "Cockpit").Link("worldRootGo", "Scene_GameMain/Map")
					.Prefab("putPrefab", typeof(PutMenuController)).Prefab("storageBoxPrefab", typeof(StorageBox))
					.Prefab("storageBoxMultiSelectPrefab", typeof(StorageBoxMultiBox)).Prefab("marketPrefab", typeof(Market))
					.Prefab("PresentGetPrefab", typeof(PresentGet)).FriendHistoryPrefab()
					.Prefab("BuildingScenePrefab", typeof(BuildingScene)).Prefab("SubWindowHousePrefab", typeof(SubWindowHouse))
					.Prefab("SubWindowHousePrefab.itemPrefab", typeof(SubWindowHouseItem))
					.PrefabArray("SubWindowHousePrefab.itemPrefab", "itemPrefab", "ItemSet", "ItemPos", "ItemBuy")
					.Prefab("SubWindowGrowFlowerPrefab", typeof(SubWindowGrowFlower)).Prefab("tutorialPrefab", typeof(TutorialCompletion))
					.Prefab("SubWindowBuildingPrefab", typeof(SubWindowBuilding)).Prefab("SubWindowStorePrefab", typeof(SubWindowStore))
					.Prefab("SubWindowSowingPrefab", typeof(SubWindowSowing)).Prefab("SubWindowCharacterPrefab", typeof(SubWindowCharacter)),
				new SceneRoot("BannerObject", typeof(BannerManager))
					.Link("mCockpit", "Cockpit").Link("cockpitGo", "Cockpit").Link("mMenus", "Menus").Link("mainMenus", "Menus"),
				// The market's beginner tab, which Market.Start finds by name (GameObject.Find) in the scene.
				new SceneRoot("ButtonTab18", typeof(UIImageButton)),
				new SceneRoot("ButtonTab18/Background", typeof(UISprite)));
		}

		/// <summary>A photo-mode section's icon that plays the section's out-animation and tells the section when it ends.</summary>
		private static SceneRoot PhotoOutIcon(int section, string icon)
		{
			return new SceneRoot("sec" + section + "/" + icon, typeof(UIButtonPlayAnimation)).Link("target", "sec" + section).Link("eventReceiver", "sec" + section)
				.Set("clipName", "ScSho_" + (section + 1) + "Out").Set("callWhenFinished", "OutAnimationFinished");
		}

		/// <summary>The match-3 board: the game's root with its dialogs' prefabs, the UI (counters, gauges, boxes) and the drops under it.</summary>
		private static void Match3Main()
		{
			Player.RegisterScene("Scene_Match3_Main",
				new SceneRoot("Scene_Match3_Main", typeof(Match3_Main))
					.Prefab("pausePrefab", typeof(Match3_Main_Pause)).Prefab("marketPrefab", typeof(Match3_Market))
					.Prefab("continuePrefab", typeof(Match3_Main_Continue)).Prefab("gameClearPrefab", typeof(Match3_Main_GameClearDialog))
					.Prefab("gameOverPrefab", typeof(Match3_Main_Dialog)).Prefab("noticePrefab", typeof(Match3_Notice))
					.Prefab("termsOfLevelPrefab", typeof(Match3_Main_TermsOfLevel)).Prefab("tutorial01Prefab", typeof(Match3_Main_Dialog))
					.Prefab("tutorial02Prefab", typeof(Match3_Main_Dialog)).Prefab("tutorial03Prefab", typeof(Match3_Main_Dialog)),
				new SceneRoot("Scene_Match3_Main/UI", typeof(Match3_Main_UIController)),
				new SceneRoot("Scene_Match3_Main/Drops", typeof(Match3_Main_DropController))
					.Prefab("dropPrefab", typeof(Match3_Drop)).Prefab("comboPrefab", typeof(Match3_Combo))
					.Prefab("efVanishPrefab", typeof(Match3_Main_VanishEffect)));
		}

		/// <summary>The airship between worlds: the balloon with its boarding points, the background, the game camera and the skip layer.</summary>
		private static void AirshipScene()
		{
			Player.RegisterScene("Scene_Airship",
				new SceneRoot("Scene_Airship", typeof(Airship)),
				new SceneRoot("Scene_Airship/Balloon", typeof(Animation)),
				new SceneRoot("Scene_Airship/Balloon/Pos"),
				new SceneRoot("Scene_Airship/Balloon/Pos/LP00"), new SceneRoot("Scene_Airship/Balloon/Pos/LP01"),
				new SceneRoot("Scene_Airship/Balloon/Pos/LP02"), new SceneRoot("Scene_Airship/Balloon/Pos/LP03"),
				new SceneRoot("Scene_Airship/Bg"),
				new SceneRoot("Camera (Game)", typeof(Camera)).Layer(9),
				new SceneRoot("AirshipUI", typeof(AirshipUI)));
		}

		/// <summary>A button (NGUI's UIButtonMessage) that sends its handler to the object at the target's path ("": a prefab's root).</summary>
		private static SceneRoot Button(string path, string target, string functionName)
		{
			return new SceneRoot(path, typeof(UIButtonMessage)).Link("target", target).Set("functionName", functionName);
		}

		private static void Scene(string name, params System.Type[] rootScripts)
		{
			Player.RegisterScene(name, new SceneRoot(name, rootScripts));
		}
	}
}
