/*
 * Loads a character bundle by id and shows one of its child animation objects at a time. When the
 * bundle arrives, InitData collects the children and deactivates them, and the character then
 * starts in the front-right idle. Setting CurrentAnimeNo maps the value through animeInfos to a
 * child name. PlayAnimation then activates only that child and sets its wrap mode to loop or once.
 * bVisible hides every child without losing the current choice, and bDestroy stops a late load
 * callback from building onto a destroyed object.
 */
using UnityEngine;
using System.Collections.Generic;


public class CharaAnimeManager : MonoBehaviour
{
	/// <summary>
	/// Min shares the value 0 with IDLE_BACK_R. Max means no animation, and PlayAnimation maps it
	/// to the front-right idle.
	/// </summary>
	public enum AnimeNo {
		Min = 0,
		IDLE_BACK_R = 0,
		IDLE_BACK_L,
		IDLE_FRONT_R,
		IDLE_FRONT_L,

		WALK_BACK_R,
		WALK_BACK_L,
		WALK_FRONT_R,
		WALK_FRONT_L,

		ACT_R,
		ACT_L,

		WATERING_R,
		WATERING_L,

		SEED_R,
		SEED_L,

		Max,
	}

	private class AnimeInfo {
		public string[] AnimeNames { get; private set; }
		public bool IsLoop { get; private set; }
		string defaultAnime;

		/// <summary>
		/// Collects the names present both among the children and in AnimeNames, then picks one at
		/// random. If there is no match it returns defaultAnime; for example, a character without
		/// "b_idle00_r" shows "f_idle00_r".
		/// </summary>
		public string GetAnimeName(Transform[] animes)
		{
			var no = defaultAnime;
			var valid = new List<string>();
			
			foreach (var a in animes) {
				foreach (var name in AnimeNames) {
					if (name == a.name) {
						valid.Add(a.name);
					}
				}
			}

			if (valid.Count > 0) {
				no = valid[Random.Range(0, valid.Count)];
			}

			return no;
		}

		public AnimeInfo(string[] _animeNames, string _defaultAnime, bool loop)
		{
			AnimeNames = _animeNames;
			defaultAnime = _defaultAnime;
			IsLoop = loop;
		}
	}
	private static readonly Dictionary<AnimeNo, AnimeInfo> animeInfos = new Dictionary<AnimeNo, AnimeInfo>() {
		{ AnimeNo.Min,           new AnimeInfo(new string[]{ "b_idle00_r" },  "f_idle00_r", true ) },
		{ AnimeNo.IDLE_BACK_L,   new AnimeInfo(new string[]{ "b_idle00_l" },  "f_idle00_l", true ) },
		{ AnimeNo.IDLE_FRONT_R,  new AnimeInfo(new string[]{ "f_idle00_r" },  "f_idle00_r", true ) },
		{ AnimeNo.IDLE_FRONT_L,  new AnimeInfo(new string[]{ "f_idle00_l" },  "f_idle00_l", true ) },
		{ AnimeNo.WALK_BACK_R,   new AnimeInfo(new string[]{ "b_walk00_r" },  "f_walk00_r", true ) },
		{ AnimeNo.WALK_BACK_L,   new AnimeInfo(new string[]{ "b_walk00_l" },  "f_walk00_l", true ) },
		{ AnimeNo.WALK_FRONT_R,  new AnimeInfo(new string[]{ "f_walk00_r" },  "f_walk00_r", true ) },
		{ AnimeNo.WALK_FRONT_L,  new AnimeInfo(new string[]{ "f_walk00_l" },  "f_walk00_l", true ) },
		{ AnimeNo.ACT_R,         new AnimeInfo(new string[]{ "f_act00_r" },   "f_idle00_r", false ) },
		{ AnimeNo.ACT_L,         new AnimeInfo(new string[]{ "f_act00_l" },   "f_idle00_l", false ) },
		{ AnimeNo.WATERING_R,    new AnimeInfo(new string[]{ "f_water00_r" }, "f_idle00_r", false ) },
		{ AnimeNo.WATERING_L,    new AnimeInfo(new string[]{ "f_water00_l" }, "f_idle00_l", false ) },
		{ AnimeNo.SEED_R,        new AnimeInfo(new string[]{ "f_seed00_r" },  "f_idle00_r", false ) },
		{ AnimeNo.SEED_L,        new AnimeInfo(new string[]{ "f_seed00_l" },  "f_idle00_l", false ) },
	};
	/// <summary>
	/// Starting at Max ensures the first real assignment counts as a change.
	/// </summary>
	private AnimeNo _currentAnimeNo = AnimeNo.Max;
	/// <summary>
	/// Static cache shared by all instances. Names missing from the table are not cached and are
	/// treated as non-looping.
	/// </summary>
	private static readonly Dictionary<string, bool> animeLoopCache = new Dictionary<string, bool>();
	private Transform[] animes;

	public AnimeNo CurrentAnimeNo {
		get {
			return _currentAnimeNo;
		}

		set {
			// Assigning the current value again does not restart the animation.
			if (_currentAnimeNo != value) {
				_currentAnimeNo = value;
				PlayAnimation(_currentAnimeNo);
			}
		}
	}

	public GameObject AnmObj {
		get;
		private set;
	}

	public bool IsModel {
		get;
		private set;
	}

	public Animation CurrentAnimation {
		get;
		private set;
	}

