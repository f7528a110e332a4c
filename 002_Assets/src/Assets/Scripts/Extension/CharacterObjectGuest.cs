/*
 * Drives a wandering shop visitor with one coroutine per state, chosen by index into lifecycles
 * when OnChangeState runs. Idle picks a selling shop or a random walkable cell. Search builds a
 * route to targetPos in routeContext. Move walks it and then enters InShop, removes the guest off
 * the map, or returns to Idle. InShop counts visits against inShopMax and, once the limit is
 * reached, routes the guest to the gate. A click stores the current state in saveState and plays
 * Touch, which restores it; bTouchDisabled blocks clicks while the guest sits inside a special
 * shop.
 */
using UnityEngine;
using System.Collections;

public class CharacterObjectGuest : CharacterObject
{
	/// <summary>
	/// Progress of one special-shop visit: routine is the stage reached, posIndex the seat or slot
	/// held, and the Old fields keep the transform values restored on exit.
	/// </summary>
	private class ShopParam
	{
		public int	routine;
		public int	posIndex;
		public Transform	parentOld;
		public Vector3	scaleOld;
		public Vector3	posOld;
	}
	/// <summary>
	/// Coroutine names indexed by the numeric value of CharaData.State, so their order must follow
	/// the enum; a null or empty entry makes OnChangeState ignore that state.
	/// </summary>
	private static string[] lifecycles = {
		"Idle",
		"Search",
		"Move",
		"InShop",
		"Touch",
	};

	private Vector3 targetPos;
	private	int	inShopMax;
	private int currentInShopCount;
	MapObject targetShop;
	CharaData.State		saveState;
	ShopParam	shopParam = new ShopParam();
	bool	bTouchDisabled;

	// 初期化.
	protected override void Start ()
	{
		base.Start();
		// Integer Random.Range excludes its upper bound, so a guest makes 3 to 7 shop visits
		// before heading for the gate.
		inShopMax = Random.Range( 3, 8 );
		currentInShopCount = 0;
		State = CharaData.State.Idle;
		bTouchDisabled = false;
	}

	// あたり判定の更新.
	protected override void LateUpdate( )
	{
		base.LateUpdate();
	}

	// 有効コールバック.
	protected override void OnEnable()
	{
		base.OnEnable();
	}

	// 無効コールバック.
	protected override void OnDisable()
	{
		base.OnDisable();
	}

	// 破棄コールバック.
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	// 状態変更応答.
	protected override void OnChangeState(CharaData.State oldState, CharaData.State newState)
	{
		if (string.IsNullOrEmpty(lifecycles[(int)newState])) {
			return;
		}
		
		// ルート検索を中断させる
		AbortRouteSearch();
		
		// 動作を切り替えます
		StopAllCoroutines();
		// Every running coroutine is stopped first, so the one that assigned State is not resumed
		// alongside the new one.
		StartCoroutine(lifecycles[(int)newState]);
	}

	// クリックされた.
	protected override void OnClick()
	{
		if(!Visible) {
			return;
		}
		if( bTouchDisabled ) {
			return;
		}
		if( State == CharaData.State.Touch ) {
			return;
		}
		
		// Kept so Touch can return the guest to whatever it was doing when clicked.
		saveState = State;
		State = CharaData.State.Touch;
	}

	// 待機中.
	private IEnumerator Idle()
	{
		while (Map.sharedInstance == null) {
			yield return null;
		}
		while(!IsInit) {
			yield return null;
		}
		yield return new WaitForSeconds(3f);

		int count = 0;
		MapObject[] objs = Map.GetMapObjectFromType(MapObjectInfo.Type.Shop);
		// Shops are tried only while there are more of them than visits made so far; with 3 shops
		// and 3 visits done, the guest wanders instead.
		if (objs.Length > currentInShopCount)
		{
			// Starting at a random index and wrapping with modulo checks each shop once: with 4
			// shops and a start of 2, the order is 2, 3, 0, 1. The previous target, shops not in
			// ShopSale and shops without a model are skipped.
			int shopIndex = Random.Range(0, objs.Length);
			for (int i = 0; i < objs.Length; ++i)
			{
				MapObject obj = objs[(shopIndex + i) % objs.Length];
				if (obj == targetShop)
				{
					continue;
				}
				if (obj.state != MapObjectPutList.State.ShopSale)
				{
					continue;
				}
				if (obj.modelGo == null)
				{
					continue;
				}
				targetShop = obj;
				targetPos = targetShop.GetEntrancePosition();
				State = CharaData.State.Search;
				yield break;
			}
		}
		// Clearing targetShop makes IsShopHere false on arrival, so a wander ends back in Idle.
		targetShop = null;

		// Up to 10 random points are tried, and a water cell gives its try back, so only other
		// unwalkable cells use up attempts. If every try fails, Search still runs toward the last
		// snapped point.
		while (count++ < 10)
		{
			// 行動ポイント決定.
			targetPos.x = Random.Range(Map.ScrollXMin, Map.ScrollXMax);
			targetPos.y = Random.Range(Map.ScrollYMin, Map.ScrollYMax);
			Map.Grid grid;
			Map.WorldToGridClamp(targetPos, out grid);
			targetPos = Map.GridToWorld(grid, true);
			if (IsMovable(grid))
			{
				State = CharaData.State.Search;
				yield break;
			}
			else if(IsWater(grid)){
				count--;
			}
			yield return null;
		}
		
		State = CharaData.State.Search;
	}
	
