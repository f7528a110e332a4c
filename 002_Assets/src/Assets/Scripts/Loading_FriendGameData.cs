/*
 * Loads a friend's town data from the server before switching to the friend town scene. Start
 * reads the target player id and return scene from the scene options, then runs Req and BarScale
 * side by side. Req runs seven server requests in a fixed order and counts each success in
 * currentFinishCount, which BarScale turns into the bar's width. If any request reports an error,
 * the shared bError flag stops the chain, and the scene stays on this loading screen. After the
 * last request, Req clears local caches and fades out to Scene_FriendTown.
 */
using System.Collections;
using UnityEngine;
using Talrora;
using Talrora.Net;

public class Loading_FriendGameData : MonoBehaviour
{
  public Transform loadBar;

  public static readonly string OptionKeyTargetPlayerId = "target_player_id";
  public static readonly string OptionKeyReturnScene = "return_scene";

  /// <summary>
  /// Set by whichever request coroutine fails; Req checks it after every step and stops at the
  /// first failure.
  /// </summary>
  bool bError = false;
  /// <summary>
  /// Stays 0 when the scene options carry no target id, and is then sent as is with every request.
  /// </summary>
  uint target_player_id = 0;

  /// <summary>
  /// Progress counters shared with BarScale; reqCount stays 0 until Req starts, and BarScale skips
  /// its division while it is 0.
  /// </summary>
  int currentFinishCount = 0;
  int reqCount = 0;

  string returnScene = "";

  void Start()
  {
    Fade.SharedInstance.In(0.5f, () =>
    {
      UICamera.allowInput = true;
    });

    bError = false;

    var options = TalroraApp.SharedInstance.SceneManager.sceneOptions;
    if( options != null )
    {
      if( options.ContainsKey(OptionKeyTargetPlayerId) )
      {
        // uint.Parse throws if the stored value's text is not a non-negative integer that fits in
        // a uint.
        target_player_id = uint.Parse( options[OptionKeyTargetPlayerId].ToString() );
      }

      if( options.ContainsKey(OptionKeyReturnScene) )
      {
        returnScene = options[OptionKeyReturnScene].ToString();
      }
    }

    StartCoroutine(Req());
    StartCoroutine(BarScale());
  }

  System.Collections.IEnumerator Req()
  {
    // Must equal the number of request steps below (seven) so the bar reaches exactly 1 after the
    // last one.
    reqCount = 7;

    yield return StartCoroutine(GetFriendPlayerInfo());
    if( bError )
    {
      yield break;
    }
    currentFinishCount ++;

    yield return StartCoroutine(GetFriendTownInfo());
    if( bError )
    {
      yield break;
    }
    currentFinishCount ++;

    yield return StartCoroutine(GetFriendHouseList());
    if( bError )
    {
      yield break;
    }
    currentFinishCount ++;

    yield return StartCoroutine(GetFriendShopList());
    if( bError )
    {
      yield break;
    }
    currentFinishCount ++;

    yield return StartCoroutine(GetFriendObjectList());
    if( bError )
    {
      yield break;
    }
    currentFinishCount ++;

    yield return StartCoroutine(GetFriendPuzzleList());
    if( bError )
    {
      yield break;
    }
    currentFinishCount ++;

    yield return StartCoroutine(GetFriendPlanterList());
    if( bError )
    {
      yield break;
    }
    currentFinishCount ++;

    // Cleanup runs only once every request has succeeded, just before leaving the scene.
    CharaDataCacheManager.Clear();

    FriendWatering.ResetWateringGrid();

    //フレンド用にマップも元に戻す
    Map.world = SaveDataManager.SaveData.lastWorld;

    //カメラのタッチ情報を初期化
    CameraController.ResetCamInfo();

    // The scene change happens inside the fade-out callback, so the new scene loads only after the
    // screen is dark.
    Fade.SharedInstance.Out(0.5f, () => {
      var sceneOptions = new System.Collections.Hashtable();
      // returnScene is forwarded under FriendTown's key; it is an empty string when no return
      // scene was given.
      sceneOptions[FriendTown.SceneOptionKey] = returnScene;
      
      TalroraApp.SharedInstance.SceneManager.GoToScene("Scene_FriendTown", sceneOptions);
    });
  }

