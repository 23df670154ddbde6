/*
 * Runs a mahjong game's 2D action console: a call-selection window with pon, chi, kan, cancel and
 * reach buttons, two agari (win) buttons, and a separate 99 button. The constructor builds every
 * button from a console asset set and an agari asset set, and snaps the selector buttons onto the
 * base window. update must be called every frame. It moves through INIT, DECIDE_LAYOUT and MAIN,
 * ticks each button, plays or stops the base window depending on whether any selector button is
 * active, and fires a reserved ron spotlight. The public req, erase and clear methods switch
 * buttons on or off and install feedback and effect callbacks. Static flags pick the normal or
 * yakuman agari effect and carry the jingle choice to other code.
 */
using AEU = DraveBex;
namespace Game.Console
{
	using UnityEngine;
    using AgariEffectItemLoader = MJM.AgariEffectItem.AgariEffectItemLoader;

	/// <summary>
	/// Owns every button instance and the base window that parents the selector buttons; all of
	/// them are released only through OnDestroy.
	/// </summary>
	public class ActionSelector2D
	{
		/// <summary>
		/// 鳴きボタン種別.
		/// </summary>
		public enum ButtonID
		{
			/// <summary>
			/// ポン.
			/// </summary>
			PON = 0,
			/// <summary>
			/// チー.
			/// </summary>
			CHI,
			/// <summary>
			/// 明槓.
			/// </summary>
			MINKAN,
			/// <summary>
			/// 暗槓.
			/// </summary>
			ANKAN,
			/// <summary>
			/// キャンセル.
			/// </summary>
			CANCEL,
			/// <summary>
			/// リーチキャンセル.
			/// </summary>
			REACH_CANCEL,
			/// <summary>
			/// リーチ.
			/// </summary>
			REACH,
			/// <summary>
			/// 種別数.
			/// </summary>
			MAX
		}


		/// <summary>
		/// ステップ.
		/// </summary>
		public enum Step
		{
			/// <summary>
			/// INIT is left on the first update call without ticking anything, so the default
			/// layout is decided on the second call.
			/// </summary>
			INIT = 0,		//!< 初期.
			DECIDE_LAYOUT,	//!< レイアウト決定.
			MAIN,			//!< メイン.
		}


		/// <summary>
		/// ステップ.
		/// </summary>
		private Step m_step;


		/// <summary>
		/// コンソールオブジェクトスポナー.
		/// </summary>
		private ConsoleSpawnerBase m_console_spawner;
		/// <summary>
		/// 上がりボタンオブジェクトスポナー.
		/// </summary>
		private ConsoleSpawnerBase m_agari_spawner;


		/// <summary>
		/// Animation of the call-selection window. update plays it while any selector button is
		/// active and stops it otherwise, and isBaseOpen reads its play state.
		/// </summary>
		private DraveBex.AEPlayer m_base_window;
		/// <summary>
		/// Indexed by (int)ButtonID with MAX (7) slots. MINKAN and ANKAN are separate instances
		/// built from the same KAN assets, and CANCEL and REACH_CANCEL likewise share the cancel
		/// assets.
		/// </summary>
		private ActionButton[] m_as_buttons;
		private AgariButton m_agari_button;
		/// <summary>
		/// Same construction as m_agari_button but driven by the reqDummy/isDummy/clearDummy
		/// methods; each AgariButton exposes the button of its currently chosen kind.
		/// </summary>
		private AgariButton m_dummy_agari_button;
		private ActionButton m_99_button;
		/// <summary>
		/// Holds a value only while decideDefaultLayout runs; it is disposed and set back to null
		/// before that method returns.
		/// </summary>
		private DraveBex.AEPlayer m_layout_auth;
		/// <summary>
		/// Base window local position captured by decideDefaultLayout. offsetPosition always
		/// offsets from this value, never from the current position.
		/// </summary>
		private Vector3 m_default_lpos;
		/// <summary>
		/// Static, so it is shared by every instance. reqAgariButtonInner consumes it by calling
		/// UseAgariEffectNormal once a yakuman-style button has appeared.
		/// </summary>
		private static bool m_is_agari_effect_yakuman = false;	//!< 上がりエフェクトに大役演出を採用するか.
		/// <summary>
		/// Becomes true only inside the agari effect callback, and only for a button whose
		/// appearance consumed the yakuman flag; onHaipaiStart clears it.
		/// </summary>
		public static bool IsUseAgariJingleYakuman { get; private set; }//!< ジングルに大役を使用するかどうか.
		/// <summary>
		/// Set when a non-tsumo agari button appears. update keeps it set until the ron target is
		/// gone or that seat's hand has stopped moving.
		/// </summary>
		private bool m_is_ron_spot_reserved;


		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="in_console_asset">コンソールアセット.</param>
		/// <param name="in_agari_asset">上がりアセット.</param>
		public ActionSelector2D(AEAuthFileSet in_console_asset, AEAuthFileSet in_agari_asset)
		{
			m_step = Step.INIT;
			m_console_spawner = new ConsoleSpawnerBase(in_console_asset);
			m_agari_spawner = new ConsoleSpawnerBase(in_agari_asset);

			// The base window is taken from the console asset, loops, and is anchored
			// middle-center to the bottom-right of the safe area.
			m_base_window = DraveBex.AEItemCreator.CreateAEPlayar("NAKIBASE", in_console_asset, DraveBex.AEScreens.User);
			m_base_window.wrapMode = AEU.WrapMode.Loop;
			m_base_window.anchorPoint = Vector3.zero;
			DraveBex.AEFunctions.SetAnchorPoint(m_base_window.gameObject, AEU.LayoutPivot.MiddleCenter);
			GameConsole.ConnectToLayoutPivot(m_base_window.gameObject, DraveBex.AEScreens.GameConsole, DraveBex.LayoutBase.BOTTOM_RIGHT, DraveBex.LayoutMode.SAFE_AREA);
			m_base_window.priority = 0;
			m_base_window.Pause();	//ポーズさせておくことでビジーだけど動かないアスペクト.
			// Each selector button is snapped onto a named position layer of the still-paused base
			// window at priority 2.
			m_as_buttons = new ActionButton[(int)ButtonID.MAX];
			
			// ポン.
			m_as_buttons[(int)ButtonID.PON] = CreatePushButton("PON_LOOP", "PON_PUSH", "PON__POS", m_base_window);
			// チー.
			m_as_buttons[(int)ButtonID.CHI] = CreatePushButton("CHI_LOOP", "CHI_PUSH", "CHI__POS", m_base_window);
			// 明槓.
			m_as_buttons[(int)ButtonID.MINKAN] = CreatePushButton("KAN_LOOP", "KAN_PUSH", "KAN__POS", m_base_window);
			// 暗槓.
			m_as_buttons[(int)ButtonID.ANKAN] = CreatePushButton("KAN_LOOP", "KAN_PUSH", "KAN__POS", m_base_window);
			// キャンセル.
			m_as_buttons[(int)ButtonID.CANCEL] = CreatePushButton("CANCEL_LOOP", "CANCEL_PUSH", "CANCEL__POS", m_base_window);
			// リーチキャンセル.
			m_as_buttons[(int)ButtonID.REACH_CANCEL] = CreatePushButton("CANCEL_LOOP", "CANCEL_PUSH", "CANCEL__POS", m_base_window);
			// リーチ.
			m_as_buttons[(int)ButtonID.REACH] = CreatePushIdleButton("REACH_LOOP", "REACH_PUSH", "REACH_COLOR_LOOP", "REACH__POS", m_base_window);
			// Leaves the window Stopped, which isBaseOpen reports as closed, until update finds an
			// active selector button.
			m_base_window.Stop();

			//中央ボタンの少し上に配置.
			int agari_button_ofs_y = GameConsole.GetAgariButtonOffsetY();
			//上がり(自分ツモ、他家ロン).
			m_agari_button = new AgariButton(m_agari_spawner);
			//上がり(他家ツモ、他家ロン).
			m_dummy_agari_button = new AgariButton(m_agari_spawner);
			// 9種.
			m_99_button = new ActionButton(ActionButton.Type.PUSH, m_console_spawner, "9S9H_LOOP", "9S9H_PUSH", string.Empty, string.Empty, string.Empty, true, null);
			DraveBex.AEFunctions.SetAnchorPoint(m_99_button.getGameObject(), AEU.LayoutPivot.MiddleCenter);
			GameConsole.ConnectToLayoutPivot(m_99_button.getGameObject(), DraveBex.AEScreens.GameConsole, DraveBex.LayoutBase.MIDDLE_CENTER, DraveBex.LayoutMode.SAFE_AREA);
			m_99_button.getGameObject().transform.localPosition = new Vector3(0f, -agari_button_ofs_y, 0f);
			// Priority 45 against 2 for the selector buttons.
			m_99_button.getAEPlayer().priority = 45;//リーチとスコアの間.
			m_is_ron_spot_reserved = false;
		}


