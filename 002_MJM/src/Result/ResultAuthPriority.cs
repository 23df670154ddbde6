namespace Result {
	/// <summary>結果発表演出の認可優先度列挙型</summary>
	internal enum ResultAuthPriority : int {
		/// <summary>
		/// The first three take 0 to 2; DisplayMemoryWarn is pinned at 12 so it stays above any
		/// layers added between.
		/// </summary>
		DisplayBack,				//!< 演出：背景
		DisplayCharaPlateAvatar,	//!< 演出：キャラプレート用アバター
		DisplayBase,				//!< 演出：ベース
		DisplayMemoryWarn = 12,		//!< 演出：メモリ警告後の表示
	}
}
