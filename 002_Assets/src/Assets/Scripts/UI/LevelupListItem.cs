/*
 * Shows one row of a level-up unlock list. InitWithItem or InitWithTicket must run before Unity
 * calls Start, which chooses the label text and the icon from the stored kind. For items, Start
 * branches on the class code taken from the item ID. It then either sets a fixed sprite or starts
 * a coroutine that waits for the matching thumbnail atlas on the Levelup object and puts it on
 * ticketSprite. bDestroy, set in OnDestroy, lets a waiting coroutine stop if the row is gone
 * before its atlas arrives.
 */
#define US_ENSOBU_AFTER_CHANGED
#define US_KOKO_FITTING_CHANGED
#define US_GARDENING_4TH_ANNIVERSARY2

using System.Collections;
using Talrora.Net;
using Talrora;

public class LevelupListItem : UnityEngine.MonoBehaviour {
	public UISysFontLabel label;
	public UISprite ticketSprite;

	/// <summary>
	/// Stays None if neither init method runs, and then Start sets nothing.
	/// </summary>
	Type type = Type.None;
	tm_unlock_trigger_info_list item;
	int ticket_num;
	/// <summary>
	/// Only InitWithItem sets this, and only item rows start the atlas coroutines that read it.
	/// </summary>
	Levelup lvup;

	bool bDestroy;
	
	private enum Type {
		None,
		Item,
		Ticket,
	}

	public void InitWithItem (tm_unlock_trigger_info_list _item, Levelup _lvup) {
		bDestroy = false;
		item = _item;
		lvup = _lvup;
		type = Type.Item;
	}
	
	public void InitWithTicket (int _ticket_num) {
		bDestroy = false;
		ticket_num = _ticket_num;
		type = Type.Ticket;
	}

	void OnDestroy ()
	{
		bDestroy = true;
	}
	
	// Use this for initialization
	void Start ()
	{
		if (type == Type.Item) {
			ServerDefine define = Talrora.IdHelper.Type(item.itemID);
			switch (define) {
				case ServerDefine.BUILDING_CLASS_CODE:
					case ServerDefine.RDECO_CLASS_CODE:
					case ServerDefine.TRAIN_CLASS_CODE:
					case ServerDefine.TRAIN_COUNTRY_CLASS_CODE:
					case ServerDefine.TRAIN_SPECIAL_CLASS_CODE:
				{
					string format = Localization.instance.Get ("LVUP_001");
					// The name key is the ID as eight uppercase hex digits, e.g. 0x1A2B gives
					// "ITEM_NAME_00001A2B".
					string name = Localization.instance.Get ("ITEM_NAME_" + item.itemID.ToString ("X8"));
					if ((int)ServerDefine.RDECO_CLASS_CODE == (int)define || (int)ServerDefine.TRAIN_SPECIAL_CLASS_CODE == (int)define) {
						// The lowest hex digit of the ID picks the format key: an ID ending in 3
						// uses LVUP_005, one ending in 0 keeps LVUP_001.
						int key = item.itemID & 0xF;
						format = Localization.instance.Get (key > 0 ? "LVUP_005" : "LVUP_001");
					}
					label.Text = string.Format (format, name);

					StartCoroutine(LoadBuilding (item.itemID));
					break;
				}
				case ServerDefine.RDECO_CHANGE_CLASS_CODE:
				{
					var template = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_decoration_info> ();
					// Each lookup below returns early on null, leaving the label and the sprite as
					// they were.
					if (template == null) { return; }
					var decoInfo = template.GetFromId (item.itemID);
					if (decoInfo == null) { return; }

					var characterTemplate = TalroraApp.SharedInstance.ItemTemplateManager.Get<tm_character_list> ();
					if (characterTemplate == null) { return; }
					var characterList = characterTemplate.GetFromID ((uint)decoInfo.character_id);
					if (characterList == null) { return; }

					string name = string.Empty;
					int id = item.itemID;

					if (characterList.Kind == CharacterKind.NPC) {
						name = Localization.instance.Get ("LVUP_006");
					} else if (characterList.Kind == CharacterKind.CHARACTER) {
						name = Localization.instance.Get ("LVUP_007");
						// Character decorations load their thumbnail under an ID 0x1000 lower than
						// the item ID, e.g. 0x5000 becomes 0x4000; NPC ones use the ID unchanged.
						id -= 0x1000;
					}
					label.Text = name;

					StartCoroutine(LoadRoofDeco (id));
				} break;
				case ServerDefine.PL_CLASS_CODE:
					label.Text = string.Format (Localization.instance.Get ("LVUP_002"), Localization.instance.Get ("ITEM_NAME_" + item.itemID.ToString ("X8")));
			        StartCoroutine(LoadSeed (item.itemID));
					break;
				case ServerDefine.EVENT_CLASS_CODE:
				case ServerDefine.ENT_CLASS_CODE:
					label.Text = Localization.instance.Get ("LVUP_003");
					// Quest unlocks use a fixed sprite from the sprite's current atlas, so no
					// coroutine is needed.
					LoadQuest ();
					break;
			}
		}
		else if (type == Type.Ticket) {
			label.Text = string.Format (Localization.instance.Get ("LVUP_004"), ticket_num.ToString());
			// Ticket rows keep the sprite's existing atlas and only change the sprite name.
			ticketSprite.spriteName = "Lv_up003";
		}
	}

