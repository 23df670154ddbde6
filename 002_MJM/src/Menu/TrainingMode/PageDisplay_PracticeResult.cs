/*
 * Shows the result page after a practice. The constructor draws the challenge text, starts the
 * result BGM and jumps the background to its last frame. OnUpdate then waits one second and plays
 * a success or failure telop chosen from the training mode state. After waiting for the telop's
 * length minus an offset, it shows an OK button. Pressing OK calls the end callback given to the
 * constructor and switches back to the training BGM. The telop is kept in a field so that Dispose
 * can release it.
 */
using System;
using AEWidget.Impl;
using FontRender;
using MJM.RichText;
using TR = Training;
using TU = Training.Util;
using AEU = DraveBex;

namespace Menu.TrainingMode
{
	/*
	 * 意思決定訓練：練習結果ページ情報の UI 表示クラス
	 */
	class PageDisplay_PracticeResult : TrainingPageDispBase
	{
		//////////////////////////////////////////////////////////////////////
		///                             Define                             ///
		//////////////////////////////////////////////////////////////////////
		public delegate void PracticeEndFunc();


		//////////////////////////////////////////////////////////////////////
		///                              Data                              ///
		//////////////////////////////////////////////////////////////////////
		// 遷移状況
		enum SeqStep
		{
			INIT,             // 初期化
			INIT_MAIN_TELOP,  // メインテロップの初期化
			WAIT_MAIN_TELOP,  // メインテロップ表示待ち
			WAIT_OK,          // 「OK」押下待ち
			FINISH            // 終了
		};

		SeqStep m_seq_step = SeqStep.INIT; // 遷移状況
		Single m_seq_timer = 0; // 経過時間
		TR::PracticePageData m_page_data = null; // ページデータ
		DraveBex.AEPlayer m_main_telop_demo_auth = null; // Success か Try かのテロップ（常駐）
		AEWidget.LoopPushMarkerButton m_ok_button = null; // OK ボタン
		PracticeEndFunc m_end_func = null; // 終了時の処理

		// 表示時間
		readonly Single WAIT_BEFORE_MAIN_TELOP = 1;
		/// <summary>
		/// Negative offsets end the wait before the telop finishes: 3 seconds early on success, 1.5
		/// seconds early on failure.
		/// </summary>
		readonly Single WAIT_AFTER_MAIN_TELOP_OFFSET_SUCCESS =-3;
		readonly Single WAIT_AFTER_MAIN_TELOP_OFFSET_FAILED = -1.5f;

		// レイヤ名
		readonly string MAIN_TEXT_LAYER_NAME = "MAIN_TXT__POS";


		//////////////////////////////////////////////////////////////////////
		///                            Functions                           ///
		//////////////////////////////////////////////////////////////////////
		/*
		 * コンストラクタ
		 */
		public PageDisplay_PracticeResult(TR::PageData in_page_data, RichTextSpriteDB in_parts_db, PracticeEndFunc in_end_func)
			: base(in_parts_db)
		{
			// タグ確認
			if (in_page_data.Tag != TU.TrainingDataTag.STEP_PRACTICE)
			{
				// Returns for a page with a non-practice tag before any drawing, BGM or timer
				// setup takes place.
				return;
			}

			// 型変換
			m_page_data = in_page_data as TR::PracticePageData;
			if (m_page_data == null)
			{
				return;
			}

			// 背景を作成
			this.RequestBG(DraveBex.FileSets.MENU.TRAINING.FileSet, "VS_MENU");

			// 目的表示
			{
				var main_font_style = DispUtil.getFontRenderStyle(UnityEngine.Color.black, 32);
				// Holds the same cast as m_page_data, which is already known to be non-null here.
				TR::PracticePageData tmp_data = in_page_data as TR::PracticePageData;
				createTextOnRectLayer(BgAuth, MAIN_TEXT_LAYER_NAME, new System.Collections.Generic.List<string> { tmp_data.ChallengeText },
					main_font_style, UnityEngine.TextAnchor.MiddleCenter, 2);
			}

			// BGM を再生
			TU.requestResultBGM();

			// 背景の初期化
			this.BgAuth.wrapMode = AEU.WrapMode.ClampForever;
			// Seeking to endTime with ClampForever shows the background's final frame at once
			// instead of replaying its intro.
			this.BgAuth.Seek(BgAuth.endTime);
			this.BgAuth.Play();

			// コールバック
			m_end_func = in_end_func;

			// 状態の初期化
			m_seq_step  = SeqStep.INIT;
			// The timer starts at WAIT_BEFORE_MAIN_TELOP, so INIT holds for one second before the
			// telop begins.
			m_seq_timer = WAIT_BEFORE_MAIN_TELOP;
		}
		
