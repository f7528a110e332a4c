/*
 * Drives one placed object on the town map: it positions the object from its grid cell and
 * rotation, loads its model and balloon icon, moves its timed state forward, and handles taps on
 * it. Each LateUpdate first calls Lifecycle, which advances the state once the server clock passes
 * endTime, then compares the state with the last one drawn and, on change, reloads the model and
 * rebuilds the icon. Model loads go through a shared static flag, so only one map object loads at
 * a time across the scene. SelectObject, BuySeed and PaymentHarvest change the state and putData
 * locally and send a matching server request, and the next LateUpdate redraws the object.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using MeldavelMC.Unity;
using UnityEngine;
using Talrora;
using Talrora.Net;

public class MapObject : MonoBehaviour
{
    /// <summary>
    /// Balloon icon for the current state; LateUpdate destroys it before it picks the icon for a
    /// new state.
    /// </summary>
    GameObject mapIcon;
    /// <summary>
    /// Taken from the loaded model's children; ShopAnimePlay asks it for a random animation file
    /// and falls back to an id-based name while it is null.
    /// </summary>
    MapObjectParam param;
    MapObjectAmphibiousParam[] amphibiousParams;
    /// <summary>
    /// Set by Rankup to force LateUpdate to redraw even when the state number is unchanged.
    /// </summary>
    public bool reloadFlag;
    /// <summary>
    /// Asset path of the last requested model load; LoadBaseModel compares against it to skip
    /// reloading the same bundle.
    /// </summary>
    string lastModelPath;
    GameObject goRoof;
    /// <summary>
    /// Static, so shared by every MapObject: while one load is in flight the others wait in
    /// LoadBaseModel, and the load callback clears it.
    /// </summary>
    public static bool loadingFlag;
    /// <summary>
    /// Static count of LoadBaseModel calls that reached the loading path; it only grows here, and
    /// once it passes 16 each later load first waits one frame.
    /// </summary>
    public static int loadingCount;

    /// <summary>
    /// Starts at (-1, -1) so the first real cell given in Init counts as a change and passes
    /// through the setter.
    /// </summary>
    Map.Grid _grid = new Map.Grid(-1, -1);
    /// <summary>
    /// State number last drawn; -1 makes the first LateUpdate draw, and reloadFlag resets it to -1.
    /// </summary>
    int localState = -1;

    /// <summary>
    /// Template id copied from putData.templateId; Rankup changes both together.
    /// </summary>
    public int id { get; private set; }

    public Map.Grid mapGrid
    {
        get { return _grid; }
        // Writes the new cell back into putData only when it differs, so putData must already be
        // set before this runs.
        set
        {
            if (!_grid.IsEqual (value)) {
                _grid = value;

                putData.gridX = _grid.x;
                putData.gridY = _grid.y;
            }
        }
    }

    public GameObject modelGo { get; protected set; }

    public MapObjectInfo.Item templateData { get; protected set; }
    public MapObjectPutList.Item putData { get; protected set; }

    /// <summary>
    /// Pass-through properties: each reads or writes the matching putData field, and state casts
    /// the stored int to and from the enum.
    /// </summary>
    public int itemIndex { get { return putData.itemIndex; } }
    public int rotate { get { return putData.rotate; } set { putData.rotate = value; } }
    public int world { get { return putData.world; } set { putData.world = value; } }
    public MapObjectPutList.State state { get { return (MapObjectPutList.State)putData.state; } set { putData.state = (int)value; } }
    public MapObjectInfo.Type type { get { return templateData.Type; } }
    public long startTime { get { return putData.startTime; } set { putData.startTime = value; } }
    public long endTime { get { return putData.endTime; } set { putData.endTime = value; } }
    public long deadTime { get { return putData.deadTime; } set { putData.deadTime = value; } }

    /// <summary>
    /// Order matters: putData has to be set before mapGrid, because the mapGrid setter writes into
    /// putData, and templateData has to be set before Retransform, which needs the template's
    /// footprint.
    /// </summary>
    public virtual void Init(MapObjectPutList.Item _putData)
    {
        putData = _putData;
        id = putData.templateId;
        templateData = MapObjectInfo.GetItemFromID(id);

        mapGrid = new Map.Grid (putData.gridX, putData.gridY);

        Retransform();

        if(templateData.Type == MapObjectInfo.Type.Planter) {
            FlowerObject.Open(gameObject.transform, this);
        }
    }

    /// <summary>
    /// Swaps the object to template _id; a template with BuildTime &gt; 0 restarts as Building for
    /// BuildTime seconds, a shop without build time starts a sale of get_time seconds, and any
    /// other template keeps its state and only gets redrawn.
    /// </summary>
    public void Rankup(int _id)
    {
        id = _id;

        putData.templateId = _id;
        templateData = MapObjectInfo.GetItemFromID(id);

        if(templateData.BuildTime > 0) {
            SoundPlayer.PlaySE(SoundPlayer.SE.SETTING);

            startTime = (uint)MCSystem.GetUnixTimeServerTime();
            endTime = startTime + templateData.BuildTime;
            state = MapObjectPutList.State.Building;
        }
        else
        if(templateData.Type == MapObjectInfo.Type.Shop) {
            SoundPlayer.PlaySE(SoundPlayer.SE.SHOP);

            startTime = (uint)MCSystem.GetUnixTimeServerTime();
            endTime = startTime + templateData.get_time;
            state = MapObjectPutList.State.ShopSale;
        }
        // The state may be the same number as before, so this flag forces LateUpdate to load the
        // new template's model.
        reloadFlag = true;
    }

    public void Retransform()
    {
        gameObject.transform.localPosition = GetPosition (templateData, mapGrid, rotate);
    }

    /// <summary>
    /// A non-zero rotation swaps the footprint, so a 2x3 item turned reads as width 3, height 2
    /// when the offset from the cell is computed.
    /// </summary>
    public static Vector3 GetPosition(MapObjectInfo.Item item, Map.Grid grid, int rotation)
    {
        int width = rotation == 0 ? item.GridWidth : item.GridHeight;
        int height = rotation == 0 ? item.GridHeight : item.GridWidth;
        Vector3 pos = Map.GridToWorld (grid) + Map.GridSizeToOffset (width, height);
        // z is always recomputed from y, so two objects on the same row get the same z.
        pos.z = Map.GetZ (pos.y);

        return pos;
    }

    void LateUpdate()
    {
        // The bool result is ignored; any state change Lifecycle makes is caught by the comparison
        // below on this same frame.
        Lifecycle();

        if(reloadFlag) {
            localState = -1;
            reloadFlag = false;
        }

        if(localState == putData.state)
            return;

        localState = putData.state;

        // The old icon is removed on every state change, and each branch below creates a new one
        // only when it needs one.
        if(mapIcon != null)
            Destroy(mapIcon);
        
        // Building and BuildCompletion show the shared construction model "bld00" with activeFlag
        // false, so its children's active states stay as loaded.
        if(state == MapObjectPutList.State.Building) {
            StartCoroutine(LoadBaseModel("bld00", false));
        }
        else if(state == MapObjectPutList.State.BuildCompletion) {
            StartCoroutine(LoadBaseModel("bld00", false));
        }
        else if(state == MapObjectPutList.State.GrowFlower) {
            StartCoroutine(LoadBaseModel(templateData.File, true));
        }
        else if(state == MapObjectPutList.State.BlowFlower) {
            StartCoroutine(LoadBaseModel(templateData.File, true));
            mapIcon = BallonManager.CreateGrowFlower(gameObject.transform, new Vector3 (0.0f, 64.0f, -20), gameObject, "SelectObject", putData.flowerId);
        }
        else if(state == MapObjectPutList.State.DeadFlower) {
            StartCoroutine(LoadBaseModel(templateData.File, true));
        }
        else if(state == MapObjectPutList.State.ShopSales) {
            StartCoroutine(LoadBaseModel(templateData.File, true));
            mapIcon = BallonManager.CreateShopSales(gameObject.transform, new Vector3 (0.0f, 128.0f, -20), gameObject, "SelectObject");
        }
        else
        if(templateData.Type == MapObjectInfo.Type.Roof) {
            // During the tutorial no roof balloon is shown; otherwise it appears only until the
            // house has been tapped once, a fact SelectObject saves.
            if(TutorialCompletion.PlayFlag()) {
            }
            else
            if(SaveDataManager.SaveData.bHouseTap == false) {
                mapIcon = BallonManager.CreateRoof(gameObject.transform, new Vector3 (0.0f, 128.0f, -20), gameObject, "SelectObject");
            }
            StartCoroutine(LoadBaseModel(templateData.File, true));
        }
        else if(id == 0x108000) {
            StartCoroutine(LoadBaseModel(templateData.File, true));
            mapIcon = BallonManager.CreateAirship(gameObject.transform, new Vector3 (0.0f, 128.0f, -20), gameObject, "SelectObject");
        }
        else if((id & 0x00ff0000) == 0x160000) {
            StartCoroutine(LoadBaseModel(templateData.File, true));

            if(TutorialCompletion.PlayFlag()) {
            }
            else {
                var MinigameInfo = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_minigame_info>();
                if(MinigameInfo != null) {
                    if(MinigameInfo.Get((uint)id) != null) {
                        minigame_info MinigameData = GameDataManager.GetMinigameInfo((uint)id);
                        if(MinigameData == null || MinigameData.IsFreePlay) {
                            mapIcon = BallonManager.CreateFreeIcon(transform, new Vector3 (0.0f, 128.0f, -20), gameObject, "SelectObject");
                        }
                    }
                }
            }
        }
        else {
            StartCoroutine(LoadBaseModel(templateData.File, true));
        }
    }

    string GetBaseModelPath()
    {
        // Unrotated objects use the template file name as the child name, and rotated ones add
        // "_R" to it; this must stay in step with GetObjectPath.
        return rotate == 0 ? templateData.File : templateData.File + "_R";
    }

    IEnumerator LoadBaseModel(string path, bool activeFlag)
    {
        // Fast path: the same asset is already instantiated, so it is only repositioned, its
        // visible child is picked again and the amphibious parts are set up, with no bundle load.
        if(modelGo != null && lastModelPath == path) {
            Retransform();

            if(activeFlag) {
				if(templateData.IsConcatenation) {
					// Joining objects pick a variant from their neighbours: way index 0 uses the
					// plain file name, and for example index 3 uses File + "_3".
					int wayIndex = Map.GetWayID(putData.templateId, putData.gridX, putData.gridY);
					if(wayIndex == 0) {
						SetActiveName(modelGo, templateData.File);
					}
					else {
						SetActiveName(modelGo, templateData.File + "_" + wayIndex.ToString("0"));
					}
				}
				else {
		            SetActiveName(modelGo, GetBaseModelPath());
				}
            }

            if(templateData.Type == MapObjectInfo.Type.Roof) {
                SetActiveName(modelGo, "null");
                LoadRoofModel(modelGo, (int)putData.decorationId);
            }

            SetupAmphibious();
            yield break;
        }

        loadingCount++;
        // After more than 16 loads each later load yields one frame before it competes for the
        // shared flag.
        if(loadingCount > 16) 
            yield return null;

        // Waits until no other MapObject is loading; the flag is taken right after the wait, with
        // no yield in between.
        while(loadingFlag) 
            yield return null;

        loadingFlag = true;

        // Recorded before the load finishes, so a second request for the same path while modelGo
        // already exists takes the fast path.
        lastModelPath = path;

        TalroraApp.SharedInstance.MapAssetManager.Load(path + ClientDefine.AssetBundleExtension,
            (UnityEngine.Object bundle, bool IsError) =>
            {
                // Cleared before the error checks, so a failed or null load still lets the next
                // waiting object go on.
                loadingFlag = false;

                if (IsError || bundle == null) { return; }
                // Unity's destroyed-object check: if this component was destroyed while the bundle
                // loaded, nothing is instantiated.
                if (!this){ return; }

                if(modelGo != null)
                    Destroy(modelGo);
            
                modelGo = Instantiate(bundle) as GameObject;

                // The prefab's own local offset is saved and restored across the reparenting, and
                // the x scale of -1 mirrors every map model horizontally.
                Vector3 localPos = modelGo.transform.localPosition;
                modelGo.transform.parent = gameObject.transform;
                modelGo.transform.localPosition = localPos;
                modelGo.transform.localScale = new Vector3(-1, 1, 1);
                GameObjectUtil.SetLayerRecursively(modelGo.transform, (int)ClientDefine.Layer.Map);

                Retransform();


                param = modelGo.GetComponentInChildren<MapObjectParam>();
                amphibiousParams = modelGo.GetComponentsInChildren<MapObjectAmphibiousParam>();

                if(activeFlag) {
					if(templateData.IsConcatenation) {
						int wayIndex = Map.GetWayID(putData.templateId, putData.gridX, putData.gridY);
						if(wayIndex == 0) {
							SetActiveName(modelGo, templateData.File);
						}
						else {
							SetActiveName(modelGo, templateData.File + "_" + wayIndex.ToString("0"));
						}
					}
					else {
						SetActiveName(modelGo, GetBaseModelPath());
					}
				}

                // Roof buildings first hide every direct child (unless one is named "null");
                // LoadRoofModel shows the base child again once the roof has been attached.
                if(templateData.Type == MapObjectInfo.Type.Roof) {
                    SetActiveName(modelGo, "null");

                    LoadRoofModel(modelGo, (int)putData.decorationId);
                }

                // Called last, because SetupAmphibious only touches components that are active in
                // the hierarchy after SetActiveName.
                SetupAmphibious();
            }
        );
    }

    /// <summary>
    /// Loads a roof bundle and hangs it under the "Roof" node of the model's orientation child:
    /// child 0 for unrotated and child 1 for rotated.
    /// </summary>
    void LoadRoofModel(GameObject itemModel, int roofID)
    {
        int roofTemplateID;
        if(roofID == 0) {
            roofTemplateID = GetRoofDefaultID(id);	/* initialize */
        }
        else {
            roofTemplateID = roofID;
        }

        TalroraApp.SharedInstance.MapAssetManager.Load(GetRoofFilePath(roofTemplateID) + ClientDefine.AssetBundleExtension,
            (UnityEngine.Object bundle, bool IsError) =>
            {
                if (IsError || bundle == null) { return; }
                if (!this){ return; }

                if(goRoof != null)
                    Destroy(goRoof);
      
                goRoof = Instantiate(bundle) as GameObject;

                GameObjectUtil.SetLayerRecursively(goRoof.transform, (int)ClientDefine.Layer.Map);

                // The roof prefab holds both orientations; the one that does not match is
                // destroyed, child 1 when unrotated and child 0 when rotated, and the z offset
                // flips from -5 to 5.
                if(rotate == 0) {
                    goRoof.transform.parent = itemModel.transform.GetChild(0).Find("Roof");
                    goRoof.transform.localPosition = new Vector3 (0.0f, 0, -5);
                    goRoof.transform.localScale = Vector3.one;

                    Destroy(goRoof.transform.GetChild(1).gameObject);
                }
                else {
                    goRoof.transform.parent = itemModel.transform.GetChild(1).Find("Roof");
                    goRoof.transform.localPosition = new Vector3 (0.0f, 0, 5);
                    goRoof.transform.localScale = Vector3.one;

                    Destroy(goRoof.transform.GetChild(0).gameObject);

                }
                // Shows only the orientation child the roof was attached to, which undoes the
                // "null" hiding done by LoadBaseModel.
                SetActiveName(itemModel, GetBaseModelPath());
            }
        );
    }

    public static string GetObjectPath(MapObjectInfo.Item info, int rotateFlag)
    {
        return rotateFlag == 0 ? info.File : info.File + "_R";
    }

    /// <summary>
    /// Looks only at direct children: the one whose name matches exactly is turned on with its
    /// subtree and every other one is turned off, so a name with no match hides them all.
    /// </summary>
    public static void SetActiveName(GameObject obj, string name)
    {
        foreach(Transform childObj in obj.transform) {
            if(childObj.gameObject.name == name) {
				SetActiveWithoutCharacter(childObj.gameObject, true);
            }
            else {
                childObj.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Objects whose name contains "0060" can only be switched on here, never off, and the
    /// recursion does not go into their children.
    /// </summary>
    static void SetActiveWithoutCharacter(GameObject go, bool flag)
    {
        if(go.name.Contains("0060")) {
            if(flag) {
                go.SetActive(flag);
            }
            return;
        }

        go.SetActive(flag);
        foreach(Transform child in go.transform) {
            SetActiveWithoutCharacter(child.gameObject, flag);
        }
    }

    /// <summary>
    /// Advances a timed state once the server time reaches endTime and returns true if it did;
    /// while endTime is still ahead, no state changes at all.
    /// </summary>
    bool Lifecycle()
    {
        if (putData.endTime > (long)MCSystem.GetUnixTimeServerTime()) {
            return false;
        }

        // During the tutorial a finished build is set back to Building, so the completion branch
        // below runs and sends its request.
        if(TutorialCompletion.PlayFlag() && state == MapObjectPutList.State.BuildCompletion) {
            state = MapObjectPutList.State.Building;
        }

        if(state == MapObjectPutList.State.Building) {
            // Buildings seen in a friend's town stay in Building and no completion request is
            // sent.
            if(Application.loadedLevelName == "Scene_FriendTown") {
                return false;
            }

            ReqEndSetObject req = (ReqEndSetObject)TalroraNetCommand.REQ_END_SET_OBJECT.ToRequest();
            req.item_template_id = (uint)id;
            req.item_index_x_y = itemIndex;
            req.time = (uint)MCSystem.GetUnixTimeServerTime();
            req.Connect();

            BuildCompletion();
			AddBuildXP();
            SoundPlayer.PlaySE(SoundPlayer.SE.BUILT);

            if(Effect.instance != null) {
                Effect.instance.Play(Effect.Type.Open, transform.localPosition);
            }
        }
        else
        if(state == MapObjectPutList.State.ShopSale) {
            state = MapObjectPutList.State.ShopSales;
        }
        else
        if(state == MapObjectPutList.State.GrowFlower) {
            state = MapObjectPutList.State.BlowFlower;

            putData.startTime = putData.endTime;
            putData.endTime = putData.deadTime;
        }
        else
        if(state == MapObjectPutList.State.BlowFlower) {
            // The NOT_DEAD boost keeps a bloomed flower in BlowFlower for good.
            if(templateData.boostType == MapObjectInfo.Boost_Type.NOT_DEAD) {
                return false;
            }

            state = MapObjectPutList.State.DeadFlower;
        }
        else {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The balloons are given this method's name; what a tap does depends on the current state, and
    /// most branches first ask the tutorial whether that button is unlocked and ignore the tap if
    /// not.
    /// </summary>
    public void SelectObject()
    {
        if(state == MapObjectPutList.State.ShopSale) {
            if(!TutorialCompletion.UnlockButton(TutorialCompletion.ButtonID.MapShopSale)) {
                return;
            }

            MainMenuController.GoSubWindowStore(this);

            SoundPlayer.PlaySE(SoundPlayer.SE.SHOP);
        }
        else
        if(state == MapObjectPutList.State.ShopSales) {

            if(!TutorialCompletion.UnlockButton(TutorialCompletion.ButtonID.MapShopSales)) {
                return;
            }

            TutorialCompletion.actionFlag |= (int)TutorialCompletion.ActionID.ShopSales;

            GameDataManager.AddMoney(templateData.get_money);
            GameDataManager.AddTownExp((uint)templateData.get_exp);
            
            Map.sharedInstance.GetCoinXP(transform.localPosition, templateData.get_money, templateData.get_exp);

            if(Effect.instance != null) {
                Effect.instance.Play(Effect.Type.CoinGet, transform.localPosition);
            }

            // Collecting restarts the sale at once: a new get_time-second window from now,
            // reported to the server with REQ_RECEIVE_PROCEEDS.
            state = MapObjectPutList.State.ShopSale;
            putData.startTime = (uint)MCSystem.GetUnixTimeServerTime();
            putData.endTime = putData.startTime + templateData.get_time;

            ReqReceiveProceeds req = (ReqReceiveProceeds)TalroraNetCommand.REQ_RECEIVE_PROCEEDS.ToRequest();
            req.item_template_id = (uint)id;
            req.item_index_x_y = itemIndex;
            req.time = (uint)MCSystem.GetUnixTimeServerTime();
            req.Connect();

            SoundPlayer.PlaySE(SoundPlayer.SE.CASH);
        }
        else
        if(state == MapObjectPutList.State.WaitFlower) {
            if(!TutorialCompletion.UnlockButton(TutorialCompletion.ButtonID.MapWaitFlower)) {
                return;
            }

            MainMenuController.GoSubWindowSowing(this);

            SoundPlayer.PlaySE(SoundPlayer.SE.SHOP);
        }
        else
        if(state == MapObjectPutList.State.GrowFlower) {
            if(!TutorialCompletion.UnlockButton(TutorialCompletion.ButtonID.MapGrowFlower)) {
                return;
            }

            MainMenuController.GoSubWindowGrowFlower(this);

            SoundPlayer.PlaySE(SoundPlayer.SE.SHOP);
        }
        else
        if(state == MapObjectPutList.State.BlowFlower) {
            if(!TutorialCompletion.UnlockButton(TutorialCompletion.ButtonID.MapBlowFlower)) {
                return;
            }

            TutorialCompletion.actionFlag |= (int)TutorialCompletion.ActionID.Harvest;

			tm_seed_info table = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_seed_info>();
			tm_seed_info_list itemInfo = table.GetFromID(putData.flowerId);

            int money = itemInfo.get_money;
            int exp = itemInfo.get_exp;
            // Boosts are whole percentages with integer division: exp 40 with boostValue 150 gives
            // 40 * 150 / 100 = 60, and odd results round down.
            switch(templateData.boostType) {
                case MapObjectInfo.Boost_Type.EXP_UP:
                    exp = exp * templateData.boostValue / 100;
                    break;

                case MapObjectInfo.Boost_Type.MONEY_UP:
                    money = money * templateData.boostValue / 100;
                    break;
            }

            GameDataManager.AddMoney(money);
            GameDataManager.AddTownExp((uint)exp);

            if(GameDataManager.TotalInfo != null) {
                GameDataManager.TotalInfo.AddHarvestMoney(money);
            }

            Map.sharedInstance.GetCoinXP(transform.localPosition, money, exp);

            if(Effect.instance != null) {
                Effect.instance.Play(Effect.Type.CoinGet, transform.localPosition);
            }

            state = MapObjectPutList.State.WaitFlower;

            ReqHarvestFlower req = (ReqHarvestFlower)TalroraNetCommand.REQ_HARVEST_FLOWER.ToRequest();
            req.item_template_id = (uint)id;
            req.item_index_x_y = itemIndex;
            req.seed_id = (uint)putData.flowerId;
            req.time = (uint)MCSystem.GetUnixTimeServerTime();
            req.Connect();

            SoundPlayer.PlaySE(SoundPlayer.SE.CASH);
        }
        else
        if(state == MapObjectPutList.State.DeadFlower) {
            state = MapObjectPutList.State.WaitFlower;

            ReqDumpDeadFlower req = (ReqDumpDeadFlower)TalroraNetCommand.REQ_DUMP_DEAD_FLOWER.ToRequest();
            req.item_template_id = (uint)id;
            req.item_index_x_y = itemIndex;
            req.seed_id = (uint)putData.flowerId;
            req.time = (uint)MCSystem.GetUnixTimeServerTime();
            req.Connect();

            SoundPlayer.PlaySE(SoundPlayer.SE.DEAD);
        }
        else
        if(state == MapObjectPutList.State.Building) {
            if(!TutorialCompletion.UnlockButton(TutorialCompletion.ButtonID.MapBuilding)) {
                return;
            }

            MainMenuController.GoSubWindowBuilding(this);

            SoundPlayer.PlaySE(SoundPlayer.SE.SHOP);
        }
        else
        if(templateData.Type == MapObjectInfo.Type.Roof) {
            if(TutorialCompletion.PlayFlag()) {
                return;
            }

            MainMenuController.GoSubWindowHouse(this);

            SoundPlayer.PlaySE(SoundPlayer.SE.SHOP);

            if(SaveDataManager.SaveData.bHouseTap == false) {
                SaveDataManager.SaveData.bHouseTap = true;
                SaveDataManager.Save();
            }

            if(mapIcon != null) {
                Destroy(mapIcon);
            }
        }
        else
        if(id == 0x108000) {
            Map.WorldSelectOpen(WorldSelect.Mode.Airship);
            SoundPlayer.PlaySE(SoundPlayer.SE.SHOP);
        }
        else
        if((id & 0x00ff0000) == 0x160000) {
        
            if(TutorialCompletion.PlayFlag()) {
                return;
            }

            var MinigameInfo = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_minigame_info>();
            if(MinigameInfo != null) {
                if(MinigameInfo.Get((uint)id) != null) {
                    // Only the single id 0x160000 starts a game; other ids in the same group do
                    // nothing when tapped.
                    if(id == 0x160000) {
                        Match3.GameData.Destroy();
                        Match3.GameData.MinigameId = (uint)id;

                        SoundPlayer.PlaySE(SoundPlayer.SE.SHOP);

                        // Input is turned off before the scene change; the quest check uses id 80
                        // * 0x10000, that is 0x500000.
                        UICamera.allowInput = false;
                        if(MainQuest.IsShow(80 * 0x10000)) {
                            MainQuest.Go(80 * 0x10000, "Scene_Match3_Title");
                        }
                        else {
                            Fade.SharedInstance.Out(0.5f,
                                () => {
                                    TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_Match3_Title");
                                }
                            );
                        }
                    }
                }
            }
        }
    }

    public int GetTimeLeft()
    {
        // Remaining seconds, clamped to 0..356400; for example, endTime 1000 at server time 400
        // gives 600, and a past endTime gives 0.
        return Mathf.Clamp((int)(putData.endTime - (long)MCSystem.GetUnixTimeServerTime()), 0, 356400);
    }
    public float GetTimeRate()
    {
        // Share of the window that has passed, clamped to 0..1; for example, start 100, end 300
        // and now 250 give 150 / 200 = 0.75, and a zero-length window that has started gives 1.
        float total = putData.endTime - putData.startTime;
        float curt = (long)MCSystem.GetUnixTimeServerTime() - putData.startTime;
        float rate = curt / total;

        if(rate > 1.0f) {
            rate = 1.0f;
        }
        else if(rate < 0.0f) {
            rate = 0.0f;
        }
        return rate;
    }

    /// <summary>
    /// Picks the state after construction: shops begin a sale of get_time seconds, planters wait
    /// for a seed, and every other template goes to None.
    /// </summary>
    public void BuildCompletion()
    {
        if(templateData.Type == MapObjectInfo.Type.Shop) {
            putData.startTime = (uint)MCSystem.GetUnixTimeServerTime();
            putData.endTime = putData.startTime + templateData.get_time;
            state = MapObjectPutList.State.ShopSale;
        }
        else
        if(templateData.Type == MapObjectInfo.Type.Planter) {
            state = MapObjectPutList.State.WaitFlower;
        }
        else
        if(id == 0x108000) {
            state = MapObjectPutList.State.None;
        }
        else {
            state = MapObjectPutList.State.None;
        }
    }

    public void AddBuildXP()
    {
        GameDataManager.AddTownExp((uint)templateData.BuildXP);
        Map.sharedInstance.GetCoinXP(transform.localPosition, 0, templateData.BuildXP);
    }

    /// <summary>
    /// Charges tickets in proportion to the time left, rounded up: 10 tickets at rate 0.25 give 10
    /// * 0.75 + 0.999999 = 8.499999, which becomes 8, and a finished window costs 0.
    /// </summary>
    public int GetEndTimeTicket(int nTicket)
    {
        float remainderRate = 1.0f - GetTimeRate();
		return (int)(nTicket * remainderRate + 0.999999f);
	}

    public Vector3 GetLocalPosition(string path)
    {
        if(modelGo == null) {
            return Vector3.zero;
        }

        // Uses rotate as the child index, which relies on the model's children being ordered
        // unrotated first, rotated second.
        Transform t = modelGo.transform.GetChild(rotate).Find(path);
        if(t == null) {
            return Vector3.zero;
        }

        return t.localPosition;
    }

    public Vector3 GetWorldPosition(string path)
    {
        if(modelGo == null) {
            return gameObject.transform.localPosition;
        }

        // Looks the node up under the base child for the current rotation and turns its origin
        // into world space; the object's own local position is the fallback.
        Transform t = modelGo.transform.Find(GetObjectPath(templateData, rotate) + "/" + path);
        if(t == null) {
            return gameObject.transform.localPosition;
        }

        Vector3 v = t.localToWorldMatrix.MultiplyPoint3x4(Vector3.zero);

        return new Vector3(v.x, v.y, Map.GetZ(v.y));
    }

    public virtual Vector3 GetEntrancePosition()
    {
        return GetWorldPosition("LP00");
    }

    public void ShopAnimePlay()
    {
        // The default animation file name comes from the id with its low hex digit cleared: id
        // 0x120013 gives "00120010_0" plus the bundle extension.
        int actionID = (int)(id & 0xfffffff0) | 0x0;
        string filepath = actionID.ToString("X8") + "_0" + ClientDefine.AssetBundleExtension;
        if(param != null) {
            string filename = param.GetRandomAnime(rotate);
            if(string.IsNullOrEmpty(filename) == false) {
                filepath = filename + ClientDefine.AssetBundleExtension;
            }
        }

        TalroraApp.SharedInstance.MapAssetManager.Load(filepath,
            (UnityEngine.Object bundle, bool IsError) =>
            {
                if (IsError || bundle == null) { return; }
                if (!this){ return; }

                StartCoroutine(ShopAnimePlay_(bundle));
            }
        );
    }

    IEnumerator ShopAnimePlay_(UnityEngine.Object obj)
    {
        // A short-lived holder placed at the entrance under the map root and mirrored only when
        // unrotated; it is destroyed when the animation ends, or at once when the model has no
        // Animation.
        GameObject body = new GameObject();
        body.transform.parent = Map.GetRoot().transform;
        body.transform.localPosition = GetEntrancePosition();
        body.transform.localScale = new Vector3(rotate == 0 ? -1 : 1, 1, 1);

        GameObject model = Instantiate(obj) as GameObject;
        model.transform.parent = body.transform;
        GameObjectUtil.SetLayerRecursively(body.transform, (int)ClientDefine.Layer.Map);

        Animation anm = model.GetComponent<Animation>();
        if(anm == null) {
            Destroy(body);
            yield break;
        }

        // Plays once and is checked every frame until it stops.
        anm.wrapMode = WrapMode.Once;
        while(anm.isPlaying) {
            yield return null;
        }

        Destroy(body);
    }


    /// <summary>
    /// Fallback roof template when a house has no decorationId: 0x140000 maps to 0x150000, 0x140001
    /// to 0x151001, and any other id to 0.
    /// </summary>
    public static int GetRoofDefaultID(int itemID)
    {
        if(itemID == 0x140000){
            return 0x150000;
        }
        else
        if(itemID == 0x140001) {
            return 0x151001;
        }

        return 0;
    }

    public static string GetRoofFilePath(int roofID)
    {
        // Clears hex digit 3 before formatting: roof 0x151001 becomes 0x150001, so the file is
        // "00150001".
        return (roofID & 0xffff0fff).ToString("X8");
    }

    public MapObjectShopParam GetShopParam()
    {
        if(modelGo == null)
            return null;

        // The shop parameters sit on the base child for the current rotation, found under the name
        // GetBaseModelPath gives.
        Transform baseTransform = modelGo.transform.Find(GetBaseModelPath());
        if(baseTransform == null) {
            return null;
        }

        return baseTransform.gameObject.GetComponent<MapObjectShopParam>();
    }

    /// <summary>
    /// Plants a seed: growth time is cut first by the boost percent and then halved by the magic
    /// can, so 3600 s with boostValue 80 and the can gives 3600 * 80 / 100 = 2880, then 1440.
    /// </summary>
    public void BuySeed(tm_seed_info_list itemInfo, bool bUseMagicCan)
    {
        int growTime = itemInfo.grow_time;
        if(templateData.boostType == MapObjectInfo.Boost_Type.GROW_TIME_DOWN) {
            growTime = growTime * templateData.boostValue / 100;
        }
        if(bUseMagicCan) {
            growTime /= 2;
        }

        state = MapObjectPutList.State.GrowFlower;
        putData.flowerId = itemInfo.item_template_id;
        startTime = (long)MCSystem.GetUnixTimeServerTime();
        endTime = startTime + growTime;
        // With NOT_DEAD the death time is set to int.MaxValue; otherwise the flower dies dead_time
        // seconds after it blooms.
        deadTime = templateData.boostType == MapObjectInfo.Boost_Type.NOT_DEAD ? 0x7fffffff : endTime + itemInfo.dead_time;

        // Seeds with a payment value go through the payment request with no local money change;
        // other seeds take their price off the local money first and then send the buy request.
        if(itemInfo.payment > 0) {
            ReqPaymentSeed req = (ReqPaymentSeed)TalroraNetCommand.REQ_PAYMENT_SEED.ToRequest();

            req.item_template_id = (uint)id;
            req.item_index_x_y = itemIndex;
            req.seed_id = (uint)putData.flowerId;
            req.exchange_flag = (uint)(bUseMagicCan ? 1 : 0);
            req.time = (uint)startTime;
            req.Connect();
        }
        else {
            GameDataManager.AddMoney(-itemInfo.price);
            Map.sharedInstance.GetCoinXP(transform.localPosition, -itemInfo.price, 0);

            ReqBuySeed req = (ReqBuySeed)TalroraNetCommand.REQ_BUY_SEED.ToRequest();

            req.item_template_id = (uint)id;
            req.item_index_x_y = itemIndex;
            req.seed_id = (uint)putData.flowerId;
            req.exchange_flag = (uint)(bUseMagicCan ? 1 : 0);
            req.time = (uint)startTime;
            req.Connect();
        }

        if(bUseMagicCan) {
            GameDataManager.AddTicketPiece(-1);

            if(Map.sharedInstance != null) {
                Map.sharedInstance.CreateMagicWateringCan(transform);
            }
        }
    }

	/// <summary>
	/// Pays tickets to finish growing at once; it returns false without spending anything if the
	/// planter is not growing, the seed data is missing or the tickets are not enough.
	/// </summary>
	public bool PaymentHarvest()
	{
		if(state != MapObjectPutList.State.GrowFlower) {
			return false;
		}

		tm_seed_info table = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_seed_info>();
		if(table == null) {
			return false;
		}

		tm_seed_info_list itemInfo = table.GetFromID(putData.flowerId);
		if(itemInfo == null) {
			return false;
		}
		int necessaryTicket = GetEndTimeTicket(itemInfo.get_now_payment);

		if((long)GameDataManager.PlayerInfo.total_ticket < necessaryTicket) {
			return false;
		}

		GameDataManager.AddTicket(-necessaryTicket);

		ulong now = MCSystem.GetUnixTimeServerTime();

		ReqPaymentHarvestFlower req = (TalroraNetCommand.REQ_PAYMENT_HARVEST_FLOWER.ToRequest()) as ReqPaymentHarvestFlower;
		req.item_template_id = (uint)id;
		req.item_index_x_y = itemIndex;
		req.seed_id = (uint)putData.flowerId;
		req.time = (uint)now;
		req.Connect();

		// Setting endTime to now lets the next Lifecycle move the flower from GrowFlower to
		// BlowFlower.
		endTime = (long)now;

		return true;
	}


    /// <summary>
    /// Same checks and cost as PaymentHarvest, but it only returns the ticket cost for display and
    /// returns 0 whenever a check fails.
    /// </summary>
    public int PaymentHarvest_PopUpWindow()
    {
        if(state != MapObjectPutList.State.GrowFlower) {
            return 0;
        }

		tm_seed_info table = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_seed_info>();
		if(table == null) {
			return 0;
		}

		tm_seed_info_list itemInfo = table.GetFromID(putData.flowerId);
		if(itemInfo == null) {
            return 0;
        }
		int necessaryTicket = GetEndTimeTicket(itemInfo.get_now_payment);

        return necessaryTicket;
	}



    /// <summary>
    /// Gives each active amphibious part the current grid cell; it does nothing until a model load
    /// has filled amphibiousParams.
    /// </summary>
    public void SetupAmphibious()
    {
        if(amphibiousParams == null) {
            return;
        }

        foreach(var item in amphibiousParams) {
            if(item.gameObject.activeInHierarchy) {
                item.Setup(mapGrid);
            }
        }
    }
}
