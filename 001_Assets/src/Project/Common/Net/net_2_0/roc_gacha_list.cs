using Talrora.Net;
using System.Collections.Generic;
using System;

namespace Talrora.Net
{
	/// <summary>
	/// ガチャリスト
	/// </summary>
	public class roc_gacha_list : IMsgPack
	{
		/// <summary>
		/// 通信用クラスコード
		/// </summary>
		public int class_code;
		/// <summary>
		/// ガチャ情報リスト
		/// </summary>
		public gacha_info[] roc_gacha_info;

		/// <summary>
		/// ガチャ情報リスト
		/// </summary>
		private List<gacha_info> items;

		/// <summary>
		/// ガチャリスト
		/// </summary>
		public roc_gacha_list()
		{
		}

		/// <summary>
		/// データをセットアップ
		/// </summary>
		/// <param name="obj">データ</param>
		public void Parse(object[] obj)
		{
			class_code = Convert.ToInt32(obj[0]);
			this.roc_gacha_info = MsgPackHelper.ParseArrayList<gacha_info>((object[])obj[1]);
		}

		/// <summary>
		/// 初期化処理
		/// </summary>
		public void Init()
		{
			// Call this after Parse and before Get or Play; items is null until then. A second
			// call keeps the existing list.
			if (roc_gacha_info != null)
			{
				items = new List<gacha_info>();
				items.AddRange(roc_gacha_info);
				roc_gacha_info = null;
			}
		}

		/// <summary>
		/// ガチャ情報を取得します
		/// </summary>
		/// <param name="gacha_id">ガチャID</param>
		public gacha_info Get(uint gacha_id)
		{
			foreach (gacha_info item in items)
			{
				if (item.gacha_id == gacha_id)
					return item;
			}

			return null;
		}

		/// <summary>
		/// ガチャを引いた回数を加算し、課金済みにする
		/// </summary>
		/// <param name="gacha_id">ガチャID</param>
		public void Play(uint gacha_id)
		{
			// An unknown gacha gets a fresh entry at count 0. The first play then leaves
			// play_count 1 and the flag set. Only this local list changes.
			gacha_info info = this.Get(gacha_id);

			if (info == null)
			{
				info = new gacha_info();
				info.gacha_id = gacha_id;
				info.play_count = 0;
				info.first_payment_flag = 0;
				this.items.Add(info);
			}

			info.play_count = info.play_count + 1;
			info.first_payment_flag = 1;
		}
	}

}
