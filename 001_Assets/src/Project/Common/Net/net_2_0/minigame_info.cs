using System;
using MeldavelMC.Unity;

namespace Talrora.Net
{
	/// <summary>
	/// ミニゲーム情報
	/// </summary>
	public class minigame_info : IMsgPack
	{
		/// <summary>ミニゲームID</summary>
		public uint minigame_id;
		/// <summary>ハイスコア</summary>
		public uint high_score;
		/// <summary>最高ランク</summary>
		public uint rank;
		/// <summary>プレイ回数</summary>
		public int play_count;
		/// <summary>最後にプレイした時間</summary>
		public int last_play_time;

		public minigame_info()
		{
		}

		/// <summary>
		/// データをセットアップ: obj[0] = minigame_id, obj[1] = high_score, obj[2] = rank, obj[3] = play_count, obj[4] = last_play_time
		/// </summary>
		public void Parse(object[] obj)
		{
			minigame_id = Convert.ToUInt32(obj[0]);
			high_score = Convert.ToUInt32(obj[1]);
			rank = Convert.ToUInt32(obj[2]);
			play_count = Convert.ToInt32(obj[3]);
			last_play_time = Convert.ToInt32(obj[4]);
		}

		/// <summary>
		/// 今日まだ遊んでいない(一日一回の無料プレイが残っている)
		/// </summary>
		public bool IsFreePlay
		{
			get
			{
				if (play_count <= 0 || last_play_time <= 0) return true;
				DateTime last = DateTimeOffset.FromUnixTimeSeconds(last_play_time).ToLocalTime().Date;
				DateTime now = DateTimeOffset.FromUnixTimeSeconds((long)MCSystem.GetUnixTimeServerTime()).ToLocalTime().Date;
				return last < now;
			}
		}
	}
}
