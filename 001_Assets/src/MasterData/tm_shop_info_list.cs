namespace Talrora.Net
{
	/// <summary>
	/// A shop object's proceeds per sale.
	/// </summary>
	public class tm_shop_info_list
	{
		public int item_template_id;
		public int get_money;
	}
}