	// 移動先検索.
	private IEnumerator Search()
	{
		// 検索.
		Map.Grid end;
		Map.WorldToGridClamp(targetPos, out end);
		routeContext.Init(MapGrid, end);
		yield return StartCoroutine(RouteSearch.Exec(routeContext));
		
		if (routeContext.bError)
		{
			State = CharaData.State.Idle;
			yield break;
		}

		// The route ends on a grid point, so the exact targetPos is appended when it differs; an
		// empty route gets nothing added and Move ends at once.
		if(routeContext.route.Count > 0 && targetPos != routeContext.route[routeContext.route.Count - 1])
		{
			routeContext.route.Add(targetPos);
		}

		// 結果.
		currentRouteIndex = 0;
		State = CharaData.State.Move;
	}

	// 移動.
	private IEnumerator Move()
	{
		int len = routeContext.route.Count;
		while( currentRouteIndex < len )
		{
			// 進行方向を向く.
			Vector2 v = new Vector2(routeContext.route[currentRouteIndex].x, routeContext.route[currentRouteIndex].y);
			// The walk vector points from the current position to the waypoint. MoveCommon is then
			// polled once per frame until it returns true, followed by one more frame before the
			// next waypoint.
			Direction = v - Pos;

			// アニメーション変更.
			charaData.moveVec = Direction.normalized;
			SetAnimation(AnimationType.WALK);

			// 移動する.
			while (!MoveCommon(ref v))
			{
				yield return 0;
			}

			// 待機.
			yield return 0;

			// 次の移動へ.
			currentRouteIndex++;
		}
		// アニメーションを元に戻す.
		SetAnimation(AnimationType.IDLE);


		// 移動先がショップ.
		if (IsShopHere())
		{
			// Resetting routine makes InSpecialShop begin a new visit from its first stage.
			shopParam.routine = 0;
			State = CharaData.State.InShop;
		}
		else if (IsEntranceHere())
		{
			// Arriving at a position that Map.IsMapOut reports as outside the map removes the
			// guest.
			Destroy(gameObject);
		}
		else
		{
			State = CharaData.State.Idle;
		}
	}

	bool IsShopHere()
	{
		if (targetShop == null)
		{
			return false;
		}
		// Arrival counts only while the shop is in ShopSale or ShopSales and targetPos is still
		// that shop's entrance.
		if (targetShop.state != MapObjectPutList.State.ShopSale && targetShop.state != MapObjectPutList.State.ShopSales)
		{
			return false;
		}
		return (targetShop.GetEntrancePosition() == targetPos);
	}

	bool IsEntranceHere()
	{
		return Map.IsMapOut(Pos);
	}

	// 店中で行動中.
	private IEnumerator InShop()
	{
		if( targetShop )
		{
			// Shops with a parameter object run the staged special visit. Others just turn the
			// guest toward the shop, play the shop animation and wait half a second.
			MapObjectShopParam param = targetShop.GetShopParam();
			if( param != null )
			{
				yield return StartCoroutine( InSpecialShop( param ));
			}
			else
			{
				Vector2 v2 = Direction;
				// A rotate of 0 makes the guest face +x; any other value makes it face -x.
				v2.x = (targetShop.rotate == 0) ? 1f : -1f;
				Direction = v2;
				SetAnimation( AnimationType.IDLE );
				targetShop.ShopAnimePlay();
				yield return new WaitForSeconds(0.5f);
			}
		}
		// Range 0 to 9, so each visit has a one-in-ten chance of showing a balloon.
		if (UnityEngine.Random.Range(0, 10) == 0)
		{
			BalloonCreate();
		}
		currentInShopCount++;
		if (currentInShopCount < inShopMax)
		{
			State = CharaData.State.Idle;
		}
		else
		{
			if (Map.sharedInstance == null)
			{
				yield break;
			}
			targetPos = Map.GetGate();
			State = CharaData.State.Search;
		}
	}

