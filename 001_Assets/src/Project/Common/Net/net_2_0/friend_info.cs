using System;
using MeldavelMC.Unity;
using System.Text;

namespace Talrora.Net
{
	/// <summary>
	/// フレンド情報
	/// </summary>
	public class friend_info : IMsgPack
	{
		/// <summary>
		/// 対象のプレイヤーID
		/// </summary>
		public uint target_player_id;

		/// <summary>
		/// 対象のプレイヤー名
		/// </summary>
		public string target_name;

		/// <summary>
		/// ステータス
		/// </summary>
		public byte status;

		/// <summary>
		/// 申請時間
		/// </summary>
		public int application_time;

		/// <summary>
		/// 送ったプレゼントの数
		/// </summary>
		public int send_present_count;

		/// <summary>
		/// 受け取ったかプレゼントの数
		/// </summary>
		public int get_present_count;

		/// <summary>
		/// 送ったタップの数
		/// </summary>
		public int send_tap_count;

		/// <summary>
		/// 受け取ったタップの数
		/// </summary>
		public int get_tap_count;

		/// <summary>
		/// 里レベル
		/// </summary>
		public int town_lv;

		//構築
		public friend_info ()
		{
			
		}

		/// <summary>
		/// データをセットアップ
		/// </summary>
		/// <param name="obj">データ</param>
		public void Parse(object[] obj)
		{
			// Fields are read by position, so this order must match the order the sender writes.
			// Element 1 must be a byte[] or the cast throws, and it is decoded as UTF-8. Convert
			// throws OverflowException when a value does not fit, for example a status above 255.
			target_player_id = Convert.ToUInt32(obj[0]);
			target_name = Encoding.UTF8.GetString((byte[])obj[1]);
			status = Convert.ToByte(obj[2]);
			application_time = Convert.ToInt32(obj[3]);
			send_present_count = Convert.ToInt32(obj[4]);
			get_present_count = Convert.ToInt32(obj[5]);
			send_tap_count = Convert.ToInt32(obj[6]);
			get_tap_count = Convert.ToInt32(obj[7]);
			town_lv = Convert.ToInt32(obj[8]);
		}

		/// <summary>
		/// 空きか
		/// </summary>
		/// <returns></returns>
		public bool IsFree
		{
			// Status 0 marks an empty slot. The constructor and Clear both leave status at 0, so
			// new or cleared entries count as free.
			get { return this.status == 0; }
		}

		/// <summary>
		/// フレンド
		/// </summary>
		/// <returns></returns>
		public bool IsFriend
		{
			get { return this.status == 3; }
		}

		/// <summary>
		/// フレンド申請した側
		/// </summary>
		/// <returns></returns>
		public bool IsReqSend
		{
			get { return this.status == 1; }
		}

		/// <summary>
		/// フレンド申請された側
		/// </summary>
		/// <returns></returns>
		public bool IsReqRecv
		{
			get { return this.status == 2; }
		}
		/// <summary>
		/// 一週間以内に申請されたか？
		/// </summary>
		/// <value></value>
		public bool IsNew
		{
			get 
			{ 
				//申請から一週間
				if( this.IsFriend == false ) return false ;
				// Only friends count, and the save data is consulted only for them; a visited
				// friend is never new.
				if( SaveDataManager.SaveData.friendVisit.IsVisit( target_player_id ) ) return false ;//既読

				// A friend applied at time 1000 stays new while the server time is below 1000 +
				// WEEK_SEC.
				return (ulong)(this.application_time + TimeSpec.WEEK_SEC) > MCSystem.GetUnixTimeServerTime();
			}
		}

		public void Clear()
		{
			// The slot stays in its list; resetting everything turns it into a free entry that
			// GetDisplays skips.
			this.target_player_id = 0;
			this.target_name = string.Empty;
			this.status = 0;
			this.application_time = 0;
			this.send_present_count = 0;
			this.get_present_count = 0;
			this.send_tap_count = 0;
			this.get_tap_count = 0;
			this.town_lv = 0 ;

		}

	}//
}
