using System;

namespace Talrora.Net
{
	/// <summary>
	/// プレイヤーリスト
	/// </summary>
	public class roc_player_list : IMsgPack
	{
		/// <summary>通信用クラスコード</summary>
		public int class_code;
		/// <summary>プレイヤー情報リスト</summary>
		public player_simple_info[] roc_player_simple_info;

		public roc_player_list()
		{
		}

		/// <summary>
		/// データをセットアップ: obj[0] = class_code, obj[1] = roc_player_simple_info
		/// </summary>
		public void Parse(object[] obj)
		{
			class_code = Convert.ToInt32(obj[0]);
			roc_player_simple_info = MsgPackHelper.ParseArrayList<player_simple_info>((object[])obj[1]);
		}
	}
}