		/// <summary>
		/// スナップ.
		/// </summary>
		/// <param name="in_btn">ボタンパラメータ.</param>
		/// <param name="in_base_auth">ベースオーサリング.</param>
		/// <param name="in_snap_str">スナップ先一致文字列.検索区分毎に使い分けてください.</param>
		/// <param name="in_priority">プライオリティ.</param>
		private void snapButtonToBase(ActionButton in_btn, DraveBex.AEPlayer in_base_auth, string in_snap_str, int in_priority)
		{
			// Buttons are placed through their animation player, so the same path serves raw
			// players and buttons.
			snapAuthToBase(in_btn.getAEPlayer(), in_base_auth, in_snap_str, in_priority);
			return;
		}


		/// <summary>
		/// スナップ.
		/// </summary>
		/// <param name="in_auth">パラメータ.</param>
		/// <param name="in_base_auth">ベースオーサリング.</param>
		/// <param name="in_snap_str">スナップ先一致文字列.検索区分毎に使い分けてください.</param>
		/// <param name="in_priority">プライオリティ.</param>
		private void snapAuthToBase(DraveBex.AEPlayer in_auth, DraveBex.AEPlayer in_base_auth, string in_snap_str, int in_priority)
		{
			// Despite the names, base_game_object is the child being placed and game_object
			// belongs to the base it is snapped onto.
			GameObject base_game_object = in_auth.gameObject;
			GameObject game_object = in_base_auth.gameObject;
			DraveBex.AEFunctions.SetAnchorPoint(base_game_object, AEU.LayoutPivot.MiddleCenter);
			GameConsole.ConnectToLayoutPivot(base_game_object, DraveBex.AEScreens.GameConsole, DraveBex.LayoutBase.BOTTOM_RIGHT, DraveBex.LayoutMode.SAFE_AREA);
			// Positioned against the named layer before reparenting. Unity's parent setter keeps
			// world position, so the snapped location survives and becomes a local offset under
			// the base.
			DraveBex.AEFunctions.SnapToAELayer(in_base_auth, in_snap_str, base_game_object.transform);
			base_game_object.transform.parent = game_object.transform;
			in_auth.priority = in_priority;
			in_auth.PlayUpdate();
			// Copies the base's Unity layer so the child is on the same layer as the window it now
			// belongs to.
			base_game_object.layer = game_object.layer;
		}


		/// <summary>
		/// PUSHボタン作成.
		/// </summary>
		/// <param name="in_loop_str">LOOP文字列.</param>
		/// <param name="in_push_str">PUSH文字列.</param>
		/// <param name="in_snap_str">スナップ文字列.</param>
		/// <param name="in_parent_auth">親オーサリング.</param>
		/// <param name="in_touch_rect_ofs">タッチ有効エリア[OFFSET] (NULLでデフォルト値を採用).</param>
		/// <returns>ボタンパラメータ.</returns>
		private ActionButton CreatePushButton(
			string in_loop_str,
			string in_push_str,
			string in_snap_str,
			DraveBex.AEPlayer in_parent_auth,
			RectOffset in_touch_rect_ofs = null
		)
		{
			// Plain PUSH button: only loop and push animations, with the remaining string slots
			// left empty.
			ActionButton action_button = new ActionButton(
				ActionButton.Type.PUSH,
				m_console_spawner,
				in_loop_str,
				in_push_str,
				string.Empty,
				string.Empty,
				string.Empty,
				false,
				in_touch_rect_ofs
			);
			// All selector buttons share priority 2, below the 99 button's 45.
			snapButtonToBase(action_button, in_parent_auth, in_snap_str, 2);
			return action_button;
		}


