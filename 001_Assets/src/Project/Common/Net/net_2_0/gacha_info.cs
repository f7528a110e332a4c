using System;

namespace Talrora.Net
{
	/// <summary>
	/// ガチャ情報
	/// </summary>
	public class gacha_info : IMsgPack
	{
		/// <summary>
		/// ガチャID
		/// </summary>
		public uint gacha_id;
		/// <summary>
		/// 引いた回数 
		/// </summary>
		public uint play_count;
		/// <summary>
		/// 課金済みか
		/// </summary>
		public short first_payment_flag;

		/// <summary>
		/// ガチャ情報
		/// </summary>
		public gacha_info()
		{
		}

		/// <summary>
		/// データをセットアップ
		/// </summary>
		/// <param name="obj">データ</param>
		public void Parse(object[] obj)
		{
			// Fields are read by position. Play in roc_gacha_list sets first_payment_flag to 1 and
			// never back to 0.
			gacha_id = Convert.ToUInt32(obj[0]);
			play_count = Convert.ToUInt32(obj[1]);
			first_payment_flag = Convert.ToInt16(obj[2]);
		}
	}

}
