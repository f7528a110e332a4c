namespace Talrora.Net
{
	/// <summary>
	/// The reward of a card's (bonus_id) stamp number login_count.
	/// </summary>
	public class tm_login_bonus_item_info_list
	{
		public int bonus_id;
		public int login_count;
		public int get_item_template_id;
		public int get_item_count;
		public int get_money;
		public int get_exp;
		public int get_ticket;
		public int get_ticket_piece;
		public int rarity;

		public uint BonusId
		{
			get { return (uint)this.bonus_id; }
		}
	}
}
