namespace Talrora.Net
{
	/// <summary>
	/// An item of a gacha (gacha_id, Index) and what it gives.
	/// </summary>
	public class tm_gacha_item_list_list
	{
		public uint gacha_id;
		public short Index;
		public int rarity;
		public int get_item;
		public int get_item_count;
		public int get_money;
		public int get_exp;
		public int get_ticket;
		public int get_ticket_piece;
	}
}
