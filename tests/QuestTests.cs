using System.Collections;
using Talrora;
using Talrora.Net;
using UnityEngine;
using Xunit;

namespace Talrora.Tests
{
	/// <summary>
	/// Issue 9 (J29-J32): quests and their progress, the main-quest story scene, the tutorial, the gacha.
	/// </summary>
	public class QuestTests
	{
		[Fact]
		public void MainQuestGoPassesTheChapterAndWithNoChapterHeldGoesOnToTheNextScene()
		{
			using (TestGame game = new TestGame())
			{
				game.BootToTitle();
				game.RunUntil(() => UICamera.allowInput, 10f, "the title's input");
				SaveDataManager.Init(1001);
				Assert.True(MainQuest.IsShow(1));
				Assert.False(MainQuest.IsShow(0));

				MainQuest.Go(1, "Scene_Option");
				Hashtable options = null;
				game.RunUntil(() =>
				{
					if (Application.loadedLevelName == "Scene_MainQuest")
					{
						options = TalroraApp.SharedInstance.SceneManager.sceneOptions;
					}
					return Application.loadedLevelName == "Scene_Option";
				}, 30f, "Scene_MainQuest, then Scene_Option");
				Assert.Equal("00000001", options["Path"]);
				Assert.Equal("Scene_Option", options["NextScene"]);
				Assert.False(MainQuest.IsShow(1));
				Assert.True(SaveDataManager.Load(1001) && SaveDataManager.SaveData.questList.IsShowProduction(1));
			}
		}

		[Fact]
		public void QuestProgressFollowsItsClearTypeOnlyWhileUnderWayAndStaysWithin0To100()
		{
			using (TestGame game = new TestGame())
			{
				game.DownloadBehindCheck();
				SaveDataManager.Init(1001);
				roc_total_info totals = new roc_total_info { login_count = 2, send_present_total_count = 4 };
				GameDataManager.SetTotalInfo(totals);
				MapObjectPutList.Init();

				quest_info login = new quest_info { quest_id = 1, status = 1 };
				Assert.Equal(66, login.GetProgress());
				Assert.Equal(1, login.Left());
				Assert.False(login.IsClear());
				totals.login_count = 3;
				Assert.True(login.IsClear());

				Assert.Equal(100, new quest_info { quest_id = 2, status = 1 }.GetProgress());
				Assert.Equal(0, new quest_info { quest_id = 2, status = 2 }.GetProgress());
				Assert.Equal(0, new quest_info { quest_id = 999, status = 1 }.GetProgress());

				quest_info release = new quest_info { quest_id = 3, status = 1 };
				quest_info grade = new quest_info { quest_id = 4, status = 1 };
				Assert.Equal(0, release.GetProgress());
				MapObjectPutList.AddShopInfo(new shop_info { item_template_id = 0x120001, status = 1 });
				Assert.Equal(0, release.GetProgress());
				Assert.Equal(50, grade.GetProgress());
				MapObjectPutList.AddShopInfo(new shop_info { item_template_id = 0x120001, status = 0 });
				Assert.Equal(100, release.GetProgress());
				Assert.Equal(100, grade.GetProgress());

				Assert.Equal(0, new quest_info { quest_id = 6, status = 1 }.GetProgress());
				GameDataManager.SetTotalInfo(null);
				Assert.Equal(0, login.GetProgress());
			}
		}
	}
}
