using System;

namespace Talrora.Net
{
	/// <summary>
	/// パズル(床)リスト
	/// </summary>
	public class roc_puzzle_list : IMsgPack
	{
		/// <summary>通信用クラスコード</summary>
		public int class_code;
		/// <summary>パズル情報リスト</summary>
		public puzzle_info[] roc_puzzle_info;

		public roc_puzzle_list()
		{
		}

		/// <summary>
		/// データをセットアップ: obj[0] = class_code, obj[1] = roc_puzzle_info
		/// </summary>
		public void Parse(object[] obj)
		{
			class_code = Convert.ToInt32(obj[0]);
			roc_puzzle_info = MsgPackHelper.ParseArrayList<puzzle_info>((object[])obj[1]);
		}
	}
}
