/*
 * The shared base for training selection screens. It pages entries NUM_OF_CONTENTS at a time with
 * a scroll bar and snaps buttons onto numbered layers of the SELECT_MENU background. The
 * constructor creates that background before any title or button code reads BgAuth. All buttons
 * share one list that clearButtons disposes.
 */
using System.Collections.Generic;
using AEWidget;
using AEWidget.Impl;
using FontRender;
using UnityEngine;
using MJM.RichText;
using MJM.OfficialInfo;
using MJM;
using AEU = DraveBex;
using AE=AE;

using DraveBex.FileManage;
using DraveBex.SpriteDB;

namespace Menu
{
	namespace	TrainingMode
	{
	
	/// <summary>
	/// トレーニングモードの選択画面の共通処理
	/// </summary>
		internal class TrainingSelectorDispBase:MenuDispBase
		{


			protected readonly int NUM_OF_CONTENTS = 3;

			private MenuPageScrollBar m_scroll_bar;
			protected List< LoopPushMarkerButton> m_button_list = new List<LoopPushMarkerButton>();

			private int m_current_page = -1;

			protected delegate void OnNewPageScrollBarMoved(int in_page_num);


			public TrainingSelectorDispBase(MenuSequenceManager in_manager)
			{
				createMainMenuButton(in_manager);

				RequestBG(DraveBex.FileSets.MENU.TRAINING.FileSet,"SELECT_MENU");
				
				toggleTrainingModeTitle(false);
				setTitleText(string.Empty);
			}

			public void toggleTrainingModeTitle(bool is_visible)
			{
	
				var player = DraveBex.AEFunctions.FindLayer(BgAuth,"TRAINING_MODE");

				if(player != null){
					player.videoActive = is_visible;
				}
			}

			public void setTitleText(string in_text)
			{
				var name_layers = BgAuth.FindTextLayer("MIDASHI__TEXT");
				
				if(name_layers != null){
					name_layers.Text = DispUtil.removeLineFeed(in_text);
				}
			}

			protected void createScrollBar(OnNewPageScrollBarMoved in_func)
			{

				if(m_scroll_bar != null){
					return;
				}

				m_scroll_bar = new MenuPageScrollBar();


				m_scroll_bar.Create(400,new Vector2(434f,155f),8,			   
										(object sender)=>{
			
											// The callback fires only when the page actually
											// changes. Setting m_current_page to -1 makes the next
											// release notify even if the page is the same.
											if(in_func != null && m_scroll_bar.CurrentPage != m_current_page){
												m_current_page = m_scroll_bar.CurrentPage;
												in_func(m_scroll_bar.CurrentPage);
			
											}
		
											return;
								});

				m_scroll_bar.SetMaxPage(1);

									
				m_current_page = -1;
			}


			protected void setNumOfAllContnets(int in_num)
			{
				
				// Page count rounds up, so 7 entries give 6 / 3 + 1 = 3 pages and 3 entries give 1
				// page. An empty list also gives 1, because -1 / 3 truncates to 0.
				int max_in_page = (in_num - 1) / NUM_OF_CONTENTS + 1;

				if(m_scroll_bar != null){
					m_scroll_bar.SetMaxPage(max_in_page);
					m_current_page = -1;
					
				}
			}

			protected int getPageNumFromContentsID(int in_id)
			{
				// Ids are 0-based: ids 0 to 2 are on page 1, and id 3 starts page 2.
				return in_id / NUM_OF_CONTENTS + 1;
			}


			protected void MoveScrollBarForPage(int in_page)
			{
				m_scroll_bar.remoteMoveNob(in_page);
			}

			protected void addContentsButtons(int in_id,TrainingModeSelectorButton in_button)
			{
				// An id of 0 snaps to SELECT_BUTTON_WIDE1__POS, so layer numbers are one higher
				// than ids.
				DraveBex.AEFunctions.SnapToAELayer(BgAuth,"SELECT_BUTTON_WIDE" + (in_id + 1).ToString() + "__POS",in_button.aeItem);
				m_button_list.Add(in_button);
			}

			
			protected void addTopMenuButtons(int in_id,LoopPushMarkerButton in_button)
			{
				
				DraveBex.AEFunctions.SnapToAELayer(BgAuth,"MENU_BUTTON" + (in_id + 1).ToString() + "__POS",in_button.aeItem);
				m_button_list.Add(in_button);
			}

			protected void disableContentsButtonTouch()
			{
				
				foreach(var button in m_button_list){
					button.IsTouchable = false;
				}
			}


			protected void clearButtons()
			{
				
				foreach(var button in m_button_list){
					button.Dispose();
				}

				m_button_list.Clear();
			}

			public override void OnExit()
			{
				if(m_scroll_bar != null){
					m_scroll_bar.Dispose();
					m_scroll_bar = null;
				}

				// The scroll bar and buttons are disposed before base.OnExit releases the
				// background they were snapped to.
				clearButtons();

				base.OnExit();
			}
		}
	}
}