		/// <summary>
		/// PUSHアイドル押下待ちボタン作成.
		/// </summary>
		/// <param name="in_loop_str">LOOP文字列.</param>
		/// <param name="in_push_str">PUSH文字列.</param>
		/// <param name="in_end_loop_str">END_LOOP文字列.</param>
		/// <param name="in_snap_str">スナップ文字列.</param>
		/// <param name="in_parent_auth">親オーサリング.</param>
		/// <param name="in_touch_rect_ofs">タッチ有効エリア[OFFSET] (NULLでデフォルト値を採用).</param>
		/// <returns>ボタンパラメータ.</returns>
		private ActionButton CreatePushIdleButton(
			string in_loop_str,
			string in_push_str,
			string in_end_loop_str,
			string in_snap_str,
			DraveBex.AEPlayer in_parent_auth,
			RectOffset in_touch_rect_ofs = null
		)
		{
			// PUSH_IDLE uses the third string as the end-loop animation; in the constructor only
			// REACH is built this way.
			ActionButton action_button = new ActionButton(
				ActionButton.Type.PUSH_IDLE,
				m_console_spawner,
				in_loop_str,
				in_push_str,
				in_end_loop_str,
				string.Empty,
				string.Empty,
				false,
				in_touch_rect_ofs
			);
			snapButtonToBase(action_button, in_parent_auth, in_snap_str, 2);
			return action_button;
		}


		/// <summary>
		/// TOGGLEボタン作成.
		/// </summary>
		/// <param name="in_loop_str">LOOP文字列.</param>
		/// <param name="in_push_str">PUSH文字列.</param>
		/// <param name="in_on_loop_str">ONしたときのLOOP文字列.</param>
		/// <param name="in_on_push_str">ONしたときのPUSH文字列.</param>
		/// <param name="in_snap_str">スナップ文字列.</param>
		/// <param name="in_parent_auth">親オーサリング.</param>
		/// <param name="in_touch_rect_ofs">タッチ有効エリア[OFFSET] (NULLでデフォルト値を採用).</param>
		/// <returns></returns>
		private ActionButton CreateToggleButton(
			string in_loop_str,
			string in_push_str,
			string in_on_loop_str,
			string in_on_push_str,
			string in_snap_str,
			DraveBex.AEPlayer in_parent_auth,
			RectOffset in_touch_rect_ofs = null
		)
		{
			// TOGGLE takes the on-state loop and push animations in the third and fourth slots.
			ActionButton action_button = new ActionButton(
				ActionButton.Type.TOGGLE,
				m_console_spawner,
				in_loop_str,
				in_push_str,
				in_on_loop_str,
				in_on_push_str,
				string.Empty,
				false,
				in_touch_rect_ofs
			);
			snapButtonToBase(action_button, in_parent_auth, in_snap_str, 2);
			return action_button;
		}

		/// <summary>
		/// 配牌開始通知.
		/// </summary>
		public void onHaipaiStart()
		{
			// Clears both yakuman choices at the start of each deal so a previous hand's effect or
			// jingle does not carry over.
			UseAgariEffectNormal();
			IsUseAgariJingleYakuman = false;
		}

		/// <summary>
		/// リソース解放処理.
		/// </summary>
		public void OnDestroy()
		{
			// Buttons are released before the base window that the selector buttons are parented
			// to.
			if (m_agari_button != null)
			{
				m_agari_button.Dispose();
			}
			if (m_99_button != null)
			{
				m_99_button.Dispose();
			}
			//アクションボタン.
			for (int i = 0; i < (int)ButtonID.MAX; ++i)
			{
				if (m_as_buttons[i] == null)
				{
					continue;
				}
				m_as_buttons[i].Dispose();
			}
			if (m_base_window != null)
			{
				m_base_window.Dispose();
			}
			if (m_layout_auth != null)
			{
				m_layout_auth.Dispose();
			}
			if (m_dummy_agari_button != null)
			{
				m_dummy_agari_button.Dispose();
			}
		}


		/// <summary>
		/// オーサリングを生成して取得する.
		/// </summary>
		/// <param name="in_compo_name">生成するコンポーネント名.</param>
		/// <returns>生成したオーサリング.</returns>
		private DraveBex.AEPlayer spawn_parts(string in_compo_name)
		{
			// Returns null when no console spawner exists; otherwise the spawner creates the named
			// component.
			if (m_console_spawner == null)
			{
				return null;
			}
			return m_console_spawner.spawn_parts(in_compo_name);
		}


