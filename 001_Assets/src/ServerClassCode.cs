namespace Talrora.Net
{
	/// <summary>
	/// Class code of each answer block (element 0 of the block): one member per roc_* class, named as the class.
	/// Shared with the server stand-in: keep the numbers stable and this file free of any dependency.
	/// </summary>
	public enum ServerClassCode
	{
		roc_result_code = 0,
		roc_player_info = 1,
		roc_town_info = 2,
		roc_object_list = 3,
		roc_planter_list = 4,
		roc_shop_list = 5,
		roc_puzzle_list = 6,
		roc_house_list = 7,
		roc_present_list = 8,
		roc_friend_player_info = 9,
		roc_decoration_list = 10,
		roc_maintenance_info = 11,
		roc_login_player = 12,
		roc_ticket_info = 13,
		roc_apple_shop_list = 14,
		roc_payment_ios_start = 15,
		roc_loginbonus_list = 16,
		roc_ios_receipt_info = 17,
		roc_server_time = 18,
		roc_quest_list = 19,
		roc_total_info = 20,
		roc_picture_book_list = 21,
		roc_tw_fb_player_list = 22,
		roc_player_list = 23,
		roc_present_player_list = 24,
		roc_friend_tap_player_list = 25,
		roc_invite_info = 26,
		roc_back_object_list = 27,
		roc_gacha_list = 28,
		roc_gacha_play_list = 29,
		roc_get_gacha_info = 30,
		roc_android_shop_list = 31,
		roc_tweet_info = 32,
		roc_payment_android_start = 33,
		roc_friend_list = 34,
		roc_login_bonus_info = 35,
		roc_play_log_list = 36,
		roc_maintenance_flag = 37,
		roc_update_flag_info = 38,
		roc_friend_action_list = 39,
		roc_minigame_list = 40,
		roc_minigame_item_list = 41,
		roc_minigame_start = 42,
		roc_minigame_end = 43,
	}
}
