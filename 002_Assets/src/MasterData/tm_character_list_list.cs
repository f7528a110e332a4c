namespace Talrora.Net
{
	/// <summary>
	/// A character; Id is its character_id.
	/// </summary>
	public class tm_character_list_list
	{
		public int character_id;
		public CharacterKind Kind;
		public int pretty_type;
		public int pretty_value;

		public uint Id
		{
			get { return (uint)this.character_id; }
		}
	}
}
