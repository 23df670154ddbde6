namespace Regist {
	/// <summary>配布権限優先度</summary>
	internal enum RegistAuthPriority : int {
		/// <summary>
		/// Later members have higher values; keep the order when adding a layer.
		/// </summary>
		BG,			//!< インゲーム背景
		WindowBase,	//!< ウィンドウベース
		WindowButton,//!< ウィンドウボタン（「はじめる」とか）
		WindowText,	//!< ウィンドウテキスト
	}
}
