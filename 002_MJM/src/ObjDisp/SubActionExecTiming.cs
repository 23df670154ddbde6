/*
 * Lists the points in a motion's life at which a sub-action may run; MAX gives the count.
 */
namespace ObjDisp {
	/// <summary>サブアクションの実行タイミング</summary>
	public enum SubActionExecTiming {
		MOT_START = 0	, ///< モーション開始（対象を作っている時）
		MOT_ACTION_END					, ///< モーションのアクションが再生しきった（対象は存在しなくても可）
		MOT_END							, ///< モーションが終了しきった（存在しなくても可）
		PAI_CROSSFADE_END				, ///< 牌ビューの装飾対象をだんだん消す演出の終了

		MAX
	}
}
