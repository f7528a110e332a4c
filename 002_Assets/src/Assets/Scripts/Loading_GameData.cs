/*
 * Prepares the player's own game data after login or a return to the main game. Req frees cached
 * map assets and waits for already queued requests to drain. It then runs RequestHelper's full
 * game data load and a device token update, and waits for both the fade-in and LoadChara. Finally
 * it loads the placed-object lists and fades to either the news scene or the main game. BarScale
 * folds three progress sources into one bar: queued requests, RequestHelper's requests, and two
 * fixed extra steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Talrora;
using Talrora.Net;
using MeldavelMC.Unity;

public class Loading_GameData : MonoBehaviour
{
  public Transform loadBar;

  /// <summary>
  /// Set only by the fade-in callback; Req will not leave the scene before it is true.
  /// </summary>
  bool bFadeFinish;
  bool bCharLoaded;
  /// <summary>
  /// Added in Start before any coroutine runs, because Req and BarScale both read it.
  /// </summary>
  RequestHelper reqHelper;
  bool bDisableNews;
  /// <summary>
  /// Counts the two fixed extra steps that match the +2 in BarScale's denominator.
  /// </summary>
  int finishedAddReqs = 0;

  /// <summary>
  /// Example: 5 requests queued at start with 2 still pending gives savedReqCount 5 and
  /// finishedSavedReq 3.
  /// </summary>
  int finishedSavedReq = 0;
  int savedReqCount = 0;

  public enum SceneOption
  {
    None = 0,         // オプションなし
    DisableNews = 1,  // お知らせシーンに遷移しない
  }
  public static readonly string SceneOptionKey = "Loading_GameDataSceneOptionKey";
  /// <summary>
  /// Filled in OnLevelWasLoaded; DisableNews skips the news scene when leaving.
  /// </summary>
  SceneOption sceneOption = SceneOption.None;

  void Start()
  {
    reqHelper = gameObject.AddComponent<RequestHelper>();

    StartCoroutine(Req());
    StartCoroutine(LoadChara());

    bFadeFinish = false;
    Fade.SharedInstance.In(0.5f, () =>
    {
      bFadeFinish = true;
      UICamera.allowInput = true;
    });

  }

  System.Collections.IEnumerator Req()
  {
    // Started by name so that StopCoroutine("BarScale") can stop it; stopping by name only affects
    // coroutines started by name.
    StartCoroutine("BarScale");

    finishedSavedReq = 0;
    savedReqCount = 0;

    //メモリ圧迫リソース削除
    yield return StartCoroutine(TalroraApp.SharedInstance.MapAssetManager.ClearCacheAll(null));
    
    if( TalroraRequestManager.SharedInstance.IsRequest )
    { 
      savedReqCount = TalroraRequestManager.SharedInstance.RequestCount;
      while( TalroraRequestManager.SharedInstance.IsRequest )
      { 
        finishedSavedReq = savedReqCount - TalroraRequestManager.SharedInstance.RequestCount;
        yield return null;
      }
    }
    
    //リクエストが残っていた場合はエラーに関係なくセーブ情報を初期化する
    TalroraRequestManager.SharedInstance.IsForceIgnoreServerError = false;

    //ゲームデータ初期化
    reqHelper.RequestGameDataAll();
    while (reqHelper.IsBlocking)
    {
      yield return null;
    }
    // On failure the bar freezes and no scene change happens from here.
    if (reqHelper.FailedReq != null)
    {
      StopCoroutine("BarScale");
      yield break;
    }

    //デバイストークン登録
    yield return StartCoroutine(ReqUpdateDeviceToken());

    //バーの進捗があわないのでロード直後に加算
    finishedAddReqs++;
    // Two increments, not one, so the numerator can reach the denominator's +2.
    finishedAddReqs++;

    // ロード終了後
    while (!bFadeFinish)
    {
      yield return null;
    }

    // Waits for the fade-in and for the character load, which may finish in either order.
    while( !bCharLoaded )
    {
      yield return null;
    }
    
    //配置オブジェクトリストのロード
    MapObjectPutList.Init();
    MapObjectPutList.Load();
    MapObjectWarehouseList.Load();

    //通常キャラ用キャッシュをクリア
    CharaDataCacheManager.Clear();

    // The login event is logged only when an analytics instance exists and
    // TutorialCompletion.PlayFlag() returns false.
    if (GoogleAnalytics.instance != null && !TutorialCompletion.PlayFlag())
    {
      GoogleAnalytics.instance.LogEvent("Login", "login");
    }

    Fade.SharedInstance.Out(0.5f, () => {

    UICamera.allowInput = false;
    // News is shown only when no scene option was given and Scene_News reports there is news to
    // show.
    if( sceneOption == SceneOption.None
     && Scene_News.IsShowNews() )
    {
        TalroraApp.SharedInstance.SceneManager.GoToScene( "Scene_News", null );
    }
    else
    {
      TalroraApp.SharedInstance.SceneManager.GoToScene( "Scene_GameMain", null );
    }
    });
  }

  System.Collections.IEnumerator LoadChara()
  {
    // Loads the asset bundle for the waifu entry and for the template entry, but only when exactly
    // one entry of that kind exists. The bundle name is the id as 8 lowercase hex digits plus the
    // extension, so id 255 gives "000000ff". The callback sets the flag even when IsError is true,
    // so a failed load does not block Req.
    var charaMaster = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_character_list>();

    //キャラのロード
    List<tm_character_list_list> waifuList = charaMaster.GetItems(CharacterKind.WAIFU);
    if( waifuList.Count == 1 )
    { 
      bool bLoad = false;
      TalroraApp.SharedInstance.CharaAssetManager.Load(
              waifuList[0].Id.ToString("x8") + ClientDefine.AssetBundleExtension,
              (Object bundle, bool IsError) =>
      {
        bLoad = true;
      });
      while( !bLoad )
      {
        yield return null;
      }
    }

    //テンプレートのロード
    List<tm_character_list_list> templateList = charaMaster.GetItems(CharacterKind.TEMPLATE);
    if( templateList.Count == 1 )
    { 
      bool bLoad = false;
      TalroraApp.SharedInstance.CharaAssetManager.Load(
              templateList[0].Id.ToString("x8") + ClientDefine.AssetBundleExtension,
              (Object bundle, bool IsError) =>
      {
        bLoad = true;
      });
      while( !bLoad )
      {
        yield return null;
      }
    }

    bCharLoaded = true;
  }

  IEnumerator BarScale()
  {
    loadBar.localScale = new Vector3(0, 1, 1);

    while (true)
    {
      if (reqHelper.ReqMaxCount + 1 > 0)
      {
        // Example: ReqMaxCount 10 and savedReqCount 3 give a denominator of 15, and the rate
        // reaches 1 when 10 + 2 + 3 steps are done.
        float rate = (float)(reqHelper.ReqFinishCount + finishedAddReqs + finishedSavedReq)
                   / (float)(reqHelper.ReqMaxCount + 2 + savedReqCount);

        Vector3 scale = loadBar.localScale;
        if (scale.x != rate)
        {
          scale.x += (rate - scale.x) * 0.2f;
          if (rate - scale.x < 0.0017793594f) scale.x = rate;

          loadBar.localScale = scale;
        }
      }

      yield return null;
    }
  }

  /// <summary>
  /// Sends the push token as a hex string without dashes (bytes 0A FF become "0AFF"), or an empty
  /// string when there is no token. Push is flagged 1 unless the "PushNotifDisable" preference is
  /// 1. Req does not check the result and goes on either way.
  /// </summary>
  private IEnumerator ReqUpdateDeviceToken()
  {
    // デバイストークンを登録する。
    MCDebug.Log("deviceToken="+ (NotificationServices.deviceToken != null ? System.BitConverter.ToString(NotificationServices.deviceToken).Replace("-", string.Empty) : "null"));
    MCDebug.Log("registrationError="+ NotificationServices.registrationError);
    ReqUpdateDeviceTokenIos req = TalroraNetCommand.REQ_UPDATE_DEVICE_TOKEN_IOS.ToRequest() as ReqUpdateDeviceTokenIos;
    req.device_token = NotificationServices.deviceToken != null ? System.BitConverter.ToString(NotificationServices.deviceToken).Replace("-", string.Empty) : string.Empty;
    req.language_id = (int)NCLanguageHelper.GetCurrentLanguage();
    req.is_push_notification = (uint)(PlayerPrefs.GetInt("PushNotifDisable") != 1 ? 1 : 0);
    req.Connect(null, 1000);
    // 通信完了待機
    while (req.IsConnecting) yield return null;
  }

  void OnLevelWasLoaded(int level)
  {
    sceneOption = SceneOption.None;

    if( TalroraApp.SharedInstance.SceneManager.sceneOptions != null
     && TalroraApp.SharedInstance.SceneManager.sceneOptions.ContainsKey(Loading_GameData.SceneOptionKey) )
    { 
      // The cast unboxes the stored object, so it throws unless the value was stored as a
      // SceneOption.
      sceneOption = (SceneOption)TalroraApp.SharedInstance.SceneManager.sceneOptions[Loading_GameData.SceneOptionKey];
    }
  }

}
