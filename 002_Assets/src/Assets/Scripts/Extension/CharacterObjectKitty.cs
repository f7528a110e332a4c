/*
 * Drives a watering character. Idle chooses a Planter in GrowFlower that it has not yet watered,
 * or else a random walkable point, and Search and Move carry it there. Watering runs Search and
 * Move as nested coroutines with bDontChangeState set, so they return to it instead of assigning
 * State. It then plays the watering animation and records the field in wateredFields.
 * StartWatering lets other code send the character to a given field, and a click stores the state
 * and plays Touch, which restores it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MeldavelMC.Unity;

public class CharacterObjectKitty : CharacterObject
{
	/// <summary>
	/// Indexed by the numeric CharaData.State value, so the order must follow the enum.
	/// </summary>
	private static string[] lifecycles = {
		"Idle",
		"Search",	
		"Move",	
		"InShop",	
		"Touch",
		"Watering",
	};
	
	private Vector3 targetPos;
	private	bool	bDontChangeState;
	private CharaData.State		saveState;
    private MapObject[] fieldObjects;
	private MapObject targetField;
	/// <summary>
	/// Fields already watered, which Idle skips until none are left.
	/// </summary>
	private List<MapObject> wateredFields;
	
	// 初期化.
	protected override void Start ()
	{
		base.Start();
		bDontChangeState = false;
		wateredFields = new List<MapObject>();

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

	public void StartWatering( MapObject obj )
	{
		if (!IsInit) {
			return;
		}
		
		// A second call while already watering is ignored, so the current target is kept.
		if( State == CharaData.State.Watering ) {
			return;
		}

		SetAnimation( AnimationType.IDLE );
		targetField = obj;
		targetPos = obj.GetEntrancePosition();
		State = CharaData.State.Watering;
	}

	// 待機中.
	private IEnumerator Idle()
	{
		// アニメーションを初期化.
		SetAnimation( AnimationType.IDLE );

		while (!IsInit) {
			yield return null;
		}
		while (Map.sharedInstance == null) {
			yield return null;
		}

		fieldObjects = Map.GetMapObjectFromTypeAndState( MapObjectInfo.Type.Planter, MapObjectPutList.State.GrowFlower );
		if( fieldObjects.Length > 0 ) {
			// 水やりした畑オブジェクトのリストを更新する
			List<MapObject> removes = new List<MapObject>();
			foreach (MapObject o in wateredFields) {
				// Drops entries that were destroyed, left GrowFlower or lost their model before a
				// new target is picked.
				if (o == null || o.state != MapObjectPutList.State.GrowFlower || o.modelGo == null) {
					removes.Add(o);
				}
			}
			foreach (MapObject o in removes) {
				wateredFields.Remove(o);
			}
			removes = null;

			// 畑オブジェクトのリストを作成する
			List<MapObject> fields = new List<MapObject>();
			foreach (MapObject o in fieldObjects) {
				if (wateredFields.Contains(o) == false && o.modelGo != null) {
					fields.Add(o);
				}
			}
			// When every growing field has been watered, the record is cleared and this round
			// wanders to a random point instead.
			if (fields.Count <= 0) {
				wateredFields.Clear();
				yield return StartCoroutine("SetRandomPos");
			} else {
				// リストからランダムに畑オブジェクトを選択する
				targetField = fields[(int)Random.Range(0.0f, fields.Count - 0.1f)];
				targetPos = targetField.GetEntrancePosition();
				State = CharaData.State.Watering;
				yield break;
			}
			fields = null;
		} else {
			yield return StartCoroutine("SetRandomPos");
		}

		// Skipped while Watering owns the sequence.
		if( !bDontChangeState ) {
			State = CharaData.State.Search;
		}
	}

	private IEnumerator SetRandomPos()
	{
		// 行動ポイント決定.
		targetPos = Vector3.zero;
		int count = 0;
		// Up to 10 random tries; if none is walkable, targetPos keeps the last snapped point.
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
				yield break;
			}
			yield return null;
		}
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

		// Appends targetPos when the route is empty or its last point is more than 1 unit from the
		// target in 2D.
		if (routeContext.route.Count < 1 || Vector2.Distance((Vector2)routeContext.route[routeContext.route.Count - 1], targetPos) > 1f)
		{
			routeContext.route.Add(targetPos);
		}

		// 結果.
		currentRouteIndex = 0;
		if( !bDontChangeState ) {
			State = CharaData.State.Move;
		}
	}
	
	// 移動.
	private IEnumerator Move()
	{
		int len = routeContext.route.Count;
		while( currentRouteIndex < len )
		{
			// Stops early if the route now holds fewer points than len.
			if( currentRouteIndex >= routeContext.route.Count ) {
				break;
			}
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

		// Under Watering, no state change or balloon happens here and Watering continues after
		// this returns.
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
		// Reaching this state only logs an error.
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

		// 状態を戻します
		State = saveState;
	}

	private IEnumerator Watering() 
    {
		bDontChangeState = true;
		SetAnimation( AnimationType.IDLE );
		// With bDontChangeState set, Search and Move end without assigning State, so control comes
		// back here.
		yield return StartCoroutine( "Search" );
		yield return StartCoroutine( "Move" );

		// Waters only if the target is unchanged and still GrowFlower; the field's x position
		// decides which way the character faces.
		if( targetField != null && targetField.GetEntrancePosition() == targetPos && targetField.state == MapObjectPutList.State.GrowFlower ) {
			Direction = new Vector2( targetField.transform.localPosition.x - Pos.x, Direction.y );
			SetAnimation( AnimationType.WATERING );
			while( charaAnim.CurrentAnimation && charaAnim.CurrentAnimation.isPlaying ) {
				yield return null;
			}
			wateredFields.Add(targetField);
		}

		// Cleared before State is set, so the following Idle and Search make transitions normally.
		bDontChangeState = false;
		targetField = null;
		State = CharaData.State.Idle;
	}
}