		/// <summary>
		/// 更新処理.
		/// </summary>
		public void update()
		{
			// One-shot layout setup. Once in MAIN, the switch falls through to the per-frame work
			// on every call.
			switch (m_step)
			{
			case Step.INIT:
				m_step = Step.DECIDE_LAYOUT;
				return;
			case Step.DECIDE_LAYOUT:
				// Layout is decided once. The same call then goes on to tick the buttons, so the
				// window position is known before any button is shown.
				decideDefaultLayout();
				m_step = Step.MAIN;
				break;
			default:
				break;
			}

			bool is_during_push = false;
			//アクションボタン.
			for (int i = 0; i < (int)ButtonID.MAX; ++i)
			{
				// REACH is left out of this loop and ticked on its own further down, so a reach
				// push never triggers the cancel-others sweep.
				if (i == ((int)ButtonID.REACH))
				{
					continue;
				}
				if (m_as_buttons[i] == null)
				{
					continue;
				}
				// When update reports true (a push, per the existing comment), every button except
				// REACH gets reqDeactivate, including the pushed one itself. A REACH_CANCEL push
				// is exempt from that sweep.
				if (m_as_buttons[i].update())
				{
					//プッシュされたら他はキャンセル.
					if (i == ((int)ButtonID.REACH_CANCEL))
					{
						continue;
					}
					for (int j = 0; j < (int)ButtonID.MAX; ++j)
					{
						if (j == ((int)ButtonID.REACH))
						{
							continue;
						}
						m_as_buttons[j].reqDeactivate();
					}
				}
			}
			if (m_agari_button != null)
			{
				// Only the button of the currently chosen kind is ticked for each agari button.
				if (m_agari_button.GetCurrentKindActionButton() != null)
				{
					m_agari_button.GetCurrentKindActionButton().update();
				}
			}
			if (m_dummy_agari_button != null)
			{
				if (m_dummy_agari_button.GetCurrentKindActionButton() != null)
				{
					m_dummy_agari_button.GetCurrentKindActionButton().update();
				}
			}
			if (m_99_button != null)
			{
				m_99_button.update();
			}
			if (m_as_buttons[(int)ButtonID.REACH] != null)
			{
				m_as_buttons[(int)ButtonID.REACH].update();
			}

			// ロン演出の予約リクエストがある
			if (m_is_ron_spot_reserved)
			{
				int seat;
				ObjDisp.DispPai disc_pai;
				bool is_ankan;

				// ロンされる演出を行う
				if (!DispManager.getRonEffectTarget(out seat, out disc_pai, out is_ankan))
				{
					// 予約をキャンセルする
					m_is_ron_spot_reserved = false;
				}
				// 他家手牌が待機中になってから演出を行う
				else if (!DispManager.isHandPaiMoving(seat, ObjDisp.MotKind.SUTEHAI) &&
					!DispManager.isHandPaiMoving(seat, ObjDisp.MotKind.NAKI))
				{
					// The spotlight aims at the world position of the discarded tile's object.
					GameConsole.reqRonSpotLight(seat, disc_pai.gobj.transform.position);
					SoundManager.requestSceneSE(Sound.SoundDefines.GAME_SE_RON_SPOT);
					m_is_ron_spot_reserved = false;
				}
				// 演出にはなにもしない
			}

			// Any active button, REACH included, counts as a push in progress and keeps the window
			// shown.
			for (int i = 0; i < (int)ButtonID.MAX; ++i)
			{
				if (!m_as_buttons[i].isActive())
				{
					continue;
				}
				is_during_push = true;
				break;
			}
			if (is_during_push)
			{
				// Runs only on the transition into Playing, so the appear sound, play log and
				// commentary notice happen once per opening. The sound plays only when CANCEL is
				// active and the player's own agari button is not.
				if (m_base_window.playState != AEU.PlayState.Playing)
				{
					if (m_as_buttons[(int)ButtonID.CANCEL].isActive() &&
						!isAgariButtonActive()) {
						SoundManager.requestSceneSE(Sound.SoundDefines.GAME_SE_PLATE_APPEAR);
					}
					m_base_window.Play();
					// プレイログ書き込み.
					bool is_used_pon = m_as_buttons[(int)ButtonID.PON].isActive();
					bool is_used_chi = m_as_buttons[(int)ButtonID.CHI].isActive();
					bool is_used_mkan = m_as_buttons[(int)ButtonID.MINKAN].isActive();
					bool is_used_akan = m_as_buttons[(int)ButtonID.ANKAN].isActive();
					bool is_used_reach = m_as_buttons[(int)ButtonID.REACH].isActive();
					{
						// Letters are appended in the fixed order p, c, a, m, r. For example, pon
						// plus chi logs "pc", reach alone logs "r", and a window with only CANCEL
						// active logs an empty string.
						string log_string = string.Empty;
						if (is_used_pon)
						{
							log_string += "p";
						}
						if (is_used_chi)
						{
							log_string += "c";
						}
						if (is_used_akan)
						{
							log_string += "a";
						}
						if (is_used_mkan)
						{
							log_string += "m";
						}
						if (is_used_reach)
						{
							log_string += "r";
						}
						GameConsole.writePlayLog(
							GameConsole.LogCommand.AS_OPEN,
							log_string
						);
					}
					// 朱雀へ通知・・・メニュー.
					Commentary.GameParameters.NakiMenuInfo menu_info = new Commentary.GameParameters.NakiMenuInfo(
						is_used_pon,
						is_used_chi,
						is_used_mkan,
						is_used_akan
					);
					// Reach is not part of the menu info, and the commentary call is made only
					// when IsNaki reports true.
					if (menu_info.IsNaki)
					{
						Commentary.Manager.onNakiMenuOpen(menu_info);
					}
				}
			}
			else
			{
				// Stop is requested only when the window is not already Stopped.
				if (m_base_window.playState != AEU.PlayState.Stopped)
				{
					m_base_window.Stop();
				}
			}
			return;
		}


		/// <summary>
		/// 上がりエフェクトに大役演出を採用する.
		/// </summary>
		public static void UseAgariEffectYakuman()
		{
			m_is_agari_effect_yakuman = true;
		}


		/// <summary>
		/// 上がりエフェクトに通常演出を採用する.
		/// </summary>
		public static void UseAgariEffectNormal()
		{
			m_is_agari_effect_yakuman = false;
		}


