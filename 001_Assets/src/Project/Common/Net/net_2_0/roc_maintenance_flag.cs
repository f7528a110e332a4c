using System;

namespace Talrora.Net
{
	/// <summary>
	/// メンテナンス中か
	/// </summary>
	public class roc_maintenance_flag : IMsgPack
	{
		/// <summary>通信用クラスコード</summary>
		public int class_code;
		/// <summary>メンテナンス中(1)</summary>
		public uint maintenance_flag;

		public roc_maintenance_flag()
		{
		}

		/// <summary>
		/// データをセットアップ: obj[0] = class_code, obj[1] = maintenance_flag
		/// </summary>
		public void Parse(object[] obj)
		{
			class_code = Convert.ToInt32(obj[0]);
			maintenance_flag = Convert.ToUInt32(obj[1]);
		}
	}
}
