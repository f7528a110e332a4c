using Talrora.Net;
using System;

namespace Talrora.Net
{
	/// <summary>
	/// 家具リスト
	/// </summary>
	public class roc_house_list : IMsgPack
	{
		/// <summary>
		/// 通信用クラスコード
		/// </summary>
		public int class_code;
		/// <summary>
		/// 家具情報リスト
		/// </summary>
		public house_info[] roc_house_info;

		/// <summary>
		/// 家具リスト
		/// </summary>
		public roc_house_list()
		{
		}

		/// <summary>
		/// データをセットアップ
		/// </summary>
		/// <param name="obj">データ</param>
		public void Parse(object[] obj)
		{
			class_code = Convert.ToInt32(obj[0]);
			// The parsed array is kept as is. This class has no Init or lookup step.
			this.roc_house_info = MsgPackHelper.ParseArrayList<house_info>((object[])obj[1]);
		}
	}

}
