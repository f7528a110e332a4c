// Stand-in for NGUI 2.x UIImageButton: a button that shows its normal sprite on its target sprite.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;

	void OnEnable()
	{
		if (target == null)
		{
			target = GetComponentInChildren<UISprite>();
		}
		UpdateImage();
	}

	void UpdateImage()
	{
		if (target != null && !string.IsNullOrEmpty(normalSprite))
		{
			target.spriteName = normalSprite;
			target.MakePixelPerfect();
		}
	}
}
