namespace Result.Ranking {
	/// <summary>
	/// プレートリスト更新関数デリゲート
	/// </summary>
	/// <param name="in_plate_list">プレートリスト</param>
	internal delegate void UpdatePlateFunc( System.Collections.Generic.List<RankingPlateSimple> in_plate_list );
}
