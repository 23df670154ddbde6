/*
 * Runs the intro of a training practice page as a per-frame state machine. OnUpdate plays the
 * background telop with a sound and waits for its length. It then draws the challenge text and any
 * sub text into rectangle layers, waits one second, and shows an OK button. Pressing OK moves the
 * page to FINISH and also fires the listener supplied by the caller. When the page data is not a
 * practice page, the constructor returns early and leaves m_page_data null.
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
	 * 意思決定訓練：練習ページ情報の UI 表示クラス
	 */
	class PageDisplay_Practice : TrainingPageDispBase
	{
		//////////////////////////////////////////////////////////////////////
		///                              Data                              ///
		//////////////////////////////////////////////////////////////////////
		// 遷移状況
		enum SeqStep
		{
			INIT,               // 初期化
			INIT_START_TELOP,   // 開始テロップ初期化
			WAIT_START_TELOP,   // 開始テロップ表示待ち
			INIT_DISP_MISSION,  // 指示表示
			WAIT_DISP_MISSION,  // 指示表示中
			WAIT_OK,            // 「OK」押下待ち
			FINISH              // 終了
		};

		SeqStep m_seq_step = SeqStep.INIT; // 遷移状況
		/// <summary>
		/// Countdown in seconds. Each update lowers it by the frame time and clamps it at zero, and
		/// the waiting steps move on once it reaches 0.
		/// </summary>
		Single m_seq_timer = 0; // 経過時間
		TR::PracticePageData m_page_data = null; // ページデータ
		AEWidget.LoopPushMarkerButton m_ok_button = null; // OK ボタン

		// ボタンコールバック
		private AEWidget.EventHandler m_ok_button_listener;

		// 表示時間
		readonly Single MISSION_DISP_TIME = 1;

		// レイヤ名
		readonly string MAIN_TEXT_LAYER_NAME = "MAIN_TXT__POS";
		readonly string SUB_TEXT_LAYER_NAME  = "SUB_TXT__POS";	
		

		//////////////////////////////////////////////////////////////////////
		///                            Functions                           ///
		//////////////////////////////////////////////////////////////////////
		/*
		 * コンストラクタ
		 */
		public PageDisplay_Practice(TR::PageData in_page_data, RichTextSpriteDB in_parts_db, AEWidget.EventHandler in_ok_button_listener)
			: base(in_parts_db)
		{
			// タグ確認
			if (in_page_data.Tag != TU.TrainingDataTag.STEP_PRACTICE)
			{
				// Returns for a page with a non-practice tag before the background or the listener
				// is set up.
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

			// コールバック
			m_ok_button_listener = in_ok_button_listener;

			// 状態の初期化
			m_seq_step  = SeqStep.INIT;
			m_seq_timer = 0;
		}

		/*
		 * 破棄処理
		 */
		public override void Dispose()
		{
			// Only the OK button is owned by this class; the text objects and the back button are
			// released by base.Dispose through OnExit.
			if (m_ok_button != null)
			{
				m_ok_button.Dispose();
				m_ok_button = null;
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
						// INIT only advances the state, so the telop starts on the second update.
						m_seq_step = SeqStep.INIT_START_TELOP;
					}
					break;
				case SeqStep.INIT_START_TELOP: // テロップの初期化
					{
						// SE 再生
						SoundManager.requestSceneSE(Sound.SoundDefines.MENU_SE_TRAINING_CHALLENGE);

						// テロップ再生
						BgAuth.wrapMode = AEU.WrapMode.ClampForever;
						BgAuth.Play();
						// The wait equals the background's end time: an end time of 2 seconds
						// keeps WAIT_START_TELOP for about two seconds of frames.
						m_seq_timer = BgAuth.endTime;

						// 次のステップ
						m_seq_step = SeqStep.WAIT_START_TELOP;
					}
					break;
				case SeqStep.WAIT_START_TELOP: // テロップ表示待ち
					{
						if (m_seq_timer > 0)
						{
							break;
						}
						m_seq_step = SeqStep.INIT_DISP_MISSION;
					}
					break;
				case SeqStep.INIT_DISP_MISSION: // 指示表示初期化
					{
						// 目的表示
						var main_font_style = DispUtil.getFontRenderStyle(UnityEngine.Color.black, 32);
						// The challenge text is a single line drawn centred in black at size 32,
						// with priority 2.
						createTextOnRectLayer(BgAuth, MAIN_TEXT_LAYER_NAME, new System.Collections.Generic.List<string> { m_page_data.ChallengeText },
							main_font_style, UnityEngine.TextAnchor.MiddleCenter, 2);

						// 詳細文章表示（あれば）
						if (m_page_data.SubText.Count > 0)
						{
							var sub_font_style = DispUtil.getFontRenderStyle(UnityEngine.Color.white, 24);
							createTextOnRectLayer(BgAuth, SUB_TEXT_LAYER_NAME, m_page_data.SubText,
								sub_font_style, UnityEngine.TextAnchor.MiddleLeft, 2);
						}

						// 次のステップ
						m_seq_step = SeqStep.WAIT_DISP_MISSION;
						// Starts the one-second pause between the text appearing and the OK
						// button.
						m_seq_timer = MISSION_DISP_TIME;
					}
					break;
				case SeqStep.WAIT_DISP_MISSION: // 指示表示中
					{
						if (m_seq_timer > 0)
						{
							break;
						}

						// OK ボタンを表示
						m_ok_button = createPushButton(DraveBex.FileSets.MENU.TRAINING.FileSet, "BUTTON_OK", "OK__POS");
						m_ok_button.OnPush.AddOnceEventListener((sender) =>
						{
							SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE3);
							m_seq_step = SeqStep.FINISH;
						});
						if (m_ok_button_listener != null)
						{
							// The caller's listener is added after the internal handler, on the
							// same push event.
							m_ok_button.OnPush.AddOnceEventListener(m_ok_button_listener);
						}

						// 次のステップ
						m_seq_step = SeqStep.WAIT_OK;
					}
					break;
				case SeqStep.WAIT_OK: // OK 押下待ち
					{
					}
					// WAIT_OK and FINISH do no work per frame; the step only records how far the
					// page has progressed.
					break;
				case SeqStep.FINISH: // 終了
					{
					}
					break;
			}
		}
	}
}
