using System;

namespace Talrora.Net
{
	/// <summary>
	/// ログインしたプレイヤー
	/// </summary>
	public class roc_login_player : IMsgPack
	{
		/// <summary>通信用クラスコード</summary>
		public int class_code;
		/// <summary>プレイヤーID</summary>
		public uint player_id;
		/// <summary>プレイヤー作成済み(1)</summary>
		public byte is_create_player;
		/// <summary>チュートリアルの進み</summary>
		public int tutorial_count;
		/// <summary>招待コード入力可能(1)</summary>
		public int invite_flag;
		/// <summary>サーバー時間</summary>
		public int server_time;

		public roc_login_player()
		{
		}

		/// <summary>
		/// データをセットアップ: obj[0] = class_code, obj[1] = player_id, obj[2] = is_create_player, obj[3] = tutorial_count, obj[4] = invite_flag, obj[5] = server_time
		/// </summary>
		public void Parse(object[] obj)
		{
			class_code = Convert.ToInt32(obj[0]);
			player_id = Convert.ToUInt32(obj[1]);
			is_create_player = Convert.ToByte(obj[2]);
			tutorial_count = Convert.ToInt32(obj[3]);
			invite_flag = Convert.ToInt32(obj[4]);
			server_time = Convert.ToInt32(obj[5]);
		}
	}
}
