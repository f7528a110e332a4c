namespace Talrora.Net
{
	/// <summary>
	/// The presents a player can send a friend.
	/// </summary>
	public class tm_friend_shop_list
	{
		public tm_friend_shop_list_list[] items = new tm_friend_shop_list_list[0];
	}
}
