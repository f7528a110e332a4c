namespace Talrora.Net
{
	/// <summary>
	/// The versioned kinds of data; each has a number in the version file (key = member name).
	/// </summary>
	public enum VersionType
	{
		item,
		player,
		chara,
		localize,
		sound,
		map,
		api,
		gacha,
		PRODUCTS,
	}
}
