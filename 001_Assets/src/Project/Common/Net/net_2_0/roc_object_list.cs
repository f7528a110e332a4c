using System;

namespace Talrora.Net
{
	/// <summary>
	/// オブジェクトリスト
	/// </summary>
	public class roc_object_list : IMsgPack
	{
		/// <summary>通信用クラスコード</summary>
		public int class_code;
		/// <summary>オブジェクト情報リスト</summary>
		public object_info[] roc_object_info;

		public roc_object_list()
		{
		}

		/// <summary>
		/// データをセットアップ: obj[0] = class_code, obj[1] = roc_object_info
		/// </summary>
		public void Parse(object[] obj)
		{
			class_code = Convert.ToInt32(obj[0]);
			roc_object_info = MsgPackHelper.ParseArrayList<object_info>((object[])obj[1]);
		}
	}
}
