namespace Sound {
	/// <summary> BGMの種類 </summary>
	public enum BgmKind {
		/// <summary>
		/// MAX counts the BGM kinds and is not itself a playable kind.
		/// </summary>
		BGM_DEFAULT,		//!< 通常はこっち
		REACH_DEFAULT,		//!< 自分のリーチはこっち、誰かのリーチが再生されていたらそっち
		MAX,				//!< MAX
	}

	/// <summary>
	/// キャラの音声のロードの終了を通知するイベントハンドラ
	/// </summary>
	/// <param name="in_data">通知するデータ</param>
	public delegate void CharaVoiceLoadFinishEventHandler( CharaVoiceLoadFinishEventArgs in_data );

	/// <summary>
	/// BGM抽選箱のアセットバンドルをダウンロードして終了時に呼ばれる関数
	/// </summary>
	public delegate void OnEndFunc_BgmItemAssetBundleDownloader();

	/// <summary>
	/// 演出側へサウンドが終了を通知するデリゲート
	/// </summary>
	public delegate void SoundEndHandler();
}
