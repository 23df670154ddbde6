/*
 * Base for training-menu sequences that share a chapter list, which is either handed in or loaded
 * asynchronously. loadChapterData empties the list and runs a global coroutine that reports the
 * list and error flag to a callback. OnExit stops a load that is still running.
 */
namespace Menu.TrainingMode {
using System.Collections;
using System.Collections.Generic;

using MJM.Sequence;

internal class TrainingModeMenuSequenceBase : SequenceBase<MenuSequenceManager> {
	protected delegate void OnLoadChapterEnded(List<Training.ChapterData> in_chapter_data_list, bool in_is_error);

	private IEnumerator m_load_chapter_task = null;

	protected TrainingModeMenuSequenceBase(MenuSequenceManager parent, List<Training.ChapterData> in_chapter_data_list = null) : base(parent) {
		if(in_chapter_data_list != null) {
			m_chapter_data_list = in_chapter_data_list;
		}
	}

	/// <summary>
	/// Initialized before the constructor body runs, so the constructor can replace it with the
	/// caller's list; that list is shared, not copied, and loadChapterData clears it.
	/// </summary>
	private List<Training.ChapterData> m_chapter_data_list = new List<Training.ChapterData>();
	protected List<Training.ChapterData> ChapterDataList {
		get {
			return m_chapter_data_list;
		}
	}

	protected void loadChapterData(OnLoadChapterEnded in_func) {
		m_chapter_data_list.Clear();
		m_load_chapter_task = loadChapterTask(in_func);
		GlobalSceneManager.StartGlobalCoroutine(m_load_chapter_task);
	}

	private IEnumerator loadChapterTask(OnLoadChapterEnded in_func) {
		using(var loader = new Training.ChapterDataLoader()) {
			loader.LoadFromResources(GlobalTrainingStatus.BookMark.ChapterDataRootDir);
			// Polls once per frame until the loader finishes or fails; on failure the callback
			// gets the emptied list.
			while(!loader.IsLoaded && !loader.IsError) {
				yield return new UnityEngine.WaitForEndOfFrame();
			}
			if(!loader.IsError) {
				m_chapter_data_list.AddRange(loader.LoadedData);
			}
			if(in_func != null) {
				in_func(m_chapter_data_list, loader.IsError);
			}
		}
		// Clearing the handle keeps OnExit from stopping a coroutine that has already finished.
		m_load_chapter_task = null;
	}

	public override void OnExit() {
		base.OnExit();
		if(m_load_chapter_task != null) {
			GlobalSceneManager.StopGlobalCoroutine(m_load_chapter_task);
			m_load_chapter_task = null;
		}
	}

	public override bool IsFinish() {
		// 継承先でオーバーライドすることが前提
		return false;
	}

	public override SequenceBase<MenuSequenceManager> CreateNextSequence() {
		// 継承先でオーバーライドすることが前提
		return null;
	}
}
}
