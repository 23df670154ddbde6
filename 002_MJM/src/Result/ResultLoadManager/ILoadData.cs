namespace Result.ResultLoadManager {
	/// <summary>
	/// ロードの戦略パターンインターフェイス
	/// </summary>
	internal interface ILoadData {
		/// <summary>
		/// ロードする
		/// </summary>
		void Load();
		/// <summary>
		/// ロードされているかどうか
		/// </summary>
		/// <returns></returns>
		bool IsLoaded();
		/// <summary>
		/// 全て消すことはできないので、アンロードができそうなものだけアンロードする用
		/// </summary>
		void UnloadPart();
		/// <summary>
		/// 全てアンロード
		/// </summary>
		void Unload();
	}
}
