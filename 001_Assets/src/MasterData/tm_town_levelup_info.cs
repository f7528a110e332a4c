namespace Talrora.Net
{
	/// <summary>
	/// The town levels: the experience each needs.
	/// </summary>
	public class tm_town_levelup_info
	{
		public tm_town_levelup_info_list[] items = new tm_town_levelup_info_list[0];

		/// <summary>The highest level the experience reaches (1 at least).</summary>
		public short GetLevel(uint experience)
		{
			short level = 1;
			foreach (tm_town_levelup_info_list p in this.items)
			{
				if (p.exp <= experience && p.level > level)
				{
					level = p.level;
				}
			}
			return level;
		}

		/// <summary>The experience that level needs; past the last level, the last level's (no more to gain).</summary>
		public uint GetExp(short level)
		{
			tm_town_levelup_info_list last = null;
			foreach (tm_town_levelup_info_list p in this.items)
			{
				if (p.level == level)
				{
					return p.exp;
				}
				if (p.level < level && (last == null || p.level > last.level))
				{
					last = p;
				}
			}
			return (last != null) ? last.exp : 0;
		}
	}
}
