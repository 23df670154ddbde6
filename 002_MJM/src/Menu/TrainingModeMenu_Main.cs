/*
 * The sequence for the training main screen. Create wraps it in an official-info button decorator
 * and a decorator that loads the training AE file set. OnEntry records the visit, builds the
 * display and starts a coroutine that loads the rich-text parts. When that finishes, the chapter
 * list is loaded and handed to the display together with the starting chapter, step and page. A
 * chapter-load error routes to the main menu. Each update copies the display's next sequence, and
 * IsFinish turns true once it is set.
 */
using UnityEngine;
using MJM.Sequence;

using MJM;
using MJM.RichText;
using MJM.OfficialInfo;
using DraveBex;
using DraveBex.FileManage;
using Global;
using FileSets = DraveBex.FileSets;

namespace Menu
{
	namespace TrainingMode
	{
		internal class TrainingModeMenu_Main : SequenceBase<MenuSequenceManager>
		{

			private SequenceBase<MenuSequenceManager> next;

			private TrainingMainDisp disp;


			private int m_chapter_num;
			private int m_step_num;
			private int m_init_page_num;

			/// <summary>
			/// This empty database is replaced by the loader's database once loadPartsTask
			/// finishes.
			/// </summary>
			private RichTextSpriteDB m_parts_db = new RichTextSpriteDB();

			protected RichTextSpriteDB TextPartsDB{get{return m_parts_db;}}



			protected delegate void OnLoadPartsEnded(RichTextSpriteDB in_parts_db,bool in_is_error);

			private TrainingModeMenu_Main(MenuSequenceManager parent,
				int in_chapter_num,
				int in_step_num,
				int in_page_num) : base(parent)
			{
						
				m_chapter_num = in_chapter_num;
				m_step_num = in_step_num;
				m_init_page_num = in_page_num;
				
			}

			public override bool IsFinish()
			{
				return next != null;
			}


			public override SequenceBase<MenuSequenceManager> CreateNextSequence()
			{
				return next;
			}

			public static SequenceBase<MenuSequenceManager> Create(MenuSequenceManager parent
			, int in_chapter_num
			, int in_step_num
			, int in_page_num)
			{

				
				SequenceBase<MenuSequenceManager> ret = new TrainingModeMenu_Main(parent,
                        in_chapter_num,
                        in_step_num,
                        in_page_num);


				SequenceBase<MenuSequenceManager> decorated = new OfficialInfoButtonDecorator<MenuSequenceManager>(ret, parent);


				System.Collections.Generic.List<AEFileSetManager> mgrs
				= new System.Collections.Generic.List<AEFileSetManager>();

				mgrs.Add(FileSets.MENU.TRAINING.Manager);

				return new LoadAEFileDecorator<MenuSequenceManager>(decorated,mgrs,parent);


			}
	
			public override void OnEntry()
			{
				base.OnEntry();
				
				GlobalSequenceRecorder.write(GlobalTrainingStatus.CurrentTrainingBook.ToString() +"_CHAPTER" + m_chapter_num + "_STEP"+m_step_num);

				disp = new TrainingMainDisp(parent);
				


				loadPartsData(LoadPartsEndFunc);

			}


			private void LoadPartsEndFunc(RichTextSpriteDB in_parts_db,bool in_is_error)
			{
				if(in_is_error){
					
					if(next == null){
					next = Training.Util.ExitToMainMenu(parent);
					}
				}
				else{
					disp.SetPartsDB(m_parts_db);

					GlobalTrainingStatus.LoadChapterData(LoadChapterEndFunc);
				}
			}

			private void LoadChapterEndFunc(System.Collections.Generic.List<Training.ChapterData> in_chapter_data_list,bool in_is_error)
			{
				if(in_is_error){
					
					if(next == null){
						next = Training.Util.ExitToMainMenu(parent);
					}
				}
				else{
					disp.SetChapterList(in_chapter_data_list,m_chapter_num,m_step_num,m_init_page_num);
				}

			}


			public override void OnUpdate()
			{
				base.OnUpdate();
				
				if(disp != null){
					disp.OnUpdate();
					// next is copied from the display every frame, so the sequence finishes as
					// soon as the display names a next sequence.
					next = disp.NextSequence;
				}
			}

			public override void OnGUI()
			{
				base.OnGUI();

				
				if(disp != null){
					disp.OnGUI();
				}

			}

			System.Collections.IEnumerator m_load_parts_task;


			public override void OnExit()
			{

				// A load still in progress is stopped first, so its callback does not touch a
				// display that is being exited.
				if(m_load_parts_task != null){
					GlobalSceneManager.StopGlobalCoroutine(m_load_parts_task);
					m_load_parts_task = null;
				}
		
				base.OnExit();

				if(disp != null){
					disp.OnExit();
				}
			}

			protected void loadPartsData(OnLoadPartsEnded in_func)
			{
				m_load_parts_task = loadPartsTask(in_func);

				GlobalSceneManager.StartGlobalCoroutine(m_load_parts_task);
			}


			private System.Collections.IEnumerator loadPartsTask(OnLoadPartsEnded in_func)
			{
				using (MJM.RichText.PaiIconPartsDB_Spawner loader =
					new MJM.RichText.PaiIconPartsDB_Spawner()) {
					
					// Waits frame by frame until the icon loader is ready. The using block
					// disposes the loader only after the callback has run.
					while (!loader.IsReady) {
						yield return new WaitForEndOfFrame();
					}

					m_parts_db = loader.GetIconSpriteDB();
					
	
					DispUtil.addTrainingImagesToDB(m_parts_db);

					if(in_func != null){
						in_func(m_parts_db,false);
					}

				}

				// The handle is cleared so that OnExit does not try to stop a coroutine that has
				// already finished.
				m_load_parts_task = null;
			}
	
		}
	}
}
