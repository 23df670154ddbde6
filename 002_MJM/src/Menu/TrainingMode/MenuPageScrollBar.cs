/*
 * Wraps a PageScrollBar and keeps a 1-based current page derived from the knob position. Create
 * builds the bar only once, SetMaxPage updates the page count, and remoteMoveNob needs Create to
 * have run first.
 */
using UnityEngine;
using AEWidget;


namespace Menu.TrainingMode
{
	internal class MenuPageScrollBar:System.IDisposable
	{

		private PageScrollBar m_page_scroll_bar;

		private int m_current_page = 1;
		private int m_max_page = 1;

		public MenuPageScrollBar()
		{
		}

		public int CurrentPage{get{return m_current_page;}}

		public int MaxPage{get{ return m_max_page;}}

		public void Dispose()
		{
			if(m_page_scroll_bar != null){
				m_page_scroll_bar.Dispose();
			}
		}

		public void SetMaxPage(int in_max)
		{
				m_max_page = in_max;

				if(m_page_scroll_bar != null){
					m_page_scroll_bar.ReacalcScrollBarNobStat(in_max);
				}
		}

		public  void Create(int in_height,Vector2 in_offset,int in_base_priority,EventHandler in_release_delegate)
		{
			EventHandler calc_current = ((object push_sender)=>{

				float ratio = m_page_scroll_bar.getSlideRatio();

				// The ratio maps onto pages and is clamped. With 4 pages, a ratio of 0.6 gives 2 +
				// 1 = 3, and a ratio of 1.0 gives 5, which is clamped to 4.
				int page = Mathf.Clamp((int)( m_max_page * ratio ) + 1 ,1,m_max_page);

				m_current_page = page;

				return;
			});

			if(m_page_scroll_bar == null){
				m_page_scroll_bar = 
					new PageScrollBar(DraveBex.AEScreens.User,in_height,in_height,in_base_priority,in_base_priority+1,"Texture/GUI/SCROLLBAR_BASE","Texture/GUI/SCROLLBAR_NOB");

				// The bar is attached to the safe-area content pivot, shifted by the offset scaled
				// to the resolution, and then put back under its original parent.
				if(m_page_scroll_bar.aeItem != null && m_page_scroll_bar.Transform != null){

					float scale = MJM.ScreenUtil.getResolutionScale();

					Transform parent = m_page_scroll_bar.Transform.parent;

					DraveBex.AEFunctions.ConnectToLayoutPivot(m_page_scroll_bar.aeItem.gameObject,DraveBex.AEScreens.User,DraveBex.LayoutBase.CONTENT_CENTER,DraveBex.LayoutMode.SAFE_AREA);

					m_page_scroll_bar.Transform.Translate( Mathf.Ceil(in_offset.x * scale), Mathf.Ceil(in_offset.y * scale) , 0f);

					m_page_scroll_bar.Transform.parent = parent;
				}

				// calc_current is added to the release event before in_release_delegate, which
				// reads CurrentPage.
				m_page_scroll_bar.AddMoveEventListener(calc_current);
				m_page_scroll_bar.AddReleaseEventListener(calc_current);
				m_page_scroll_bar.AddReleaseEventListener(in_release_delegate);
			}
		}

		public void remoteMoveNob(int in_page)
		{
			m_page_scroll_bar.remoteMoveNob(in_page);
		}
	}
}
