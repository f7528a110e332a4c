namespace Talrora.Net
{
	/// <summary>
	/// A word of a character, said while its pretty value (pretty_type) is within pretty_min..pretty_max.
	/// </summary>
	public class tm_comment_list_list
	{
		public int comment_id;
		public int character_id;
		public int pretty_type;
		public int pretty_min;
		public int pretty_max;
	}
}
