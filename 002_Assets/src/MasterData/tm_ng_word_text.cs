namespace Talrora.Net
{
	/// <summary>
	/// The names refused as a whole.
	/// </summary>
	public class tm_ng_word_text
	{
		public tm_ng_word_text_list[] items = new tm_ng_word_text_list[0];
	}
}
