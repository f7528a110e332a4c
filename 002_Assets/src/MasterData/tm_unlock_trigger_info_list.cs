namespace Talrora.Net
{
	/// <summary>
	/// The unlock of an item (itemID): unlock_type 0 = town level unlock_value.
	/// </summary>
	public class tm_unlock_trigger_info_list
	{
		public int itemID;
		public int unlock_type;
		public int unlock_value;

		/// <summary>The player has met the condition.</summary>
		public bool Unlock()
		{
			if (this.unlock_type == 0)
			{
				return GameDataManager.TownInfo != null && GameDataManager.TownInfo.level >= this.unlock_value;
			}
			return false;
		}
	}
}
