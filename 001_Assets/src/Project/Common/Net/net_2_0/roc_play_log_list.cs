using System;

namespace Talrora.Net
{
	/// <summary>
	/// 行動履歴リスト
	/// </summary>
	public class roc_play_log_list : IMsgPack
	{
		/// <summary>通信用クラスコード</summary>
		public int class_code;
		/// <summary>行動履歴リスト</summary>
		public play_log_info[] roc_play_log_info;

		public roc_play_log_list()
		{
		}

		/// <summary>
		/// データをセットアップ: obj[0] = class_code, obj[1] = roc_play_log_info
		/// </summary>
		public void Parse(object[] obj)
		{
			class_code = Convert.ToInt32(obj[0]);
			roc_play_log_info = MsgPackHelper.ParseArrayList<play_log_info>((object[])obj[1]);
		}
	}
}
