using System;

namespace Talrora.Net
{
	/// <summary>
	/// ストア商品リスト(Android)
	/// </summary>
	public class roc_android_shop_list : IMsgPack
	{
		/// <summary>通信用クラスコード</summary>
		public int class_code;
		/// <summary>商品情報リスト(行の形はiOSと同じ)</summary>
		public apple_shop_info[] roc_android_shop_info;

		public roc_android_shop_list()
		{
		}

		/// <summary>
		/// データをセットアップ: obj[0] = class_code, obj[1] = roc_android_shop_info
		/// </summary>
		public void Parse(object[] obj)
		{
			class_code = Convert.ToInt32(obj[0]);
			roc_android_shop_info = MsgPackHelper.ParseArrayList<apple_shop_info>((object[])obj[1]);
		}
	}
}