		/// <summary>
		/// 上がりエフェクト選択処理の共通処理.
		/// </summary>
		/// <param name="in_agari_button">選択処理中の上がりボタン.</param>
		/// <param name="is_tsumoagari">ツモ上がりかどうか. ツモにしか現行は使わないので、使用時は必ず上書きされたし.</param>
		/// <param name="feedback_func">フィードバック関数.</param>
		private void reqAgariButtonInner(ActionButton in_agari_button, GameConsole.ButtonFeedbackDelegate feedback_func = null, bool is_tsumoagari = true)
		{
			// A null button, for example when no current kind exists, makes the whole request a
			// no-op.
			if (in_agari_button == null)
			{
				return;
			}

			// Captured by the effect callback below, so each request's callback records whether
			// that request consumed the yakuman flag.
			bool useAgariJingleYakuman = false;

			// Appearance work (sound, spotlight, commentary, log) happens only when the button is
			// not already active, so repeated requests do not replay it.
			if (!in_agari_button.isActive())
			{
				// 音を鳴らす
				string appearSe;
				// エフェクトが大役エフェクトなら
				if (m_is_agari_effect_yakuman)
				{
					// 大役出現SEがあるなら通常UI出現SEを使用する
					appearSe = AgariEffectItemLoader.Contents.IsExistYakumanAppearSE(GameConsole.getAgariInfo())
						? GameConsole.getAgariInfo().YakumanAppearSEName
						: Sound.SoundDefines.GAME_SE_AGARI_BUTTON_APPEAR_HIGH;

					// Consumes the yakuman flag, so the next appearance uses the normal effect
					// unless UseAgariEffectYakuman is called again.
					UseAgariEffectNormal();

					//大役演出であることを保存
					useAgariJingleYakuman = true;
				}
				else
				{
					// 通常出現SEがあるなら使用する
					appearSe = AgariEffectItemLoader.Contents.IsExistNormalAppearSE(GameConsole.getAgariInfo())
						? GameConsole.getAgariInfo().NormalAppearSEName
						: Sound.SoundDefines.GAME_SE_AGARI_BUTTON_APPEAR;
				}
				SoundManager.requestSceneSE(appearSe);
				// 上がりする側のスポットライト
				if (is_tsumoagari)
				{
					GameConsole.reqTsumoAgariSpotLight();
					SoundManager.requestSceneSE(Sound.SoundDefines.GAME_SE_TSUMO_SPOT);
				}
				else
				{
					m_is_ron_spot_reserved = true;
				}
				// 朱雀へ通知・・・アガリメニュー有効.
				Commentary.Manager.onAgariMenu();

				//プレイログ書き込み.
				GameConsole.writePlayLog(
					GameConsole.LogCommand.AS_AGARI_APPEAR
				);
			}
			// Activation, telop and callbacks are applied on every request, so each call replaces
			// the feedback function.
			in_agari_button.activate();
			//上がりを入力されるなったら.
			reqAgariYakuTelopDisp(is_tsumoagari);
			in_agari_button.setFeedbackFunc(feedback_func);

			//エフェクト効果関数.
			GameConsole.ButtonFeedbackDelegate effect_func = ((bool flag, bool is_touched) =>
			{
				//コンソール無効化.
				GameConsole.forbidConsoleDahai();

				//大役演出な場合の効果.
				if (useAgariJingleYakuman)
				{
					//ジングルに大役を使用する
					IsUseAgariJingleYakuman = true;
				}
			});
			in_agari_button.setEffectFunc(effect_func);
		}


		/// <summary>
		/// 上がりエフェクト選択処理を元へ戻す処理の共通処理.
		/// </summary>
		/// <param name="in_agari_button">選択処理中を終了したい上がりボタン.</param>
		private void reqEraseAgariButtonInner(ActionButton in_agari_button)
		{
			// Null-tolerant like the request path.
			if (in_agari_button == null)
			{
				return;
			}
			//自分上がり出せるのをやめるなら.
			reqBackAgariYakuTelopDisp(in_agari_button);
			in_agari_button.reqDeactivate();
		}


		/// <summary>
		/// 上がりエフェクト選択処理が有効かどうかを調べる共通処理.
		/// </summary>
		/// <param name="in_agari_button">調べたい上がりボタン.</param>
		/// <returns>上がりエフェクト選択処理が稼働中ならtrue.そうでなければfalse.</returns>
		private bool isAgariButtonActiveInner(AgariButton in_agari_button)
		{
			// Both agari buttons share this single check through the static helper.
			return AgariButton.IsActiveToCurrentKindActionButton(in_agari_button);
		}


		/// <summary>
		/// 上がり時の役演出に用いるテロップ表示リクエスト.
		/// </summary>
		private void reqAgariYakuTelopDisp(bool is_tsumo_agari)
		{
			// Under BEGIN_STOP the agari telop is left to other commands.
			if (GameConsole.GetYakuViewType() == YakuTelops.YakuViewType.BEGIN_STOP)
			{
				// BEGIN_STOP の時は何もしない.
				// テロップは他のコマンドで表示する前提.
				return;
			}

			// Seat 0 is the player whose waits feed the telop.
			Game.Player.PlayerBase player = DispManager.getRefPlayerBySeat(0);
			if (player != null)
			{
				//リソースが重いのでGarbageCollectionが稼働しないように処理を絞ったStatic系の出し方を行う.
				GameConsole.reqYakuTelop(
					player.norlatecCalcShantenAfterDahai.GetPlMachiYakuTypeAgari(player),
					YakuTelops.YakuViewType.BEGIN_STOP
				);
			}
		}


		/// <summary>
		/// 上がり時の役演出に用いるテロップから元へ戻す表示リクエスト.
		/// </summary>
		/// <param name="in_agari_button">テロップ表示中から元へ戻したいボタン.</param>
		private void reqBackAgariYakuTelopDisp(ActionButton in_agari_button)
		{
			// Each early return keeps the agari telop up: while either agari button is active, or
			// when the given button has been pushed on or off.
			if (isAgariButtonActive())
			{
				//自分の上がり出せるのをやめるなら.
				return;
			}
			else if (isDummyAgariButtonActive())
			{
				//他家の上がりだせるのをやめるなら.
				return;
			}
			else if (in_agari_button.getState() == ActionButton.State.ON_PUSHED)
			{
				//上がりを決定したなら.
				return;
			}
			else if (in_agari_button.getState() == ActionButton.State.OFF_PUSHED)
			{
				//上がり辞退するなら.
				return;
			}

			// Only the BEGIN_STOP view restores a telop, showing the tenpai waits with LOOP_START;
			// any other view restores nothing here.
			if (GameConsole.GetYakuViewType() == YakuTelops.YakuViewType.BEGIN_STOP)
			{
				//BEGIN_STOP の時は便宜的にテンパイ時のテロップを一時表示する機構があるので、ここから抜けさせておく.
				Game.Player.PlayerBase player = DispManager.getRefPlayerBySeat(0);
				if (player != null)
				{
					//リソースが重いのでGarbageCollectionが稼働しないように処理を絞ったStatic系の出し方を行う.
					GameConsole.reqYakuTelop(
						player.norlatecCalcShantenAfterDahai.GetPlMachiYakuTypeTenpai(),
						YakuTelops.YakuViewType.LOOP_START
					);
				}
			}
			return;
		}


