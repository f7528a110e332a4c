namespace Talrora.Net
{
	/// <summary>
	/// The words refused anywhere in a name.
	/// </summary>
	public class tm_ng_word_part_text
	{
		public tm_ng_word_part_text_list[] items = new tm_ng_word_part_text_list[0];
	}
}
