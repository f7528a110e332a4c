namespace Talrora.Net
{
	/// <summary>
	/// tm_character_list.Kind. The first four are the town's characters, in the order of CharacterObject's scripts
	/// (kitty, navi cat, guest, mory).
	/// </summary>
	public enum CharacterKind
	{
		KITTY = 0,
		WAIFU = 1,
		guest = 2,
		monster = 3,
		TEMPLATE = 4,
		NPC = 5,
		CHARACTER = 6,
	}
}
