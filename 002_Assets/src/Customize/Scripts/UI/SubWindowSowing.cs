/*
 * Lists the seeds on sale and buys the chosen one for the plots given to Init, which must run
 * before Start. Start loads the gardening thumbnail atlas and builds one SubWindowSowingItem per
 * open shop entry, passing in the plots' template data. It also restores the scroll position that
 * Update keeps saving in a static field. Items call SelectItem, and the magic watering can check
 * box feeds both the purchase and each item's time text.
 */
using UnityEngine;
using MeldavelMC.Unity;
using System.Collections.Generic;
using Talrora;
using Talrora.Net;

public class SubWindowSowing : SubWindow
{
    public GameObject itemPrefab;
    public GameObject unlockPrefab;
    public UIGrid grid;
    public SubWindowSowing_MagicWateringCan_Check magicWateringCanCheck;
    public UIPanel listUIPanel;
    
    MapObject[] mapObjects;
    /// <summary>
    /// Static, so the scroll offset survives closing the window and is reapplied by the next
    /// window's Start.
    /// </summary>
    static float listOffset;

    public GameObject thmAtlas { get; private set; }

    public void Init(MapObject[] objs)
    {
        mapObjects = objs;
    }

    void Start()
    {
        UICamera.allowInput = false;

        TalroraApp.SharedInstance.MapAssetManager.Load("Thm_Gardening_Atlas" + Talrora.ClientDefine.AssetBundleExtension, delegate(Object bundle, bool IsError) {
            if (IsError || bundle == null)
                return;
            if (bDestroy)
                return;
            thmAtlas = (GameObject)Instantiate(bundle);
            thmAtlas.transform.parent = transform;
        });

        TutorialCompletion.topScene = TutorialCompletion.SceneID.SubWindowSowing;

        OpenPlayerInfo();

        tm_npc_shop_list templateNpcShop = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_npc_shop_list>();
        List<tm_npc_shop_list_list> itemList = new List<tm_npc_shop_list_list>();
        // Keeps drawn, open entries with shop tag 6, then sorts them by ascending view_priority.
        for (int i = 0; i < templateNpcShop.items.Length; i++)
        {
            tm_npc_shop_list_list itemInfo = templateNpcShop.items[i];
            if (itemInfo.draw_flag == 0)
                continue;
            if (itemInfo.shop_tag != 6)  // 調達.
                continue;
            if (!itemInfo.IsOpen())
                continue;
            itemList.Add(itemInfo);
        }
        itemList.Sort(delegate (tm_npc_shop_list_list a, tm_npc_shop_list_list b) {
            return a.view_priority - b.view_priority;
        });

        // Every item gets the template data of all the plots.
        MapObjectInfo.Item[] infos = new MapObjectInfo.Item[mapObjects.Length];
        for (int i = 0; i < infos.Length; i++)
        {
            infos[i] = mapObjects[i].templateData;
        }

        for (int i = 0; i < itemList.Count; ++i)
        {
            tm_npc_shop_list_list itemShopInfo = itemList[i];

            GameObject item = Instantiate(itemPrefab) as GameObject;
            item.transform.parent = grid.transform;
            item.transform.localPosition = Vector3.zero;
            SubWindowSowingItem items = item.GetComponent<SubWindowSowingItem>();
            items.Init(this, itemShopInfo.item_template_id, infos);
        }
        grid.GetComponent<UIGrid>().repositionNow = true;

        UICamera.allowInput = true;

        UIDraggablePanel panel = listUIPanel.gameObject.GetComponent<UIDraggablePanel>();
        // For example, a saved clipRange.y of -120 gives listOffset 120, which moves the panel by
        // (0, 120, 0) back to where the list was left.
        panel.MoveRelative(new Vector3(0, listOffset, 0));

        magicWateringCanCheck.SetWindow(this);
    }

    void Update()
    {
        // Nothing is saved until the atlas has loaded and Init has run.
        if (!thmAtlas || mapObjects == null)
            return;

        listOffset = -listUIPanel.clipRange.y;
    }

    public void SelectItem(tm_seed_info_list itemInfo)
    {
        SoundPlayer.PlaySE(SoundPlayer.SE.contents0004);

        // A missing check box counts as unchecked.
        bool bUseMagicCan = magicWateringCanCheck != null && magicWateringCanCheck.IsUseMagicCan;

        // 敷地が一つの場合.
        if (mapObjects.Length == 1)
        {
            // With one plot, the seed is bought on that plot directly and the window closes
            // without a popup.
            mapObjects[0].BuySeed(itemInfo, bUseMagicCan);

            // 育てるキャラ決定.
            if (CharaManager.SharedInstance)
                CharaManager.SharedInstance.WateringKitty(mapObjects[0]);

			// 全て選択フラグ.
			if(SubWindowSowingItem.clickSeedAll){
                MainMenuController.instance.buySeedFlg = true;
				MainMenuController.instance.goTimeStop();
				SubWindowSowingItem.clickSeedAll = false;
			}

            OnGoGame();
        }
        // 敷地が全体の場合.
        else
        {
            // Any other plot count buys for all plots through Map's BuySeedAll coroutine, while
            // the kitty is still assigned to the first plot.
            System.Action BuyAct = delegate() {
                if (Map.sharedInstance != null)
                    MCCoroutineObject.ExecCoroutine(Map.sharedInstance.BuySeedAll(itemInfo, bUseMagicCan));
                // 育てるキャラ決定.
                if (CharaManager.SharedInstance)
                    CharaManager.SharedInstance.WateringKitty(mapObjects[0]);
				// 全て選択フラグ.
				if(SubWindowSowingItem.clickSeedAll){
					MainMenuController.instance.buySeedFlg = true;
					MainMenuController.instance.goTimeStop();
					MainMenuController.instance.goTimeStop();
					SubWindowSowingItem.clickSeedAll = false;
				}
                OnGoGame();
            };

            // すごい水入り.
            if (bUseMagicCan)
            {
                // The popup count is the smaller of ticket_piece and the plot count, so 5 pieces
                // over 3 plots shows 3.
                int useMagicMax = (int)GameDataManager.PlayerInfo.ticket_piece;
                if (mapObjects.Length < useMagicMax)
                    useMagicMax = mapObjects.Length;
                PopUpWindowFactory.CreateYesNo(
                    string.Format(Localization.instance.Get("GARDENING_009"), useMagicMax)
                    , BuyAct
                    , delegate() { });
            }
            else
                BuyAct();
        }
    }

    /// <summary>
    /// Returns the first grid child whose item has this ID, or null if none matches; every child is
    /// expected to carry SubWindowSowingItem.
    /// </summary>
    public GameObject GetItemObjectFromID(int itemID)
    {
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            GameObject obj = grid.transform.GetChild(i).gameObject;
            if (obj.GetComponent<SubWindowSowingItem>().itemID != itemID)
                continue;
            return obj;
        }
        return null;
    }


    public void OnCheckMagicWateringCan(bool bCheck)
    {
        if (grid == null)
            return;

        // Passes the new check state to every item so each can update its time text.
        SubWindowSowingItem[] itemList = grid.GetComponentsInChildren<SubWindowSowingItem>();
        foreach (SubWindowSowingItem item in itemList)
        {
            item.SetTimeText(bCheck);
        }
    }
}
