/*
 * Lets the player pick a roof for one house on the map. Init stores the house in static fields
 * before Start runs. Start loads the thumbnail atlas and fills the grid with SubWindowHouseItem
 * entries, and Update then keeps the camera on the house. Entries read the current roof through
 * the static getters and call SelectItem on release. SelectItem closes the window, switches to a
 * held roof, or buys a new one through a server request and DecideRoofChange.
 */
using UnityEngine;
using System.Collections.Generic;
using MeldavelMC.Unity;
using Talrora;
using Talrora.Net;

public class SubWindowHouse : SubWindow
{
    public GameObject itemPrefab;
    public UISysFontLabel labelTitle;
    public UIGrid grid;
    
    /// <summary>
    /// Filled by the asset callback in Start; the entries and Update both wait until it is
    /// non-null.
    /// </summary>
    public UIAtlas ThmAtlas {get; private set;}

    // static because of baseWindow timing.
    static MapObject mapObject;
    static int itemID;
    static MapObjectInfo.Item itemInfo;


    private void Start()
    {
        UICamera.allowInput = false;

        itemID = mapObject.id;
        itemInfo = mapObject.templateData;

        // The key is the ID as eight upper-case hex digits, so ID 255 gives ITEM_NAME_000000FF.
        labelTitle.Text = Localization.instance.Get(string.Format("ITEM_NAME_{0}", itemID.ToString("X8")));

        // The callback may run after Start has returned. It does nothing when loading failed or
        // bDestroy is set, and it parents the atlas to this window so the atlas is destroyed with
        // it.
        TalroraApp.SharedInstance.MapAssetManager.Load("Thm_RoofDeco_Atlas" + Talrora.ClientDefine.AssetBundleExtension, delegate(Object bundle, bool IsError) {
            if (IsError || bundle == null)
                return;
            if (bDestroy)
                return;
            GameObject obj = Instantiate(bundle) as GameObject;
            ThmAtlas = obj.GetComponent<UIAtlas>();
            obj.transform.parent = transform;
        });

        OpenPlayerInfo();

        tm_npc_shop_list templateNpcShop = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_npc_shop_list>();
        List<tm_npc_shop_list_list> roofList = new List<tm_npc_shop_list_list>();
        // Keeps drawn shop roofs with tag 5 for this house's character. It skips any roof already
        // in the held decorations, since the decoration loop adds those and they would otherwise
        // be listed twice.
        for (int i = 0; i < templateNpcShop.items.Length; i++)
        {
            tm_npc_shop_list_list shopItem = templateNpcShop.items[i];
            if (shopItem.draw_flag == 0)
                continue;
            if (shopItem.shop_tag != 5)
                continue;
            // ハウス家具を排除.
            if (MapObjectPutList.GetDecoration(shopItem.item_template_id))
                continue;
            // 担当キャラの建物を選ぶ.
            if (GetMapObjectCharacterID(shopItem.item_template_id) != itemInfo.character_id)
                continue;
            roofList.Add(shopItem);
        }
        roofList.Sort(delegate(tm_npc_shop_list_list a, tm_npc_shop_list_list b) {
            return a.view_priority - b.view_priority;
        });

        // Slot ID 0 comes first and stands for the default roof, which SubWindowHouseItem resolves
        // with MapObject.GetRoofDefaultID.
        AddItem(itemPrefab, grid.transform, 0);
        foreach (MapObjectPutList.Decoration decoration in MapObjectPutList.DecorationToArray())
        {
            // 担当キャラの建物を選ぶ.
            if (GetMapObjectCharacterID(decoration.item_template_id) != itemInfo.character_id)
                continue;
            AddItem(itemPrefab, grid.transform, decoration.item_template_id);
        }

        for (int i = 0; i < roofList.Count; ++i)
        {
            tm_npc_shop_list_list itemShopInfo = roofList[i];
            AddItem(itemPrefab, grid.transform, itemShopInfo.item_template_id);
        }
        grid.repositionNow = true;

        UICamera.allowInput = true;
    }

	private void Update()
    {
        if(ThmAtlas == null)
        {
            return;
        }

        if (!mapObject)
            return;

        // Aims the camera at the house's screen point, shifted by (-160, -48, 0) and clamped by
        // CameraController.
        Vector3 pos = GetWorldOffsetScreenPoint(mapObject.transform.localPosition, new Vector3(-160, -48, 0));

        pos = CameraController.CameraClipingClamp(pos);

        CameraFocus(pos);
    }


    /// <summary>
    /// Unknown IDs give 0, so they match only houses whose character_id is 0.
    /// </summary>
    int GetMapObjectCharacterID(int id)
    {
        MapObjectInfo.Item item = MapObjectInfo.GetItemFromID(id);
        if (item == null)
            return 0;
        return item.character_id;
    }


    /// <summary>
    /// Must run before Start; the value is shared with every entry through static fields.
    /// </summary>
    public static void Init(MapObject _mapObject)
    {
        mapObject = _mapObject;
    }

