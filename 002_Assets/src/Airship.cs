/*
 * Runs the airship transition between worlds. A static Flight call stores the destination scene
 * and two world numbers in static fields, fades out, and loads either the destination directly or
 * the airship scene. In the airship scene, Start launches AirshipPlay, which loads two character
 * bundles. AirshipTakeoff then loads the background for prevWorld, walks both characters onto the
 * balloon while the camera animation and effects play, starts the balloon's TakeOff animation and
 * fades out. After that, gotoScene is loaded. OnSkip can cut this short at any point and loads
 * gotoScene after a short fade. The static fields are how the values set by Flight reach the
 * airship scene.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 飛行船
/// 飛行船に乗って移動します
/// </summary>
public class Airship : MonoBehaviour
{
    /// <summary>
    /// Size of charaObject; AirshipPlay fills slot 0 and slot 1.
    /// </summary>
    public const int CharaObjectMAX = 2;

    /// <summary>
    /// Set by Flight; AirshipTakeoff uses it to pick the background bundle shown during takeoff.
    /// </summary>
    public static int prevWorld;
    /// <summary>
    /// Set by Flight; only AirshipLanding reads it.
    /// </summary>
    public static int nextWorld;
    /// <summary>
    /// Scene loaded at the end of the flight or on a skip; until Flight runs, it names the airship
    /// scene itself.
    /// </summary>
    public static string gotoScene = "Scene_Airship";
    /// <summary>
    /// With skipFlight true, it fades out for 0.2 s, clears the character cache and loads
    /// _gotoScene directly. With skipFlight false, it does the same fade and clear but loads the
    /// airship scene, which reaches _gotoScene at the end of the takeoff.
    /// </summary>
    public static void Flight(string _gotoScene, int _prevWorld, int _nextWorld, bool skipFlight)
    {
        gotoScene = _gotoScene;
        prevWorld = _prevWorld;
        nextWorld = _nextWorld;

        if (skipFlight)
        {
            Fade.SharedInstance.Out(0.2f, () =>
            {
                // The cache is cleared inside the fade callback, so it is emptied after the screen
                // is covered and right before the scene change.
                CharaDataCacheManager.Clear();
                TalroraApp.SharedInstance.SceneManager.GoToScene(gotoScene);
            });
        }
        else
        {
            Fade.SharedInstance.Out(0.2f, () =>
            {
                CharaDataCacheManager.Clear();
                TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_Airship");
            });
        }
    }

    /// <summary>
    /// Set in Awake to the most recently awakened instance.
    /// </summary>
    public  static Airship instance { get; private set; }

    private void Awake ()
    {
        instance = this;
    }
    private GameObject bgObject;
    /// <summary>
    /// Static, so it is shared across instances. Start replaces it with a fresh two-slot array
    /// every time the scene starts, and CharaOpen fills the slots.
    /// </summary>
    public static GameObject[] charaObject;

    private GameObject cameraGame;
    private GameObject airshipObject;

    /// <summary>
    /// Effect prefabs that EffectPlay instantiates at the airship's local origin during takeoff.
    /// </summary>
    public GameObject effeMokoFast;
    public GameObject effeMokoSlow;

    /// <summary>
    /// Clip that AirshipTakeoff registers on the Animation component it adds to the game camera.
    /// </summary>
    public AnimationClip takeoffAnime;

    //================================
    // 初期化
    //================================
    private void Start()
    {
        // Resetting the static skip flag lets a new run proceed; FadeIN and FadeOUT wait while it
        // is set, and OnSkip ignores calls while it is set.
        bSkip         = false;
        charaObject   = new GameObject[CharaObjectMAX];
        // Looked up by exact name. AirshipTakeoff adds an Animation component to this object, and
        // AirshipChara looks it up the same way.
        cameraGame    = GameObject.Find("Camera (Game)");
        // Balloon holds the Pos markers that GetAirshipPosition reads and the animation that plays
        // TakeOff.
        airshipObject = transform.Find("Balloon").gameObject;
        GameObjectUtil.SetLayerRecursively(airshipObject.transform, TalroraDirector.LayerSetting.Game);
        //--------------------------------
        //コルーチン開始
        //--------------------------------
        StartCoroutine(AirshipPlay());
        //--------------------------------
        //入力を有効化
        //--------------------------------
        UICamera.allowInput = true;
    }

    /// <summary>
    /// スキップします
    /// </summary>
    private static bool bSkip;
    /// <summary>
    /// Guarded by bSkip, so repeated calls start only one fade. After a 0.2 s fade-out it loads
    /// gotoScene with news disabled, the same option AirshipPlay uses at its normal end.
    /// </summary>
    public static void OnSkip()
    {
        if (bSkip)return;
        bSkip = true;
        Fade.SharedInstance.Out(0.2f, () =>
        {
            var opt = new Hashtable();
            opt[Loading_GameData.SceneOptionKey] = Loading_GameData.SceneOption.DisableNews;
            TalroraApp.SharedInstance.SceneManager.GoToScene(gotoScene, opt);
        });
    }

    //================================
    // フライト
    //================================
    System.Collections.IEnumerator AirshipPlay()
    {
        //--------------------------------
        //１フレームだけ待つ
        //--------------------------------
        yield return null;
        //--------------------------------
        //キャラ１ロード
        //--------------------------------
        yield return StartCoroutine(CharaOpen(0, "00600000"));
        //--------------------------------
        //キャラ２ロード
        //--------------------------------
        yield return StartCoroutine(CharaOpen(1, "00600001"));
        //--------------------------------
        //フライト開始
        //--------------------------------
        yield return StartCoroutine(AirshipTakeoff());
        //--------------------------------
        //先に進める
        //--------------------------------
        Hashtable opt = new Hashtable();
        // Same scene option as OnSkip, so a finished flight and a skipped flight arrive at the
        // destination the same way.
        opt[Loading_GameData.SceneOptionKey] = Loading_GameData.SceneOption.DisableNews;
        TalroraApp.SharedInstance.SceneManager.GoToScene(gotoScene, opt);
    }
    //--------------------------------
    //フェードインする
    //--------------------------------
    private static bool bWait;
    /// <summary>
    /// Shared by FadeIN and FadeOUT; the fade's callback clears it, which releases the waiting
    /// loop.
    /// </summary>
    private static bool bFade;
    /// <summary>
    /// First waits while a skip is in progress, so it never starts a fade-in over the skip's
    /// fade-out. Then it starts a fade-in of seq seconds and polls bFade every frame until the
    /// callback reports completion.
    /// </summary>
    System.Collections.IEnumerator FadeIN(float seq)
    {
        while (bSkip)
        {
            yield return null;
        }
        // Set before calling In, so even a callback that runs immediately leaves the flag cleared
        // afterwards.
        bFade = true;
        Fade.SharedInstance.In(seq, () =>
        {
            bFade = false;
        });
        while (bFade)yield return null;
    }
    //================================
    //エフェクト再生
    //================================
    private void EffectPlay(GameObject prefab, Vector3 lpos)
    {
        //--------------------------------
        //エフェクト位置決め
        //--------------------------------
        GameObject root = new GameObject(prefab.name + "_root");
        // The effect sits under a new root child of this object at lpos, so it moves with the
        // airship. The prefab instance is reset to the root's origin and unit scale.
        root.transform.parent = transform;
        root.transform.localPosition = lpos;
        //--------------------------------
        //エフェクト再生
        //--------------------------------
        GameObject ble = Instantiate(prefab) as GameObject;
        ble.transform.parent = root.transform;
        ble.transform.localPosition = Vector3.zero;
        ble.transform.localScale = Vector3.one;
        // Same layer that the balloon, background and characters are put on.
        GameObjectUtil.SetLayerRecursively(ble.transform, TalroraDirector.LayerSetting.Game);
    }
    //--------------------------------
    //フェードアウトする
    //--------------------------------
    System.Collections.IEnumerator FadeOUT(float seq)
    {
        // As in FadeIN, nothing starts while a skip is running; afterwards it blocks until
        // Fade.Out's callback clears bFade.
        while (bSkip)
        {
            yield return null;
        }
        bFade = true;
        Fade.SharedInstance.Out(seq, () =>
        {
            bFade = false;
        });
        while (bFade) yield return null;
    }

    /// <summary>
    /// バックグラウンド読み込み
    /// </summary>
    /// <param name="world"></param>
    /// <returns></returns>
    System.Collections.IEnumerator LoadBgObject(int world)
    {
        //--------------------------------
        //バックグラウンド読み込み
        //--------------------------------
        bWait = true;
        // The bundle name is "bg" plus the world number as two uppercase hex digits. For example,
        // world 10 gives bg0A and world 3 gives bg03.
        var bgPath = "bg" + world.ToString("X2");
        TalroraApp.SharedInstance.MapAssetManager.Load(bgPath + Talrora.ClientDefine.AssetBundleExtension, (bundle, IsError) =>
        {
            // Cleared before the error checks, so the waiting loop ends even when the load fails
            // or this object is gone. In those cases the previous background stays in place.
            bWait = false;
            if (IsError || bundle == null) { return; }
            if (!this) { return; }    //ロードが終わった時にゲームオブジェクトが無くなっているケース（考えられるのはゲームバージョンアップによるリセットダイアログ表示）

            var go = Instantiate(bundle) as GameObject;
            // Parented under the Bg child and reset to an identity local transform.
            go.transform.parent = transform.Find("Bg");
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
            GameObjectUtil.SetLayerRecursively(go.transform, TalroraDirector.LayerSetting.Game);
            //--------------------------------
            //バックグラウンド破棄しておく
            //--------------------------------
            if (bgObject != null)
            {
                // The old background is destroyed only after the new one is parented, so the Bg
                // node is never left empty during a switch.
                Destroy(bgObject);
            }
            //--------------------------------
            //バックグラウンド登録
            //--------------------------------
            bgObject = go;
        });
        //--------------------------------
        //バックグラウンドロード終了まで待つ
        //--------------------------------
        while (bWait)yield return null;
    }

    /// <summary>
    /// 飛行船の離陸直前が終わるまで
    /// </summary>
    /// <returns></returns>
    System.Collections.IEnumerator AirshipTakeoff()
    {
        //--------------------------------
        //バックグラウンド読み込み
        //--------------------------------
        yield return StartCoroutine(LoadBgObject(prevWorld));
        //--------------------------------
        //移動前の位置
        //--------------------------------
        yield return StartCoroutine(CharaMove(0, GetAirshipPosition("LP00"), 0.0f));
        // Speed 0 makes CharaMove place the character at once, so both characters stand on LP00
        // before the fade-in.
        yield return StartCoroutine(CharaMove(1, GetAirshipPosition("LP00"), 0.0f));
        //--------------------------------
        //キャラアニメ
        //--------------------------------
        CharaAnime(0, "f_idle00_l");
        // CharaAnime shows only the child named after the animation, here the idle one.
        CharaAnime(1, "f_idle00_l");
        //--------------------------------
        //カメラアニメ
        //--------------------------------
        Animation cameraAnim = cameraGame.AddComponent<Animation>();
        // Registers the serialized clip under its own name, then plays the clip named
        // Eve_WS_Camera.
        cameraAnim.AddClip(takeoffAnime, takeoffAnime.name);
        cameraAnim.Play("Eve_WS_Camera");
        //--------------------------------
        //エフェクト表示
        //--------------------------------
        EffectPlay(effeMokoSlow, Vector3.zero);
        // Both effects spawn at the airship's local origin.
        EffectPlay(effeMokoFast, Vector3.zero);
        //--------------------------------
        //フェードイン
        //--------------------------------
        yield return StartCoroutine(FadeIN(0.2f));
        //--------------------------------
        //キャラ移動開始
        //--------------------------------
        StartCoroutine(CharaRide(0));
        //--------------------------------
        //少し待つ
        //--------------------------------
        yield return new WaitForSeconds(1.0f);
        //--------------------------------
        //キャラ移動開始
        //--------------------------------
        StartCoroutine(CharaRide(1));
        //--------------------------------
        //少し待つ
        //--------------------------------
        yield return new WaitForSeconds(5.0f);
        //--------------------------------
        //キャラアニメ
        //--------------------------------
        CharaAnime(0, null);
        // Timeline after the fade-in: character 0 starts walking at 0 s and character 1 at 1 s. At
        // 6 s, passing null hides every child of both characters, and then the balloon's TakeOff
        // animation starts.
        CharaAnime(1, null);
        //--------------------------------
        //飛行船移動開始
        //--------------------------------
        airshipObject.animation.Play("TakeOff");
        //--------------------------------
        //次の処理のために少し待つ
        //--------------------------------
        yield return new WaitForSeconds(2.0f);
        //--------------------------------
        //フェードアウト
        //--------------------------------
        yield return new WaitForSeconds(3.0f);
        // TakeOff runs for 5 s in total (2 + 3) before the 1 s fade-out; AirshipPlay changes scene
        // after this returns.
        yield return StartCoroutine(FadeOUT(1.0f));
    }

    /// <summary>
    /// キャラが乗り込むまで
    /// </summary>
    /// <param name="index">キャラのインデックス</param>
    /// <returns></returns>
    System.Collections.IEnumerator CharaRide(int index)
    {
        //--------------------------------
        //歩行アニメ
        //--------------------------------
        CharaAnime(index, "f_walk00_l");
        //--------------------------------
        //歩行移動
        //--------------------------------
        yield return StartCoroutine(CharaMove(index, GetAirshipPosition("LP01"), 80.0f));
        // The legs to LP01, LP02 and LP03 run one after another at 80 local units per second. The
        // walk animation set above keeps looping throughout, and the caller does not wait for this
        // coroutine.
        yield return StartCoroutine(CharaMove(index, GetAirshipPosition("LP02"), 80.0f));
        yield return StartCoroutine(CharaMove(index, GetAirshipPosition("LP03"), 80.0f));
    }

    /// <summary>
    /// 飛行船の着陸開始
    /// </summary>
    /// <returns></returns>
    System.Collections.IEnumerator AirshipLanding()
    {
        //--------------------------------
        //バックグラウンド読み込み
        //--------------------------------
        yield return StartCoroutine(LoadBgObject(nextWorld));
        //--------------------------------
        //フェードイン
        //--------------------------------
        yield return StartCoroutine(FadeIN(0.2f));
        //--------------------------------
        //少し待つ
        //--------------------------------
        yield return new WaitForSeconds(3.0f);
        //--------------------------------
        //フェードアウト
        //--------------------------------
        yield return StartCoroutine(FadeOUT(0.2f));
    }

    /// <summary>
    /// キャラを開く
    /// </summary>
    /// <param name="index">オブジェクトのインデックス</param>
    /// <param name="path">キャラのパス</param>
    /// <returns></returns>
    System.Collections.IEnumerator CharaOpen(int index, string path)
    {
        //--------------------------------
        //読み込み開始
        //--------------------------------
        bool bWait = true;
        // The local bWait shadows the static field, so each character load has its own flag. On an
        // error or a null bundle, the callback starts a skip and leaves bWait set. This coroutine
        // then stays in its wait while the skip's fade and scene change run.
        TalroraApp.SharedInstance.CharaAssetManager.Load(path + Talrora.ClientDefine.AssetBundleExtension, (bundle, IsError) =>
        {
            if (IsError || bundle == null) { OnSkip(); return; }
            var go = Instantiate(bundle) as GameObject;
            go.transform.parent = transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            // AirshipChara copies the game camera's rotation onto the model every frame.
            go.AddComponent<AirshipChara>();
            //--------------------------------
            //キャラクター作成
            //--------------------------------
            charaObject[index] = go;
            //--------------------------------
            //ロード完了
            //--------------------------------
            bWait = false;
        });
        //--------------------------------
        //ロード終了まで待つ
        //--------------------------------
        while (bWait)yield return null;
        yield return null;
        //--------------------------------
        //レイヤーを設定する
        //--------------------------------
        GameObjectUtil.SetLayerRecursively(charaObject[index].transform, TalroraDirector.LayerSetting.Game);
    }

    /// <summary>
    /// 飛行船の位置を得る
    /// </summary>
    /// <param name="lp">検索してるるオブジェクト</param>
    /// <returns></returns>
    private Vector3 GetAirshipPosition(string lp)
    {
        // Returns the marker's localPosition relative to Balloon/Pos; a missing marker path throws
        // here.
        return transform.Find("Balloon/Pos/" + lp).localPosition;
    }

    /// <summary>
    /// キャラ移動
    /// • 指定の地点に指定のスピードで移動する
    /// </summary>
    /// <param name="index">キャラのインデックス</param>
    /// <param name="epos">ゴールの位置</param>
    /// <param name="speed">1秒間に移動する速さ</param>
    /// <returns></returns>
    System.Collections.IEnumerator CharaMove(int index, Vector3 epos, float speed)
    {
        //--------------------------------
        //スタート位置
        //--------------------------------
        var spos = charaObject[index].transform.localPosition;
        //--------------------------------
        //移動距離
        //--------------------------------
        var _pos = (epos - spos);
        // Distance and direction are fixed at the start, so the character moves in a straight line
        // from spos to epos.
        var _dis = _pos.magnitude;
        //--------------------------------
        //マイルストーン
        //--------------------------------
        var starttime = Time.time;
        // Example: a 160-unit move at speed 80 puts the character 80 units along at 1 s. Once
        // elapsed time × speed exceeds 160, just after 2 s, the loop ends and the character snaps
        // to epos. A speed of 0 or less skips the loop and places the character at epos
        // immediately.
        while (true)
        {
            //--------------------------------
            //移動速度が無い
            //--------------------------------
            if (speed <= 0.0f)
            {
                break;
            }
            //--------------------------------
            //時間差計算
            //--------------------------------
            var now = Time.time - starttime;
            //--------------------------------
            //移動量
            //--------------------------------
            var seq = now * speed;
            //--------------------------------
            //目標通過
            //--------------------------------
            if (seq > _dis)
            {
                break;
            }
            //--------------------------------
            //移動位置
            //--------------------------------
            var npos = _pos.normalized * seq;
            //--------------------------------
            //キャラ移動
            //--------------------------------
            charaObject[index].transform.localPosition = spos + npos;
            yield return null;
        }
        //--------------------------------
        //目標に設定
        //--------------------------------
        charaObject[index].transform.localPosition = epos;
    }

    /// <summary>
    /// キャラのアニメーション
    /// </summary>
    /// <param name="index">キャラのインデックス</param>
    /// <param name="anim">再生するアニメーション</param>
    private void CharaAnime(int index, string anim)
    {
        // Each direct child is one animation variant. The child whose name equals anim is
        // activated and set to loop, and all others are deactivated, so passing null hides every
        // child.
        foreach(Transform chil in charaObject[index].transform)
        {
            if (chil.gameObject.name == anim)
            {
                chil.gameObject.SetActive(true);
                var acmp = chil.gameObject.GetComponent<Animation>();
                if (acmp != null)
                {
                    acmp.wrapMode = WrapMode.Loop;
                }
            }
            else
            {
                chil.gameObject.SetActive(false);
            }
        }
    }
}
