/*
 * Owns the scene's character objects and exposes itself through SharedInstance. LoadObjects starts
 * coroutines that place the kitty and guest at a map entrance once the map and the target object
 * exist. Another coroutine recreates every other cached character, one per frame. When that walk
 * ends, bInit is set and Update begins trying, every five seconds, to spawn an absent monster-kind
 * character at the gate. Created objects are parented under this component and tracked in charas,
 * which CharacterObject leaves on destroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using Talrora.Net;

public class CharaManager : MonoBehaviour
{

    public const float appearWaitSec = 5.0f;

    static public CharaManager SharedInstance
    {
        get;
        private set;
    }

    private List<CharacterObject> charas = new List<CharacterObject>();

    private float appearWait;
    private bool bInit;

    void Awake()
    {
        bInit = false;
        SharedInstance = this;
    }

    /// <summary>
    /// Drops the mory cache entry so a later CreateObject for that id starts from new CharaData. It
    /// also shuts down the route search that Start set up.
    /// </summary>
    void OnDestroy()
    {
        SharedInstance = null;
        CharaDataCacheManager.ClearFromId( moryId );
        RouteSearch.Dispose();
        RouteSearch.ClearQueue();
        RouteSearch.enabled = false;
    }

    void Start()
    {

        RouteSearch.enabled = true;
        RouteSearch.ClearQueue();
        RouteSearch.Dispose();
        RouteSearch.Init();

        appearWait = 0;
    }

    public void LoadObjects()
    {
        tm_character_list cList = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_character_list>();
        List<tm_character_list_list> items;
        List<uint> ignoreList = new List<uint>();
        //キジトラと名古屋トラを読み込み
        items = cList.GetItems( CharacterKind.KITTY );
        // Started only when exactly one template of this kind exists. Otherwise the id stays out
        // of ignoreList and, if cached, LoadOtherCharas recreates it at its cached position.
        if( items.Count == 1 )
        {
            StartCoroutine( StartChara( items[0], 0x140000 ) );
            ignoreList.Add( items[0].Id );
        }

        items = cList.GetItems( CharacterKind.guest );
        if( items.Count == 1 )
        {
            StartCoroutine( StartChara( items[0], 0x140001 ) );
            ignoreList.Add( items[0].Id );
        }

        // ignoreList keeps this coroutine from making a second object for an id that StartChara
        // places.
        StartCoroutine( LoadOtherCharas( ignoreList ) );
    }

    private IEnumerator StartChara( tm_character_list_list item, int houseID )
    {
        while( Map.sharedInstance == null )
            yield return null;
        int targetID;
        string entrance;
        // World 0 uses the entrance of the given house object. Elsewhere every character uses
        // object 0x108000, with kitty at LP00 and any other kind at LP01.
        if( Map.world == 0 )
        {
            targetID = houseID;//家
            entrance = "LP00";
        }
        else
        {
            targetID = 0x108000;
            if( item.Kind == CharacterKind.KITTY )
                entrance = "LP00";
            else
                entrance = "LP01";
        }
        MapObject[] obj;
        do
        {
            obj = Map.GetMapObjectFromID( targetID );
            if( obj.Length != 0 && obj[0].modelGo != null )
                break;
            yield return null;
        } while( true );
        Vector2 pos = (Vector2)obj[0].GetWorldPosition( entrance );
        Map.Grid grid;
        // The grid round trip clamps the entrance point into the map and moves it to a cell
        // position.
        Map.WorldToGridClamp( pos, out grid );
        pos = Map.GridToWorld( grid, true );
        this.CreateObject( item.Id, pos );
    }

    private IEnumerator LoadOtherCharas( List<uint> ignoreIds )
    {

        foreach( CharaData c in CharaDataCacheManager.GetCache() )
        {
            if( ignoreIds.Contains( c.Id ) )
                continue;
            // Vector2.zero is only a fallback. These ids come from the cache, so
            // CharaDataCacheManager.Get returns their stored position.
            CreateObject( c.Id, Vector2.zero );

            yield return null;
        }
        bInit = true;
    }

    void Update()
    {
        if( Map.sharedInstance == null )
            return;
        if( !bInit )
            return;

        appearWait += Time.deltaTime;

        // Resets to 0 after each check, whether or not anything spawned; at 60 fps that is a check
        // about every 300 frames.
        if( appearWait >= appearWaitSec )
        {
            uint id = GetAppearCharacter();

            if( id > 0 )
            {
                // Dropping the cached entry first makes the new object start at the gate rather
                // than at a stored position.
                CharaDataCacheManager.ClearFromId( id );
                CreateObject( id, Map.GetGate() );
            }
            appearWait = 0f;
        }
    }

    public CharacterObject CreateObject( uint id, Vector2 pos )
    {
        CharacterObject charaObj = CharacterObject.Create( id, pos );
        charaObj.transform.parent = this.transform;
        this.charas.Add( charaObj );
        return charaObj;
    }

    public void RemoveObject( CharacterObject obj )
    {
        charas.Remove( obj );
    }

    public void WateringKitty( MapObject obj )
    {
        var kitty = charas.Where( p => p.Item.Kind == CharacterKind.KITTY ).ToArray();
        foreach( CharacterObjectKitty k in kitty )
        {
            k.StartWatering( obj );
        }
    }

    public CharacterObject GetNearChara( CharacterObject target )
    {
        // Returns the closest initialised character other than target, or null if none qualifies.
        // The first candidate sets the baseline, and the strict < keeps the earlier list entry on
        // a tie.
        float dist = -1;
        CharacterObject ret = null;
        foreach( CharacterObject c in charas )
        {
            if( c == target )
                continue;
            if( !c.IsInit )
                continue;
            if( ret == null )
            {
                ret = c;
                dist = Vector2.Distance( target.Pos, c.Pos );
            }
            else
            {
                float d = Vector2.Distance( target.Pos, c.Pos );

                if( d < dist )
                {
                    dist = d;
                    ret = c;
                }
            }
        }
        return ret;
    }

    public int CharaCount()
    {
        return charas.Count;
    }

    public int IndexOf( CharacterObject o )
    {
        return charas.IndexOf( o );
    }

    public CharacterObject GetCharaObjFromId( uint id )
    {
        for( int i = 0, max = charas.Count;i < max;i++ )
        {
            if( id == charas[i].Item.Id )
                return ( charas[i] );
        }
        return null;
    }

    private uint GetAppearCharacter()
    {
        // 0 means no spawn, which Update checks with id > 0. Nothing spawns once 50 objects are
        // tracked.
        if( Map.sharedInstance == null )
            return 0;
        if( charas.Count >= 50 )
            return 0;

        tm_character_list cList = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_character_list>();
        List<tm_character_list_list> items = cList.GetItems( CharacterKind.monster );
        List<tm_character_list_list> appearCharas = new List<tm_character_list_list>();
        // A candidate is a monster-kind template with no live object whose requirement is met. For
        // example, a map value of 3 for its pretty_type against a pretty_value of 5 excludes it.
        foreach( tm_character_list_list c in items )
        {
            if( GetCharaObjFromId( c.Id ) != null )
                continue;
            if( Map.GetPrettyValue( c.pretty_type ) < c.pretty_value )
                continue;
            appearCharas.Add( c );
        }
        if( appearCharas.Count <= 0 )
            return 0;

        return appearCharas[UnityEngine.Random.Range( 0, appearCharas.Count )].Id;

    }

    //もりの日時作成判定
    private static readonly uint moryId = (uint)0x60000f;
    /// <summary>
    /// Proceeds only when all three hold: server time is an exact multiple of 3600 seconds (7200
    /// passes, 7201 returns), no mory object is live, and at least one decoration is in state None.
    /// </summary>
    private void MakeMoryIfNeeded()
    {
        ulong time = MeldavelMC.Unity.MCSystem.GetUnixTimeServerTime();
        //ちゃんとした時刻かどうか
        if( ( time % 3600u ) != 0 )
            return;
        //同もりがいたらスルー
        if( GetCharaObjFromId( moryId ) != null )
            return;
        //家具に座っているかどうか
        //座っている家具の座標を取得してモりを作成
        MapObject[] objs = Map.GetMapObjectFromTypeAndState( MapObjectInfo.Type.Decoration, MapObjectPutList.State.None );
        if( objs.Length <= 0 )
            return;
        MapObject use = objs[UnityEngine.Random.Range( 0, objs.Length )];
        CharaDataCacheManager.ClearFromId( moryId );
        CreateObject( moryId, use.transform.localPosition );
    }
}
