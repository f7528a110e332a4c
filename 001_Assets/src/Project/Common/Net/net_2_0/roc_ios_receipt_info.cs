using System;
using System.Text;

namespace Talrora.Net
{
	/// <summary>
	/// iOSレシート情報
	/// </summary>
	public class roc_ios_receipt_info : IMsgPack
	{
		/// <summary>
		/// 通信用クラスコード
		/// </summary>
		public int class_code;
		/// <summary>
		/// レシートID
		/// </summary>
		public string talrora_receipt_id;
		/// <summary>
		/// テンプレートID
		/// </summary>
		public int template_id;
		/// <summary>
		/// 登録日
		/// </summary>
		public long register_day;
		/// <summary>
		/// 状態
		/// </summary>
		public int state;

		/// <summary>
		/// iOSレシート情報
		/// </summary>
		public roc_ios_receipt_info()
		{
		}

		/// <summary>
		/// データをセットアップ
		/// </summary>
		/// <param name="obj">データ</param>
		public void Parse(object[] obj)
		{
			class_code = Convert.ToInt32(obj[0]);
			// The receipt ID arrives as UTF-8 bytes.
			talrora_receipt_id = Encoding.UTF8.GetString((byte[])obj[1]);
			template_id = Convert.ToInt32(obj[2]);
			// register_day is read as a 64-bit value, unlike the int times in the other classes,
			// so it must stay long.
			register_day = Convert.ToInt64(obj[3]);
			state = Convert.ToInt32(obj[4]);
		}
	}

}
