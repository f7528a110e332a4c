using System;

namespace Talrora.Net
{
	/// <summary>
	/// プレゼントを送れるプレイヤーリスト
	/// </summary>
	public class roc_present_player_list : IMsgPack
	{
		/// <summary>通信用クラスコード</summary>
		public int class_code;
		/// <summary>プレイヤー情報リスト</summary>
		public present_player_info[] roc_present_player_info;

		public roc_present_player_list()
		{
		}

		/// <summary>
		/// データをセットアップ: obj[0] = class_code, obj[1] = roc_present_player_info
		/// </summary>
		public void Parse(object[] obj)
		{
			class_code = Convert.ToInt32(obj[0]);
			roc_present_player_info = MsgPackHelper.ParseArrayList<present_player_info>((object[])obj[1]);
		}
	}
}
