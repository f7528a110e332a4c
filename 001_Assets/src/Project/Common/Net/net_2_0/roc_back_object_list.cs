using System;

namespace Talrora.Net
{
	/// <summary>
	/// 倉庫のオブジェクトリスト
	/// </summary>
	public class roc_back_object_list : IMsgPack
	{
		/// <summary>通信用クラスコード</summary>
		public int class_code;
		/// <summary>倉庫のオブジェクト情報リスト</summary>
		public back_object_info[] roc_back_object_info;

		public roc_back_object_list()
		{
		}

		/// <summary>
		/// データをセットアップ: obj[0] = class_code, obj[1] = roc_back_object_info
		/// </summary>
		public void Parse(object[] obj)
		{
			class_code = Convert.ToInt32(obj[0]);
			roc_back_object_info = MsgPackHelper.ParseArrayList<back_object_info>((object[])obj[1]);
		}
	}
}
