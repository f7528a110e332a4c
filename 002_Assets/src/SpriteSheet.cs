using System.Collections;
using UnityEngine;

/// <summary>
/// A character drawn as a sheet of sprites: its size and the center (the feet) within it, and its tint.
/// </summary>
public class SpriteSheet : MonoBehaviour
{
	public Vector2 center;
	public Vector2 size;
	public Color color = Color.white;

	/// <summary>Tints from one color to another over the duration (seconds).</summary>
	public void BeginTweenColor(Color from, Color to, float duration)
	{
		StopAllCoroutines();
		StartCoroutine(TweenColor(from, to, duration));
	}

	private IEnumerator TweenColor(Color from, Color to, float duration)
	{
		float time = 0f;
		color = from;
		while (time < duration)
		{
			yield return null;
			time += Time.deltaTime;
			color = Color.Lerp(from, to, Mathf.Clamp01(time / duration));
		}
		color = to;
	}
}
