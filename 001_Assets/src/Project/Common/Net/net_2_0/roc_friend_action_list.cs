using System;

namespace Talrora.Net
{
	/// <summary>
	/// フレンドからの行動リスト
	/// </summary>
	public class roc_friend_action_list : IMsgPack
	{
		/// <summary>通信用クラスコード</summary>
		public int class_code;
		/// <summary>行動履歴リスト</summary>
		public play_log_info[] roc_friend_action_info;

		public roc_friend_action_list()
		{
		}

		/// <summary>
		/// データをセットアップ: obj[0] = class_code, obj[1] = roc_friend_action_info
		/// </summary>
		public void Parse(object[] obj)
		{
			class_code = Convert.ToInt32(obj[0]);
			roc_friend_action_info = MsgPackHelper.ParseArrayList<play_log_info>((object[])obj[1]);
		}
	}
}
