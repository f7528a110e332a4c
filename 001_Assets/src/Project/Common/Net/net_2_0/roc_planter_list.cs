using System;

namespace Talrora.Net
{
	/// <summary>
	/// プランターリスト
	/// </summary>
	public class roc_planter_list : IMsgPack
	{
		/// <summary>通信用クラスコード</summary>
		public int class_code;
		/// <summary>プランター情報リスト</summary>
		public planter_info[] roc_planter_info;

		public roc_planter_list()
		{
		}

		/// <summary>
		/// データをセットアップ: obj[0] = class_code, obj[1] = roc_planter_info
		/// </summary>
		public void Parse(object[] obj)
		{
			class_code = Convert.ToInt32(obj[0]);
			roc_planter_info = MsgPackHelper.ParseArrayList<planter_info>((object[])obj[1]);
		}
	}
}
