namespace Result.Ranking {
	/// <summary>
	/// プレートの表示トリガー関数のデリゲート
	/// </summary>
	/// <param name="in_plate_list">プレートリスト</param>
	/// <param name="in_ranking_data">ランキングデータ</param>
	internal delegate void PlateTriggerFunc<T1, T2>(
		System.Collections.Generic.List<RankingPlateSimple>	in_plate_list,
		RankingDataBase<T1, T2>								in_ranking_data
	) where T1 : RankingMemberBase where T2 : RankingElementBase;
}
