namespace Talrora.Net
{
	/// <summary>
	/// The characters' words.
	/// </summary>
	public class tm_comment_list
	{
		public tm_comment_list_list[] items = new tm_comment_list_list[0];
	}
}
