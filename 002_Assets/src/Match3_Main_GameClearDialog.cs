/*
 * Shows the game-clear dialog. If any kitty character exists, it adds an animation manager to the
 * anchor, loads the first kitty and loops its act animation once loading ends. The win sound plays
 * in every case.
 */
using UnityEngine;
using System.Collections.Generic;
using Talrora;
using Talrora.Net;

public class Match3_Main_GameClearDialog : Match3_Main_Dialog 
{
	public GameObject goAnchorKitty = null;
	private CharaAnimeManager anmKitty = null;
	
	protected override void Awake()
	{
		base.Awake();
	}
	
	private void Start()
	{
		List<tm_character_list_list> listCharas = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_character_list>().GetItems(CharacterKind.KITTY);
		if (listCharas.Count > 0) {
			this.anmKitty = this.goAnchorKitty.AddComponent<CharaAnimeManager>();
			this.anmKitty.Init(listCharas[0].Id, 0, delegate() {

				// Loading finishes later, so the dialog may already be destroyed; Unity's
				// overloaded bool check is then false.
				if(!this.gameObject) {
					return ;
				}
				
				foreach (Transform t in this.anmKitty.gameObject.transform) {
					t.localScale = Vector3.one;
				}

				this.anmKitty.CurrentAnimeNo = CharaAnimeManager.AnimeNo.ACT_R;
				
				if (this.anmKitty.CurrentAnimation != null) {
					this.anmKitty.CurrentAnimation.wrapMode = WrapMode.Loop;
				}
			});
		}
		
		SoundPlayer.PlaySE(SoundPlayer.SE.CANDYBATTLE_TA_WIN);
	}
}
