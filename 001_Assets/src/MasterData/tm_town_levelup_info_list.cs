namespace Talrora.Net
{
	/// <summary>
	/// A town level and the total experience it needs.
	/// </summary>
	public class tm_town_levelup_info_list
	{
		public short level;
		public uint exp;
	}
}
