namespace Sound.SpVoice {
	/// <summary>
	/// SpVoice 関連の定数をまとめたクラス.
	/// </summary>
	public static class Defines {
		/// <summary>
		/// ボイスリストファイル名称
		/// </summary>
		public static readonly string VOICE_LIST_FILE_NAME = "vla_537";
		/// <summary>
		/// Web規約パスに使用する名称
		/// </summary>
		public static readonly string WEB_PATH_NAME = "sp_voice";
		/// <summary>
		/// キャッシュファイルパスに使用する名称
		/// </summary>
		public static readonly string CACHE_PATH_NAME = "va7";
	}
}
