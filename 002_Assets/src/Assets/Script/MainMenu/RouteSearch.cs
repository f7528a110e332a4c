/*
 * Finds grid routes on one background thread at lowest priority. Callers queue a Context through
 * the Exec coroutine and wait until the worker drops it from the queue. The worker takes the head
 * of the queue and fills the shared idx array with cumulative move costs spreading out from the
 * end grid. It then walks downhill from the start to build context.route. Init allocates idx and
 * starts the thread, Dispose stops and joins it, and Abort does both.
 */
using UnityEngine;
using System;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using MeldavelMC.Unity;

/// <summary>
/// ポイントAからポイントBの移動ルートを検索する最短距離アルゴリズム
/// </summary>
public static class RouteSearch
{
	/// <summary>
	/// One search order. The worker writes route and bError, so callers read them only after Exec
	/// finishes; Init clears both for reuse.
	/// </summary>
	public class Context
	{
		public List<Vector3> route = new List<Vector3>();
		public Map.Grid st;
		public Map.Grid end;
		public bool bError = false;
		public void Init(Map.Grid _st, Map.Grid _end)
		{
			this.st = _st;
			this.end = _end;
			this.bError = false;
			this.route.Clear();
		}
	}
	
	/// <summary>
	/// 検索中
	/// </summary>
	public static bool isSearching
	{
		get
		{
			// True while any order is queued, including the one being processed, because the
			// worker removes an order only after finishing it.
			return RouteSearch.contextQueue.Count > 0;
		}
	}

	/// <summary>
	/// このクラスを有効化する
	/// </summary>
	public static bool enabled
	{
		get;
		set;
	}

	/// <summary>
	/// Cost per grid cell, indexed by Map.GridToIndex: 0 means not reached yet and the end cell
	/// holds 1. It is sized to the map in Init, so Init must run once the map dimensions are set.
	/// </summary>
	public static ulong[] idx = null;

	private static volatile bool bShouldStop = false;
	private static Context currentContext;
	private static Thread thread;
	private static volatile List<Context> contextQueue = new List<Context>();
	/// <summary>
	/// Four neighbour offsets: (x-1), (x+1), (y-1), (y+1). This order decides ties in SetRoute.
	/// </summary>
	private static int[] offset_x = new int[]{-1, 1, 0, 0};
	private static int[] offset_y = new int[]{0, 0, -1, 1};
	
	/// <summary>
	/// 初期化
	/// </summary>
	public static void Init()
	{
		if (!RouteSearch.enabled)
		{
			return;
		}

		// Clearing the stop flag lets a thread restarted by Abort run again. A new thread is
		// created only when none exists.
		RouteSearch.bShouldStop = false;
		RouteSearch.idx = new ulong[Map.mapGridX * Map.mapGridY];

		if (RouteSearch.thread == null)
		{
			RouteSearch.thread = new Thread(RouteSearch.WorkerThread);
			RouteSearch.thread.IsBackground = true;
			RouteSearch.thread.Priority = ThreadPriority.Lowest;

			RouteSearch.thread.Start();
		}
	}
	
	/// <summary>
	/// 開放
	/// </summary>
	public static void Dispose()
	{
		if (thread != null)
		{
			// Both search loops check this flag, so Join returns once the current order is cut
			// short. That order is still dequeued, leaving bError set or an empty or partial
			// route.
			RouteSearch.bShouldStop = true;

			thread.Join();
		}
		
		RouteSearch.thread = null;
		currentContext = null;
	}

	/// <summary>
	/// ポイントAからポイントBの移動ルートを検索する最短経路アルゴリズム
	/// 
	/// データ形式
	/// 3 2 2 1 ↓
	/// 3 2 X 1
	/// 3 2 X 0
	///   → B
	///   
	/// 計算方法：下の記述を見て欲しい
	/// 計算度数：マス数に比例してるので重くなるとこうなる。次元が3,4次元になるとやばいケースが出そう。
	/// </summary>
	public static IEnumerator Exec(Context context)
	{
		// キューにオーダーを入れます。
		lock (contextQueue)
		{
			// A second Exec for a context that is still queued does not add it twice.
			if(!contextQueue.Contains(context))
			{
				contextQueue.Add(context);
			}
		}
		// キューからオーダーがなくなるまで待ちます。
		while(IsQueued(context))
		{
			yield return null;
		}
	}