	private bool IsLoopAnime(string name)
	{
		if (animeLoopCache.ContainsKey(name)) {
			return animeLoopCache[name];
		}

		foreach (var anime in animeInfos) {
			foreach (var animeName in anime.Value.AnimeNames) {
				if (name == animeName) {
					animeLoopCache[name] = anime.Value.IsLoop;
					return anime.Value.IsLoop;
				}
			}
		}
		return false;
	}

	public void Init(uint id, int layer, System.Action _didLoad) {
		bVisible = true;
		// Reset so the post-load IDLE_FRONT_R assignment always triggers playback.
		_currentAnimeNo = AnimeNo.Max;
		CurrentAnimation = null;
		// Builds the bundle name from the id as eight lowercase hex digits, so 255 gives
		// "000000ff".
		TalroraApp.SharedInstance.CharaAssetManager.Load(id.ToString("x8") + Talrora.ClientDefine.AssetBundleExtension, (bundle, IsError) =>
		{
			// ロードした時点でもう削除されていたら中止
			if (bDestroy) {
				return;
			}
			// On error, AnmObj stays null and _didLoad is never called.
			if (IsError || bundle == null) {
				return;
			}
			AnmObj = (GameObject)Object.Instantiate(bundle);
			AnmObj.transform.parent = gameObject.transform;
			AnmObj.transform.localPosition = Vector3.zero;
			InitData(AnmObj, layer);
			CurrentAnimeNo = AnimeNo.IDLE_FRONT_R;
			if (_didLoad != null) {
				_didLoad ();
			}
		});
	}

	public void InitData(GameObject obj, int layer)
	{
		// Treated as a model when no SpriteSheet exists anywhere under the object.
		IsModel = (obj.GetComponentInChildren<SpriteSheet>() == null);

		int i = 0;
		foreach (var anim in obj.transform) {
			if (!IsModel) {
				((Transform)anim).localEulerAngles = new Vector3(0, 180f, 0);
			} else {
				// Each child of a model is expected to contain a SkinnedMeshSorter.
				var ssome = ((Transform)anim).GetComponentInChildren<SkinnedMeshSorter>();
				ssome.layer = layer;
			}
			((Transform)anim).gameObject.SetActive(false);
			i++;
		}

		// Makes a second pass over the children to fill an array sized by the first pass's count.
		animes = new Transform[i];
		i = 0;
		foreach (var anim in obj.transform) {
			animes[i++] = (Transform)anim;
		}
	}

	bool bVisible;
	bool bDestroy;
	public void SetVisible(bool isVisible) {
		bVisible = isVisible;
		// Passing false plays Max while bVisible is false, so every child is deactivated but
		// CurrentAnimeNo is kept for later.
		PlayAnimation(isVisible ? CurrentAnimeNo : AnimeNo.Max);
	}
	
	/// <summary>
	/// Averages each SpriteSheet child's extents around its center. One sheet of size (100, 80)
	/// with center (50, 0) gives x from -50 to 50 and y from 0 to 80. With no sheets the result is
	/// a zero rect.
	/// </summary>
	public Rect GetRect() {
		Rect rect = new Rect();

		int c = 0;
		rect.yMax = rect.xMax = rect.yMin = rect.xMin = 0f;
		if (animes != null) {
			foreach (var anim in animes) {
				SpriteSheet sheet = anim.gameObject.GetComponent<SpriteSheet>();
				if (sheet == null) {
					continue;
				}
				rect.xMin += -sheet.center.x;
				rect.yMin += -sheet.center.y;
				rect.xMax += sheet.size.x - sheet.center.x;
				rect.yMax += sheet.size.y - sheet.center.y;
				c++;
			}
		}
		if (c > 0) {
			rect.xMin /= c;
			rect.yMin /= c;
			rect.xMax /= c;
			rect.yMax /= c;
		}
		return rect;
	}
	
	/// <summary>
	/// Iterates animes directly, so it expects the bundle to have loaded.
	/// </summary>
	public void SetSpeed(float speed) {
		foreach (var anim in animes) {
			Animation component = anim.GetComponent<Animation>();
			if (component == null) {
				continue;
			}
			foreach (AnimationState i in component) {
				i.speed = speed;
			}
		}
	}

	public void ResortCurrentAnimation()
	{
		if (CurrentAnimation == null) {
			return;
		}
		var skinSorter = CurrentAnimation.GetComponentInChildren<SkinnedMeshSorter>();
		if (skinSorter == null) {
			return;
		}
		skinSorter.SortMesh();
	}

	private void PlayAnimation(AnimeNo no) {
		// Cleared first, so it stays null when nothing plays or the active child has no Animation.
		CurrentAnimation = null;
		if (animes == null) {
			return;
		}
		if (no < AnimeNo.Min || no >= AnimeNo.Max) {
			no = AnimeNo.IDLE_FRONT_R;
		}
		var info = animeInfos[no];
		var activeName = info.GetAnimeName(animes);

		foreach (var anim in animes) {
			var obj = anim.gameObject;
			if (bVisible && obj.name == activeName) {
				obj.SetActive(true);
				var animation = obj.GetComponent<Animation>();
				if (animation != null) {
					animation.wrapMode = IsLoopAnime(activeName) ? WrapMode.Loop : WrapMode.Once;
					CurrentAnimation = animation;
				}
			} else if (obj.activeSelf) {
				obj.SetActive(false);
			}
		}
	}

	void Awake()
	{
		bDestroy = false;
	}

	void OnEnable()
	{
		// Before the bundle loads, animes is null and this returns immediately.
		PlayAnimation(CurrentAnimeNo);
	}

	void OnDestroy()
	{
		// Checked by the load callback in Init.
		bDestroy = true;
	}
}