		/// <summary>
		/// 上がりエフェクト選択処理をリクエスト.
		/// </summary>
		/// <param name="feedback_func">選択後に実行するフィードバック.</param>
		/// <param name="is_tsumoagari">ツモ上がりかどうか. ロンにしか現行は使わないので、使用時は必ず上書きされたし.</param>
		public void reqAgariButton(GameConsole.ButtonFeedbackDelegate feedback_func = null, bool is_tsumoagari = true)
		{
			//ON要求される場合は大きい方を使うようにする.
			if (!isAgariButtonActive())
			{
				// The kind is chosen only while the button is inactive, so an active button keeps
				// its kind across repeated requests even if the yakuman flag has changed.
				m_agari_button.SetUseAgariButtonKind(m_is_agari_effect_yakuman ? AgariButton.ButtonKind.Yakuman : AgariButton.ButtonKind.Normal);
			}
			reqAgariButtonInner(
				m_agari_button.GetCurrentKindActionButton(),
				feedback_func,
				is_tsumoagari
			);
		}


		/// <summary>
		/// 上がりエフェクト選択処理を元へ戻す処理.
		/// </summary>
		public void reqEraseAgariButton()
		{
			// Works on the button of the current kind, so the kind chosen at request time is the
			// one erased.
			reqEraseAgariButtonInner(m_agari_button.GetCurrentKindActionButton());
		}


		/// <summary>
		/// 上がりエフェクト選択処理が有効かどうか.
		/// </summary>
		/// <returns>上がりエフェクト選択処理が稼働中ならtrue.そうでなければfalse.</returns>
		public bool isAgariButtonActive()
		{
			return isAgariButtonActiveInner(m_agari_button);
		}


		/// <summary>
		/// 上がりエフェクト選択処理をクリア.
		/// </summary>
		public void clearAgariButton()
		{
			// Unlike reqEraseAgariButton, this calls deactivate directly and skips the telop
			// restore.
			if (m_agari_button != null)
			{
				if (m_agari_button.GetCurrentKindActionButton() != null)
				{
					m_agari_button.GetCurrentKindActionButton().deactivate();
				}
			}
		}


		/// <summary>
		/// 他家精算鳴き上がりエフェクト選択処理をリクエスト.
		/// </summary>
		/// <param name="feedback_func">選択後に実行するフィードバック.</param>
		/// <param name="is_tsumoagari">ツモ上がりかどうか. ロンのみ現行は使わないので、使用時は必ず上書きされたし.</param>
		public void reqDummyAgariButton(GameConsole.ButtonFeedbackDelegate feedback_func = null, bool is_tsumoagari = true)
		{
			//ON要求される場合は大きい方を使うようにする.
			if (!isDummyAgariButtonActive())
			{
				// Same kind selection rule as reqAgariButton, applied to the other-seat button.
				m_dummy_agari_button.SetUseAgariButtonKind(m_is_agari_effect_yakuman ? AgariButton.ButtonKind.Yakuman : AgariButton.ButtonKind.Normal);
			}
			reqAgariButtonInner(
				m_dummy_agari_button.GetCurrentKindActionButton(),
				feedback_func,
				is_tsumoagari
			);
		}


		/// <summary>
		/// 他家精算鳴き上がりエフェクト選択処理を元へ戻す処理.
		/// </summary>
		public void reqEraseDummyAgariButton()
		{
			// Erasing the dummy button goes through the same telop restore as the player's own
			// button.
			reqEraseAgariButtonInner(m_dummy_agari_button.GetCurrentKindActionButton());
		}


		/// <summary>
		/// 他家精算鳴き上がりエフェクト選択処理が有効かどうか.
		/// </summary>
		/// <returns>他家精算鳴き上がりエフェクト選択処理が稼働中ならtrue.そうでなければfalse.</returns>
		public bool isDummyAgariButtonActive()
		{
			return isAgariButtonActiveInner(m_dummy_agari_button);
		}


		/// <summary>
		/// 他家精算鳴き上がりエフェクト選択処理をクリア.
		/// </summary>
		public void clearDummyButtons()
		{
			// Direct deactivate, with no telop restore.
			if (m_dummy_agari_button != null)
			{
				if (m_dummy_agari_button.GetCurrentKindActionButton() != null)
				{
					m_dummy_agari_button.GetCurrentKindActionButton().deactivate();
				}
			}
		}


		/// <summary>
		/// 9忘れボタン.
		/// </summary>
		/// <param name="feedback_func">選択後に実行するフィードバック.</param>
		public void req99Button(GameConsole.ButtonFeedbackDelegate feedback_func = null)
		{
			if (m_99_button == null)
			{
				return;
			}
			// The appear log is written only on the first request while the button is inactive.
			if (!m_99_button.isActive())
			{
				//プレイログ書き込み.
				GameConsole.writePlayLog(
					GameConsole.LogCommand.AS_99_APPEAR
				);
			}
			m_99_button.activate();
			m_99_button.setFeedbackFunc(feedback_func);

			//エフェクト効果関数.
			GameConsole.ButtonFeedbackDelegate effect_func = ((bool flag, bool is_touched) =>
			{
				//コンソール無効化.
				GameConsole.forbidConsoleDahai();
			});
			m_99_button.setEffectFunc(effect_func);
		}