	/// <summary>
	/// 検索を問答無用で中止する
	/// </summary>
	public static void Abort()
	{
		// Queued orders are kept, and a restarted thread resumes them. Init does nothing when
		// enabled is false.
		Dispose();
		Init();
	}

	private static bool IsQueued(Context c)
	{
		lock (contextQueue)
		{
			return contextQueue.Contains(c);
		}
	}

	public static void RemoveQueue(Context c)
	{
		lock (contextQueue)
		{
			contextQueue.Remove(c);
		}
	}

	public static void ClearQueue()
	{
		lock (contextQueue)
		{
			contextQueue.Clear();
		}
	}

	public static bool IsCurrentSearching(Context c)
	{
		// True only while the worker is between starting SetIndex and finishing SetRoute for c.
		return currentContext == c ? true : false;
	}

	/// <summary>
	/// 最短距離アルゴリズムループ処理
	/// </summary>
	private static void WorkerThread()
	{
		while(!bShouldStop)
		{
			// Idle polling sleeps 500 ms, so a new order may wait up to about half a second before
			// it starts.
			if(RouteSearch.contextQueue.Count <= 0)
			{
                Thread.Sleep(500);
            }
			else
			{
				// キューからオーダーを取り出します。読み取りのみ。
				Context order;
				lock (RouteSearch.contextQueue)
				{
					// Checked again under the lock because the queue may be cleared between the
					// unlocked count and here.
					if (RouteSearch.contextQueue.Count <= 0)
					{
						continue;
					}
					// The order stays in the queue while it is processed, which keeps Exec waiting
					// and isSearching true.
					order = RouteSearch.contextQueue[0];
				}

				// オーダーに適合するインデックスを作ります。
				RouteSearch.currentContext = order;
				RouteSearch.SetIndex(order);
				
				// オーダーの結果を書き込みます。
				if (!RouteSearch.bShouldStop)
				{
					// A route is built only when the search reached the start and was not stopped.
					if (!order.bError)
					{
						RouteSearch.SetRoute(order);
					}
				}
				RouteSearch.currentContext = null;
				
				// キューからオーダーを取り出します。削除のみ。
				lock (contextQueue)
				{
					contextQueue.Remove(order);
				}
			}
		}
	}

