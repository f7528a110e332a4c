using System;

namespace Talrora.Net
{
	/// <summary>
	/// ストア商品リスト(iOS)
	/// </summary>
	public class roc_apple_shop_list : IMsgPack
	{
		/// <summary>通信用クラスコード</summary>
		public int class_code;
		/// <summary>商品情報リスト</summary>
		public apple_shop_info[] roc_apple_shop_info;

		public roc_apple_shop_list()
		{
		}

		/// <summary>
		/// データをセットアップ: obj[0] = class_code, obj[1] = roc_apple_shop_info
		/// </summary>
		public void Parse(object[] obj)
		{
			class_code = Convert.ToInt32(obj[0]);
			roc_apple_shop_info = MsgPackHelper.ParseArrayList<apple_shop_info>((object[])obj[1]);
		}
	}
}
