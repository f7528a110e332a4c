using System;

namespace Talrora.Net
{
	/// <summary>
	/// 装飾リスト
	/// </summary>
	public class roc_decoration_list : IMsgPack
	{
		/// <summary>通信用クラスコード</summary>
		public int class_code;
		/// <summary>装飾情報リスト</summary>
		public decoration_info[] roc_decoration_info;

		public roc_decoration_list()
		{
		}

		/// <summary>
		/// データをセットアップ: obj[0] = class_code, obj[1] = roc_decoration_info
		/// </summary>
		public void Parse(object[] obj)
		{
			class_code = Convert.ToInt32(obj[0]);
			roc_decoration_info = MsgPackHelper.ParseArrayList<decoration_info>((object[])obj[1]);
		}
	}
}