	/// <summary>
	/// ポイントAからポイントBの移動ルートを検索する最短経路アルゴリズム
	/// 
	/// データ形式
	/// 3 2 2 1 ↓
	/// 3 2 X 1
	/// 3 2 X 0
	///   → B
	///   
	/// 計算方法：下の記述を見て欲しい
	/// 計算度数：マス数に比例してるので重くなるとこうなる。次元が3,4次元になるとやばいケースが出そう。
	/// </summary>
	private static void SetIndex(Context context)
	{
		// Relaxes costs outward from the end with a FIFO queue and re-enqueues a cell whenever a
		// cheaper cost is found. Every reachable cell ends with its least total move cost to the
		// end plus 1. Example: end 1, a neighbour costing 2 becomes 3, and its neighbour costing 1
		// becomes 4.
		Queue<Map.Grid> q = new Queue<Map.Grid>();

		// 探索用初期化
		Array.Clear(RouteSearch.idx, 0, RouteSearch.idx.Length);
		Thread.Sleep(1);
		
		// 終点は 1
		RouteSearch.idx[Map.GridToIndex(context.end)] = 1;
		
		// 起点と終点が同じなら終わり
		if (context.end.IsEqual(context.st))
		{
			// When start equals end, bError keeps the value Init gave it, and SetRoute returns a
			// one-point route because every neighbour is still 0.
			return;
		}
		
		// 終点をキューに入れます。
		q.Enqueue(context.end);
		
		// 成功フラグ
		bool isComplete = false;
		int loopcalc = 0;
		while(!bShouldStop && q.Count > 0)
		{
			// キューからインデックスを1つ取り出します。
			var index = q.Dequeue();
			if (!index.isValid)
			{
				continue;
			}
			
			// 取り出したインデックスの数字を取得しておきます。
			// 計算回数を減らす意図があります。
			ulong n = RouteSearch.idx[Map.GridToIndex(index)];
			
			// 4方向調査
			for(int i = 0; i < offset_x.Length; ++i)
			{
				Map.Grid nextGrid = new Map.Grid(index.x + offset_x[i], index.y + offset_y[i]);
				
				if (!nextGrid.isValid)
				{
					continue;
				}
				
				// グリッド座標から配列インデックスに変換
				int next = Map.GridToIndex(nextGrid);
				
				// 判定用 --- 参照のみ！セル内の値は絶対変更すまいぞ
				Map.MapCell cell = Map.cell[next];

				// The start cell is entered even when it is water. Any other water cell needs a
				// road object, and non-water cells with the Stop flag are skipped. The end cell is
				// seeded without these tests.
				bool bStartPoint = nextGrid.IsEqual(context.st);
				// 停止判定 ２：敵がいるなど
				if (cell.IsWater())
				{
					if (!bStartPoint)
					{
						if (cell.ObjectInfo == null || !cell.ObjectInfo.IsRoad)
						{
							continue;
						}
					}
				}
				else if ((cell.flag & Map.FlagId.Stop) != 0)
				{
					continue;
				}
				
				// 次に進む場所の値を求めます。
				// 既に 0 以外の値が記録されていて、「現地点の数値」が「次回進む場所の数値」以上であれば何もしません。
				ulong m = RouteSearch.idx[next];
				// 次の走査地点の最短値を求めます。
				ulong v = n + (ulong)cell.GetMoveCost();

				// Skips cells already reached at an equal or lower cost, since 0 marks a cell not
				// yet reached.
				if (m>0  &&  m<=v)
				{
					continue;
				}
				
				// 最短値を記録
				RouteSearch.idx[next] = v;
				
				// 最初に進んだ時点でも呼ばれない可能性はあります。
				// 多重移動でもって複数隣接セル共で到達可能な場所がある度に呼ばれます……
				// 場所が特殊で起動地点からでは到達出来ないのであれば、～次元に処理してゆくしかありません。
				// 4,4次元はいないだろうという意図です。時間も死ぬので。
				if (bStartPoint)
				{
					// Reaching the start once marks success, even if a cheaper cost for it arrives
					// later.
					isComplete = true;
				}
				
				// リストの再追加。
				q.Enqueue(nextGrid);
			}
			
			// 走査中カウンタを増やします。
			if ((++loopcalc) > 128)
			{
				// カウンタがしきい値を超えたら時間を開けて、カウンタをリセットします。
				Thread.Sleep(1);
				loopcalc = 0;
			}
		}
		
		// True when the queue drained, or the stop flag ended the loop, before the start was
		// reached.
		context.bError = !isComplete;
	}
	
	/// <summary>
	/// ルート作成
	/// </summary>
	private static void SetRoute(Context context)
	{
		// Walks from the start to the strictly cheapest neighbour at each step and adds each
		// visited cell's world position. With start 7 and neighbours 5 and 4, it moves to the 4
		// cell. The value falls every step, so the walk ends, and on a complete search it stops at
		// the end cell, since nothing but unreached 0 cells lies below 1.
		Map.Grid st = context.st;
		
		Thread.Sleep(1);
		
		Map.Grid min = null;
		int loopcalc = 0;
		do
		{
			context.route.Add(Map.GridToWorld(st, true));
			
			ulong m = RouteSearch.idx[Map.GridToIndex(st)];

			min = null;
			for(int i = 0; i < offset_x.Length; ++i)
			{
				Map.Grid nextGrid = new Map.Grid();
				
				nextGrid.x = st.x + offset_x[i];
				nextGrid.y = st.y + offset_y[i];
				
				// グリッド座標から配列インデックスに変換
				if (!nextGrid.isValid)
				{
					continue;
				}
				int next = Map.GridToIndex(nextGrid);
				
				if (RouteSearch.idx[next] <= 0)
				{
					continue;
				}
				// An equal value is skipped too, so among tied neighbours the first in offset
				// order wins.
				if (m <= RouteSearch.idx[next])
				{
					continue;
				}
				m = RouteSearch.idx[next];
				min = nextGrid;
			}

			st = min;
			
			// 走査中カウンタを増やします。
			if ((++loopcalc) > 128)
			{
				// カウンタがしきい値を超えたら時間を開けて、カウンタをリセットします。
				Thread.Sleep(1);
				loopcalc = 0;
			}
		}
		// 中止命令が下るか最短で行く方法がない場合終了する
		while(!bShouldStop && min != null);
	}
}
