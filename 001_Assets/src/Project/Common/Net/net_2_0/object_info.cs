namespace Talrora.Net
{
	/// <summary>
	/// オブジェクト情報: the same row as shop_info (item_template_id, item_index_x_y, status, way_type, start_time, end_time)
	/// </summary>
	public class object_info : shop_info
	{
	}
}
