/*
 * Makes a kitty wander in the region below and left of this object's origin and act on demand.
 * Start creates a child at double scale and loads the first kitty. Once that finishes, it measures
 * the kitty, places it at random and starts Loop, which walks to random targets with short idle
 * pauses. OnAction swaps that cycle for Act and returns to Loop afterwards. The last movement
 * direction picks each pose.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Talrora;
using Talrora.Net;

public class Match3_Main_Kitty : MonoBehaviour 
{
	private GameObject goKitty = null;
	private CharaAnimeManager anmKitty = null;
	
	private Vector2 sizeKitty;
	private Vector2 anchorBottomLeft;
	private Vector2 targetPos;
    private Vector2 direction;
	
	private void Start()
	{
		List<tm_character_list_list> listCharas = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_character_list>().GetItems(CharacterKind.KITTY);
		if (listCharas.Count > 0) {
			// Screen's bottom-left corner in this object's local space; GetRandomPos uses it as
			// the lower bound of the wander area.
			this.anchorBottomLeft = this.transform.InverseTransformPoint(new Vector3(-MCCameraResizer2D.ScreenSize.x * 0.5f, -MCCameraResizer2D.ScreenSize.y * 0.5f, 0f));
			
			this.goKitty = new GameObject("Kitty");
			this.goKitty.transform.parent = this.transform;
			this.goKitty.transform.localScale = new Vector3(2f, 2f, 1f);
			
			this.anmKitty = this.goKitty.AddComponent<CharaAnimeManager>();
			this.anmKitty.Init(listCharas[0].Id, 0, delegate() {

				if(!this.gameObject) {
					return ;
				}
				
				foreach (Transform t in this.anmKitty.gameObject.transform) {
					t.localScale = Vector3.one;
				}
				
				this.anmKitty.CurrentAnimeNo = CharaAnimeManager.AnimeNo.IDLE_FRONT_R;
				
				this.sizeKitty = Vector2.zero;
				BoxCollider collKitty = this.anmKitty.AnmObj.collider as BoxCollider;
				if (collKitty != null) {
					// Collider size times the scale of 2, e.g. a 40x60 box gives 80x120, so random
					// spots keep the sprite inside the area.
					this.sizeKitty = Vector3.Scale(collKitty.size, this.goKitty.transform.localScale);
				}
				
				this.goKitty.transform.localPosition = this.GetRandomPos();
				
				this.StartCoroutine(this.Loop());
			});
		}
	}
	
	private IEnumerator Loop()
	{
		while (true) {
			
			yield return null;
			
			this.targetPos = this.GetRandomPos();
			
			yield return this.StartCoroutine(this.Move());
			
			this.SetIdleAnimation();
			
			yield return new WaitForSeconds(Random.Range(1.0f, 2.0f));
		}
	}
	
	private IEnumerator Move()
	{
		while (true) {
			
			Vector2 sub = this.targetPos - new Vector2(this.goKitty.transform.localPosition.x, this.goKitty.transform.localPosition.y);
			
			this.direction = sub;
			
			this.SetMoveAnimation();
			
			// Speed is 32 units per second times the x scale, so 64 at the scale of 2.
			float delta = Time.deltaTime * 32f * this.goKitty.transform.localScale.x;
			
			Vector2 pos = this.goKitty.transform.localPosition;
			
			pos += sub.normalized * delta;
			
			this.goKitty.transform.localPosition = new Vector3(pos.x, pos.y, this.goKitty.transform.localPosition.z);
			
			Vector2 sub2 = this.targetPos - pos;
			// A non-positive dot product means this step reached or passed the target, so the walk
			// stops instead of jittering around it.
			if (Vector2.Dot(sub, sub2) <= 0f) {
				break;
			}
			
			yield return null;
		}
	}
	
	public void OnAction()
	{
		// Stops Loop, Move and any running Act, so only the act sequence drives the animation.
		this.StopAllCoroutines();
		
		this.StartCoroutine(this.Act());
	}
	
	private IEnumerator Act()
	{
		while (true) {
			
			this.SetActAnimation();
			
			if (this.anmKitty.CurrentAnimation != null) {
				this.anmKitty.CurrentAnimation.Play();
			}
			
			while (this.anmKitty.CurrentAnimation.isPlaying) {
				yield return null;
			}
			
			if (Match3_Main.SharedInstance == null || Match3_Main.SharedInstance.GameState != Match3_Main.State.GameMain || Match3_Main_DropController.SharedInstance == null || Match3_Main_DropController.SharedInstance.IsAllFree()) {
				break;
			}
			
			yield return null;
		}
		
		this.StartCoroutine(this.Loop());
	}
	
	private Vector3 GetRandomPos()
	{
		Vector3 pos = Vector3.zero;
		// x runs from the left edge plus half the width to minus half the width; y runs from the
		// bottom edge plus a tenth of the height to minus the height.
		pos.x = Random.Range(this.anchorBottomLeft.x + this.sizeKitty.x * 0.5f, -this.sizeKitty.x * 0.5f);
		pos.y = Random.Range(this.anchorBottomLeft.y + this.sizeKitty.y * 0.1f, -this.sizeKitty.y);
		return pos;
	}
	
	private void SetIdleAnimation()
	{
		// Positive x faces right, otherwise left; positive y shows the back, otherwise the front,
		// so a zero direction gives the front-left pose.
		if (this.direction.x > 0f) {
			this.anmKitty.CurrentAnimeNo = this.direction.y > 0f ? CharaAnimeManager.AnimeNo.IDLE_BACK_R : CharaAnimeManager.AnimeNo.IDLE_FRONT_R;
		} else {
			this.anmKitty.CurrentAnimeNo = this.direction.y > 0f ? CharaAnimeManager.AnimeNo.IDLE_BACK_L : CharaAnimeManager.AnimeNo.IDLE_FRONT_L;
		}
	}
	
	private void SetMoveAnimation()
	{
		if (this.direction.x > 0f) {
			this.anmKitty.CurrentAnimeNo = this.direction.y > 0f ? CharaAnimeManager.AnimeNo.WALK_BACK_R : CharaAnimeManager.AnimeNo.WALK_FRONT_R;
		} else {
			this.anmKitty.CurrentAnimeNo = this.direction.y > 0f ? CharaAnimeManager.AnimeNo.WALK_BACK_L : CharaAnimeManager.AnimeNo.WALK_FRONT_L;
		}
	}
	
	private void SetActAnimation()
	{
		if (this.direction.x > 0f) {
			this.anmKitty.CurrentAnimeNo = CharaAnimeManager.AnimeNo.ACT_R;
		} else {
			this.anmKitty.CurrentAnimeNo = CharaAnimeManager.AnimeNo.ACT_L;
		}
	}
}
