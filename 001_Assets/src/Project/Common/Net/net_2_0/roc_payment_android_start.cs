using System;
using System.Text;

namespace Talrora.Net
{
	/// <summary>
	/// 課金開始(Android)
	/// </summary>
	public class roc_payment_android_start : IMsgPack
	{
		/// <summary>通信用クラスコード</summary>
		public int class_code;
		/// <summary>サーバーのレシートID</summary>
		public string talrora_receipt_id;

		public roc_payment_android_start()
		{
		}

		/// <summary>
		/// データをセットアップ: obj[0] = class_code, obj[1] = talrora_receipt_id
		/// </summary>
		public void Parse(object[] obj)
		{
			class_code = Convert.ToInt32(obj[0]);
			talrora_receipt_id = Encoding.UTF8.GetString((byte[])obj[1]);
		}
	}
}