		/// <summary>
		/// 9忘れボタンを取り消しする.
		/// </summary>
		public void reqErase99Button()
		{
			if (m_99_button == null)
			{
				return;
			}
			//9忘れやめるなら.
			m_99_button.reqDeactivate();
		}


		/// <summary>
		/// 9忘れボタンが有効かどうか.
		/// </summary>
		/// <returns>9忘れボタンが稼働中ならtrue.そうでなければfalse.</returns>
		public bool is99ButtonActive()
		{
			return ActionButton.isActive(m_99_button);
		}


		/// <summary>
		/// 9忘れボタンをクリアする.
		/// </summary>
		public void clear99Button()
		{
			if (m_99_button != null)
			{
				// Immediate counterpart of reqErase99Button.
				m_99_button.deactivate();
			}
		}


		/// <summary>
		/// ボタンリクエスト.
		/// </summary>
		/// <param name="in_id">ボタン種別.</param>
		/// <param name="feedback_func">選択後に実行するフィードバック.</param>
		public void requestButton(ButtonID in_id, GameConsole.ButtonFeedbackDelegate feedback_func = null)
		{
			// Requests for an empty slot are ignored.
			if (m_as_buttons[(int)in_id] == null)
			{
				return;
			}
			// Requesting any other button while CANCEL sits in ON_PUSHED deactivates CANCEL at
			// once, before the new button is activated.
			if ((in_id != ButtonID.CANCEL) &&
				m_as_buttons[(int)ButtonID.CANCEL].getState() == ActionButton.State.ON_PUSHED)
			{
				m_as_buttons[(int)ButtonID.CANCEL].deactivate();
			}
			m_as_buttons[(int)in_id].activate();
			m_as_buttons[(int)in_id].setFeedbackFunc(feedback_func);

			// ボタン押下時の効果を登録する
			if((in_id == ButtonID.CANCEL) ||
				(in_id == ButtonID.REACH_CANCEL)){
				GameConsole.ButtonFeedbackDelegate effect_func = ((bool flag, bool is_touched) =>
				{
					if (!flag)
					{
						return;
					}
					SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE1);
				});
				m_as_buttons[(int)in_id].setEffectFunc(effect_func);
			}
			else if (in_id == ButtonID.REACH) {
				GameConsole.ButtonFeedbackDelegate effect_func = ((bool flag, bool is_touched) =>
				{
					if (!flag)
					{
						return;
					}
					SoundManager.requestSceneSE(Sound.SoundDefines.GAME_SE_REACH_BUTTON_PUSHED);
				});
				m_as_buttons[(int)in_id].setEffectFunc(effect_func);
			}
		}


		/// <summary>
		/// ボタンを取り消しするリクエスト.
		/// </summary>
		/// <param name="in_id">ボタン種別.</param>
		public void reqEraseButton(ButtonID in_id)
		{
			if (m_as_buttons[(int)in_id] == null)
			{
				return;
			}
			//ボタンやめるなら.
			m_as_buttons[(int)in_id].reqDeactivate();
		}


		/// <summary>
		/// ボタンをアクティブ解除.
		/// </summary>
		/// <param name="in_id">ボタン種別.</param>
		public void deactivateButton(ButtonID in_id)
		{
			if (m_as_buttons[(int)in_id] == null)
			{
				return;
			}
			m_as_buttons[(int)in_id].deactivate();
		}


		/// <summary>
		/// 鳴き手選択ウィンドウにある鳴きボタンをクリア.
		/// </summary>
		public void clearButtonsOnSelectorWindow()
		{
			//全ボタン消す.
			for (int i = 0; i < (int)ButtonID.MAX; ++i)
			{
				if (m_as_buttons[i] == null)
				{
					continue;
				}
				m_as_buttons[i].deactivate();
			}
			//鳴き選択「ウィンドウ」そのものを消す.
			if (m_base_window != null)
			{
				m_base_window.Stop();
			}
		}


		/// <summary>
		/// ボタンアクティブかどうか.
		/// </summary>
		/// <param name="in_id">ボタン種別.</param>
		/// <returns>ボタンがアクティブならtrue.そうでなければfalse.</returns>
		public bool isButtonActive(ButtonID in_id)
		{
			return ActionButton.isActive(m_as_buttons[(int)in_id]);
		}


		/// <summary>
		/// ボタンリスタート処理.
		/// </summary>
		/// <param name="in_id">ボタン種別.</param>
		public void resetButton(ButtonID in_id)
		{
			if (m_as_buttons[(int)in_id] == null)
			{
				return;
			}
			// Restarts the existing button instance instead of creating a new one.
			m_as_buttons[(int)in_id].restart();
		}


		/// <summary>
		/// 鳴き取り消し操作の遠隔操作.
		/// </summary>
		public void remoteCancelNaki()
		{
			//全鳴きボタンがイベントなしならスルー.
			if (!ActionButton.isPushEnable(m_as_buttons[(int)ButtonID.PON]) &&
				!ActionButton.isPushEnable(m_as_buttons[(int)ButtonID.CHI]) &&
				!ActionButton.isPushEnable(m_as_buttons[(int)ButtonID.MINKAN]))
			{
				return;
			}

			//上がりアクティブな場合はスルー.
			if (ActionButton.isActive(m_agari_button.GetCurrentKindActionButton()))
			{
				m_as_buttons[(int)ButtonID.PON].reqDeactivate();
				m_as_buttons[(int)ButtonID.CHI].reqDeactivate();
				m_as_buttons[(int)ButtonID.MINKAN].reqDeactivate();
				return;
			}

			// Cancelling is done by remotely pushing the CANCEL button, so it goes through that
			// button's normal push handling.
			m_as_buttons[(int)ButtonID.CANCEL].remotePush();

			//プレイログ書き込み.
			GameConsole.writePlayLog(
				GameConsole.LogCommand.AS_REMOTE_CANCEL
			);
		}


