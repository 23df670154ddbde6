using MJM.Item;

namespace Result.ResultDaniBonus {
	/// <summary>
	/// 演出オブジェクトの入力、管理インターフェイス
	/// </summary>
	public interface ITreasureBoxDispCommonble : System.IDisposable {
		/// <summary> 演出が終わっているか </summary>
		bool isDispEnd { get; }
		/// <summary>
		/// 生成する
		/// </summary>
		/// <param name="in_kind">生成する箱の種類</param>
		/// <param name="in_data">生成する演出が使用するデータ</param>
		/// <param name="in_priority">描画優先順位</param>
		/// <param name="in_isAutoEnd">演出を自動で終了させるかどうか</param>
		/// <param name="in_locationType">画面移動タイプ</param>
		void Create( TreasureBoxKind in_kind, ITreasureData in_data, int in_priority, bool in_isAutoEnd, ItemLocationType in_locationType );

		/// <summary> 演出をスキップ</summary>
		void Skip();
	}
}