	/// <summary>
	/// Hides the sprite and polls once per frame until lvup has the item atlas, then shows the
	/// "&lt;8 hex digits&gt;_th" thumbnail. LoadSeed and LoadRoofDeco follow the same steps with
	/// their own atlases.
	/// </summary>
	IEnumerator LoadBuilding (int id)
	{
		ticketSprite.enabled = false;
		while (lvup.ItemThumbnailAtlas == null) {
			yield return null;
		}

		// The row may have been destroyed during the wait, and ticketSprite would then belong to a
		// destroyed object.
		if (bDestroy) { yield break; }
		// The scale is saved before MakePixelPerfect resizes the sprite to its pixel size, so
		// FixScale can be given the original size afterwards.
		UnityEngine.Vector3 baseScale = ticketSprite.transform.localScale;

		ticketSprite.enabled = true;
		ticketSprite.atlas = lvup.ItemThumbnailAtlas;
		ticketSprite.spriteName = id.ToString ("X8") + "_th";
		ticketSprite.MakePixelPerfect ();
		GameObjectUtil.FixThumbnailAtlasScale (ticketSprite.transform);
		GameObjectUtil.FixScale (baseScale, ticketSprite.transform);
	}

	/// <summary>
	/// Same steps as LoadBuilding, but with the gardening atlas used by PL_CLASS_CODE items.
	/// </summary>
	IEnumerator LoadSeed (int id)
	{
		ticketSprite.enabled = false;
		while (lvup.GardeningThumbnailAtlas == null) {
			yield return null;
		}

		if (bDestroy) { yield break; }
		UnityEngine.Vector3 baseScale = ticketSprite.transform.localScale;

		ticketSprite.enabled = true;
		ticketSprite.atlas = lvup.GardeningThumbnailAtlas;
		ticketSprite.spriteName = id.ToString ("X8") + "_th";
		ticketSprite.MakePixelPerfect ();
		GameObjectUtil.FixThumbnailAtlasScale (ticketSprite.transform);
		GameObjectUtil.FixScale (baseScale, ticketSprite.transform);
	}

	/// <summary>
	/// Same steps as LoadBuilding, with the roof decoration atlas and the ID as Start adjusted it.
	/// </summary>
	IEnumerator LoadRoofDeco (int id)
	{
		ticketSprite.enabled = false;
		while (lvup.RoofDecoThumbnailAtlas == null) {
			yield return null;
		}

		if (bDestroy) { yield break; }
		UnityEngine.Vector3 baseScale = ticketSprite.transform.localScale;

		ticketSprite.enabled = true;
		ticketSprite.atlas = lvup.RoofDecoThumbnailAtlas;
		ticketSprite.spriteName = id.ToString ("X8") + "_th";
		ticketSprite.MakePixelPerfect ();
		GameObjectUtil.FixThumbnailAtlasScale (ticketSprite.transform);
		GameObjectUtil.FixScale (baseScale, ticketSprite.transform);
	}
	
	void LoadQuest ()
	{
		ticketSprite.spriteName = "Lv_up004";
	}
}
