using UnityEngine;

namespace MJM {
	/// <summary>
	/// プレイリザルトのデータ(トレモ用)
	/// </summary>
	public class PlayResultData {

		#region リザルト本体

		/// <summary>
		/// 4人通しでのプレイ結果(トレモ用)
		/// </summary>
		public class PlayResult {
			/// <summary>スコア</summary>
			public int score { get; set;}
			/// <summary>点棒差分</summary>
			public int tenbou { get; set;}
			/// <summary>供託点</summary>
			public int kyoutaku { get; set;}
			/// <summary>最終順位</summary>
			public int rank { get; set;}

			/// <summary>終了 false:終局していない状態で終了判定 true:終局している状態で終了判定</summary>
			// C#からAPIとは直接連携しない
			public bool force_end { get; set; }
			/// <summary>リザルト 0:リザルトを表示した終了(ユーザ自発) 1:リザルト画面表示以外での強制終了(ユーザ自発) 2:リザルトを表示した終了(トレモ強制終了)</summary>
			// C#からAPIとは直接連携しない
			public bool force_result { get; set; }
		}
		/// <summary>
		/// リザルト用のプレイ結果(トレモ用)
		/// </summary>
		private PlayResult resultParam;

		#endregion

		#region プレイスタイル

		/// <summary>
		/// 4人通しでのプレイスタイル(トレモ用)
		/// </summary>
		public class PlayStyle {
			/// <summary>局数</summary>
			public int kyokuCount { get; set;}
			/// <summary>和了数</summary>
			public int agariCount { get; set;}
			/// <summary>和了順目累計</summary>
			public int agariJunmeCount { get; set;}
			/// <summary>和了翻数</summary>
			public int agariHanCount { get; set;}
			/// <summary>ツモ和了数</summary>
			public int tsumoAgariCount { get; set;}
			/// <summary>和了ドラ数累計</summary>
			public int agariDoraCount { get; set;}
			/// <summary>和了時順子数累計</summary>
			public int agariSyuntsuCount { get; set;}
			/// <summary>放銃数</summary>
			public int furikomiCount { get; set;}
			/// <summary>放銃翻数累計</summary>
			public int furikomiHanCount { get; set;}
			/// <summary>立直数</summary>
			public int reachCount { get; set;}
			/// <summary>鳴き数</summary>
			public int nakiCount { get; set;}
			/// <summary>終局時テンパイ数</summary>
			public int tenpaiCount { get; set;}
		}
		/// <summary>
		/// プレイスタイル(トレモ用)
		/// </summary>
		private PlayStyle styleParam;

		#endregion

		#region プレイレコード

		/// <summary>
		/// 4人通しでのレコード数(トレモ用)
		/// </summary>
		public class PlayRecord {
			/// <summary>完了役満数</summary>
			public int yakumanCount { get; set; }
			/// <summary>最大和了翻数</summary>
			public int maxAgariHan { get; set; }
			/// <summary>最大和了時連続和了数</summary>
			public int chainOfWin { get; set; }
		}
		/// <summary>
		/// プレイレコード(トレモ用)
		/// </summary>
		private PlayRecord recordParam;

		#endregion
		
		#region 自分のミスをだす

		/// <summary>
		/// 4人通しでのレコード数(トレモ用)
		/// </summary>
		public class MiscRecord {
			/// <summary>最大連荘数</summary>
			public int chainOfAgariMax { get; set; }
			/// <summary>最大配牌ドラ数</summary>
			public int haipaiDoraMax { get; set; }
			/// <summary>チャーサー したか</summary>
			public bool isChicha { get; set; }
			/// <summary>トビ1 をしたか</summary>
			public bool isKillOther { get; set; }
			/// <summary>トビ1 した人数</summary>
			public int nbKillOther { get; set; }
            /// <summary>手役一致 満貫</summary>
            public NORLATEC.ManganNum maxManganNum { get; set; }
		}
		/// <summary>
		/// プレイレコード(トレモ用)
		/// </summary>
		private MiscRecord miscParam;

		#endregion

		/// <summary>リザルト本体</summary>
		public PlayResult result { get { return resultParam; } set { resultParam = value; } }
		/// <summary>プレイスタイル</summary>
		public PlayStyle style { get { return styleParam; } set { styleParam = value; } }
		/// <summary>プレイレコード</summary>
		public PlayRecord record { get { return recordParam; } set { recordParam = value; } }
		/// <summary>自分のミスを出す</summary>
		public MiscRecord misc { get { return miscParam; } set { miscParam = value; } }
	}
}