	private IEnumerator InSpecialShop( MapObjectShopParam param )
	{
		MapObjectFerrisWheelParam paramFW = param as MapObjectFerrisWheelParam;
		if( paramFW != null ) {
			// Each stage runs only when routine matches, and routine advances once the stage
			// completes, so a restarted InSpecialShop resumes after the last finished stage.
			if( shopParam.routine == 0 )
			{
				shopParam.posIndex = -1;
				// A full wheel, or another guest already waiting, ends the visit with nothing
				// changed and clicks still enabled.
				if( paramFW.GuestCount >= paramFW.Length || paramFW.IsCharaWaiting ) {
					yield break;
				}
				paramFW.GuestCount++;
				paramFW.IsCharaWaiting = true;
				bTouchDisabled = true;
				shopParam.parentOld = transform.parent;
				shopParam.scaleOld = transform.localScale;
				shopParam.posOld = transform.localPosition;
				Vector3 scale = shopParam.scaleOld;
				// Negating x mirrors the guest horizontally while it is inside the ride.
				scale.x *= -1;
				yield return StartCoroutine( InSpecialShop_In( paramFW.transWait, scale ) );
				shopParam.routine++;
			}

			if( shopParam.routine == 1 )
			{
				// Polls each frame until a free position appears, then claims it and clears
				// IsCharaWaiting so the next guest can queue.
				while( (shopParam.posIndex = paramFW.GetFreePos()) < 0 ) {
					yield return null;
				}
				paramFW.SetUse( shopParam.posIndex, true );
				shopParam.routine++;
				paramFW.IsCharaWaiting = false;
			}

			if( shopParam.routine == 2 )
			{
				Vector3 scale = shopParam.scaleOld;
				scale.x *= -1;
				yield return StartCoroutine( InSpecialShop_In( paramFW.GetPos( shopParam.posIndex ), scale ) );
				shopParam.routine++;
			}

			if( shopParam.routine == 3 )
			{
				while( !paramFW.GetEnable( shopParam.posIndex ) ) {
					yield return null;
				}
				shopParam.routine++;
			}

			if( shopParam.routine == 4 )
			{
				// Releases the guest count and the position before the exit animation runs.
				paramFW.GuestCount--;
				paramFW.SetUse( shopParam.posIndex, false );
				yield return StartCoroutine( InSpecialShop_Out( shopParam.parentOld, shopParam.posOld, shopParam.scaleOld ) );
				bTouchDisabled = false;
			}
		}
		else
		{
			if( shopParam.routine == 0 )
			{
				shopParam.posIndex = param.GetFreePos();
				// If no slot is free, the visit is skipped at once.
				if( shopParam.posIndex < 0 ) {
					yield break;
				}
				param.SetUse( shopParam.posIndex, true );
				bTouchDisabled = true;
				shopParam.parentOld = transform.parent;
				shopParam.scaleOld = transform.localScale;
				shopParam.posOld = transform.localPosition;
				Vector3 scale = shopParam.scaleOld;
				scale.x *= -1;
				yield return StartCoroutine( InSpecialShop_In( param.GetPos( shopParam.posIndex ), scale ) );
				shopParam.routine++;
			}

			if( shopParam.routine == 1 )
			{
				yield return new WaitForSeconds( param.time );
				shopParam.routine++;
			}

			if( shopParam.routine == 2 )
			{
				yield return StartCoroutine( InSpecialShop_Out( shopParam.parentOld, shopParam.posOld, shopParam.scaleOld ) );
				// Here the slot is freed only after the guest is back in place, whereas the wheel
				// frees its position before leaving.
				param.SetUse( shopParam.posIndex, false );
				bTouchDisabled = false;
			}
		}
	}

	private IEnumerator InSpecialShop_In( Transform parent, Vector3 scale )
	{
		// Shrinks to zero over 0.4 s, reparents at the new parent's origin, then grows to the
		// given scale, so the jump happens while the guest is invisible.
		yield return StartCoroutine( Scaling( 0.4f, Vector3.zero ) );
		transform.parent = parent;
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.zero;
		yield return StartCoroutine( Scaling( 0.4f, scale ) );
	}

	private IEnumerator InSpecialShop_Out( Transform parent, Vector3 pos, Vector3 scale )
	{
		yield return StartCoroutine( Scaling( 0.4f, Vector3.zero ) );
		// Restores the saved parent and local position while the guest is at zero scale.
		transform.parent = parent;
		transform.localPosition = pos;
		transform.localScale = Vector3.zero;
		yield return StartCoroutine( Scaling( 0.4f, scale ) );
	}

	private IEnumerator Touch()
	{
		// With a model, the ACT animation plays to its end; otherwise the guest idles for 3
		// seconds.
		if( charaAnim.IsModel ) {
			SetAnimation( AnimationType.ACT );
			while( charaAnim.CurrentAnimation && charaAnim.CurrentAnimation.isPlaying ) {
				yield return null;
			}
			SetAnimation( AnimationType.IDLE );
		}
		else {
			SetAnimation( AnimationType.IDLE );
			yield return new WaitForSeconds( 3f );
		}

		// 状態を戻す.
		State = saveState;
	}
}
