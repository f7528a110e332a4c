/*
 * Draws 128 snow flakes that fall and sway across the screen, wrap at its edges and shift against
 * the window-layer camera's position. Start builds the flakes under a child root and finds that
 * camera. LateUpdate moves every flake each frame and hides the root while the camera is disabled.
 */
using UnityEngine;
using MeldavelMC.Unity;
using System.Collections.Generic;

/// <summary>
/// 雪エフェクト表示コンポーネント
/// </summary>
public class ScreenEffectSnow : MonoBehaviour
{
	public class EffectItem
	{
		public GameObject itemObject;
		public float animeRate;
		public float scale;
		public float speed;
		public float shift;
		public Vector3 position;		
	}

	public const int effectCount = 128;
	static List<EffectItem> effectList;

	public GameObject effectPrefab;

	GameObject rootObject;

	Camera gameCamera;

	void Start()
	{
		rootObject = new GameObject();
		rootObject.transform.parent = transform;
		rootObject.transform.localPosition = Vector3.zero;
		rootObject.transform.localScale = Vector3.one;

		effectList = new List<EffectItem>();

		transform.localPosition = new Vector3(0, 0, 999.0f);
		int ec;
		for (ec = 0; ec < effectCount; ++ec)
		{
			EffectItem et = new EffectItem();
			// One random 0.5–1 factor sets a flake's size (8 to 16), fall speed (1 to 2 per frame)
			// and sway width together, so smaller flakes fall slower.
			float rscale = UnityEngine.Random.Range(0.5f,1.0f);
			et.itemObject = Instantiate( effectPrefab ) as GameObject;
			et.itemObject.transform.parent = rootObject.transform;
			et.itemObject.transform.localScale = new Vector3(16.0f*rscale,16.0f*rscale, 0.0f);	

			int ex = UnityEngine.Random.Range(0,(int)MCCameraResizer2D.ScreenSize.x);
			int ey = UnityEngine.Random.Range(0,(int)MCCameraResizer2D.ScreenSize.y);
			et.position = new Vector3(ex, ey, 0.0f);
			et.animeRate = UnityEngine.Random.Range(0.0f,1.0f);
			et.speed = 2.0f*rscale;
			et.shift = 16.0f*rscale;

			effectList.Add(et);
		}

		gameCamera = UICamera.FindCameraForLayer((int)MCLayer.WINDOW).cachedCamera;
	}

	private void Destroy()
	{
		foreach (EffectItem et in effectList.ToArray())
		{
			GameObject.Destroy(et.itemObject);
		}
	}

	/// <summary>
	/// Late update this instance.
	/// </summary>
	void LateUpdate()
	{
		if(gameCamera == null)
		{
			return;
		}

		if(gameCamera.enabled)
		{
			if(rootObject.activeSelf == false)
			{
				rootObject.SetActive(true);
			} 
		}
		else
		{
			if(rootObject.activeSelf == true)
			{
				rootObject.SetActive(false);
			}
			return;
		}

		foreach (EffectItem et in effectList.ToArray())
		{
			// The sway phase advances 0.005 per frame, so one full sine cycle takes 200 frames.
			et.animeRate += 0.005f;
			if(et.animeRate > 1.0f)
			{
				et.animeRate -= 1.0f;
			}

			et.position.y -= et.speed;
			if( et.position.y < 0.0f)
			{
				et.position.y += MCCameraResizer2D.ScreenSize.y;
			}
			// Screen x is world x minus camera x plus the sway, wrapped once into 0..ScreenSize.x
			// and then centred: x 10, camera 50 and sway 0 on a 640-wide screen give -40, which
			// wraps to 600 and is placed at 280.
			float spx = et.position.x - gameCamera.transform.localPosition.x + et.shift*Mathf.Sin(360.0f*et.animeRate*Mathf.Deg2Rad);
			float spy = (et.position.y - gameCamera.transform.localPosition.y);
			if( spx < 0.0f)
			{
				spx += MCCameraResizer2D.ScreenSize.x;
			}
			else if( spx > MCCameraResizer2D.ScreenSize.x)
			{
				spx -= MCCameraResizer2D.ScreenSize.x;
			}
			if( spy < 0.0f)
			{
				spy += MCCameraResizer2D.ScreenSize.y;
			}
			else if( spy > MCCameraResizer2D.ScreenSize.y)
			{
				spy -= MCCameraResizer2D.ScreenSize.y;
			}
			et.itemObject.transform.localPosition  = new Vector3(spx-MCCameraResizer2D.ScreenSize.x/2.0f,spy-MCCameraResizer2D.ScreenSize.y/2.0f, 0.0f);
		}
	}
}
