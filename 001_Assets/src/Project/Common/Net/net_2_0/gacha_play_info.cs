using System;

namespace Talrora.Net
{
	/// <summary>
	/// ガチャ演出情報
	/// </summary>
	public class gacha_play_info : IMsgPack
	{
		/// <summary>
		/// ガチャID
		/// </summary>
		public uint gacha_id;
		/// <summary>
		/// インデックス
		/// </summary>
		public short get_index;
		/// <summary>
		/// 当たった回数
		/// </summary>
		public short get_count;

		/// <summary>
		/// ガチャ演出情報
		/// </summary>
		public gacha_play_info()
		{
		}

		/// <summary>
		/// データをセットアップ
		/// </summary>
		/// <param name="obj">データ</param>
		public void Parse(object[] obj)
		{
			// Fields are read by position. get_count is a short, which is why AddItem stops
			// counting at 32767.
			gacha_id = Convert.ToUInt32(obj[0]);
			get_index = Convert.ToInt16(obj[1]);
			get_count = Convert.ToInt16(obj[2]);
		}
	}

}