    /// <summary>
    /// unlockFlag comes from the entry: bit 1 means the trigger is still locked, bit 2 too little
    /// money, bit 4 too few tickets. Once UnlockBranch accepts the flags, picking the current roof
    /// only closes the window and a held roof is switched to at once. A new roof gets a yes/no
    /// popup when it has a price, or is bought directly when free.
    /// </summary>
    public static void SelectItem(int unlockFlag, int roofID)
    {
        // 解除条件.
        if (!UnlockBranch(unlockFlag))
            return;


        // 現在の屋根を選択.
        if ((int)mapObject.putData.decorationId == roofID)
        {
            instance.OnGoGame();
            return;
        }

        // 既購入なら即決.
        if (MapObjectPutList.GetDecoration(roofID))
        {
            ReqChangeDecoration req = (ReqChangeDecoration)TalroraNetCommand.REQ_CHANGE_DECORATION.ToRequest();
            req.item_template_id = (uint)mapObject.id;
            req.decoration_id = (uint)roofID;
            req.old_decoration_id = mapObject.putData.decorationId;
            req.time = (uint)MCSystem.GetUnixTimeServerTime();
            req.Connect();

            // Local state changes right after Connect is called, without waiting for a reply here;
            // the old ID was already copied into the request.
            mapObject.putData.decorationId = (uint)roofID;
            mapObject.reloadFlag = true;
            instance.OnGoGame();
        }
        else
        {
            MapObjectInfo.Item roofInfo = MapObjectInfo.GetItemFromID(roofID);
            // チケット購入.
            if (roofInfo.PayPrice > 0)
            {
                // The ticket price is checked before the coin price, so a roof priced in both goes
                // through the ticket request; choosing No does nothing.
                PopUpWindowFactory.CreateYesNo(
                    string.Format(Localization.instance.Get("GARDENING_003"))
                    , delegate() {
                        ReqPaymentDecoration req = (ReqPaymentDecoration)TalroraNetCommand.REQ_PAYMENT_DECORATION.ToRequest();
                        req.item_template_id = (uint)mapObject.id;
                        req.decoration_id = (uint)roofID;
                        req.old_decoration_id = mapObject.putData.decorationId;
                        req.time = (uint)MCSystem.GetUnixTimeServerTime();
                        req.Connect();

                        DecideRoofChange(roofID, roofInfo);
                        instance.OnGoGame();
                    }
                    , delegate() { });
            }
            // コイン購入.
            else if (roofInfo.CoinPrice > 0)
            {
                PopUpWindowFactory.CreateYesNoLocalize(
                    "ROOFDECO_004"
                    , delegate() {
                        ReqBuyDecoration req = (ReqBuyDecoration)TalroraNetCommand.REQ_BUY_DECORATION.ToRequest();
                        req.item_template_id = (uint)mapObject.id;
                        req.decoration_id = (uint)roofID;
                        req.old_decoration_id = mapObject.putData.decorationId;
                        req.time = (uint)MCSystem.GetUnixTimeServerTime();
                        req.Connect();

                        DecideRoofChange(roofID, roofInfo);
                        instance.OnGoGame();
                    }
                    , delegate() { });
            }
            // 無料購入.
            else
            {
                ReqBuyDecoration req = (ReqBuyDecoration)TalroraNetCommand.REQ_BUY_DECORATION.ToRequest();
                req.item_template_id = (uint)mapObject.id;
                req.decoration_id = (uint)roofID;
                req.old_decoration_id = mapObject.putData.decorationId;
                req.time = (uint)MCSystem.GetUnixTimeServerTime();
                req.Connect();

                DecideRoofChange(roofID, roofInfo);
                instance.OnGoGame();
            }
        }
    }

    // 屋根の切り替え.
    public static void DecideRoofChange(int roofID, MapObjectInfo.Item roofInfo)
    {
        // Both prices are subtracted, so CoinPrice 500 and PayPrice 0 takes 500 money and 0
        // tickets and shows -500 coins at the house.
        GameDataManager.AddMoney(-roofInfo.CoinPrice);
        GameDataManager.AddTicket(-roofInfo.PayPrice);
        Map.sharedInstance.GetCoinXP(mapObject.transform.localPosition, -roofInfo.CoinPrice, 0);
        // Once the roof is recorded as held, later picks of it take the REQ_CHANGE_DECORATION path
        // with no charge.
        MapObjectPutList.AddDecoration(new MapObjectPutList.Decoration { item_template_id = roofID });
        mapObject.putData.decorationId = (uint)roofID;
        mapObject.reloadFlag = true;
    }

    public void AddItem(GameObject itemObject, Transform parent, int itemID)
    {
        GameObject item = Instantiate(itemObject) as GameObject;
        item.transform.parent = parent;
        item.transform.localPosition = Vector3.zero;
        SubWindowHouseItem items = item.GetComponent<SubWindowHouseItem>();
        items.Init(itemID, this);
    }

    public static int GetItemID()
    {
        return mapObject.id;
    }
    public static int GetDecorationID()
    {
        return (int)mapObject.putData.decorationId;
    }
}
