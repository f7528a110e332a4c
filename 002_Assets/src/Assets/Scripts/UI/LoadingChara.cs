/*
 * Shows a random character on the loading screen that walks to random points, pauses, and plays an
 * action when tapped. Start loads a randomly chosen character bundle; its callback places the
 * character under this object, sets up the click delegate and starts Loop. Loop alternates Move
 * with an idle pause. OnClick stops that loop, and Tap starts it again after the action animation
 * ends. direction, last set while moving, decides which way the idle, walk and tap animations
 * face.
 */
#define US_ENSOBU_AFTER_CHANGED
#define US_KOKO_FITTING_CHANGED
#define US_GARDENING_4TH_ANNIVERSARY2

using UnityEngine;
using System.Collections;
using Talrora;

public class LoadingChara : MonoBehaviour
{
    public CharaAnimeManager anime;

    Vector2 targetPos;
    Vector2 direction;

    bool bDestroy;

    /// <summary>
    /// Bundle names; Start adds the asset bundle extension to the chosen entry.
    /// </summary>
    readonly static string[] charaList = new string[]
    {
        "00600000",
        "00600001",
        "00600002",
        "00600003",
        "00600004",
        "00600005",
        "00600006",
        "00600007",
        "00600008",
        "00600009",
        "0060000a",
        "0060000b",
        "0060000c",
        "0060000d",
        "0060000e",
    };

    /// <summary>
    /// Static, so it carries over between loading screens and the next one never shows the same
    /// character as the last.
    /// </summary>
    private static int lastIndex = -1;

    // Use this for initialization
    void Start()
    {
        this.transform.localPosition = new Vector3(0, 0, -10);
        this.transform.localScale = new Vector3(2, 2, 1f);
        direction = Vector2.zero;
        if (charaList != null && charaList.Length > 0)
        {
            int index = -1;
            // Draws again until the index differs from the one used last time.
            do
            {
                index = Random.Range(0, charaList.Length);
            } while (lastIndex == index);
            lastIndex = index;
            
            TalroraApp.SharedInstance.CharaAssetManager.Load(charaList[index] + ClientDefine.AssetBundleExtension, (UnityEngine.Object bundle, bool IsError) =>
            {
                // The object may be destroyed before the bundle arrives, in which case nothing is
                // created.
                if (bDestroy || IsError == true || bundle == null)
                {
                    return;
                }
                GameObject prefab = Instantiate(bundle) as GameObject;
                prefab.transform.parent = gameObject.transform;
                prefab.transform.localPosition = Vector3.zero;
                prefab.transform.localScale = Vector3.one;
                CharaClickDelegate click_delegate = prefab.GetComponent<CharaClickDelegate>();
                if (click_delegate == null)
                {
                    click_delegate = prefab.AddComponent<CharaClickDelegate>();
                }
                click_delegate.OnClickDelegate = OnClick;
                anime.InitData(prefab, TalroraDirector.LayerSetting.Game);
                anime.SetVisible(true);
                StartCoroutine(Loop());
            });
        }
    }

    void OnDestroy()
    {
        bDestroy = true;
    }

    IEnumerator Loop()
    {
        while (true)
        {
            yield return null;
            // The target x stays 90 units inside both screen edges; y ranges from -120 up to 240
            // below half the screen height.
            targetPos = new Vector2(Random.Range(-MCCameraResizer2D.ScreenSize.x / 2.0f + 90.0f, MCCameraResizer2D.ScreenSize.x / 2.0f - 90.0f), Random.Range(-120.0f, MCCameraResizer2D.ScreenSize.y / 2.0f - 240.0f));
            yield return StartCoroutine(Move());
            SetIdleAnimation();
            yield return new WaitForSeconds(Random.Range(1.0f, 2.0f));
        }
    }

    IEnumerator Move()
    {
        while (true)
        {
            var sub = targetPos - new Vector2(transform.localPosition.x, transform.localPosition.y);
            direction = sub;
            SetMoveAnimation();
            // Speed is 32 units per second times the x scale, so at the scale of 2 set in Start it
            // moves 64 units per second.
            var plus = Time.deltaTime * 32 * transform.localScale.x;
            var pos = (Vector2)transform.localPosition;
            pos += sub.normalized * plus;
            transform.localPosition = new Vector3(pos.x, pos.y, transform.localPosition.z);

            var sub2 = targetPos - pos;
            // The walk ends when the remaining vector no longer points the same way as before the
            // step, meaning the target was reached or passed; the final position can overshoot
            // slightly.
            if (Vector2.Dot(sub, sub2) <= 0) yield break;

            yield return null;
        }
    }

    void OnClick()
    {
        // Stops Loop and Move even mid-walk; Tap starts a new Loop afterwards.
        StopAllCoroutines();
        StartCoroutine(Tap());
    }

    IEnumerator Tap()
    {
        SetTapAnimation();
        while (anime.CurrentAnimation.isPlaying)
        {
            yield return null;
        }
        StartCoroutine(Loop());
    }

    /// <summary>
    /// Faces right when direction.x is positive and faces front when direction.y is zero or
    /// negative.
    /// </summary>
    void SetIdleAnimation()
    {
        if (direction.x > 0)
        {
            anime.CurrentAnimeNo = (direction.y <= 0) ? CharaAnimeManager.AnimeNo.IDLE_FRONT_R : CharaAnimeManager.AnimeNo.IDLE_BACK_R;
        }
        else
        {
            anime.CurrentAnimeNo = (direction.y <= 0) ? CharaAnimeManager.AnimeNo.IDLE_FRONT_L : CharaAnimeManager.AnimeNo.IDLE_BACK_L;
        }
    }

    void SetMoveAnimation()
    {
        if (direction.x > 0)
        {
            anime.CurrentAnimeNo = (direction.y <= 0) ? CharaAnimeManager.AnimeNo.WALK_FRONT_R : CharaAnimeManager.AnimeNo.WALK_BACK_R;
        }
        else
        {
            anime.CurrentAnimeNo = (direction.y <= 0) ? CharaAnimeManager.AnimeNo.WALK_FRONT_L : CharaAnimeManager.AnimeNo.WALK_BACK_L;
        }
    }

    /// <summary>
    /// Only the left or right choice applies to the tap action.
    /// </summary>
    void SetTapAnimation()
    {
        if (direction.x > 0)
        {
            anime.CurrentAnimeNo = CharaAnimeManager.AnimeNo.ACT_R;
        }
        else
        {
            anime.CurrentAnimeNo = CharaAnimeManager.AnimeNo.ACT_L;
        }
    }
}
