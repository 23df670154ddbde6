namespace Result {
	/// <summary>プレイヤーの情報の段位を更新するデリゲート</summary>
	/// <param name="newDani">新しい段位の段位データ</param>
	public delegate void UpdatePlayerInfoDani( MJM.DaniData newDani );
}
