namespace Talrora.Net
{
	/// <summary>
	/// A roof decoration.
	/// </summary>
	public class tm_decoration_info_list
	{
		public int item_template_id;
		public int character_id;
	}
}
