namespace Talrora.Net
{
	/// <summary>
	/// The coin exchange: coins for tickets.
	/// </summary>
	public class tm_change_money_list
	{
		public tm_change_money_list_list[] items = new tm_change_money_list_list[0];
	}
}
