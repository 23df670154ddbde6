namespace Result.Ranking {
	/// <summary>
	/// プレート作成関数デリゲート
	/// </summary>
	internal delegate RankingPlateSimple CreatePlateFunc(
		RankingMemberBase	in_member,
		RankingElementBase	in_element,
		int					in_rank,
		uint				in_my_user_id
	);
}
