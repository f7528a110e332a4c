using System;

namespace Talrora.Net
{
	/// <summary>
	/// メンテナンス情報
	/// </summary>
	public class roc_maintenance_info : IMsgPack
	{
		/// <summary>通信用クラスコード</summary>
		public int class_code;
		/// <summary>開始時間</summary>
		public int start_time;
		/// <summary>終了時間</summary>
		public int end_time;

		public roc_maintenance_info()
		{
		}

		/// <summary>
		/// データをセットアップ: obj[0] = class_code, obj[1] = start_time, obj[2] = end_time
		/// </summary>
		public void Parse(object[] obj)
		{
			class_code = Convert.ToInt32(obj[0]);
			start_time = Convert.ToInt32(obj[1]);
			end_time = Convert.ToInt32(obj[2]);
		}
	}
}
