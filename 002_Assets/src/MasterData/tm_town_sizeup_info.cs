namespace Talrora.Net
{
	/// <summary>
	/// The town's worlds (size-ups).
	/// </summary>
	public class tm_town_sizeup_info
	{
		public tm_town_sizeup_info_list[] items = new tm_town_sizeup_info_list[0];
	}
}
