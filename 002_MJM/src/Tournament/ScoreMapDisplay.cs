/*
 * Runs the league-results score map screen. The constructor fills the base layer's texts and
 * visibility switches, builds one map box per scheduled game and creates the hidden light layers.
 * The owner then calls Update every frame to move through a step machine until IsFinished turns
 * true. The steps are INIT, an optional rank wait, the moving light, the score plate update, a
 * final wait and FINISH. Skip shortens the current step, ReqStart jumps from INIT straight to
 * START, and OnScoreUpdated fires when the plate switches to the new scores. Dispose releases the
 * layers this class created, while the base layer passed in is only dropped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Result.ResultEffect;
using static Result.TournamentData;
using DraveBex;
using AEU = DraveBex;
using FileSets = DraveBex.FileSets;

namespace Tournament
{
	///<summary>
	///リーグ戦 マップ/スコア表示
	///</summary>
	public class ScoreMapDisplay : IDisposable
	{
		#region -- CONST

		/// <summary>
		/// Durations in seconds, counted down with Time.deltaTime in Update.
		/// </summary>
		private struct WaitTime
		{
			/// <summary>
			/// Loaded into m_timer on entering DISP_RANK; START follows once it reaches zero.
			/// </summary>
			public static readonly float WAIT_BEFORE_DISP_RANK = 1.6f;		// ポストゲーム画面表示から順位光演出を開始するまでの表示時間

			/// <summary>
			/// Loaded into m_timer in BLINK_SCORE; FINISH follows once it runs out in WAIT_BLINK.
			/// </summary>
			public static readonly float DISP_TOTAL_SCORE_UPDATED = 2f;	// スコア更新時のインジケータ表示時間

			public static readonly float DISP_TOTAL_SCORE = 1f;				// 更新確認直後の合計スコア表示時間
		}
		#endregion

		#region -- メンバ変数

		/// <summary>
		/// Steps advance in declaration order, except that INIT jumps straight to BLINK_SCORE when
		/// the last game scored 0.
		/// </summary>
		private enum MoveStep
		{
			INIT,			// 初期化
			DISP_RANK,		// 順位や光が表示されるまでの待ち時間
			START,			// マップ演出開始
			MOVE_LIGHT,		// マップ演出中
			BLINK_SCORE,	// 点滅演出や合計数値の切り替えなど行う
			WAIT_BLINK,		// 演出終了まで待つ
			FINISH			// 完了
		}
		private MoveStep m_step;										// 演出ステップ
		private float m_timer;											// 演出用タイマー
		private bool m_is_finished;										// 完了したかどうか
		private AEAuthScreenManager m_screen_manager = null;			// シーンマネージャー
		private ScheduleData m_disp_data;								// 試合情報
		private UserScore m_user_score;									// 個人スコアデータ
		/// <summary>
		/// Taken as 0 when TotalScoreBefore is null; BLINK_SCORE adds LastGameScore to it to get
		/// the new total.
		/// </summary>
		private int m_before_score;										// 1試合前までの合計スコア

		private DraveBex.AEPlayer m_base_auth;							// スコアマップのベースレイヤー
		private DraveBex.AEPlayer m_hikari_auth;							// 試合スコアを照らすレイヤー
		private DraveBex.AEPlayer m_total_hikari_auth;					// 合計スコアを照らすレイヤー
		private DraveBex.AEPlayer m_total_arrow_auth;						// 合計スコア加算方向を表す矢印レイヤー
		private List<DraveBex.AEPlayer> m_parts_auth =
			new List<DraveBex.AEPlayer>();								// スコア表と光レイヤー以外のレイヤー達
		private EffectMoveLight m_move_light;							// 光を動かす演出

		/// <summary>
		/// Magenta is only a fallback; the constructor copies the colour of SCORE_GOKEI__TEXT here,
		/// and setLayerText_Score uses it for positive scores.
		/// </summary>
		private Color m_font_color_plus = Color.magenta;				// 合計スコア表示用フォントの色（標準色）
		#endregion

		#region -- マップ表示用定義

		private List<MapUnit> m_map_unit = new List<MapUnit>();			// マップ人の一覧
		/// <summary>
		/// Caps the visible boxes at 20; they snap to placeholders MAP_BOX01__POS through
		/// MAP_BOX20__POS.
		/// </summary>
		private readonly int RANK_UNIT_MAX = 20;						// マップのマス数
		///<summary>
		///マップ1マス
		///</summary>
		private class MapUnit : IDisposable
		{
			private DraveBex.AEPlayer m_auth = null;
			public readonly int Rank;

			/// <summary>
			/// A rank of -1 marks a game not yet played. Only ranks 1 to 4 switch on a RESULT
			/// layer, so any other value shows none.
			/// </summary>
			public MapUnit(DraveBex.AEPlayer in_auth, int in_rank = -1)
			{
				m_auth = in_auth;
				Rank = in_rank;
				DraveBex.AEFunctions.SetVisibleLayerSwitch(m_auth.composition, "RESULT1", (Rank == 1));
				DraveBex.AEFunctions.SetVisibleLayerSwitch(m_auth.composition, "RESULT2", (Rank == 2));
				DraveBex.AEFunctions.SetVisibleLayerSwitch(m_auth.composition, "RESULT3", (Rank == 3));
				DraveBex.AEFunctions.SetVisibleLayerSwitch(m_auth.composition, "RESULT4", (Rank == 4));
			}

			///<summaru>
			/// 破棄
			///</summaru>
			public void Dispose()
			{
				// The null check and reset make a second Dispose call do nothing.
				if (m_auth != null)
				{
					m_auth.Dispose();
					m_auth = null;
				}
				return;
			}

			///<summaru>
			/// 照らす演出を有効化
			///</summaru>
			public void AddLight()
			{
				// Does nothing after Dispose.
				if (m_auth == null) return;
				DraveBex.AEFunctions.SetVisibleLayerSwitch(m_auth.composition, "SIAI_LIGHT", true);
			}
			/// <summary>
			/// Reads 0 and ignores writes once the player has been disposed.
			/// </summary>
			public int Priority
			{
				get
				{
					if (m_auth == null) return 0;
					return m_auth.priority;
				}
				set
				{
					if (m_auth == null) return;
					m_auth.priority = value;
				}
			}
		}
		#endregion

		/// <summary>
		/// 個人リーグ戦 結果画面演出のためのデータをセットします
		/// </summary>
		/// <param name="in_screen_manager">シーンマネージャー</param>
		/// <param name="in_disp_data">演出用リーグ戦試合データ</param>
		/// <param name="in_user_score">個人スコアデータ</param>
		/// <param name="in_my_user_id">ユーザーID</param>
		/// <param name="in_base_auth">Auth</param>
		public ScoreMapDisplay(
			AEAuthScreenManager in_screen_manager,
			ScheduleData in_disp_data,
			UserScore in_user_score,
			uint in_my_user_id,
			DraveBex.AEPlayer in_base_auth)
		{
			m_screen_manager = in_screen_manager;
			m_disp_data = in_disp_data;
			m_user_score = in_user_score;
			m_before_score = (m_user_score.TotalScoreBefore == null) ? 0 : m_user_score.TotalScoreBefore.Value;

			// 各レイヤー
			m_base_auth = in_base_auth;
			// スコアのプラス表示は色が違うのでスコアの標準Colorを取得
			AEWidget.Footage.FontFootage font_layer = m_base_auth.FindTextLayer("SCORE_GOKEI__TEXT");
			// If the text layer is missing, positive scores keep the magenta default.
			if (font_layer != null)
			{
				m_font_color_plus = font_layer.FontColor;
			}

			// 残り日数
			setLayerText(m_base_auth, "NOKORI_DAY__TEXT", m_disp_data.RemainDay);

			// リーグ戦ステージ
			setupStageName(m_disp_data.CurrentStageID);

			// 取得日数と試合出場数が一致していない場合残り試合数を表示
			int rest_game = m_disp_data.ScoreMultiplierList.Count - m_user_score.RankHistoryList.Count;
			// Must run before setupScorePlate only for text; the two write different layers, so
			// their order does not matter for correctness.
			setupRestGame(rest_game);

			// マップ表示
			setupMap(m_disp_data.ScoreMultiplierList, m_user_score.RankHistoryList);

			// 試合毎のスコア情報
			setupScorePlate(m_user_score.RankHistoryList.Count
				, m_before_score
				, (m_user_score.RankHistoryList.Count == m_disp_data.ScoreMultiplierList.Count));

			// HARDモードの説明は不要なので表示しない
			if (m_disp_data.ScoreRule == ScoreRule.PositiveOnly)
			{
				var inst_text = m_base_auth.FindTextLayer("INST__TEXT");
				if (inst_text != null)
				{
					inst_text.Text = string.Empty;
				}
			}
			// 演出開始
			m_step = MoveStep.INIT;
		}

		#region -- 演出用関数

		private void setLayerText(DraveBex.AEPlayer player, string in_layer, string in_text)
		{
			AEWidget.Footage.FontFootage font_layer = player.FindTextLayer(in_layer);
			if (font_layer != null)
			{
				font_layer.Text = in_text;
			}
		}
		/// <summary>
		/// Colour follows the sign: cyan for negative, white for zero, the base total colour for
		/// positive.
		/// </summary>
		private void setLayerText_Score(DraveBex.AEPlayer player, string in_layer, int in_score)
		{
			string text = Result.LeagueScoreDisplay.getScoreString(in_score, true);
			AEWidget.Footage.FontFootage font_layer = player.FindTextLayer(in_layer);
			if (font_layer != null)
			{
				font_layer.Text = text;

				if (in_score < 0)
				{
					font_layer.FontColor = Color.cyan;
				}
				else if (in_score == 0)
				{
					font_layer.FontColor = Color.white;
				}
				else
				{
					font_layer.FontColor = m_font_color_plus;
				}
			}
		}

		///<summary>
		/// ステージ名
		///</summary>
		private void setupStageName(StageID in_id)
		{
			AEFunctions.SetVisibleLayerSwitch(m_base_auth.composition, "STG1", (in_id == StageID.Stage1));
			AEFunctions.SetVisibleLayerSwitch(m_base_auth.composition, "STG2", (in_id == StageID.Stage2));
			AEFunctions.SetVisibleLayerSwitch(m_base_auth.composition, "STG3", (in_id == StageID.Stage3));
			AEFunctions.SetVisibleLayerSwitch(m_base_auth.composition, "STG4", (in_id == StageID.Final));
		}

		///<summary>
		/// 試合・マップ残数
		///</summary>
		private void setupRestGame(int in_rest_game)
		{
			// A positive count shows the remaining games with the provisional layer; otherwise the
			// text is cleared and the regulation and total layers show.
			if (in_rest_game > 0)
			{
				setLayerText(m_base_auth, "NOKORI_SIAI__TEXT", "残り" + in_rest_game + "試合");
			}
			else
			{
				setLayerText(m_base_auth, "NOKORI_SIAI__TEXT", string.Empty);
			}
			AEFunctions.SetVisibleLayerSwitch(m_base_auth.composition, "KITEISIAI", (in_rest_game <= 0));
			AEFunctions.SetVisibleLayerSwitch(m_base_auth.composition, "ZANTEI", (in_rest_game > 0));
			AEFunctions.SetVisibleLayerSwitch(m_base_auth.composition, "GOKEI", (in_rest_game <= 0));
		}

		/// <summary>
		/// Lays out up to RANK_UNIT_MAX boxes, one per multiplier entry, and marks each played
		/// game's rank and the latest played game. A short schedule is centred. A long one is
		/// scrolled so the current game sits five boxes before the end of the window.
		/// </summary>
		private void setupMap(IList<Multiplier> in_multiplier_list, IList<int> in_rank_list)
		{

			int rank_size = RANK_UNIT_MAX;
			int multi_count = in_multiplier_list.Count;
			int map_scroll = 0;
			int map_start_pos = 0;

			if (multi_count < rank_size)
			{
				// Example: 12 games give (20-12)/2 = 4, so boxes fill MAP_BOX05 to MAP_BOX16; an
				// odd difference rounds down.
				map_start_pos = Mathf.Max(0, (rank_size - multi_count) / 2);
			}
			else if (multi_count > rank_size)
			{   //スクロールの開始位置を決定（プレイヤーを中央よりやや下におくようにスクロールしていく）
				int rank_count = in_rank_list.Count;
				// Example: 30 games and 18 played give clamp(18+5-20, 0, 10) = 3, so entries 0 to
				// 2 are skipped and the latest game lands in box 15.
				map_scroll = Mathf.Clamp(rank_count + 5 - rank_size, 0, multi_count - rank_size);
			}

			int pos = 0;
			int map_count = 0;
			foreach (Multiplier multi in in_multiplier_list)
			{
				if (map_count >= rank_size)
				{
					break;
				}

				// pos still counts skipped entries, so it stays an index into both the multiplier
				// and the rank lists.
				if (pos < map_scroll)
				{
					++pos;
					continue;
				}
				AEPlayer unit = AEItemCreator.CreateAEPlayar(FileSets.RESULT.SEISEKI.CompList.MAP_BOX
					, DraveBex.AEFunctions.GetAEManager(AEScreens.User));
				unit.wrapMode = AEU.WrapMode.Loop;
				unit.Play();
				// Priority alternates with the absolute game index, not with the box slot.
				if ((pos % 2) == 0)
				{
					unit.priority = 2;
				}
				else
				{
					unit.priority = 3;
				}

				// Level1 shows orange, Level2 shows red, and any other multiplier shows neither.
				AEFunctions.SetVisibleLayerSwitch(unit.composition, "ORANGE", (multi == Multiplier.Level1));
				AEFunctions.SetVisibleLayerSwitch(unit.composition, "RED", (multi == Multiplier.Level2));

				int rank = -1;
				// Entries past the rank history stay -1, meaning unplayed.
				if (pos < in_rank_list.Count)
				{
					rank = in_rank_list[pos];
				}

				// 見た目を整えて配列に追加
				MapUnit map_data = new MapUnit(unit, rank);
				// Example: map_count 0 with start 4 gives "MAP_BOX05__POS".
				string menber_name = string.Format("MAP_BOX{0:D2}__POS", 1 + map_count + map_start_pos);
				AEFunctions.SnapToAELayer(m_base_auth, menber_name, unit);
				m_map_unit.Add(map_data);

				++pos;
				++map_count;
			}

			// 最後にプレイした時だけ照らす
			for (int i = m_map_unit.Count - 1; i >= 0; --i)
			{
				if (m_map_unit[i].Rank == -1) continue;
				m_map_unit[i].AddLight();
				// プレイヤーのところは前面へ
				m_map_unit[i].Priority = 4;
				break;    // 照らす対象がなくなることはないが、ロジックを簡易にするためあえて入れておく
			}
		}

		///<summary>
		/// 試合毎のスコア欄(光の点滅じゃなく、別範囲の光が移動してレイアウト変更がわかりやすくなる変更)
		///</summary>
		private void setupScorePlate(int in_nb_game,int in_past_score,bool in_is_last_game)
		{
			// レイアウトを切り替え
			AEFunctions.SetVisibleLayerSwitch(m_base_auth.composition, "TOUR_SCORE1", (in_nb_game == 1));
			// One played game uses the single-row layout; more games use the two-row layout of
			// past total plus latest game.
			AEFunctions.SetVisibleLayerSwitch(m_base_auth.composition, "TOUR_SCORE2", (in_nb_game > 1));
			// 各試合のテキスト
			if (in_nb_game == 1)
			{
				setLayerText(m_base_auth, "SIAI01__TEXT", "1");
				setLayerText(m_base_auth, "SCORE01__TEXT", string.Empty);
				setLayerText(m_base_auth, "SIAI02__TEXT", string.Empty);
				setLayerText(m_base_auth, "SCORE02__TEXT", string.Empty);
			}
			else
			{
				if (in_nb_game == 2)
				{
					setLayerText(m_base_auth, "SIAI01__TEXT", "1");
				}
				else
				{
					// Example: 5 games give row one "1～4" with the past total and row two "5",
					// whose score stays blank until updateScorePlate.
					setLayerText(m_base_auth, "SIAI01__TEXT", "1～" + (in_nb_game - 1).ToString());
				}
				setLayerText_Score(m_base_auth, "SCORE01__TEXT", in_past_score);
				setLayerText(m_base_auth, "SIAI02__TEXT", in_nb_game.ToString());
				setLayerText(m_base_auth, "SCORE02__TEXT", string.Empty);
			}

			// The total first shows the previous total; updateScorePlate replaces it with the new
			// one.
			setLayerText_Score(m_base_auth, "SCORE_GOKEI__TEXT", in_past_score);

			// いっぺんのスコアを照らすライトレイヤー
			m_hikari_auth = DraveBex.AEItemCreator.CreateAEPlayar(
				FileSets.RESULT.SEISEKI.CompList.SIAI_LIGHT, m_screen_manager
				);
			m_hikari_auth.wrapMode = AEU.WrapMode.Loop;
			// The game light sits one level above the total light and the arrow, which are both
			// base + 2.
			m_hikari_auth.priority = m_base_auth.priority + 3;
			if (in_nb_game == 1)
			{
				AEFunctions.SnapToAELayer(m_base_auth, "SIAI_LIGHT01__POS", m_hikari_auth);
			}
			else
			{
				AEFunctions.SnapToAELayer(m_base_auth, "SIAI_LIGHT02__POS", m_hikari_auth);
			}
			// Created hidden; updateScorePlate turns it on, so it appears together with the new
			// scores.
			m_hikari_auth.videoActive = false;

			// 総合計を照らすライトレイヤー
			if (in_is_last_game)
			{
				// When every scheduled game has been played, a different total-light composition
				// is used.
				m_total_hikari_auth = DraveBex.AEItemCreator.CreateAEPlayar(
					FileSets.RESULT.SEISEKI.CompList.GOKEI_LIGHT_NEW, m_screen_manager
					);
			}
			else
			{
				m_total_hikari_auth = DraveBex.AEItemCreator.CreateAEPlayar(
					FileSets.RESULT.SEISEKI.CompList.GOKEI_LIGHT, m_screen_manager
					);
			}
			m_total_hikari_auth.wrapMode = AEU.WrapMode.Loop;
			m_total_hikari_auth.priority = m_base_auth.priority + 2;

			AEFunctions.SnapToAELayer(m_base_auth, "GOKEI_LIGHT__POS", m_total_hikari_auth);
			m_total_hikari_auth.videoActive = false;
		}

		/// <summary>
		/// Called from BLINK_SCORE. It writes the last score into the slot matching the layout
		/// chosen in setupScorePlate, replaces the total, adds an arrow and shows both lights.
		/// </summary>
		private void updateScorePlate(int in_nb_game,int in_score,int in_total_score)
		{
			if (in_nb_game == 1)
			{
				setLayerText_Score(m_base_auth, "SCORE01__TEXT", in_score);
			}
			else
			{
				setLayerText_Score(m_base_auth, "SCORE02__TEXT", in_score);
			}
			setLayerText_Score(m_base_auth, "SCORE_GOKEI__TEXT", in_total_score);

			// スコアの増減を表す矢印
			if (in_score > 0)
			{
				m_total_arrow_auth = DraveBex.AEItemCreator.CreateAEPlayar(
					FileSets.RESULT.SEISEKI.CompList.ARROW_UP, m_screen_manager
					);
			}
			else if (in_score < 0)
			{
				m_total_arrow_auth = DraveBex.AEItemCreator.CreateAEPlayar(
					FileSets.RESULT.SEISEKI.CompList.ARROW_DOWN, m_screen_manager
					);
			}
			else
			{
				m_total_arrow_auth = DraveBex.AEItemCreator.CreateAEPlayar(
					FileSets.RESULT.SEISEKI.CompList.ARROW_EVEN, m_screen_manager
					);
			}
			m_total_arrow_auth.wrapMode = AEU.WrapMode.Loop;
			m_total_arrow_auth.priority = m_base_auth.priority + 2;

			AEFunctions.SnapToAELayer(m_base_auth, "ARROW__POS", m_total_arrow_auth);

			// 合計の光を照らす
			if(m_hikari_auth != null)
			{
				// Turning the light on here makes it appear in the same frame as the new numbers.
				m_hikari_auth.videoActive = true;
			}
			if(m_total_hikari_auth != null)
			{
				m_total_hikari_auth.videoActive = true;
			}
		}
		#endregion

		#region -- IsFinished
		public bool IsFinished
		{
			get
			{
				return m_is_finished;
			}
		}
		#endregion

		#region -- Update
		/// <summary>
		/// 個人リーグ戦演出アップデート
		/// </summary>
		public void Update()
		{
			// Call once per frame; each call handles at most one step transition.
			switch (m_step)
			{
				case MoveStep.INIT:		// 初期化
					{
						// 初ゲームでスコアを取得していない場合順位演出を経由しない
						if (m_user_score.LastGameScore != 0)
						{
							m_timer = WaitTime.WAIT_BEFORE_DISP_RANK;
							m_step = MoveStep.DISP_RANK;
						}
						else
						{
							m_step = MoveStep.BLINK_SCORE;
						}
					}
					break;
				case MoveStep.DISP_RANK:	// ゲーム終了後、リザルトが表示されたら
					{
						m_timer -= Time.deltaTime;
						// Clamped so the timer never goes negative.
						m_timer = Mathf.Max(0, m_timer);
						if (m_timer <= 0)
						{
							m_step = MoveStep.START;
						}
					}
					break;
				case MoveStep.START:
					{	// 光を動かす演出の作成
						m_move_light = new EffectMoveLight(1);
						// The composition matches the layout from setupScorePlate: MOVE_1 for a
						// single game, MOVE_2 otherwise.
						if (m_user_score.RankHistoryList.Count == 1)
						{
							m_move_light.PrepareDirect("LIGHT_TOUR_MOVE_1", 3, DraveBex.AEScreens.User);
						}
						else
						{
							m_move_light.PrepareDirect("LIGHT_TOUR_MOVE_2", 3, DraveBex.AEScreens.User);
						}
						m_move_light.Start();
						m_step = MoveStep.MOVE_LIGHT;
					}
					break;
				case MoveStep.MOVE_LIGHT:
					{
						// 進行中
						if (m_move_light.Update())
						{	// 完了したら次のステップへ
							m_step = MoveStep.BLINK_SCORE;
						}
					}
					break;
				case MoveStep.BLINK_SCORE:
					{
						// デリゲートをつけるのを忘れないようにここでも呼んでおく
						if (OnScoreUpdated != null)
						{
							OnScoreUpdated();
						}
						// スコア板の表示切り替え
						updateScorePlate(m_user_score.RankHistoryList.Count, m_user_score.LastGameScore, m_user_score.LastGameScore + m_before_score);
						// スコアを照らした後、合計スコアに切り替えるための時間
						m_timer = WaitTime.DISP_TOTAL_SCORE_UPDATED;
						m_step = MoveStep.WAIT_BLINK;
					}
					break;
				case MoveStep.WAIT_BLINK:
					{	// 合計スコアを明るく表示するための猶予時間
						m_timer -= Time.deltaTime;
						// No clamp here; Skip sets the timer to 0 so the next Update finishes.
						if (m_timer <= 0)
						{
							m_step = MoveStep.FINISH;
						}
					}
					break;
				case MoveStep.FINISH:
					{	// 演出終了
						// Stays in FINISH; later calls only keep the flag set.
						m_is_finished = true;
					}
					break;
				default:
					break;
			}
			return;
		}
		#endregion

		#region -- Dispose
		/// <summary>
		/// Dispose
		/// </summary>
		public void Dispose()
		{
			// The base layer belongs to the caller, so it is released by nulling rather than by
			// Dispose.
			m_base_auth = null;
			m_disp_data = null;
			m_screen_manager = null;

			if (m_total_hikari_auth != null)
			{
				m_total_hikari_auth.Dispose();
				m_total_hikari_auth = null;
			}
			if (m_hikari_auth != null)
			{
				m_hikari_auth.Dispose();
				m_hikari_auth = null;
			}
			if (m_move_light != null)
			{
				m_move_light.Dispose();
				m_move_light = null;
			}
			if (m_total_arrow_auth != null)
			{
				m_total_arrow_auth.Dispose();
				m_total_arrow_auth = null;
			}

			foreach (DraveBex.AEPlayer p in m_parts_auth)
			{
				if (p != null)
				{
					p.Dispose();
				}
			}
			m_parts_auth.Clear();

			// Disposes each box's player through MapUnit.Dispose.
			foreach (MapUnit m in m_map_unit)
			{
				if (m != null)
				{
					m.Dispose();
				}
			}
			m_map_unit.Clear();
		}
		#endregion

		#region -- ReqStart
		public void ReqStart()
		{
			// Only works from INIT, before the first Update. It bypasses the rank wait and the
			// zero-score shortcut, so the light always runs.
			if (m_step != MoveStep.INIT) return;
			m_step = MoveStep.START;
		}
		#endregion

		#region -- Skip
		/// <summary>
		/// 演出をスキップする
		/// </summary>
		public void Skip()
		{
			// Only MOVE_LIGHT and WAIT_BLINK react; DISP_RANK, START and BLINK_SCORE fall through
			// unchanged.
			switch (m_step)
			{
				case MoveStep.INIT:
				case MoveStep.FINISH:
					break;
				case MoveStep.MOVE_LIGHT:
					{	// 光を動かす演出
						// Stops the light animation at once; the next Update runs the plate update
						// as usual.
						m_move_light.Dispose();
						m_step = MoveStep.BLINK_SCORE;
					}
					break;
				case MoveStep.WAIT_BLINK:
					{
						// Lets the next Update reach FINISH without waiting.
						m_timer = 0f;
					}
					break;
			}
			return;
		}

		#endregion

		//ポイント更新時のデリゲート
		public delegate void OnScoreUpdateddHandler();
		//ポイント更新時のデリゲートの実態
		public OnScoreUpdateddHandler OnScoreUpdated;
	}
}
