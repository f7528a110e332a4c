using Talrora.Net;
using System.Collections.Generic;
using System;
using System.Linq;

namespace Talrora.Net
{
	/// <summary>
	/// ガチャ演出情報リスト
	/// </summary>
	public class roc_gacha_play_list : IMsgPack
	{
		/// <summary>
		/// 通信用クラスコード
		/// </summary>
		public int class_code;
		/// <summary>
		/// ガチャ演出情報
		/// </summary>
		public gacha_play_info[] roc_gacha_play_info;

		/// <summary>
		/// ガチャ演出情報
		/// </summary>
		private List<gacha_play_info> items;

		/// <summary>
		/// ガチャ演出情報リスト
		/// </summary>
		public roc_gacha_play_list()
		{
		}

		/// <summary>
		/// データをセットアップ
		/// </summary>
		/// <param name="obj">データ</param>
		public void Parse(object[] obj)
		{
			class_code = Convert.ToInt32(obj[0]);
			this.roc_gacha_play_info = MsgPackHelper.ParseArrayList<gacha_play_info>((object[])obj[1]);
		}

		/// <summary>
		/// 初期化処理
		/// </summary>
		public void Init()
		{
			// Call this after Parse and before any lookup; items is null until then. A second call
			// keeps the existing list.
			if (roc_gacha_play_info != null)
			{
				items = new List<gacha_play_info>();
				items.AddRange(roc_gacha_play_info);
				roc_gacha_play_info = null;
			}
		}

		/// <summary>
		/// ガチャ演出情報
		/// </summary>
		/// <param name="gacha_id">ガチャID</param>
		/// <param name="get_index">インデックス</param>
		public void AddItem(uint gacha_id, short get_index)
		{
			// Entries are keyed by the pair (gacha_id, get_index). Only the first match is
			// updated.
			foreach (gacha_play_info info in this.items)
			{
				if (info.gacha_id != gacha_id)
					continue;
				if (info.get_index != get_index)
					continue;

				// The count stops at short.MaxValue, so 32767 stays 32767 instead of wrapping to a
				// negative number.
				if (info.get_count < 32767)
				{
					info.get_count = (short)(info.get_count + 1);
				}
				return;
			}

			// 見つからないので登録
			gacha_play_info newInfo = new gacha_play_info();
			newInfo.gacha_id = gacha_id;
			newInfo.get_index = get_index;
			// A pair seen for the first time starts at 1.
			newInfo.get_count = 1;
			this.items.Add(newInfo);
		}

		/// <summary>
		/// ガチャIDが一致する演出情報をすべて取得する
		/// </summary>
		/// <param name="gacha_id">ガチャID</param>
		public gacha_play_info[] GetItemsById(uint gacha_id)
		{
			// This returns a new array, which is empty when nothing matches.
			return items.Where(p => p.gacha_id == gacha_id).ToArray();
		}

		/// <summary>
		/// ガチャIDとインデックスを指定して検索する
		/// </summary>
		/// <param name="gacha_id">ガチャID</param>
		/// <param name="get_index">インデックス</param>
		public gacha_play_info GetItem(uint gacha_id, short get_index)
		{
			// This returns the first entry matching both keys, or null.
			foreach (gacha_play_info info in this.items)
			{
				if (info.gacha_id == gacha_id)
				if (info.get_index == get_index)
					return info;
			}

			return null;
		}
	}

}
