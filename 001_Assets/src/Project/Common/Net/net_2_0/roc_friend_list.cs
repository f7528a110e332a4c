using Talrora.Net;
using System.Collections.Generic;
using System;

namespace Talrora.Net
{
	/// <summary>
	/// フレンド一覧
	/// </summary>
	public class roc_friend_list : IMsgPack
	{
		/// <summary>
		/// 通信用クラスコード
		/// </summary>
		public int class_code;
		/// <summary>
		/// フレンド情報リスト
		/// </summary>
		public friend_info[] roc_friend_info;

		/// <summary>
		/// フレンド情報リスト
		/// </summary>
		private List<friend_info> items;

		/// <summary>
		/// フレンド一覧
		/// </summary>
		public roc_friend_list()
		{
		}

		/// <summary>
		/// データをセットアップ
		/// </summary>
		/// <param name="obj">データ</param>
		public void Parse(object[] obj)
		{
			class_code = Convert.ToInt32(obj[0]);
			// Element 1 holds the nested rows. They stay in the array until Init moves them into
			// items.
			this.roc_friend_info = MsgPackHelper.ParseArrayList<friend_info>((object[])obj[1]);
		}

		/// <summary>
		/// 初期化処理
		/// </summary>
		public void Init()
		{
			// Call this after Parse and before any other member; until then items is null and
			// every lookup throws. Nulling the array makes a second call do nothing, so edits to
			// items are kept.
			if (roc_friend_info != null)
			{
				items = new List<friend_info>();
				items.AddRange(roc_friend_info);
				roc_friend_info = null;
			}
		}

		/// <summary>
		/// 表示すべき要素を取得
		/// </summary>
		/// <returns></returns>
		public friend_info[] GetDisplays()
		{
			List<friend_info> ret = new List<friend_info>() ;

			// This returns a new array in list order, leaving out free slots (status 0).
			foreach( var item in items )
			{
				// 空き枠は飛ばす
				if( item.status == 0 ) continue ;
				ret.Add(item) ;
			}

			return ret.ToArray() ;
		}

		/// <summary>
		/// 空き(フレンドではない)枠を追加
		/// </summary>
		/// <param name="count">追加する数</param>
		public void AddFreeSpace(int count)
		{
			// A count of zero or less adds nothing. New slots have status 0 and id 0.
			for (int i = 0; i < count; i++)
			{
				friend_info pinfo = new friend_info();
				items.Add(pinfo);
			}
		}

		/// <summary>
		/// 指定のPlayerIdのフレンド情報を取得します
		/// </summary>
		/// <param name="target_player_id">Target_player_id.</param>
		public friend_info Get(uint target_player_id)
		{
			// This returns the first match. Free slots carry id 0, so Get(0) returns the first
			// free slot, not null.
			for (int i = 0; i < items.Count; ++i)
			{
				if (items[i].target_player_id != target_player_id)
					continue;
				
				return items[i];
			}

			return null;	//空

		}

		/// <summary>
		/// 指定のPlayerIdのフレンド情報を削除します
		/// </summary>
		/// <param name="target_player_id">Target_player_id.</param>
		public void Remove(uint target_player_id)
		{
			friend_info f = Get(target_player_id);
			if( f == null ) return ;
			// The entry is cleared in place, so it becomes free and MaxCount does not shrink.
			f.Clear() ;
		}

		/// <summary>
		/// 空きが有るか
		/// </summary>
		/// <returns><c>true</c>, if exist free was ised, <c>false</c> otherwise.</returns>
		public bool IsExistFree()
		{
			foreach (friend_info item in items)
			{
				if (item.IsFree)
					return true;
			}
			return false;
		}

		/// <summary>
		/// フレンドの数
		/// </summary>
		/// <returns>The friend count.</returns>
		public int GetFriendCount()
		{
			int count = 0;

			foreach (friend_info item in items)
			{
				if (item.IsFriend)
					count++;
			}

			return count;
		}

		/// <summary>
		/// 空き枠含む全体のMax数です
		/// </summary>
		public int MaxCount
		{
			get { return items.Count; }
		}
		
	}//roc_friend_list

}