		/*
		 * 破棄処理
		 */
		public override void Dispose()
		{
			// Releases the OK button and the telop before base.Dispose clears the text objects and
			// the back button.
			if (m_ok_button != null)
			{
				m_ok_button.Dispose();
				m_ok_button = null;
			}
			if (m_main_telop_demo_auth != null)
			{
				m_main_telop_demo_auth.Dispose();
				m_main_telop_demo_auth = null;
			}

			base.Dispose();
		}

		/*
		 * 更新
		 */
		public override void OnUpdate()
		{
			// 基底
			base.OnUpdate();

			// 経過時間
			m_seq_timer = UnityEngine.Mathf.Max(0f, m_seq_timer - UnityEngine.Time.deltaTime);

			// 状態遷移
			switch (m_seq_step)
			{
				case SeqStep.INIT: // 初期化
					{
						if (m_seq_timer > 0)
						{
							break;
						}
						m_seq_step = SeqStep.INIT_MAIN_TELOP;
					}
					break;
				case SeqStep.INIT_MAIN_TELOP: // テロップの初期化
					{
						DraveBex.AEPlayer main_telop;
						if (MJM.TrainingMode.TrainingMode.IsTrainingSuccess())
						{
							// SE 再生
							SoundManager.requestSceneSE(Sound.SoundDefines.MENU_SE_TRAINING_ACHIEVE);
						
							main_telop = DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.MENU.TRAINING.CompList.VS_SUCCESS, DraveBex.AEScreens.User);
							// A success telop ending at 5 seconds gives a 2-second wait; one
							// shorter than 3 seconds clamps to 0, and the button appears on the
							// next update.
							m_seq_timer = UnityEngine.Mathf.Max(0f, main_telop.endTime + WAIT_AFTER_MAIN_TELOP_OFFSET_SUCCESS);
						}
						else
						{
							// SE 再生はなし

							main_telop = DraveBex.AEItemCreator.CreateAEPlayar(DraveBex.FileSets.MENU.TRAINING.CompList.VS_FAIL, DraveBex.AEScreens.User);
							// A failure telop ending at 4 seconds gives a 2.5-second wait before
							// the OK button appears.
							m_seq_timer = UnityEngine.Mathf.Max(0f, main_telop.endTime + WAIT_AFTER_MAIN_TELOP_OFFSET_FAILED);
						}
						// Priority 7 places the telop above the challenge text, which is drawn at
						// priority 2.
						main_telop.priority = 7;
						main_telop.wrapMode = AEU.WrapMode.ClampForever;
						main_telop.Play();
						m_main_telop_demo_auth = main_telop;

						// 次のステップ
						m_seq_step = SeqStep.WAIT_MAIN_TELOP;
					}
					break;
				case SeqStep.WAIT_MAIN_TELOP: // テロップ表示待ち
					{
						if (m_seq_timer > 0)
						{
							break;
						}

						// OK ボタンを表示
						m_ok_button = createPushButton(DraveBex.FileSets.MENU.TRAINING.FileSet, "BUTTON_OK", "OK__POS");
						// The step stays at WAIT_OK after the push; completion is signalled only
						// through m_end_func.
						m_ok_button.OnPush.AddOnceEventListener((sender) =>
						{
							// SE 再生
							SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE3);

							if (m_end_func != null)
							{
								m_end_func();
							}
							// Runs after the callback, so the training BGM resumes once the result
							// page has been handled.
							TU.requestTrainingBGM();
						});

						// 次のステップ
						m_seq_step = SeqStep.WAIT_OK;
					}
					break;
				case SeqStep.WAIT_OK: // OK 押下待ち
					{
					}
					break;
				case SeqStep.FINISH: // 終了
					{
					}
					break;
			}
		}
	}
}
