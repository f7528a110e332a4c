namespace Talrora.Net
{
	/// <summary>
	/// A refused name.
	/// </summary>
	public class tm_ng_word_text_list
	{
		public string ng_word;
	}
}
