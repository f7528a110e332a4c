using System;
using System.Collections.Generic;

namespace Talrora.Net
{
	/// <summary>
	/// クエストリスト
	/// </summary>
	public class roc_quest_list : IMsgPack
	{
		/// <summary>
		/// クエストの更新状態
		/// </summary>
		public enum QuestUpdateState
		{
			None,
			Update,
			Finish,
		}

		/// <summary>通信用クラスコード</summary>
		public int class_code;
		/// <summary>クエスト情報リスト</summary>
		public quest_info[] roc_quest_info;

		private List<quest_info> items = new List<quest_info>();

		public roc_quest_list()
		{
		}

		/// <summary>
		/// データをセットアップ: obj[0] = class_code, obj[1] = roc_quest_info (rows of quest_info: quest_id, status, clear_count, first_clear_time, new_clear_time)
		/// </summary>
		public void Parse(object[] obj)
		{
			class_code = Convert.ToInt32(obj[0]);
			roc_quest_info = MsgPackHelper.ParseArrayList<quest_info>((object[])obj[1]);
		}

		/// <summary>
		/// 初期化処理
		/// </summary>
		public void Init()
		{
			items = new List<quest_info>();
			if (roc_quest_info != null)
			{
				items.AddRange(roc_quest_info);
			}
		}

		/// <summary>
		/// 表示すべきクエスト(実行中のもの)
		/// </summary>
		public quest_info[] Displays()
		{
			List<quest_info> ret = new List<quest_info>();
			foreach (quest_info info in items)
			{
				if (!info.IsExecute()) continue;
				ret.Add(info);
			}
			return ret.ToArray();
		}

		/// <summary>
		/// クエストを達成済みにする
		/// </summary>
		public void Done(int quest_id)
		{
			foreach (quest_info info in items)
			{
				if (info.quest_id != (uint)quest_id) continue;
				info.Close();
				info.clear_count++;
			}
		}

		/// <summary>
		/// 実行中のメインクエスト(quest_type 0)のID、なければ0
		/// </summary>
		public int GetMainQuestId()
		{
			foreach (quest_info info in Displays())
			{
				if (info.TemplateData.quest_type == 0 && info.TemplateData.text_type < 200)
				{
					return (int)info.quest_id;
				}
			}
			return 0;
		}

		/// <summary>
		/// 実行中のクエストの状態: 達成できるものがあればFinish、実行中があればUpdate
		/// </summary>
		public QuestUpdateState Update()
		{
			QuestUpdateState state = QuestUpdateState.None;
			foreach (quest_info info in Displays())
			{
				if (info.IsClear()) return QuestUpdateState.Finish;
				state = QuestUpdateState.Update;
			}
			return state;
		}
	}
}
