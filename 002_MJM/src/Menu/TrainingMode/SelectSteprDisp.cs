/*
 * Shows one training chapter's steps as paged selector buttons. SetChapterList finds the chapter
 * by number, sets the title and page count, and opens the bookmarked step's page. OnScrollBarMoved
 * rebuilds that page's buttons with achievement stars. Picking a step stores it as the bookmark
 * and sets the next sequence to the training main menu.
 */
namespace Menu.TrainingMode {
using System.Collections.Generic;

using UnityEngine;

internal class SelectSteprDisp : TrainingSelectorDispBase {
	private Training.ChapterData m_current_chapter = null;
	private MenuSequenceManager m_manager = null;
	private AEWidget.LoopPushMarkerButton m_back_button;
	private List<Training.ChapterData> m_chapter_data_list = new List<Training.ChapterData>();

	public SelectSteprDisp(MenuSequenceManager in_manager) : base(in_manager) {
		m_manager = in_manager;
		createScrollBar(OnScrollBarMoved);

		setTitleText(string.Empty);
		m_back_button = createPushButton(DraveBex.FileSets.MENU.TRAINING.FileSet, "BUTTON_BACK", "BASE/BUTTON_BACK__POS");
		// This listener only requests the back sound effect; any other reaction is left to code
		// that reaches the button through BackButton.
		m_back_button.OnPush.AddOnceEventListener((sender) => {
			requestBackButtonSE();
		});
	}

	public AEWidget.LoopPushMarkerButton BackButton {
	    get { return m_back_button; }
	}


    public void SetChapterList(List<Training.ChapterData> in_list, int in_chapter_num) {
		m_chapter_data_list = in_list;

		foreach(var chapter_data in m_chapter_data_list) {
			if(chapter_data.m_chapter_num == in_chapter_num) {
				m_current_chapter = chapter_data;
				break;
			}
		}
		// No chapter has the requested number, so the next sequence returns to chapter selection
		// and no title, count or buttons are set.
		if(m_current_chapter == null) {
			m_next_sequence = TrainingModeMenu_SelectChapter.Create(m_manager, m_chapter_data_list);
			return;
		}
		var title = m_current_chapter.m_chapter_title.Replace("\n", string.Empty);
		setTitleText(string.Format("第{0}章 {1} {2}", m_current_chapter.m_chapter_num, title, m_current_chapter.m_desc));
		setNumOfAllContnets(m_current_chapter.m_step_list.Count);
		// Bookmark steps are 1-based, so subtracting one gives the zero-based content index whose
		// page opens first; any result below 2 falls back to page 1.
		int in_page_num = getPageNumFromContentsID(GlobalTrainingStatus.BookMark.Step - 1);
		if(in_page_num > 1) {
		} else {
			in_page_num = 1;
		}
		MoveScrollBarForPage(in_page_num);
		OnScrollBarMoved(in_page_num);
	}

	public override void OnExit() {
		// Disposes once and clears the field, so a repeated OnExit skips this before the base
		// cleanup.
		if(m_back_button != null) {
			m_back_button.Dispose();
			m_back_button = null;
		}
		base.OnExit();
	}

	private void OnScrollBarMoved(int in_page_num) {
		clearButtons();
		if(m_current_chapter == null) {
			return;
		}
		// Pages are 1-based, so page 3 starts at content index 2 × NUM_OF_CONTENTS; the loop stops
		// early on a last, partly filled page.
		int content_id = (in_page_num - 1) * NUM_OF_CONTENTS;
		for(int i = 0; i < NUM_OF_CONTENTS; ++i) {
			if(content_id + i >= m_current_chapter.m_step_list.Count) {
				break;
			}
			var step_data = m_current_chapter.m_step_list[content_id + i];
			var step_btn_name = string.Concat("Step", step_data.m_step_num);
			var sel_btn = new TrainingModeSelectorButton(step_btn_name);
			addContentsButtons(i, sel_btn);
			sel_btn.SetText(new List<string>() { step_data.m_step_title });

			var stat = GlobalTrainingStatus.Achievement.GetStatus(step_data.m_chapter_num, step_data.m_step_num);
			if(stat == Custom.Data.AchieveStatus.AchieveStat.GOLD) {
				var gold_layer = sel_btn.FindLayerByName("GOLD_STAR");
				if(gold_layer != null) {
				    gold_layer.videoActive = true;
				}
			} else if(stat == Custom.Data.AchieveStatus.AchieveStat.SILVER) {
				var silver_layer = sel_btn.FindLayerByName("SILVER_STAR");
				if(silver_layer != null) {
				    silver_layer.videoActive = true;
				}
			}

			// Touch on the content buttons is disabled on push, and the sequence change waits for
			// the push animation to end; step_data is declared inside the loop, so each closure
			// keeps its own step.
			sel_btn.OnPush.AddOnceEventListener((sender) => {
				disableContentsButtonTouch();
				requestMoveInSE();
			});
			sel_btn.OnPushAnimEnded.AddOnceEventListener((sender) => {
				GlobalTrainingStatus.BookMark = new Custom.Data.TrainingBookmark(step_data.m_chapter_num, step_data.m_step_num);
				m_next_sequence = TrainingModeMenu_Main.Create(m_manager, m_chapter_data_list, step_data.m_chapter_num, step_data.m_step_num);
			});
		}
	}
}
}