		/// <summary>
		/// 選択ウィンドウ領域のオフセット指示.
		/// </summary>
		/// <param name="ofs_y">Y軸オフセット.</param>
		public void offsetPosition(float ofs_y)
		{
			if (m_base_window != null)
			{
				// Not cumulative. With a default y of 120, an ofs_y of 30 gives 150, and calling
				// again with 30 still gives 150.
				Vector3 pos = m_default_lpos;
				pos.y += ofs_y;
				m_base_window.transform.localPosition = pos;
			}
		}


		/// <summary>
		/// 選択ウィンドウが開いているかどうか.
		/// </summary>
		/// <returns>ウィンドウが開いているならtrue.そうでなければfalse.</returns>
		public bool isBaseOpen()
		{
			if (m_base_window == null)
			{
				return false;
			}
			// Paused and Playing both count as open; only Stopped counts as closed.
			if (m_base_window.playState == AEU.PlayState.Stopped)
			{
				return false;
			}
			return true;
		}


		/// <summary>
		/// 上がりボタンのアクティブ判定.
		/// </summary>
		/// <returns>上がりボタンがアクティブならtrue.そうでなければfalse.</returns>
		public bool isAgariButtonsActive()
		{
			// Covers the player's own agari button and the 99 button; the dummy agari button is
			// not checked.
			if (ActionButton.isActive(m_agari_button.GetCurrentKindActionButton()))
			{
				return true;
			}
			if (ActionButton.isActive(m_99_button))
			{
				return true;
			}
			return false;
		}


		/// <summary>
		/// リーチボタン点灯中かどうか.
		/// </summary>
		/// <returns>点灯中ならtrue.そうでなければfalse.</returns>
		public bool isReachButtonLighting()
		{
			if(m_as_buttons == null ||
				m_as_buttons[(int)ButtonID.REACH] == null)
			{
				return false;
			}
			if (!m_as_buttons[(int)ButtonID.REACH].isActive())
			{
				return false;
			}
			// Lighting means active and in OFF_LOOP or ON_PUSHED; any other state returns false.
			if ((m_as_buttons[(int)ButtonID.REACH].getState() == ActionButton.State.OFF_LOOP) ||
				(m_as_buttons[(int)ButtonID.REACH].getState() == ActionButton.State.ON_PUSHED))
			{
				return true;
			}
			return false;
		}


		/// <summary>
		/// キー押下を遠隔操作.
		/// </summary>
		/// <param name="in_id">ボタン種別.</param>
		/// <returns>処理できたらtrue.そうでなければfalse.</returns>
		public bool keyPressPush(ButtonID in_id)
		{
			//無効なら無視.
			if (!isButtonActive(in_id))
			{
				return false;
			}
			m_as_buttons[(int)in_id].OnPushKeyboard();
			return true;
		}


		/// <summary>
		/// 変則ボタンの遠隔降下.
		/// </summary>
		/// <param name="in_id">ボタン種別.</param>
		/// <returns>処理できたらtrue.そうでなければfalse.</returns>
		public bool remotePush(ButtonID in_id)
		{
			//無効なら無視.
			if (!isButtonActive(in_id))
			{
				return false;
			}
			m_as_buttons[(int)in_id].remotePush();
			return true;
		}


		/// <summary>
		/// 上がりボタンの遠隔降下.
		/// </summary>
		/// <returns>処理できたらtrue.そうでなければfalse.</returns>
		public bool remotePushAgari()
		{
			//無効なら無視.
			if (!isAgariButtonActive())
			{
				return false;
			}
			m_agari_button.GetCurrentKindActionButton().remotePush();
			//プレイログ書き込み.
			GameConsole.writePlayLog(
				GameConsole.LogCommand.AS_REMOTE_AGARI
			);
			return true;
		}


		/// <summary>
		/// 他家上がりボタンの遠隔降下.
		/// </summary>
		/// <returns>処理できたらtrue.そうでなければfalse.</returns>
		public bool remotePushDummyAgari()
		{
			//無効なら無視.
			if (!isDummyAgariButtonActive())
			{
				return false;
			}
			m_dummy_agari_button.GetCurrentKindActionButton().remotePush();
			//プレイログ書き込み.
			GameConsole.writePlayLog(
				GameConsole.LogCommand.AS_REMOTE_AGARI
			);
			return true;
		}


		/// <summary>
		/// 9忘れボタンの遠隔降下.
		/// </summary>
		/// <returns>処理できたらtrue.そうでなければfalse.</returns>
		public bool remotePush99()
		{
			//無効なら無視.
			if (!is99ButtonActive())
			{
				return false;
			}
			m_99_button.remotePush();
			return true;
		}


		/// <summary>
		/// デフォルトレイアウト決定.
		/// </summary>
		private void decideDefaultLayout()
		{
			//初期化時点での座標を保管しておく.
			m_layout_auth = GameConsole.spawnConsoleParts2D("LAYOUT_BR");
			// If the spawn fails, m_default_lpos stays at its default zero vector. The step still
			// moves to MAIN, so this is not retried.
			if (m_layout_auth == null)
			{
				return;
			}
			DraveBex.AEFunctions.SetAnchorPoint(m_layout_auth.gameObject, AEU.LayoutPivot.BottomRight);
			GameConsole.ConnectToLayoutPivot(m_layout_auth.gameObject, DraveBex.AEScreens.GameConsole, DraveBex.LayoutBase.BOTTOM_RIGHT, DraveBex.LayoutMode.SAFE_AREA);
			// Moves the base window onto the layout's "NAKIBASE__POS" layer within the
			// bottom-right safe-area pivot.
			DraveBex.AEFunctions.SnapToAELayer(
				m_layout_auth,
				"NAKIBASE__POS",
				m_base_window.transform
			);

			// The layout part is disposed and its GameObject destroyed right after use, leaving
			// nothing of it in the scene.
			m_layout_auth.Dispose();
			Object.Destroy(m_layout_auth.gameObject);
			m_layout_auth = null;

			// Recorded after the snap so offsetPosition works relative to the laid-out position.
			m_default_lpos = m_base_window.transform.localPosition;
		}
	}
}
