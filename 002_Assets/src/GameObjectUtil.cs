/*
 * Static helpers that double a thumbnail's scale, shrink or grow a scale to fit a box while
 * keeping its proportions, and walk a hierarchy to set the active state or layer of every
 * descendant.
 */
using UnityEngine;

/// <summary>
/// GameObject 操作の共通処理
/// </summary>
public static class GameObjectUtil
{
	/// <summary>
	/// サムネイル用アトラスは半分の解像度で作られているので、MakePixelPerfect 後の大きさを倍にする
	/// </summary>
	public static void FixThumbnailAtlasScale(Transform t)
	{
		Vector3 s = t.localScale;
		t.localScale = new Vector3(s.x * 2f, s.y * 2f, s.z);
	}

	/// <summary>
	/// 縦横比を保ったまま、baseScale の枠に収まる大きさにする
	/// </summary>
	public static void FixScale(Vector3 baseScale, Transform t)
	{
		Vector3 s = t.localScale;
		// A zero or negative size would divide by zero or flip the ratio, so the scale is left as
		// it is.
		if (s.x <= 0f || s.y <= 0f)
		{
			return;
		}
		// For example, baseScale (100, 50) and scale (200, 50) give rate min(0.5, 1) = 0.5, so the
		// new scale is (100, 25).
		float rate = Mathf.Min(baseScale.x / s.x, baseScale.y / s.y);
		t.localScale = new Vector3(s.x * rate, s.y * rate, s.z);
	}

	/// <summary>
	/// 子孫すべての表示を切り替える
	/// </summary>
	public static void SetActiveRecursively(GameObject go, bool active)
	{
		foreach (Transform child in go.transform)
		{
			SetActiveRecursively(child.gameObject, active);
		}
		go.SetActive(active);
	}

	/// <summary>
	/// 子孫すべてのレイヤーを変える
	/// </summary>
	public static void SetLayerRecursively(Transform t, int layer)
	{
		t.gameObject.layer = layer;
		foreach (Transform child in t)
		{
			SetLayerRecursively(child, layer);
		}
	}
}
