/*
 * Builds the world selection menu and starts travel to a chosen world. Start picks the town data:
 * the cached town in the friend-town scene, otherwise the player's own. It then covers the screen
 * with a collider and runs AddItem, which plays the menu animation backwards, creates a
 * WorldSelectItem for each world slot and plays it forwards. The items read TownInfo and
 * WorldReleseCheck to decide their state and call OnSelectItem. OnSelectItem stores the new world,
 * saves it outside the friend-town scene and sends the airship to the right scene.
 */
using UnityEngine;
using System;
using System.Collections;
using Talrora;
using Talrora.Net;
using Talrora.Net.Cache;

public class WorldSelect : MonoBehaviour
{
    public enum Mode {
        Airship,
        PutObject,
    }
    public GameObject   itemPrefab;
    public Transform[]  transWorlds;

    /// <summary>
    /// Called from OnClickBack before the menu is destroyed; when it is null, nothing is called.
    /// </summary>
    System.Action       finishedCallback;

    GameObject bannerObj;
    public Mode mode { get; private set; }

    //タウン情報
    public roc_town_info TownInfo { get; private set; }

    //============================================================================================================
    //! @name NGUI
    //============================================================================================================

    public void Init(Mode _mode, System.Action _finishedCallback = null)
    {
        this.mode = _mode;

        this.finishedCallback = _finishedCallback;
    }

    void Start()
    {
        //タウン情報
        TownInfo = (Application.loadedLevelName == "Scene_FriendTown")
            ? TalroraNetCache.SharedInstance.Get(ServerClassCode.roc_town_info) as roc_town_info
            : GameDataManager.TownInfo;

        // 透過防止用
        BoxCollider bc = this.gameObject.AddComponent<BoxCollider>();
        // A screen-sized collider on the menu itself catches touches so they don't reach objects
        // behind it.
        bc.size = new Vector3(MCCameraResizer2D.ScreenSize.x, MCCameraResizer2D.ScreenSize.y, 0.0f);

        StartCoroutine(AddItem());

        if(GameObject.Find("BannerObject") == null)
        {
            this.bannerFlg = false;
        }

        if(this.bannerFlg)
        {
            this.bannerObj = GameObject.Find("BannerObject");
            this.bannerObj.SendMessage("GoToOtherScene");
        }
    }


    bool bannerFlg = false;

    IEnumerator AddItem()
    {
        // Speed -1 plays the animation in reverse while the list is filled, and the speed is set
        // back to 1 after another frame.
        foreach(AnimationState st in this.animation)
        {
            st.speed = -1.0f;
        }
        this.animation.Play();
        yield return null;
        tm_town_sizeup_info list = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_town_sizeup_info>();

        // A null entry stands for world 0, which has no template row and which WorldReleseCheck
        // always treats as released.
        this.AddListItem( null );

        for(int i=0; i<list.items.Length; i++)
        {
            this.AddListItem( list.items[ i ] );
        }

        yield return null;
        foreach(AnimationState st in this.animation)
        {
            st.speed = 1.0f;
        }
        this.animation.Play();
    }

    void AddListItem(tm_town_sizeup_info_list itemInfo)
    {
        int world = (itemInfo == null)? 0: itemInfo.size;
        if( (Application.loadedLevelName == "Scene_FriendTown") &&
            ! this.WorldReleseCheck(world) )
        {
            return;
        }

        // World numbers beyond the slot array, or slots left empty, get no item.
        if( transWorlds.Length <= world )
        {
            return;
        }

        Transform Trans = transWorlds[ world ];
        if(Trans == null)
        {
            return;
        }

        var obj = Instantiate(this.itemPrefab) as GameObject;
        obj.transform.parent = Trans;
        obj.transform.localPosition = new Vector3(0.0f, 0.0f, -5.0f);
        obj.transform.localScale = Vector3.one;

        var item = obj.GetComponent<WorldSelectItem>();
        item.Init(itemInfo, this);
    }

    //! @brief 世界が解除されているか
    public bool WorldReleseCheck(int world)
    {
        // Bit world-1 marks a released world: with sizeup_flag 5 (binary 101), worlds 1 and 3 are
        // released and world 2 is not.
        if(world == 0) { return true; }

        // そのワールドにあたる箇所が1
        return ((this.TownInfo.sizeup_flag & (1 << (world-1))) != 0);
    }


    //============================================================================================================
    //! @name メニュー
    //============================================================================================================

    public void Destroy()
    {
        Destroy(this.gameObject);
        CameraController.bFlag = true;
    }

    void OnClickBack()
    {
        SoundPlayer.PlaySE(SoundPlayer.SE.SE_002);
        if(this.finishedCallback != null)
        {
            this.finishedCallback();
        }
        
        // バナー広告
        if(bannerFlg)
            this.bannerObj.SendMessage("BackToOtherScene");

        this.Destroy();
    }

    //============================================================================================================
    //! @name 世界派遣
    //============================================================================================================

    //! @brief タウンデータが必要な世界かどうか
    static bool IsNeedLoading( int world )
    {
        // In the friend-town scene, loading is never needed; elsewhere, it is needed when
        // MapObjectPutList holds nothing for that world.
        if( Application.loadedLevelName == "Scene_FriendTown")
        {
            return false;
        }

        return !MapObjectPutList.IsExistInWorld( world );
    }

    //! @brief 選択した世界のSceneを読み込む
    public static void OnSelectItem(int world, bool bSkipAirShip)
    {
        if( Map.world == world )
        {
            SoundPlayer.PlaySE(SoundPlayer.SE.SE_002);
            return;
        }
        else
        {
            SoundPlayer.PlaySE(SoundPlayer.SE.SE_001);
        }

        // Input is switched off here, and nothing in this method turns it back on.
        UICamera.allowInput = false;

        // Source and destination are captured before Map.world is overwritten, because
        // Airship.Flight is given both.
        int sat = Map.world;
        int dat = world;

        Map.world = world;
        if( Application.loadedLevelName != "Scene_FriendTown" )
        {
            SaveDataManager.SaveData.lastWorld = world;
            SaveDataManager.Save();
        }

        if( IsNeedLoading( world ) )
        {
            Airship.Flight( "Scene_LoadingGameData", sat, dat, bSkipAirShip );
        }
        else
        {
            Airship.Flight( Application.loadedLevelName, sat, dat, bSkipAirShip );
        }
    }
}
