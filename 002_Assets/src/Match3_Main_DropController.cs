/*
 * Runs a match-3 board whose cells live in a flat array indexed x + y * GridWidth, with row 0 at
 * the top and y growing downward. Drop objects and vanish effects come from pools filled in Awake,
 * and finished objects are returned to those pools instead of destroyed. Each frame an outside
 * caller drives FrameUpdate, which turns the held touch into a swap of neighbouring drops.
 * Exchange animates the swap and tests for three-in-a-row lines; Vanish then flood-fills the
 * connected matching drops and updates combo, score and time. _Vanish and FallDrops punch holes,
 * shift drops down and spawn new ones, and _WaitFallDropAndVanish re-checks alignment once they
 * settle, so cascades chain through coroutines. InitGame must fill the board before AppearDrops
 * runs, and input stays off until a caller sets IsEnableInput.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Define = Match3.Define;

public class Match3_Main_DropController : MonoBehaviour
{
    /// <summary>
    /// Template for every board drop; instances are pooled, never destroyed.
    /// </summary>
    public GameObject dropPrefab;
    /// <summary>
    /// Instantiated fresh, not pooled, each time the combo count passes 1 in Vanish.
    /// </summary>
    public GameObject comboPrefab;
    /// <summary>
    /// Template for the pooled vanish effects handed out by PlayVniashEffect.
    /// </summary>
    public GameObject efVanishPrefab;
    /// <summary>
    /// Parent that combo objects are moved under after being placed at the vanishing drop's
    /// position.
    /// </summary>
    public Transform  transVanish;
    /// <summary>
    /// Receives OnAction once for every Vanish call that removes at least one drop.
    /// </summary>
    public Match3_Main_Kitty kitty;

    /// <summary>
    /// Grid of live drops, index x + y * GridWidth with y = 0 as the top row; a null slot is a hole
    /// left while drops vanish and fall.
    /// </summary>
    private Match3_Drop[] drops;
    /// <summary>
    /// Drop grabbed by the current press; null whenever nothing is held, and cleared after each
    /// swap so one drag gives at most one swap.
    /// </summary>
    private Match3_Drop catchedDrop;
    /// <summary>
    /// Active parent of every drop on the board; InitDrop returns all of its children to the pool.
    /// </summary>
    private GameObject dropRoot;
    /// <summary>
    /// Inactive parent of pooled drops, so every drop reparented here is hidden with it.
    /// </summary>
    private GameObject cachedDropRoot;
    private GameObject cachedVanishEffRoot;
    /// <summary>
    /// Drop pool; MakeDrop takes from it and CollectDrop returns to it, refusing duplicates.
    /// </summary>
    private List<Match3_Drop>       cachedDrops;
    /// <summary>
    /// Effect pool, fed and drained the same way by PlayVniashEffect and CollectVanishEff.
    /// </summary>
    private List<Match3_Main_VanishEffect> cachedVanishEff;

    /// <summary>
    /// Assigned at the end of Awake and cleared in OnDestroy, so it is null before setup and after
    /// teardown.
    /// </summary>
    public static Match3_Main_DropController SharedInstance { get; private set; }

    /// <summary>
    /// Input and OnPress release any held drop while this is false; InitGame sets it false, so a
    /// caller must turn it back on.
    /// </summary>
    public bool IsEnableInput { get; set; }
    /// <summary>
    /// True from AppearDrops until every drop has stopped falling.
    /// </summary>
    public bool IsAppearDrop { get; private set; }
    /// <summary>
    /// True from DisappearDrops until every drop has fallen off the board.
    /// </summary>
    public bool IsDisappearDrop { get; private set; }

    public Transform CachedDropRootTrnas
    {
        // Exposes the inactive pool parent to other components.
        get { return cachedDropRoot.transform; }
    }
    void Awake()
    {
        // ドロップ生成用ルートを作成
        dropRoot = new GameObject("DropRoot");
        // Setting the parent before zeroing the local position places the board root exactly at
        // this controller's origin.
        dropRoot.transform.parent = transform;
        dropRoot.transform.localPosition = Vector3.zero;

        cachedDropRoot = new GameObject("CachedDropRoot");
        cachedDropRoot.transform.parent = transform;
        // Deactivating the root hides every pooled drop under it without touching each one.
        cachedDropRoot.SetActive(false);

        cachedVanishEffRoot = new GameObject("CachedVanishEff");
        cachedVanishEffRoot.transform.parent = transform;
        cachedVanishEffRoot.SetActive(false);        

        cachedDrops = new List<Match3_Drop>();
        // Twice the cell count is built up front, so a 7 by 7 grid starts with 98 pooled drops;
        // MakeDrop instantiates more only when the pool runs dry.
        for (int i = 0; i < Define.GridWidth * Define.GridHeight * 2; ++i)
        {
            GameObject item = UnityEngine.Object.Instantiate(dropPrefab) as GameObject;
            item.transform.parent = cachedDropRoot.transform;
            Match3_Drop drop = item.GetComponent<Match3_Drop>();

            cachedDrops.Add(drop);
        }

        cachedVanishEff = new List<Match3_Main_VanishEffect>();
        // One vanish effect per cell is pre-built; PlayVniashEffect adds more on demand.
        for (int i = 0; i < Define.GridWidth * Define.GridHeight; ++i)
        {
            GameObject item = UnityEngine.Object.Instantiate(efVanishPrefab) as GameObject;
            item.transform.parent = cachedVanishEffRoot.transform;
            Match3_Main_VanishEffect eff = item.GetComponent<Match3_Main_VanishEffect>();

            cachedVanishEff.Add(eff);
        }

            

        // Published last, so other components see the instance only after both pools exist.
        SharedInstance = this;
    }
    void OnDestroy()
    {
        SharedInstance = null;
    }
    void OnApplicationPause(bool pause)
    {
        // Lets go of a held drop whatever the pause argument is, so pausing and resuming both drop
        // the grab.
        if (catchedDrop != null)
        {
            catchedDrop.Release();
        }

        catchedDrop = null;
    }
    // 初期化
    public void InitGame(bool bEnableAlign = false)
    {
        // Clears the grab and blocks input before rebuilding; bEnableAlign true lets the shuffle
        // keep lines that are already aligned, since Shuffle receives its negation.
        catchedDrop = null;
        IsEnableInput = false;

        InitDrop(bEnableAlign);
    }
    // ドロップ状態を初期化
    private void InitDrop(bool bEnableAlign)
    {
        // Every drop still on the board goes back to the pool before the grid is rebuilt, so no
        // drop is owned twice.
        Match3_Drop[] components = dropRoot.GetComponentsInChildren<Match3_Drop>();
        foreach (Match3_Drop item in components)
        {
            CollectDrop(item);
        }

        // A fresh array replaces the old one; each cell is filled from the pool, bottom row first,
        // and Shuffle then assigns kinds to all of them.
        drops = new Match3_Drop[Define.GridWidth * Define.GridHeight];
        for (int y = Define.GridHeight - 1; y >= 0; --y)
        {
            for (int x = 0; x < Define.GridWidth; ++x)
            {
                drops[x + y * Define.GridWidth] = MakeDrop(x, y);
            }
        }

        // ドロップをシャッフル
        Shuffle(!bEnableAlign);
    }
    // ドロップを出現
    public void AppearDrops()
    {
        // The flag is raised before the coroutine starts, so a caller sees true at once.
        IsAppearDrop = true;
        StartCoroutine(_AppearDrops());
    }
    // ドロップ出現
    IEnumerator _AppearDrops()
    {
        // 下から
        for (int y = Define.GridHeight - 1; y >= 0; --y)
        {
            // 左から
            for (int x = 0; x < Define.GridWidth; ++x)
            {
                // One drop is started per frame, bottom row first and left to right within a row,
                // which staggers the entrance.
                var drop = GetDrop(x, y);
                if (drop == null)
                {
                    continue;
                }

                // Each drop falls to its own row; IsCombo is cleared so its first match does not
                // count as a chain.
                drop.FallTo(y);
                drop.IsCombo = false;

                yield return null;
            }
        }

        // すべてのドロップが落下終了するまで待つ
        foreach (var drop in drops)
        {
            // Waits on each drop in turn; the flag drops only after the last one leaves the Fall
            // state.
            while (drop.State == Match3_Drop.DropState.Fall)
            {
                yield return null;
            }
        }

        IsAppearDrop = false;
    }
    // ドロップを消滅させる
    public void DisappearDrops()
    {
        IsDisappearDrop = true;
        // Stops every coroutine on this component, including swaps, vanishes and fall watchers,
        // before the board is sent away.
        this.StopAllCoroutines();
        StartCoroutine(_DisappearDrops());
    }
    // ドロップ消滅演出
    IEnumerator _DisappearDrops()
    {
        for (int y = Define.GridHeight - 1; y >= 0; --y)
        {
            for (int x = 0; x < Define.GridWidth; ++x)
            {
                var drop = GetDrop(x, y);
                if (drop == null)
                {
                    continue;
                }

                // The target row is one full board height below the drop's row, so every drop
                // falls off the bottom.
                drop.FallTo(y + Define.GridHeight);

                yield return null;
            }
        }

        // すべてのドロップが落下終了するまで待つ
        foreach (var drop in drops)
        {
            // Holes can exist here because a vanish may have been cut off midway, so null slots
            // are skipped.
            while (drop != null && drop.State == Match3_Drop.DropState.Fall)
            {
                yield return null;
            }
        }

        IsDisappearDrop = false;
    }
    // 更新処理
    public void FrameUpdate(float deltaTime)
    {
        // Does nothing until the main game instance exists, because Input reads its pause and
        // game-over flags.
        if (Match3_Main.SharedInstance == null)
        {
            return;
        }

        Input();
    }

    // 入力処理
    void Input()
    {
        // Input only acts while a drop is held; any blocking state forces the held drop to be
        // released.
        if ( Match3_Main.SharedInstance.IsPause
        ||   Match3_Main.SharedInstance.IsGameOver
        ||  !IsEnableInput
        ||  catchedDrop == null)
        {
            if (catchedDrop != null)
            {
                catchedDrop.Release();
                catchedDrop = null;
            }

            return;
        }
        else
        {
            // A held helper drop stays caught but can never start a swap.
            if (catchedDrop.IsHelper)
            {
                return;
            }
            
            // The finger is re-mapped to a cell every frame, so a swap fires as soon as the drag
            // crosses into another cell.
            Vector3 pos = ScreenToLocalTouch();
            Match3_Drop nextDrop = GetTouchDrop(pos);
            if (nextDrop == null)
            {
                // キャッチ対象なし
                return;
            }

            // 同じものにしか当たらないはず
            if (nextDrop == catchedDrop)
            {
                return;
            }

            // タッチ対象が固定されていなければリリース
            if (!nextDrop.IsTouchable)
            {
                catchedDrop.Release();
                catchedDrop = null;

                return;
            }

            // 交換可能か調べる（上下左右隣のみ）
            if (((nextDrop.X == catchedDrop.X)
            &&   (nextDrop.Y - 1 == catchedDrop.Y || nextDrop.Y + 1 == catchedDrop.Y))
            ||  ((nextDrop.Y == catchedDrop.Y)
            &&   (nextDrop.X - 1 == catchedDrop.X || nextDrop.X + 1 == catchedDrop.X)))
            {
                // タッチを無効に
                catchedDrop.IsTouchable = false;
                // Both drops are locked before the coroutine starts, so neither can be caught
                // again during the swap animation.
                nextDrop.IsTouchable = false;

                // ドロップ入れ替え
                StartCoroutine(Exchange(catchedDrop, nextDrop));
                // Clearing the grab means the player must press again for another swap.
                catchedDrop = null;
            }
            else
            {
                catchedDrop.Release();
                catchedDrop = null;
            }
        }
    }
    // マウスクリック（またはタッチ）
    void OnPress(bool isPressed)
    {
        // Handles both press and release; whenever input is blocked it simply drops any grab.
        if ( Match3_Main.SharedInstance.IsPause
        ||   Match3_Main.SharedInstance.IsGameOver
        ||  !IsEnableInput)
        {
            if (catchedDrop != null)
            {
                catchedDrop.Release();
            }
            catchedDrop = null;
        }
        else
        {
            if (isPressed)
            {
                // タッチ位置からドロップ取得
                Vector3 pos = ScreenToLocalTouch();
                // Only a touchable drop is caught; a press on an empty, locked or off-board cell
                // leaves nothing held.
                catchedDrop = GetTouchDrop(pos);
                if (catchedDrop != null && catchedDrop.IsTouchable)
                {
                    catchedDrop.Catch();
                }
                else
                {
                    catchedDrop = null;
                }
            }
            else
            {
                // Releasing the press lets the drop go even if no swap happened.
                if (catchedDrop != null)
                {
                    catchedDrop.Release();
                }
                catchedDrop = null;
            }
        }
    }
    // ワールド座標をローカル座標に
    Vector3 ScreenToLocalTouch()
    {
        // Falls back to the local origin, which GetTouchDrop maps to cell (0,0).
        if (Match3_Main.SharedInstance == null
        ||  Match3_Main.SharedInstance.uiCamera == null)
        {
            return Vector3.zero;
        }

        // 入力座標をカメラから3D空間に飛ばしてそれをドロップのローカル座標に変換
        Vector3 wpos = Match3_Main.SharedInstance.uiCamera.camera.ScreenToWorldPoint(UICamera.lastTouchPosition);
        return transform.InverseTransformPoint(wpos);
    }
    // タッチ位置からドロップ類推
    Match3_Drop GetTouchDrop(Vector3 pos)
    {
        // Cells run right along +x and down along -y from the local origin. With a cell size of
        // 100, local (250, -130) gives cell (2, 1). The int cast truncates toward zero, so a point
        // up to one cell left of or above the board still maps to column or row 0.
        return GetDrop((int)(pos.x / Match3_Drop.Width), (int)(-pos.y / Match3_Drop.Height));
    }
    // ドロップ入れ替え
    IEnumerator Exchange(Match3_Drop d0, Match3_Drop d1, bool bReturn = true)
    {
        // 入れ替え中はタッチ無効に
        d0.IsTouchable = false;
        // The drops stay locked for the whole animation.
        d1.IsTouchable = false;

        // ドロップ入れ替え
        ExchangeDrop(d0, d1);

        // 入れ替え終了
        while (d0.State == Match3_Drop.DropState.Move
        ||     d1.State == Match3_Drop.DropState.Move)
        {
            // Polls every frame until both drops leave the Move state, then pauses briefly before
            // judging the result.
            yield return null;
        }
        yield return new WaitForSeconds(0.1f);

        // ロックゲームオーバーの場合はそこでおしまい
        if (Match3_Main.SharedInstance.IsGameOver)
        {
            // On game over the coroutine stops here, leaving both drops untouchable.
            yield break;
        }

        // タッチを戻す
        d0.IsTouchable = true;
        // Touch must be restored before the alignment test, because IsAlign by default treats
        // untouchable drops as breaking a line.
        d1.IsTouchable = true;

        // 揃ってるか調べる
        bool bAlign0 = IsAlign(d0.X, d0.Y);
        // Both positions are tested, since either moved drop may complete its own line.
        bool bAlign1 = IsAlign(d1.X, d1.Y);

        // どちらか一方でも揃っていたら次の状態へ
        if (bAlign0 || bAlign1)
        {
            if (bAlign0)
            {
                // Vanish also sweeps every connected matching drop, not just the lines through d0.
                Vanish(d0);
            }
            else
            {
                // A drop that did not align is returned to the idle state.
                d0.State = Match3_Drop.DropState.Free;
            }

            if (bAlign1)
            {
                if (bAlign0)
                {
                    // When both drops matched, d1 is flagged so that the second Vanish sees a
                    // combo drop and increments the chain count instead of resetting it.
                    d1.IsCombo = true;
                }
                Vanish(d1);
            }
            else
            {
                d1.State = Match3_Drop.DropState.Free;
            }

            if (!bAlign0)
            {
                // ドロップを落下
                var fallDrops = new List<Match3_Drop>();
                // The column of a non-aligned drop is scanned for holes, and any drops moved into
                // them are watched for follow-up matches.
                FallDrops(d0.X, fallDrops);

                if (fallDrops.Count > 0)
                {
                    StartCoroutine(_WaitFallDropAndVanish(fallDrops));
                }
            }

            if (!bAlign1)
            {
                // ドロップを落下
                var fallDrops = new List<Match3_Drop>();
                FallDrops(d1.X, fallDrops);

                if (fallDrops.Count > 0)
                {
                    StartCoroutine(_WaitFallDropAndVanish(fallDrops));
                }
            }

            // Any successful swap ends every running hint animation.
            foreach (var drop in drops)
            {
                if (drop != null)
                {
                    drop.StopHint();
                }
            }
        }
        else if (bReturn)
        {
            // 元に戻す
            d0.IsTouchable = false;
            d1.IsTouchable = false;
            StartCoroutine(Exchange(d0, d1, false));
            // The failed move plays the invalid-move sound at the same time as the return swap
            // starts.
            SoundPlayer.PlaySE(SoundPlayer.SE.se24_invalid);
        }
        else
        {
            // ドロップの状態を戻す
            d0.State = Match3_Drop.DropState.Free;
            d1.State = Match3_Drop.DropState.Free;

            var falls = new List<Match3_Drop>();
            FallDrops(d0.X, falls);

            if (falls.Count > 0)
            {
                StartCoroutine(_WaitFallDropAndVanish(falls));
            }

            falls = new List<Match3_Drop>();
            FallDrops(d1.X, falls);

            if (falls.Count > 0)
            {
                StartCoroutine(_WaitFallDropAndVanish(falls));
            }
        }
    }
    // ドロップ同士を交換
    void ExchangeDrop(Match3_Drop d0, Match3_Drop d1)
    {
        // Coordinates are copied first because the grid writes below use the drops' current
        // positions, before MoveTo sends each to the other's cell.
        int x0 = d0.X;
        int y0 = d0.Y;
        int x1 = d1.X;
        int y1 = d1.Y;

        // The grid is updated at once, while the drops are still animating toward their new cells.
        drops[d0.X + d0.Y * Define.GridWidth] = d1;
        drops[d1.X + d1.Y * Define.GridWidth] = d0;

        d0.MoveTo(x1, y1);
        d1.MoveTo(x0, y0);
    }
    // 消滅
    public void Vanish(Match3_Drop drop)
    {
        // Null and untouchable drops are ignored, so a drop that is already locked cannot start a
        // second vanish.
        if (drop == null)
        {
            return;
        }
        else if (!drop.IsTouchable)
        {
            return;
        }

        // 消えるドロップ取得
        var vanishedDrop = new List<Match3_Drop>();
        var checkedDrop = new List<Match3_Drop>();
        // Gathers every aligned drop reachable through same-kind neighbours, starting from this
        // drop.
        GetVanishDropsRecursively(vanishedDrop, checkedDrop, drop);
        
        if(vanishedDrop.Count <= 0)
        {
            return;
        }   

        // 消えるドロップからコンボするかどうか調べる
        bool bCombo = false;
        // A chain counts if any drop in the group was flagged IsCombo, whether by a swap pair, the
        // fall watcher or CheckAlign.
        foreach (var d in vanishedDrop)
        {
            if (d.IsCombo)
            {
                bCombo = true;
                break;
            }
        }

        // コンボしない場合は、フリーのドロップがあるかどうか調べる
        if (!bCombo)
        {
            // A chain also counts while the board still has a hole, a falling drop or a vanishing
            // drop, so matches made during a cascade keep building the combo.
            foreach (var d in drops)
            {
                if (d == null
                    || d.State == Match3_Drop.DropState.Fall
                    || d.State == Match3_Drop.DropState.Vanish)
                {
                    bCombo = true;
                    break;
                }
            }
        }

        if (bCombo)
        {
            // このままコンボ数を増やすかどうか調べる
            Match3.GameData.Combo++;

            if (Match3.GameData.Combo > 1)
            {
                // コンボ見た目
                GameObject combo = UnityEngine.Object.Instantiate(comboPrefab) as GameObject;
                // Parenting to the drop's parent copies its local position; setting
                // transform.parent keeps the world position by default, so the object stays on the
                // drop when moved under transVanish, and z is then set to -10.
                combo.transform.parent = drop.transform.parent;
                combo.transform.localPosition = drop.transform.localPosition;
                combo.transform.parent = transVanish;
                combo.transform.localPosition = new Vector3(combo.transform.localPosition.x, combo.transform.localPosition.y, -10.0f);

                Match3_Combo cmbText = combo.GetComponent<Match3_Combo>();
                if (cmbText != null)
                {
                    cmbText.Init(Match3.GameData.Combo);
                }
            }
        }
        else
        {
            // With no chain, the count restarts at 1.
            Match3.GameData.Combo = 1;
        }

        // 得点
        AddScore(vanishedDrop.Count);
        kitty.OnAction();

        // タイム加算
        Match3.GameData.Time += Match3.GameData.MinigameInfo.recovery_time;

        // ドロップを消失する
        foreach (var d in vanishedDrop)
        {
            // Helper drops vanish with the group but are left out of the per-kind tally and the
            // special-drop count.
            if (!d.IsHelper)
            {
                Match3.GameData.AddVanishedNum((int)d.Kind, 1);
                if (d.IsSpecial)
                {
                    Match3.GameData.VanishedSpDropNum += 1;
                }
            }
            // Each drop starts its vanish animation with the current combo value.
            d.VanishTo(Match3.GameData.Combo);
        }

        Match3_Main.SharedInstance.PlayVanishSe();

        // Grid cleanup waits in a coroutine until every animation has finished.
        StartCoroutine(_Vanish(vanishedDrop));
    }
    /// <summary>
    /// Waits for every vanished drop to finish, clears their cells, refills the affected columns,
    /// may turn one new drop into a special, watches the fallen drops for more matches and finally
    /// returns the vanished drops to the pool.
    /// </summary>
    IEnumerator _Vanish(List<Match3_Drop> vanishedDrop)
    {
        foreach (var drop in vanishedDrop)
        {
            while (!drop.IsFinished)
            {
                yield return null;
            }
        }

        if (Match3_Main.SharedInstance != null)
        {
            // The vanished count is refreshed only once the animations end.
            Match3_Main.SharedInstance.UpdateVanishedNum();
        }

        // とりあえず穴を開けておいてから上から
        foreach (Match3_Drop drop in vanishedDrop)
        {
            // Every hole is opened before any column is refilled, so FallDrops sees the full gap
            // in each column.
            drops[drop.X + drop.Y * Define.GridWidth] = null;
        }

        // 消されたドロップのあるXを調べる
        bool[] vanished_x = new bool[Define.GridWidth];
        for (int x = 0; x < Define.GridWidth; ++x)
        {
            vanished_x[x] = false;

            foreach (var drop in vanishedDrop)
            {
                if (drop.X == x)
                {
                    vanished_x[x] = true;
                    break;
                }
            }
        }

        // 上から
        var fallDrops = new List<Match3_Drop>();
        var addDrops = new List<Match3_Drop>();
        for (int x = 0; x < Define.GridWidth; ++x)
        {
            if (vanished_x[x])
            {
                // The new drops are collected separately, so only vanish refills can be chosen for
                // the special roll.
                FallDrops(x, fallDrops, addDrops);
            }
        }

        // While fewer than 10 specials have appeared, each refill has a 3 in 100 chance: Range(0,
        // 100) returns 0 to 99 and only 0, 1 and 2 pass.
        if (Match3.GameData.AppearSpDropNum < 10 && addDrops.Count > 0)
        {
            if (UnityEngine.Random.Range(0, 100) < 3)
            {
                // SPドロップ出す
                var drop = addDrops[UnityEngine.Random.Range(0, addDrops.Count)];
                // The drop keeps its random kind and only gains the special helper type.
                drop.SetKind(drop.Kind, Match3_Drop.HelperDrop.Special);
                Match3.GameData.AppearSpDropNum += 1;
            }
        }

        if (fallDrops.Count > 0)
        {
            // Shifted and new drops are watched until they land, then tested for cascades.
            StartCoroutine(_WaitFallDropAndVanish(fallDrops));
        }

        // ドロップは消滅し終わったので回収
        foreach (Match3_Drop drop in vanishedDrop)
        {
            // Drops go back to the pool only after the grid no longer refers to them.
            CollectDrop(drop);
        }
    }
    // ドロップの上から存在しない部分に新しいドロップを落下する
    void FallDrops(int x, List<Match3_Drop> fallDrop, List<Match3_Drop> addDrops = null)
    {
        // 下から
        for (int y = Define.GridHeight - 1; y >= 0; --y)
        {
            // 穴が開いていなければなにもしない
            Match3_Drop drop = GetDrop(x, y);
            if (drop != null)
            {
                // An occupied cell needs no filling.
                continue;
            }
            else
            {
                // 上から穴に向けて探す
                for (int py = y - 1; py >= 0; --py)
                {
                    drop = GetDrop(x, py);
                    if (drop != null)
                    {
                        break;
                    }
                }
            }

            if (drop == null)
            {
                // No drop above this hole, so the top-fill phase below creates the new drop
                // instead.
                continue;
            }
            else if (drop.State != Match3_Drop.DropState.Fall
            &&       drop.State != Match3_Drop.DropState.Free)   // 消滅直後に他を這い上がって落ちてこないように
            {
                // 落ちてる最中なので動かしてはいけない
                break;
            }
            else
            {
                // 穴に移動
                drops[x + drop.Y * Define.GridWidth] = null;
                drops[x + y * Define.GridWidth] = drop;
                drop.ReadyFall(y);
                fallDrop.Add(drop);
            }
        }

        // 上側に穴があるかどうか調べる
        int floor = 0;
        // floor ends as the lowest empty row of the unbroken empty run at the top; it stays 0 when
        // row 0 is filled, and the loop below then stops at once.
        for (int y = 0; y < Define.GridHeight; ++y)
        {
            if (GetDrop(x, y) != null)
            {
                break;
            }
            else
            {
                floor = y;
            }
        }

        // まだ落とせる
        int fall_offset = -1;
        for (int y = floor; y >= 0; --y)
        {
            Match3_Drop drop = GetDrop(x, y);
            if (drop != null)
            {
                // Creation stops at the first occupied cell, so only the empty top run is filled.
                break;
            }
                
            // 新しいドロップ作成
            drop = MakeDrop(x, y);
            if (drop == null)
            {
                continue;
            }

            drops[x + y * Define.GridWidth] = drop;
            drop.Init(x, y);
            // Each new drop starts one row higher than the previous one, so the new drops enter as
            // a stacked column.
            drop.SetInitY(fall_offset);
            drop.FallTo(y);
            fallDrop.Add(drop);

            // 新しいドロップはランダムに
            SetRandomKind(drop);

            if( addDrops != null)
            {
                // Only the vanish path passes this list, which _Vanish uses for the special-drop
                // roll.
                addDrops.Add (drop);
            }

            // With offsets -1, -2, and so on, the lowest new drop enters closest to the board.
            fall_offset -= 1;
        }
    }
    // ドロップが落下しきってから、触れるかどうか調べて
    // 触れるドロップがあれば消滅する
    IEnumerator _WaitFallDropAndVanish(List<Match3_Drop> fallDrops)
    {
        foreach (var fallDrop in fallDrops)
        {
            fallDrop.IsCombo = true;

            // Waits until the drop lands and becomes touchable, or starts vanishing.
            while (fallDrop.State != Match3_Drop.DropState.Vanish && !fallDrop.IsTouchable)
            {
                yield return null;
            }

            // 上にあるドロップが固定されるのを待つ
            for (int y = fallDrop.Y - 1; y >= 0; --y)
            {
                var drop = GetDrop(fallDrop.X, y);
                if (drop == null)
                {
                    continue;
                }

                while (drop.State != Match3_Drop.DropState.Vanish && !drop.IsTouchable && !drop.IsFinished)
                {
                    yield return null;
                }
            }
        }

        foreach (var fallDrop in fallDrops)
        {
            // Drops that finished vanishing or are still locked are skipped and keep their IsCombo
            // flag.
            if (fallDrop.IsFinished)
            {
                continue;
            }
            else if (!fallDrop.IsTouchable)
            {
                continue;
            }
            else
            {
                if (IsAlign(fallDrop.X, fallDrop.Y))
                {
                    Vanish(fallDrop);
                }
                // The chain flag is cleared after the test, whether or not the drop matched.
                fallDrop.IsCombo = false;
            }
        }
    }
    // 隣接しているドロップ調べる
    void GetVanishDropsRecursively(List<Match3_Drop> list, List<Match3_Drop> checkedDrop, Match3_Drop baseDrop)
    {
        if (baseDrop == null)
        {
            return;
        }
        else
        {
            // A linear scan of the visited list stops revisits and ends the recursion.
            foreach (var drop in checkedDrop)
            {
                if (drop.X == baseDrop.X && drop.Y == baseDrop.Y)
                {
                    return;
                }
            }
        }

        // 自分が揃ってるか調べる
        if (IsAlign(baseDrop.X, baseDrop.Y))
        {
            list.Add(baseDrop);
        }

        checkedDrop.Add(baseDrop);

        // 同じ色のドロップ調べる
        Match3_Drop check = null;
        // Offsets for right, down, left and up.
        int[] dx = { 1, 0, -1, 0 };
        int[] dy = { 0, 1, 0, -1 };
        for (int i = 0; i < 4; ++i)
        {
            check = GetDrop(baseDrop.X + dx[i], baseDrop.Y + dy[i]);
            if (    check == null
                ||  check.IsHelper
                ||  check.Kind != baseDrop.Kind
                ||  !check.IsTouchable)
            {
                continue;
            }
            else
            {
                GetVanishDropsRecursively(list, checkedDrop, check);
            }
        }
    }
    // ドロップの色やおじゃまをランダムに決める
    void SetRandomKind(Match3_Drop drop)
    {
        // The int overload of Range excludes its upper bound, giving a kind from 0 to
        // drop_kind_num - 1.
        var rd = (Match3_Drop.DropKind)UnityEngine.Random.Range(0, Match3.GameData.LevelupInfo.drop_kind_num);

        drop.SetKind(rd, Match3_Drop.HelperDrop.None);
    }
    // ヒントを出す
    public void ExecuteHint()
    {
        // Every drop that is part of some possible move starts its hint animation.
        var reachedDrop = GetReachedDrops();
        foreach (var drop in reachedDrop)
        {
            drop.HintProc();
        }
    }
    // ランダムに1種ドロップを消す
    public bool ExecuteRandomVanish()
    {
        // 種類の列挙
        List<int> kinds = new List<int>();
        foreach (var drop in drops)
        {
            if (drop == null)
            {
                continue;
            }
            else if (drop.IsHelper)
            {
                continue;
            }
            else if (kinds.Contains((int)drop.Kind))
            {
                continue;
            }

            kinds.Add((int)drop.Kind);
        }

        if (kinds.Count <= 0)
        {
            return false;
        }

        // 種類指定
        Match3_Drop.DropKind rk = (Match3_Drop.DropKind)kinds[UnityEngine.Random.Range(0, kinds.Count)];
        List<Match3_Drop> vanishedDrop = new List<Match3_Drop>();

        // The combo resets to 1, so this clear never continues a chain.
        Match3.GameData.Combo = 1;

        foreach (var drop in drops)
        {
            if (drop == null)
            {
                continue;
            }
            else if (drop.Kind != rk)
            {
                continue;
            }

            // 消す
            if (!drop.IsHelper)
            {
                Match3.GameData.AddVanishedNum((int)drop.Kind, 1);
                if (drop.IsSpecial)
                {
                    Match3.GameData.VanishedSpDropNum += 1;
                }
            }

            // Drops are not checked for touchability or state here.
            drop.VanishTo(Match3.GameData.Combo);

            vanishedDrop.Add(drop);
        }

        // スコア加算
        AddScore(3);
        
        // タイム回復
        Match3.GameData.Time += Match3.GameData.MinigameInfo.recovery_time;

        // The same cleanup path as a normal vanish refills the columns afterwards.
        StartCoroutine(_Vanish(vanishedDrop));

        return true;
    }
    // 消えるドロップがあれば消す
    public void CheckAlign()
    {
        // Each settled drop is briefly flagged as a chain candidate, so a line found here counts
        // toward the combo.
        foreach (var drop in drops)
        {
            if (drop.IsFinished)
            {
                continue;
            }
            else if (!drop.IsTouchable)
            {
                continue;
            }

            drop.IsCombo = true;
            if (IsAlign(drop.X, drop.Y))
            {
                Vanish(drop);
            }
            drop.IsCombo = false;
        }
    }
    // シャッフル
    void Shuffle(bool bNotAlign)
    {
        int i,j;

        // Indexed by kind value 0 to 5.
        int[] special = new int[6];
        for (i = 0; i < 6; i++)
        {
            special[i] = 0;
        }

        // Indexed by helper type value 0 to 4.
        int[] helper = new int[5];
        for (i = 0; i < 5; i++)
        {
            helper[i] = 0;
        }

        var newCache = new List<Match3_Drop>();

        foreach (Match3_Drop drop in drops)
        {
            if (drop == null)
            {
                continue;
            }

            // 特殊情報とお邪魔を保存
            if (drop.HelperKind == Match3_Drop.HelperDrop.Special)
            {
                // 特殊は必ず残す
                special[(int)drop.Kind] += 1;
            }
            
            // All helper types are counted here, but the None and Special entries are skipped when
            // they are placed again.
            helper[(int)drop.HelperKind] += 1;
            
            // ドロップの色をランダムに
            drop.SetKind((Match3_Drop.DropKind)UnityEngine.Random.Range(0, Match3.GameData.LevelupInfo.drop_kind_num), Match3_Drop.HelperDrop.None);
            newCache.Add(drop);
        }

        // 置く場所をランダム
        for (i = 0; i < 6; i++)
        {
            for (j = 0; j < special[i]; j++)
            {
                if (newCache.Count <= 0)
                {
                    break;
                }

                Match3_Drop dr = newCache[UnityEngine.Random.Range(0, newCache.Count)];
                dr.SetKind((Match3_Drop.DropKind)(i), Match3_Drop.HelperDrop.Special);
                // Removing the chosen drop keeps a second special or helper from landing on it.
                newCache.Remove(dr);
            }
        }

        // 置く場所をランダムに（クラッカーもアイスもバグもランダム）
        for (i = 0; i < 5; i++)
        {
            if (i == (int)Match3_Drop.HelperDrop.None)
            {
                continue;
            }
            else if (i == (int)Match3_Drop.HelperDrop.Special)
            {
                continue;
            }

            // The counted number of each helper type is put back on random remaining drops.
            for (j = 0; j < helper[i]; j++)
            {
                if (newCache.Count <= 0)
                {
                    break;
                }

                Match3_Drop dr = newCache[UnityEngine.Random.Range(0, newCache.Count)];
                dr.SetKind(dr.Kind, (Match3_Drop.HelperDrop)i);
                newCache.Remove(dr);
            }
        }

        // 揃ってるのがあれたら再度シャッフル
        if (bNotAlign)
        {
            // Optional pass that re-rolls the kinds of non-helper cells that start out aligned.
            for (int y = 0; y < Define.GridHeight; ++y)
            {
                for (int x = 0; x < Define.GridWidth; ++x)
                {
                    Match3_Drop drop = GetDrop(x, y);
                    if (drop == null)
                    {
                        continue;
                    }
                    else if (drop.IsHelper)
                    {
                        continue;
                    }

                    int num = 0;
                    // At most 31 re-rolls per cell: num runs 1 to 31 before ++num reaches 32, so a
                    // line can still survive. Touchability is ignored, and the helper type, such
                    // as special, is kept.
                    while (++num < 32 && IsAlign(x, y, false))
                    {
                        drop.SetKind((Match3_Drop.DropKind)UnityEngine.Random.Range(0, Match3.GameData.LevelupInfo.drop_kind_num), drop.HelperKind);
                    }
                }
            }
        }
    }
    // 揃ってるかどうか
    public bool IsAlign(int x, int y, bool bChkTouchable = true)
    {
        Match3_Drop d0 = GetDrop(x, y);

        if (d0 == null)
        {
            return false;
        }
        else if (d0.IsHelper)
        {
            return false;
        }

        // 横の判定
        for (int i = -2; i < 1; i++)
        {
            int j;
            for (j = 0; j < 3; ++j)
            {
                int check_x = x + (i + j);

                Match3_Drop d1 = GetDrop(check_x, y);
                // With bChkTouchable true, any locked cell, the starting one included, breaks the
                // window.
                if (d1 == null
                    || d1.Kind != d0.Kind
                    || d1.IsHelper
                    || bChkTouchable && !d1.IsTouchable)
                {
                    break;
                }
            }
            if (j == 3)
            {
                return true;
            }
        }

        // 縦の判定
        for (int i = -2; i < 1; i++)
        {
            int j;
            for (j = 0; j < 3; ++j)
            {
                int check_y = y + (i + j);

                Match3_Drop d1 = GetDrop(x, check_y);
                if (d1 == null
                    || d1.Kind != d0.Kind
                    || d1.IsHelper
                    || bChkTouchable && !d1.IsTouchable)
                {
                    break;
                }
            }
            if (j == 3)
            {
                return true;
            }
        }

        return false;
    }
    // 揃うかどうか
    public bool IsReach(int x, int y, bool bChkAlign = true)
    {
        // Offsets for up, right, down and left, since y grows downward.
        int[] dx = { 0, 1, 0, -1 };
        int[] dy = { -1, 0, 1, 0 };
        Match3_Drop d0 = GetDrop(x, y);

        if (d0 == null)
        {
            return false;
        }
        else if (d0.IsHelper)
        {
            return false;
        }
        else if (bChkAlign && IsAlign(x, y))
        {
            return false;
        }

        Match3_Drop d1 = null;
        int i;

        // 指定ものの上が空いてるとき
        d1 = GetDrop(x, y - 1);
        if (d1 != null
        && !d1.IsHelper
        && d1.IsTouchable
        &&  d1.Kind == d0.Kind)
        {
            // The loop ends with i = 4 only when none of the three cells matched.
            for (i = 1; i < 3 + 1; i++)
            {
                d1 = GetDrop(x + dx[i % 4], y + 1 + dy[i % 4]);
                if (d1 != null
                    && !d1.IsHelper
                    && d1.IsTouchable
                    && d1.Kind == d0.Kind)
                {
                    break;
                }
            }
            if (i != 3 + 1)
            {
                return true;
            }
        }

        // 指定ものの右が空いてるとき
        d1 = GetDrop(x + 1, y);
        if (d1 != null
        && !d1.IsHelper
        && d1.IsTouchable
        &&  d1.Kind == d0.Kind)
        {
            for (i = 2; i < 4 + 1; i++)
            {
                d1 = GetDrop(x - 1 + dx[i % 4], y + dy[i % 4]);
                if (d1 != null
                    && !d1.IsHelper
                    && d1.IsTouchable
                    && d1.Kind == d0.Kind)
                {
                    break;
                }
            }
            if (i != 4 + 1)
            {
                return true;
            }
        }

        // 指定ものの下が空いてるとき
        d1 = GetDrop(x, y + 1);
        if (d1 != null
        && !d1.IsHelper
        && d1.IsTouchable
        &&  d1.Kind == d0.Kind)
        {
            for (i = 3; i < 5 + 1; i++)
            {
                d1 = GetDrop(x + dx[i % 4], y - 1 + dy[i % 4]);
                if (d1 != null
                    && !d1.IsHelper
                    && d1.IsTouchable
                    && d1.Kind == d0.Kind)
                {
                    break;
                }
            }
            if (i != 5 + 1)
            {
                return true;
            }
        }

        // 指定ものの左が空いてるとき
        d1 = GetDrop(x - 1, y);
        if (d1 != null
        && !d1.IsHelper
        && d1.IsTouchable
        &&  d1.Kind == d0.Kind)
        {
            for (i = 0; i < 2 + 1; i++)
            {
                d1 = GetDrop(x + 1 + dx[i], y + dy[i]);
                if (d1 != null
                    && !d1.IsHelper
                    && d1.IsTouchable
                    && d1.Kind == d0.Kind)
                {
                    break;
                }
            }
            if (i != 2 + 1)
            {
                return true;
            }
        }

        // ひとつ空いてる
        d1 = GetDrop(x, y - 2);
        if (d1 != null
        && !d1.IsHelper
        && d1.IsTouchable
        &&  d1.Kind == d0.Kind)
        {
            d1 = GetDrop(x - 1, y - 1);
            if (d1 != null
                && !d1.IsHelper
                && d1.IsTouchable
                && d1.Kind == d0.Kind)
            {
                return true;
            }
            d1 = GetDrop(x + 1, y - 1);
            if (d1 != null
                && !d1.IsHelper
                && d1.IsTouchable
                && d1.Kind == d0.Kind)
            {
                return true;
            }
        }
        d1 = GetDrop(x + 2, y);
        if (d1 != null
        && !d1.IsHelper
        && d1.IsTouchable
        &&  d1.Kind == d0.Kind)
        {
            d1 = GetDrop(x + 1, y - 1);
            if (d1 != null
                && !d1.IsHelper
                && d1.IsTouchable
                && d1.Kind == d0.Kind)
            {
                return true;
            }
            d1 = GetDrop(x + 1, y + 1);
            if (d1 != null
                && !d1.IsHelper
                && d1.IsTouchable
                && d1.Kind == d0.Kind)
            {
                return true;
            }
        }
        d1 = GetDrop(x, y + 2);
        if (d1 != null
        && !d1.IsHelper
        && d1.IsTouchable
        &&  d1.Kind == d0.Kind)
        {
            d1 = GetDrop(x + 1, y + 1);
            if (d1 != null
                && !d1.IsHelper
                && d1.IsTouchable
                && d1.Kind == d0.Kind)
            {
                return true;
            }
            d1 = GetDrop(x - 1, y + 1);
            if (d1 != null
                && !d1.IsHelper
                && d1.IsTouchable
                && d1.Kind == d0.Kind)
            {
                return true;
            }
        }
        d1 = GetDrop(x - 2, y);
        if (d1 != null
        && !d1.IsHelper
        && d1.IsTouchable
        &&  d1.Kind == d0.Kind)
        {
            d1 = GetDrop(x - 1, y - 1);
            if (d1 != null
                && !d1.IsHelper
                && d1.IsTouchable
                && d1.Kind == d0.Kind)
            {
                return true;
            }
            d1 = GetDrop(x - 1, y + 1);
            if (d1 != null
                && !d1.IsHelper
                && d1.IsTouchable
                && d1.Kind == d0.Kind)
            {
                return true;
            }
        }

        return false;
    }
    // 揃えることができるドロップ調べる
    List<Match3_Drop> GetReachedDrop(int x, int y)
    {
        // The same up, right, down, left offsets as IsReach.
        int[] dx = { 0, 1, 0, -1 };
        int[] dy = { -1, 0, 1, 0 };
        Match3_Drop d0 = GetDrop(x, y);
        if (d0 == null)
        {
            return null;
        }
        else if (d0.IsHelper)
        {
            return null;
        }
        else if (IsAlign(x, y))
        {
            return null;
        }

        // This local list hides the grid field inside this method; GetDrop still reads the grid.
        var drops = new List<Match3_Drop>();
        Match3_Drop d1 = null;
        int i;
        bool bFind = false;

        // 指定ものの上が空いてるとき
        bFind = false;
        d1 = GetDrop(x, y - 1);
        if (d1 != null
        && !d1.IsHelper
        && d1.IsTouchable
        &&  d1.Kind == d0.Kind)
        {
            for (i = 1; i < 3 + 1; i++)
            {
                // i stays within 1 to 3 here, so the modulo used in the other shapes is not
                // needed.
                d1 = GetDrop(x + dx[i], y + 1 + dy[i]);
                if (d1 != null
                    && !d1.IsHelper
                    && d1.IsTouchable
                    && d1.Kind == d0.Kind)
                {
                    drops.Add(d1);
                    bFind = true;
                }
            }
            if (bFind)
            {
                drops.Add(GetDrop(x, y - 1));
            }
        }

        // 指定ものの右が空いてるとき
        bFind = false;
        d1 = GetDrop(x + 1, y);
        if (d1 != null
        && !d1.IsHelper
        && d1.IsTouchable
        &&  d1.Kind == d0.Kind)
        {
            for (i = 2; i < 4 + 1; i++)
            {
                d1 = GetDrop(x - 1 + dx[i % 4], y + dy[i % 4]);
                if (d1 != null
                    && !d1.IsHelper
                    && d1.IsTouchable
                    && d1.Kind == d0.Kind)
                {
                    drops.Add(d1);
                    bFind = true;
                }
            }
            if (bFind)
            {
                drops.Add(GetDrop(x + 1, y));
            }
        }

        // 指定ものの下が空いてるとき
        bFind = false;
        d1 = GetDrop(x, y + 1);
        if (d1 != null
        && !d1.IsHelper
        && d1.IsTouchable
        &&  d1.Kind == d0.Kind)
        {
            for (i = 3; i < 5 + 1; i++)
            {
                d1 = GetDrop(x + dx[i % 4], y - 1 + dy[i % 4]);
                if (d1 != null
                    && !d1.IsHelper
                    && d1.IsTouchable
                    && d1.Kind == d0.Kind)
                {
                    drops.Add(d1);
                    bFind = true;
                }
            }
            if (bFind)
            {
                drops.Add(GetDrop(x, y + 1));
            }
        }

        // 指定ものの左が空いてるとき
        bFind = false;
        d1 = GetDrop(x - 1, y);
        if (d1 != null
        && !d1.IsHelper
        && d1.IsTouchable
        &&  d1.Kind == d0.Kind)
        {
            for (i = 0; i < 2 + 1; i++)
            {
                d1 = GetDrop(x + 1 + dx[i], y + dy[i]);
                if (d1 != null
                    && !d1.IsHelper
                    && d1.IsTouchable
                    && d1.Kind == d0.Kind)
                {
                    drops.Add(d1);
                    bFind = true;
                }
            }
            if (bFind)
            {
                drops.Add(GetDrop(x - 1, y));
            }
        }

        // ひとつ空いてる
        bFind = false;
        d1 = GetDrop(x, y - 2);
        if (d1 != null
        && !d1.IsHelper
        && d1.IsTouchable
        &&  d1.Kind == d0.Kind)
        {
            d1 = GetDrop(x - 1, y - 1);
            if (d1 != null
                && !d1.IsHelper
                && d1.IsTouchable
                && d1.Kind == d0.Kind)
            {
                drops.Add(d1);
                bFind = true;
            }
            d1 = GetDrop(x + 1, y - 1);
            if (d1 != null
                && !d1.IsHelper
                && d1.IsTouchable
                && d1.Kind == d0.Kind)
            {
                drops.Add(d1);
                bFind = true;
            }
            if (bFind)
            {
                drops.Add(GetDrop(x, y - 2));
            }
        }
        bFind = false;
        d1 = GetDrop(x + 2, y);
        if (d1 != null
        && !d1.IsHelper
        && d1.IsTouchable
        &&  d1.Kind == d0.Kind)
        {
            d1 = GetDrop(x + 1, y - 1);
            if (d1 != null
                && !d1.IsHelper
                && d1.IsTouchable
                && d1.Kind == d0.Kind)
            {
                drops.Add(d1);
                bFind = true;
            }
            d1 = GetDrop(x + 1, y + 1);
            if (d1 != null
                && !d1.IsHelper
                && d1.IsTouchable
                && d1.Kind == d0.Kind)
            {
                drops.Add(d1);
                bFind = true;
            }
            if (bFind)
            {
                drops.Add(GetDrop(x + 2, y));
            }
        }
        bFind = false;
        d1 = GetDrop(x, y + 2);
        if (d1 != null
        && !d1.IsHelper
        && d1.IsTouchable
        &&  d1.Kind == d0.Kind)
        {
            d1 = GetDrop(x + 1, y + 1);
            if (d1 != null
                && !d1.IsHelper
                && d1.IsTouchable
                && d1.Kind == d0.Kind)
            {
                drops.Add(d1);
                bFind = true;
            }
            d1 = GetDrop(x - 1, y + 1);
            if (d1 != null
                && !d1.IsHelper
                && d1.IsTouchable
                && d1.Kind == d0.Kind)
            {
                drops.Add(d1);
                bFind = true;
            }
            if (bFind)
            {
                drops.Add(GetDrop(x, y + 2));
            }
        }
        bFind = false;
        d1 = GetDrop(x - 2, y);
        if (d1 != null
        && !d1.IsHelper
        && d1.IsTouchable
        &&  d1.Kind == d0.Kind)
        {
            d1 = GetDrop(x - 1, y - 1);
            if (d1 != null
                && !d1.IsHelper
                && d1.IsTouchable
                && d1.Kind == d0.Kind)
            {
                drops.Add(d1);
                bFind = true;
            }
            d1 = GetDrop(x - 1, y + 1);
            if (d1 != null
                && !d1.IsHelper
                && d1.IsTouchable
                && d1.Kind == d0.Kind)
            {
                drops.Add(d1);
                bFind = true;
            }
            if (bFind)
            {
                drops.Add(GetDrop(x - 2, y));
            }
        }

        if (drops.Count > 0)
        {
            // The drop itself is added only when at least one shape was found.
            drops.Add(d0);
        }

        return drops;
    }
    // 揃えることができるドロップを調べる
    public List<Match3_Drop> GetReachedDrops()
    {
        var results = new List<Match3_Drop>();
        // Marks by cell index which drops are already in the result, so shapes that overlap add
        // each drop once.
        bool[] added = new bool[Define.GridWidth * Define.GridHeight];

        for (int y = 0; y < Define.GridHeight; ++y)
        {
            for (int x = 0; x < Define.GridWidth; ++x)
            {
                Match3_Drop drop = GetDrop(x, y);
                if (drop == null)
                {
                    continue;
                }
                else if (!drop.IsTouchable)
                {
                    continue;
                }

                var retDrops = GetReachedDrop(x, y);
                if (retDrops == null)
                {
                    continue;
                }

                foreach (var retDrop in retDrops)
                {
                    if (added[retDrop.X + retDrop.Y * Define.GridWidth])
                    {
                        continue;
                    }

                    added[retDrop.X + retDrop.Y * Define.GridWidth] = true;
                    results.Add(retDrop);
                }
            }
        }

        return results;
    }
    // ステイルメイト判定
    public bool IsStalemate()
    {
        for (int y = 0; y < Define.GridHeight; ++y)
        {
            for (int x = 0; x < Define.GridWidth; ++x)
            {
                Match3_Drop drop = GetDrop(x, y);
                if (    drop == null
                    ||  !drop.IsTouchable
                    ||  IsAlign(x, y)
                    ||  IsReach(x, y, false))
                {
                    return false;
                }
            }
        }

        return true;
    }
    // 全部のドロップが操作可能かどうか
    public bool IsAllFree()
    {
        for (int y = 0; y < Define.GridHeight; ++y)
        {
            for (int x = 0; x < Define.GridWidth; ++x)
            {
                Match3_Drop drop = GetDrop(x, y);
                if (    drop == null
                    ||  !drop.IsTouchable)
                {
                    return false;
                }
            }
        }

        return true;
    }
    // 指定位置のドロップ取得
    public Match3_Drop GetDrop(int x, int y)
    {
        // Off-board coordinates return null, which the neighbour checks in IsAlign, IsReach and
        // the flood fill rely on at the edges.
        if (x < 0 || x >= Define.GridWidth)
        {
            return null;
        }
        else if (y < 0 || y >= Define.GridHeight)
        {
            return null;
        }

        return drops[x + y * Define.GridWidth];
    }
    // 指定位置にドロップ生成
    Match3_Drop MakeDrop(int x, int y)
    {
		// The pool grows by one instance when empty, so this always has a drop to hand out.
		if (cachedDrops.Count <= 0)
		{
			MeldavelMC.Unity.MCDebug.Log ("MakeDrop new Instantiate");
			GameObject item = UnityEngine.Object.Instantiate(dropPrefab) as GameObject;
			item.transform.parent = cachedDropRoot.transform;
			Match3_Drop drop = item.GetComponent<Match3_Drop>();
			
			cachedDrops.Add(drop);
		}

		// The drop leaves the pool, moves under the active board root and is initialised for its
		// cell.
		Match3_Drop newDrop = MeldavelMC.Unity.ListHelper.Pop<Match3_Drop> (cachedDrops);
		newDrop.transform.parent = dropRoot.transform;
		newDrop.Init(x, y);
		
		return newDrop;
    }
    public void CollectDrop(Match3_Drop drop)
    {
        // A drop already in the pool is logged and left alone, so the pool never lists it twice.
        if (cachedDrops.Contains(drop))
        {
            MeldavelMC.Unity.MCDebug.LogError("CollectDrop already contains drop=" + drop.name);
            return;
        }
        // Reparenting under the inactive root hides the drop.
        drop.transform.parent = cachedDropRoot.transform;
        cachedDrops.Add(drop);
    }

    public void PlayVniashEffect(Vector3 pos, int combo)
    {
		// Grows the effect pool by one when it is empty, the same way MakeDrop does.
		if (cachedVanishEff.Count <= 0)
		{
			MeldavelMC.Unity.MCDebug.Log ("PlayVniashEffect new Instantiate");
			GameObject item = UnityEngine.Object.Instantiate(efVanishPrefab) as GameObject;
			item.transform.parent = cachedVanishEffRoot.transform;
			Match3_Main_VanishEffect eff = item.GetComponent<Match3_Main_VanishEffect>();
			
			cachedVanishEff.Add(eff);
		}

		Match3_Main_VanishEffect newEff = MeldavelMC.Unity.ListHelper.Pop<Match3_Main_VanishEffect> (cachedVanishEff);
		newEff.Init(combo);
		
		newEff.transform.parent = transform;
		// The effect moves out of the inactive pool root to this controller at the given position,
		// with z set to -20.
		newEff.transform.localPosition = new Vector3(pos.x, pos.y, -20.0f);
    }
    public void CollectVanishEff(Match3_Main_VanishEffect obj)
    {
        // An effect already in the pool is logged and skipped, so the pool never lists it twice.
        if (cachedVanishEff.Contains(obj))
        {
            MeldavelMC.Unity.MCDebug.LogError("CollectVanishEff already contains");
            return;
        }
        obj.transform.parent = cachedVanishEffRoot.transform;
        cachedVanishEff.Add(obj);
    }
    // 得点処理
    private void AddScore(int vanishedNum)
    {
        // Adds count × combo × mag_combo_score / 100, truncated to uint: 5 drops at combo 1 with a
        // mag of 150 give 7.5, so 7 points.
        Match3.GameData.Score += 
            (uint)((float)vanishedNum * 
            (float)Match3.GameData.Combo * 
            ((float)Match3.GameData.LevelupInfo.mag_combo_score * 0.01f));
    }
}
