namespace Match3
{
	/// <summary>
	/// マッチ3の定数: 盤面の大きさ、助っ人アイテムのID(tm_minigame_shop_list の item_template_id)、上限値
	/// </summary>
	public static class Define
	{
		/// <summary>盤面の横のマス数 (Match3_Drop は 560 ドットを 8 マスで割る)</summary>
		public const int GridWidth = 8;
		/// <summary>盤面の縦のマス数</summary>
		public const int GridHeight = 8;

		/// <summary>ドロップの色の数</summary>
		public const int MaxDropNum = (int)Match3_Drop.DropKind.Max;

		/// <summary>タイム追加 (Match3_Drop.HelperDrop.TimeExtension, 07_Timer)</summary>
		public const uint HelpItemId_TimeAdd = 0x400001;
		/// <summary>シャッフル (HelperDrop.Shuffle, 08_Shuffle)</summary>
		public const uint HelpItemId_Shuffle = 0x400002;
		/// <summary>ランダム消し (HelperDrop.RandomErase, 09_Vanish)</summary>
		public const uint HelpItemId_RandomVanish = 0x400003;
		/// <summary>ヒント (Button_Hint_01, 1個ずつ買う)</summary>
		public const uint HelpItemId_Hint = 0x400004;
		/// <summary>コンティニュー</summary>
		public const uint ItemId_Continue = 0x400005;

		/// <summary>ヒントの上限</summary>
		public const int MaxHintNum = 10;
		/// <summary>スコアの上限</summary>
		public const uint MaxScore = 99999999;
		/// <summary>色ごとの消した数の上限 (Match3_Main_Box は 99 まで表示する)</summary>
		public const uint MaxVnishedNum = 99;
	}
}
