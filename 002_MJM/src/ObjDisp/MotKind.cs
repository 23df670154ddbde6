namespace ObjDisp {
	/// <summary>モーション種別</summary>
	public enum MotKind {
		/// <summary>
		/// MAX equals the number of motion kinds and sizes per-kind tables, so new kinds go above
		/// it.
		/// </summary>
		NULL					,	//!< ヌル
		DUMMY_WAIT				,	//!< 待機
		TSUMO					,	//!< ツモ
		SUTEHAI					,	//!< 捨牌
		NAKI					,	//!< 鳴き処理
		TSUMOAGARI				,	//!< ツモ和了り
		TAOSHI					,	//!< 倒牌（テンパイ倒牌/流し終了）
		KYOKU_START_DORA_CUTIN	,	//!< 新局開始ドラカットイン
		URA_DORA_CUTIN			,	//!< 裏ドラカットイン
		KAN_DORA_CUTIN			,	//!< 槓ドラカットイン

		MAX			,	//!< マックス
	}
}
