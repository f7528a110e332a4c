/*
 * Drives a wandering character through Idle, Search and Move. Idle picks a random walkable point,
 * Search builds a route to it, and Move walks it before returning to Idle with a one-in-ten chance
 * of a balloon. A click stores the state and plays Touch, which restores it. When bDontChangeState
 * is set, Idle, Search and Move do not advance State.
 */
using UnityEngine;
using System.Collections;
using MeldavelMC.Unity;
 
public class CharacterObjectNaviCat : CharacterObject
{
	/// <summary>
	/// Coroutine names indexed by CharaData.State's numeric values; an empty entry makes
	/// OnChangeState ignore that state.
	/// </summary>
	private static string[] lifecycles = {
		"Idle",
		"Search",	
		"Move",	
		"InShop",	
		"Touch",
	};
	
	private Vector3 targetPos;
	private	bool	bDontChangeState;
	private CharaData.State		saveState;
	
	// 初期化.
	protected override void Start ()
	{
		base.Start();
		bDontChangeState = false;
		State = CharaData.State.Idle;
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
		StartCoroutine(lifecycles[(int)newState]);
	}

	// クリックされた.
	protected override void OnClick()
	{
		if (!IsInit) {
			return;
		}
		
		if (!Visible) {
			return;
		}
		
		if( State == CharaData.State.Touch ) {
			return;
		}
		
		saveState = State;
		State = CharaData.State.Touch;
	}

	// 待機中.
	private IEnumerator Idle()
	{
		while(!IsInit) {
			yield return null;
		}

		// 行動ポイント決定.
		targetPos = Vector3.zero;
		int count = 0;
		// Up to 10 tries, each waiting for the Map instance first; after 10 misses, Search still
		// runs toward the last snapped point.
		while(count++ < 10)
		{
			while(Map.sharedInstance == null) {
				yield return null;
			}
			targetPos.x = Random.Range(Map.ScrollXMin, Map.ScrollXMax);
			targetPos.y = Random.Range(Map.ScrollYMin, Map.ScrollYMax);
			Map.Grid grid;
			Map.WorldToGridClamp(targetPos, out grid);
			targetPos = Map.GridToWorld(grid, true);
			if (IsMovable(grid))
			{
				break;
			}
			yield return null;
		}
		
		if( !bDontChangeState ) {
			State = CharaData.State.Search;
		}
	}
	
	// 移動先検索.
	private IEnumerator Search()
	{
		// 検索
		Map.Grid end;
		Map.WorldToGridClamp(targetPos, out end);
		routeContext.Init(MapGrid, end);
		
		yield return StartCoroutine(RouteSearch.Exec(routeContext));
		
		// 見つからなかった
		if (routeContext.bError)
		{
			// 待機中へ移行
			State = CharaData.State.Idle;
			yield break;
		}

		// Appends the exact target when it differs from the route's final point; an empty route
		// stays empty and Move ends at once.
		if(routeContext.route.Count > 0 && targetPos != routeContext.route[routeContext.route.Count - 1])
		{
			routeContext.route.Add(targetPos);
		}

		// ルート情報から移動始点を設定
		currentRouteIndex = 0;
		
		// 移動
		if( !bDontChangeState ) {
			State = CharaData.State.Move;
		}
	}
	
	// 移動.
	private IEnumerator Move()
	{
		int len = routeContext.route.Count;
		// For each waypoint, the character faces it, sets the walk vector, polls MoveCommon each
		// frame until it returns true, waits one more frame, then advances.
		while( currentRouteIndex < len )
		{
			// 進行方向を向く.
			Vector2 v = new Vector2(routeContext.route[currentRouteIndex].x, routeContext.route[currentRouteIndex].y);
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

		if( !bDontChangeState ) {
			State = CharaData.State.Idle;
			if (UnityEngine.Random.Range(0, 10) == 0)
			{
				BalloonCreate();
			}
		}
	}
	
	// 店中で行動中.
	private IEnumerator InShop()
	{
		MCDebug.LogError("Don't reach!!!");
		yield break;
	}
	
	// タッチ応答.
	private IEnumerator Touch()
	{
		// アニメーションを再生
		SetAnimation(AnimationType.ACT);
		
		// アニメが終了するまで待機
		while (charaAnim.CurrentAnimation && charaAnim.CurrentAnimation.isPlaying) {
			yield return null;
		}
		
		// Returns to the idle animation before restoring saveState.
		SetAnimation(AnimationType.IDLE);

		// 状態を戻します
		State = saveState;
	}
}
