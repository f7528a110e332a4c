using Talrora.Net;
using System;
using System.Text;

namespace Talrora.Net
{
	/// <summary>
	/// 招待
	/// </summary>
	public class roc_invite_info : IMsgPack
	{
		/// <summary>
		/// 通信用クラスコード
		/// </summary>
		public uint class_code;
		public uint invite_flag;
		public string invite_code;

		/// <summary>
		/// 招待
		/// </summary>
		public roc_invite_info()
		{
		}

		/// <summary>
		/// データをセットアップ
		/// </summary>
		/// <param name="obj">データ</param>
		public void Parse(object[] obj)
		{
			// Both numbers are uint, so a negative value throws. Element 2 must be a byte[]
			// decoded as UTF-8.
			class_code = Convert.ToUInt32(obj[0]);
			invite_flag = Convert.ToUInt32(obj[1]);
			invite_code = Encoding.UTF8.GetString((byte[])obj[2]);
		}
	}

}
