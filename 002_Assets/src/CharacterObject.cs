/*
 * Base MonoBehaviour for one map character. Create builds a GameObject, attaches the subclass
 * named by the template's kind, and binds it to the cached CharaData, so position and balloon
 * state live in that shared record. Pos writes through to that record and to the transform. Start
 * begins loading the animation, and only its callback adds the trigger collider and click hook and
 * sets IsInit. Subclasses react through OnChangeState and OnClick and move with MoveCommon,
 * IsMovable and SetAnimation. OnDestroy takes the object off CharaManager's list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Talrora.Net;


public class CharacterObject : MonoBehaviour
{
    protected enum AnimationType : int
    {
        IDLE = 0,
        WALK,
        ACT,
        WATERING,
        SEED,
    }

    private static string[] scriptNames =
    {
        "CharacterObjectKitty",
        "CharacterObjectNaviCat",
        "CharacterObjectGuest",
        "CharacterObjectMory",
    };

    public static readonly float CharaR = (float)40f;

    public static CharacterObject Create( uint id, Vector2 pos )
    {

        tm_character_list tmCharas = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_character_list>();

        // An unknown id gets a blank template with only character_id set, so creation still
        // proceeds.
        tm_character_list_list tmList = (tm_character_list_list)tmCharas.GetFromID( id );
        if( tmList == null )
        {
            tmList = new tm_character_list_list();
            tmList.character_id = (int)id;
        }
        GameObject obj = new GameObject();

        // Names the object by the id as eight hex digits, e.g. 255 becomes 000000ff.
        obj.name = id.ToString( "x8" );

        obj.transform.position = Vector3.zero;
        CharaData data = CharaDataCacheManager.Get( id, pos );
        // Kind is used as an index into scriptNames, so it must map to one of its four entries;
        // the subclass is attached by name.
        CharacterObject o = obj.AddComponent( scriptNames[(int)tmList.Kind] ) as CharacterObject;
        o.charaData = data;
        o.Item = tmList;

        // charaData already holds this position, so the setter sees no change and leaves the
        // transform unmoved; Start places it.
        o.Pos = data.position;

        return o;
    }

    public Vector2 Pos
    {
        get { return charaData.position; }
        set
        {
            // Writes through only on a change, with z taken from Map.GetZ of y so z follows the
            // vertical position.
            if( charaData.position != value )
            {
                charaData.position = value;
                base.gameObject.transform.localPosition = new Vector3( value.x, value.y, Map.GetZ( value.y ) );
            }
        }
    }

    public Map.Grid MapGrid
    {
        get
        {

            Map.Grid ret;
            Map.WorldToGridClamp( Pos, out ret );

            return ret;
        }
    }

    public CharaData.State State
    {
        get { return _state; }
        set
        {
            // OnChangeState fires only on a real change and receives the previous state. _state
            // starts at Idle, the enum default.
            if( _state != value )
            {
                CharaData.State old = _state;
                _state = value;
                OnChangeState( old, value );
            }
        }
    }

    protected CharaData.State _state;

    public bool Visible
    {
        get { return bVisible; }
        set
        {
            if( bVisible != value )
            {
                bVisible = value;
                if( charaAnim != null )
                    charaAnim.SetVisible( bVisible );
            }
        }
    }
    public Vector2 Direction
    {
        get;
        protected set;
    }

    protected CharaAnimeManager charaAnim;

    protected CharaData charaData;
    public float MoveSpeed
    {
        get;
        protected set;
    }

    public tm_character_list_list Item
    {
        get;
        private set;
    }


    public bool IsDestroy
    {
        get;
        private set;
    }

    public bool IsInit
    {
        get;
        private set;
    }

    void Awake()
    {
        IsInit = false;
        IsDestroy = false;
        Direction = Vector2.right;
        charaAnim = this.gameObject.GetComponent<CharaAnimeManager>();
        if( charaAnim == null )
        {
            charaAnim = this.gameObject.AddComponent<CharaAnimeManager>();
        }
    }

    protected virtual void Start()
    {
        gameObject.transform.localPosition = new Vector3( Pos.x, Pos.y, Map.GetZ( Pos.y ) );
        charaAnim.Init( Item.Id, TalroraDirector.LayerSetting.Game, () =>
        {
            // The callback can run after destruction. In that case it does nothing and IsInit
            // stays false, which keeps GetNearChara from choosing this object.
            if( IsDestroy )
                return;
            InitCollider();
            InitClickDelegate();
            IsInit = true;
            // Sets the field rather than Visible, so charaAnim.SetVisible is not called here.
            bVisible = true;

            // bBalloon lives in the cached CharaData, so a balloon shown before the object was
            // recreated comes back.
            if( charaData.bBalloon )
                BalloonCreate();

            //レイヤー
            GameObjectUtil.SetLayerRecursively( this.gameObject.transform, TalroraDirector.LayerSetting.Game );
        } );

        transform.localScale = Vector3.one;

        // Until this runs, routeContext is null and AbortRouteSearch returns at once.
        routeContext = new RouteSearch.Context();
    }

    protected virtual void OnEnable()
    {
        // Replays the current state to subclasses after re-enabling, passing Max as the old state.
        // A state of Max itself is not replayed.
        if( State != CharaData.State.Max )
        {
            OnChangeState( CharaData.State.Max, State );
        }
    }

    protected virtual void OnDisable()
    {
        AbortRouteSearch();
    }

    protected virtual void LateUpdate()
    {
    }

    protected virtual void OnDestroy()
    {
        // Also lets a pending animation-init callback see that this object is gone.
        IsDestroy = true;
        if( CharaManager.SharedInstance != null )
            CharaManager.SharedInstance.RemoveObject( this );
    }

    protected virtual void OnChangeState( CharaData.State oldState, CharaData.State newState )
    {
    }

    protected virtual void OnClick()
    {
    }

    protected RouteSearch.Context routeContext;
    protected int currentRouteIndex;
    private int currentAnimation;
    private bool bVisible;

    protected void AbortRouteSearch()
    {
        if( routeContext == null )
            return;
        // Acts only when this context is the one being searched: it is removed from the queue and
        // that search is aborted.
        if( RouteSearch.IsCurrentSearching( routeContext ) )
        {
            RouteSearch.RemoveQueue( routeContext );
            RouteSearch.Abort();
        }
    }

    //動く対象に向かっていくときに使用する
    //0…途中　1…到着
    protected bool MoveCommon( ref Vector2 target )
    {
        // Steps by moveVec times deltaTime times 32. Target only decides arrival, so moveVec must
        // already point toward it. Arrival is reported when the offset to target has turned
        // around, i.e. the dot product is <= 0. Example: pos (0,0), target (10,0), moveVec (1,0)
        // and deltaTime 0.5 give a step of 16 and pos (16,0). The offsets (10,0) and (-6,0) have a
        // dot product of -60, so it returns true. The position is not snapped back to target.
        Vector2 t = target - Pos;
        float moveTime = Time.deltaTime;
        moveTime *= 32f;
        Pos += charaData.moveVec * moveTime;

        Vector2 secondT = target - Pos;
        if( Vector2.Dot( t, secondT ) <= 0 )
            return true;
        return false;
    }

    void RotateVec( out Vector2 ret, Vector2 v, float rad )
    {
        // Rotates v counterclockwise by rad radians with the standard 2D rotation; e.g. (1,0)
        // rotated by π/2 gives (0,1).
        float sin = Mathf.Sin( rad );
        float cos = Mathf.Cos( rad );
        Vector2 result = Vector2.zero;
        result.x = ( v.x * cos ) + ( v.y * -sin );
        result.y = ( v.x * sin ) + ( v.y * cos );

        ret = result;
    }

    private UnityEngine.BoxCollider charaCollider;

    protected void BeginAlphaAnimation( float st, float end, float duration )
    {
        List<SpriteSheet> vAnmObj;
        Color stColor = new Color( 1f, 1f, 1f, st );
        Color endColor = new Color( 1f, 1f, 1f, end );

        // Tweens every SpriteSheet under this object from white with alpha st to white with alpha
        // end.
        vAnmObj = (gameObject.GetComponentsInChildren<SpriteSheet>()).ToList();
        foreach( SpriteSheet objSheet in vAnmObj )
        {
            objSheet.BeginTweenColor( stColor, endColor, duration );
        }
    }

    protected bool IsMovable( Map.Grid grid )
    {
        if( Map.sharedInstance == null )
            return false;
        if( !grid.isValid )
            return false;
        // Cells are stored row-major: with mapGridX 100, grid (3,2) reads cell 203.
        return Map.cell[grid.y * Map.mapGridX + grid.x].IsMove();
    }

    protected bool IsMovable( Vector3 pos )
    {
        if( Map.sharedInstance == null )
            return false;
        Map.Grid grid;
        Map.WorldToGridClamp( pos, out grid );
        return IsMovable( grid );
    }

    protected bool IsWater( Map.Grid grid )
    {
        if( Map.sharedInstance == null )
            return false;
        if( !grid.isValid )
            return false;
        return Map.cell[grid.y * Map.mapGridX + grid.x].IsWater();
    }

    protected virtual void SetAnimation( AnimationType type )
    {
        // Direction.x > 0 picks the right-facing clip, otherwise left, including when x is 0. Only
        // IDLE and WALK also choose back (y > 0) or front.
        switch( type )
        {
            case AnimationType.IDLE:
                if( Direction.x > 0.0f )
                {
                    // 右
                    charaAnim.CurrentAnimeNo = ( Direction.y > 0.0f ) ? CharaAnimeManager.AnimeNo.IDLE_BACK_R : CharaAnimeManager.AnimeNo.IDLE_FRONT_R;
                }
                else
                {
                    // 左
                    charaAnim.CurrentAnimeNo = ( Direction.y > 0.0f ) ? CharaAnimeManager.AnimeNo.IDLE_BACK_L : CharaAnimeManager.AnimeNo.IDLE_FRONT_L;
                }
                break;
            case AnimationType.WALK:
                if( Direction.x > 0.0f )
                {
                    // 右
                    charaAnim.CurrentAnimeNo = ( Direction.y > 0.0f ) ? CharaAnimeManager.AnimeNo.WALK_BACK_R : CharaAnimeManager.AnimeNo.WALK_FRONT_R;
                }
                else
                {
                    // 左
                    charaAnim.CurrentAnimeNo = ( Direction.y > 0.0f ) ? CharaAnimeManager.AnimeNo.WALK_BACK_L : CharaAnimeManager.AnimeNo.WALK_FRONT_L;
                }
                break;

            case AnimationType.ACT:
                if( Direction.x > 0.0f )
                {
                    charaAnim.CurrentAnimeNo = CharaAnimeManager.AnimeNo.ACT_R;
                }
                else
                {
                    charaAnim.CurrentAnimeNo = CharaAnimeManager.AnimeNo.ACT_L;
                }
                break;
            case AnimationType.WATERING:
                if( Direction.x > 0.0f )
                {
                    charaAnim.CurrentAnimeNo = CharaAnimeManager.AnimeNo.WATERING_R;
                }
                else
                {
                    charaAnim.CurrentAnimeNo = CharaAnimeManager.AnimeNo.WATERING_L;
                }
                break;
            case AnimationType.SEED:
                if( Direction.x > 0.0f )
                {
                    charaAnim.CurrentAnimeNo = CharaAnimeManager.AnimeNo.SEED_R;
                }
                else
                {
                    charaAnim.CurrentAnimeNo = CharaAnimeManager.AnimeNo.SEED_L;
                }
                break;
        }
    }

    private void InitCollider()
    {
        if( charaAnim.IsModel )
            return;
        charaCollider = charaAnim.AnmObj.GetComponent<UnityEngine.BoxCollider>();
        if( charaCollider == null )
            charaCollider = charaAnim.AnmObj.AddComponent<UnityEngine.BoxCollider>();
        // A trigger box sized and centred to the animation rect, placed on the same AnmObj as the
        // click delegate.
        Rect r = charaAnim.GetRect();
        charaCollider.center = new Vector3( r.center.x, r.center.y, 0 );
        charaCollider.size = new Vector3( r.width, r.height, 1 );
        charaCollider.enabled = true;
        charaCollider.isTrigger = true;
    }


    private void InitClickDelegate()
    {
        CharaClickDelegate del = charaAnim.AnmObj.GetComponent<CharaClickDelegate>();
        if( del == null )
            del = charaAnim.AnmObj.AddComponent<CharaClickDelegate>();

        // Routes clicks on the animation object to the virtual OnClick.
        del.OnClickDelegate = OnClick;
    }

    private GameObject balloonObject;
    protected void BalloonCreate()
    {
        // A second call while a balloon exists does nothing.
        if( balloonObject != null )
            return;

        // The string names TouchBalloon, the private handler below. The flag is stored so the
        // balloon survives recreation.
        balloonObject = BallonManager.CreateCharacter( this.transform, new Vector3( 0f, 80f, -80f ), this.gameObject, "TouchBalloon" );
        charaData.bBalloon = true;
    }

    private void TouchBalloon()
    {
        // Removes the balloon and its flag first, then gives feedback and counts the tap.
        if( balloonObject != null )
        {
            Destroy( balloonObject );
            balloonObject = null;
        }
        charaData.bBalloon = false;
        SoundPlayer.PlaySE( SoundPlayer.SE.Coin );
        MainMenuController.GoSubWindowCharacter( this );
        SaveDataManager.SaveData.charaList.AddTapCount( (int)Item.Id );
        var bonusTM = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_character_tap_bonus_info>();
        var bonus = bonusTM.GetBonusNormal();
        // Only with a normal bonus: the request carries the server time, and money and experience
        // are also added locally, with the coin/XP effect 64 units above the character.
        if( bonus != null )
        {
            var req = (ReqCharacterTapBonus)TalroraNetCommandExtension.ToRequest( TalroraNetCommand.REQ_CHARACTER_TAP_BONUS );
            req.bonus_id = (uint)bonus.bonus_id;
            req.time = (uint)MeldavelMC.Unity.MCSystem.GetUnixTimeServerTime();
            req.Connect( null, 1000 );
            Talrora.GameDataManager.AddMoney( bonus.get_money );
            Talrora.GameDataManager.AddTownExp( (uint)bonus.get_exp );
            Map.sharedInstance.GetCoinXP( new Vector3( 0f, 64f, 0f ) + this.transform.localPosition, bonus.get_money, bonus.get_exp );
        }
    }

    protected IEnumerator Scaling( float duration, Vector3 to )
    {
        // Yields each frame until TweenScale's onFinished sets the flag, so callers can yield on
        // this coroutine to wait for the scale tween.
        bool bFinished = false;
        TweenScale tw = TweenScale.Begin( this.gameObject, duration, to );
        tw.onFinished = ( tween ) => bFinished = true;
        while( !bFinished )
            yield return null;
    }
}