  IEnumerator BarScale()
  {
    loadBar.localScale = new Vector3(0, 1, 1);

    while (true)
    {
      if (reqCount > 0)
      {
        float rate = (float)currentFinishCount / reqCount;

        Vector3 scale = loadBar.localScale;
        if (scale.x != rate)
        {
          // The bar moves 20% of the remaining gap each frame: with rate 1/7 ≈ 0.143 it goes 0 →
          // 0.029 → 0.051, and so on.
          scale.x += (rate - scale.x) * 0.2f;
          // Snaps to the target once the gap is below the threshold; if the bar is already past
          // the target, the difference is negative and it also snaps at once.
          if (rate - scale.x < 0.0017793594f) scale.x = rate;

          loadBar.localScale = scale;
        }
      }

      yield return null;
    }
  }

  /// <summary>
  /// Each of the seven Get coroutines follows the same pattern: build the command's request, set
  /// the target id, connect, and poll IsConnecting once per frame. The response is not read here;
  /// success or failure is reported only through bError.
  /// </summary>
  IEnumerator GetFriendPlayerInfo()
  {
    ReqGetFriendPlayerInfo req = TalroraNetCommand.REQ_GET_FRIEND_PLAYER_INFO.ToRequest() as ReqGetFriendPlayerInfo;
    req.target_player_id = target_player_id;
    req.Connect(null, 1000);
    while (req.IsConnecting) yield return null;

    if (req.IsError)
    {
      bError = true;
      yield break;
    }
  }

  IEnumerator GetFriendTownInfo()
  {
    ReqGetFriendTownInfo req = TalroraNetCommand.REQ_GET_FRIEND_TOWN_INFO.ToRequest() as ReqGetFriendTownInfo;
    req.target_player_id = target_player_id;
    req.Connect(null, 1000);
    while (req.IsConnecting) yield return null;

    if (req.IsError)
    {
      bError = true;
      yield break;
    }
  }

  IEnumerator GetFriendHouseList()
  {
    ReqGetFriendHouseList req = TalroraNetCommand.REQ_GET_FRIEND_HOUSE_LIST.ToRequest() as ReqGetFriendHouseList;
    req.target_player_id = target_player_id;
    req.Connect(null, 1000);
    while (req.IsConnecting) yield return null;

    if (req.IsError)
    {
      bError = true;
      yield break;
    }
  }

  IEnumerator GetFriendShopList()
  {
    ReqGetFriendShopList req = TalroraNetCommand.REQ_GET_FRIEND_SHOP_LIST.ToRequest() as ReqGetFriendShopList;
    req.target_player_id = target_player_id;
    req.Connect(null, 1000);
    while (req.IsConnecting) yield return null;

    if (req.IsError)
    {
      bError = true;
      yield break;
    }
  }

  IEnumerator GetFriendObjectList()
  {
    ReqGetFriendObjectList req = TalroraNetCommand.REQ_GET_FRIEND_OBJECT_LIST.ToRequest() as ReqGetFriendObjectList;
    req.target_player_id = target_player_id;
    req.Connect(null, 1000);
    while (req.IsConnecting) yield return null;

    if (req.IsError)
    {
      bError = true;
      yield break;
    }
  }

  IEnumerator GetFriendPuzzleList()
  {
    ReqGetFriendPuzzleList req = TalroraNetCommand.REQ_GET_FRIEND_PUZZLE_LIST.ToRequest() as ReqGetFriendPuzzleList;
    req.target_player_id = target_player_id;
    req.Connect(null, 1000);
    while (req.IsConnecting) yield return null;

    if (req.IsError)
    {
      bError = true;
      yield break;
    }
  }

  IEnumerator GetFriendPlanterList()
  {
    ReqGetFriendPlanterList req = TalroraNetCommand.REQ_GET_FRIEND_PLANTER_LIST.ToRequest() as ReqGetFriendPlanterList;
    req.target_player_id = target_player_id;
    req.Connect(null, 1000);
    while (req.IsConnecting) yield return null;

    if (req.IsError)
    {
      bError = true;
      yield break;
    }
  }
}
