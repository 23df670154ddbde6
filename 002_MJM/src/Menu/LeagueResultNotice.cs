/*
 * Plays the league promotion, demotion or no-change animation over a half-transparent full-screen
 * touch mask when the player returns to the menu, then reports the end. The constructor stores the
 * result, builds the mask, starts loading the CLASS_UP file set if it is not loaded yet, and
 * starts InnerTask as a global coroutine. InnerTask waits for the load, plays the animation with
 * its sound effects, waits for playback to stop, then calls the end handler and sets IsFinished.
 * Dispose releases the mask, the animation player and the loaded file set; the class never calls
 * Dispose itself.
 */
using UnityEngine;

using MJM;
using MJM.SystemUI;
using AEU = DraveBex;

namespace Menu {
	/// <summary>
	/// メニュー復帰時の段位戦の昇降格ノーティス
	/// </summary>
	public class LeagueResultNotice : System.IDisposable {

		public delegate void LeagueResultNoticeEndHandler();

		private PlayerLeagueResult m_result;
		private bool m_is_sanma;
		private LeagueResultNoticeEndHandler m_end_delegate;
		private TouchableRectSprite m_touch_mask;
		private DraveBex.AEPlayer m_main_auth;

		private bool m_is_finished;

		int m_base_priority;
		int m_mask_priority;


		public LeagueResultNotice(int in_base_priority, int in_mask_priority, PlayerLeagueResult in_result, bool in_is_sanma, LeagueResultNoticeEndHandler in_end_delegate = null) {
			m_base_priority = in_base_priority;
			m_mask_priority = in_mask_priority;
			m_result = in_result;
			m_is_sanma = in_is_sanma;
			m_is_finished = false;

			if (in_end_delegate != null) {
				m_end_delegate += in_end_delegate;
			}

			m_touch_mask = new TouchableRectSprite("LeagueResultNotice.touchMask", new Rect(0,0,Screen.width,Screen.height), m_mask_priority, new Color(0,0,0,0.5f), DraveBex.AEFunctions.GetAEManager(DraveBex.AEScreens.ItemMenu));

			if( !DraveBex.FileSets.MENU.CLASS_UP.IsLoaded ) {
				// ローディングパネルで先読みしていない場合（選択メニューから退避していない場合）ロードする
				DraveBex.FileSets.MENU.CLASS_UP.Load(true);
			}

			GlobalSceneManager.StartGlobalCoroutine(InnerTask());
		}

		public bool IsFinished {
			get { 
				return m_is_finished;
			}
		}

		/// <summary>
		/// AE関連の致命的なエラーが原因でノーティスを中断する場合があるのは、
		/// 状況的におおよそ問題ないと考えて、チェック漏れは許容とする
		/// </summary>
		/// <returns>The task.</returns>
		System.Collections.IEnumerator InnerTask() {

			// Loops once per frame while the set is loading. If the set is neither loaded nor
			// loading, the load has failed: the animation is skipped and the end handler still
			// runs.
			while (!DraveBex.FileSets.MENU.CLASS_UP.IsLoaded) {
				if( !DraveBex.FileSets.MENU.CLASS_UP.IsLoading ) {
					// ロードに失敗した
					break;
				}
				// ロード中
                yield return new WaitForEndOfFrame();
			}

			if (DraveBex.FileSets.MENU.CLASS_UP.IsLoaded == true) {
				// AE生成
				if (m_result.Result == PlayerLeagueResult.ResultType.UP) {
					m_main_auth = DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.MENU.CLASS_UP.CompList.CLASS_UP, DraveBex.AEScreens.ItemMenu);
				} else if (m_result.Result == PlayerLeagueResult.ResultType.DOWN) {
					m_main_auth = DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.MENU.CLASS_UP.CompList.CLASS_DOWN, DraveBex.AEScreens.ItemMenu);
				} else {
					m_main_auth = DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.MENU.CLASS_UP.CompList.CLASS_EVEN, DraveBex.AEScreens.ItemMenu);
				}

				// Once wrap mode makes the composition play a single time; the wait loop further
				// down relies on playback ending.
				m_main_auth.priority = m_base_priority;
				m_main_auth.wrapMode = AEU.WrapMode.Once;

				m_main_auth.Play();

				{
					// Only one of the 4MA and 3MA layers is shown, chosen by m_is_sanma; a layer
					// that is not found is skipped.
					AE.ILayer layer_four_mahjong = DraveBex.AEFunctions.FindLayer(m_main_auth, "4MA");
					if (layer_four_mahjong != null) {
						layer_four_mahjong.videoActive = !m_is_sanma;
					}
				}
				{
					AE.ILayer layer_three_mahjong = DraveBex.AEFunctions.FindLayer(m_main_auth, "3MA");
					if (layer_three_mahjong != null) {
						layer_three_mahjong.videoActive = m_is_sanma;
					}
				}
				{
					// The texture for the grade after the result replaces the image on the
					// LEAGUE__POS layer; when no texture is found, the layer is left as authored.
					Texture new_grade = LeagueUtil.GetLeagueGradeTexture(m_result.AfterGrade);
					if (new_grade != null) {
						AE.ILayer layer_grade = DraveBex.AEFunctions.FindLayer(m_main_auth, "LEAGUE__POS");

						m_main_auth.OverrideLayer(layer_grade, new_grade);
						layer_grade.videoActive = true;
					}
				}

				// UP plays the jingle, waits 1.1 seconds, then plays the class-up sound. DOWN
				// plays its sound at once. Any other result plays the jingle, waits 1.0 second,
				// then plays the keep sound.
				if (m_result.Result == PlayerLeagueResult.ResultType.UP) {
					// SE
					SoundManager.requestSceneSE(Sound.SoundDefines.LEAGUE_NOTICE_SE_JINGLE, SoundManager.SourceCategory.SE_2D, false, 0.5f);
					// 昇格の場合はおめでとうの間を取る
					yield return new WaitForSeconds(1.1f);
					SoundManager.requestSceneSE(Sound.SoundDefines.LEAGUE_NOTICE_SE_CLASSUP, SoundManager.SourceCategory.SE_2D);
				} else if (m_result.Result == PlayerLeagueResult.ResultType.DOWN) {
					// SE
					SoundManager.requestSceneSE(Sound.SoundDefines.LEAGUE_NOTICE_SE_CLASSDOWN, SoundManager.SourceCategory.SE_2D, false, 0.5f);
				} else {
					// SE
					SoundManager.requestSceneSE(Sound.SoundDefines.LEAGUE_NOTICE_SE_JINGLE, SoundManager.SourceCategory.SE_2D, false, 0.5f);
					yield return new WaitForSeconds(1.0f);
					SoundManager.requestSceneSE(Sound.SoundDefines.LEAGUE_NOTICE_SE_KEEP, SoundManager.SourceCategory.SE_2D);
				}

				while (m_main_auth != null && m_main_auth.playState == AEU.PlayState.Playing) {
					yield return new WaitForEndOfFrame();
				}
			}

			// Reached on both the played path and the failed-load path, so the handler runs and
			// IsFinished becomes true either way.
			if (m_end_delegate != null) {
				m_end_delegate();
			}

			m_is_finished = true;
			yield break;
		}

		public void Dispose() {
			if (m_touch_mask != null) {
				m_touch_mask.Dispose();
				m_touch_mask = null;
			}

			if (m_main_auth != null) {
				m_main_auth.Dispose();
				m_main_auth = null;
			}

			if( DraveBex.FileSets.MENU.CLASS_UP.IsLoaded ) {
				// アンロード
				DraveBex.FileSets.MENU.CLASS_UP.Unload();
			}
		}
	}
}
