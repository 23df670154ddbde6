namespace ObjDisp {
	/// <summary>サブアクション実行ハンドラー</summary>
	/// <param name="in_seat">座席</param>
	/// <param name="in_is_for_cutin">カットイン用の呼び出しかどうか</param>
	public delegate void SubActionHandler( int in_seat, bool in_is_for_cutin );
}
