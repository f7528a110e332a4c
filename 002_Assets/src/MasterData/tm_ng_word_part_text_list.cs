namespace Talrora.Net
{
	/// <summary>
	/// A refused word.
	/// </summary>
	public class tm_ng_word_part_text_list
	{
		public string ng_word;
	}
}
