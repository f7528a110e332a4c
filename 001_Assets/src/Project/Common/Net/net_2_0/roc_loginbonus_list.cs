using System;

namespace Talrora.Net
{
	/// <summary>
	/// 開催中のログインボーナスのリスト
	/// </summary>
	public class roc_loginbonus_list : IMsgPack
	{
		/// <summary>通信用クラスコード</summary>
		public int class_code;
		/// <summary>ログインボーナスIDのリスト</summary>
		public int[] bonus_id;

		public roc_loginbonus_list()
		{
		}

		/// <summary>
		/// データをセットアップ: obj[0] = class_code, obj[1] = bonus_id (an array of ints)
		/// </summary>
		public void Parse(object[] obj)
		{
			class_code = Convert.ToInt32(obj[0]);
			bonus_id = Array.ConvertAll((object[])obj[1], Convert.ToInt32);
		}
	}
}
