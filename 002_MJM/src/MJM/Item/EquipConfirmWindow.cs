/*
 * Shows a confirmation window with one push button and, in its medal variant, the price of each
 * medal kind. request builds the base window, the button and a gray mask on the first call,
 * choosing the medal or plain layout then, and later calls keep those objects. Each call sets the
 * type and clears both touch-lock flags. One flag is set by the caller's mode and one by a medal
 * shortfall in setMedalPrice. updateTouchState merges them to lock the button and show the mask.
 */
using System;
using MJM.Design;
using DraveBex;
using AEWidget;
using AEWidget.Footage;
using ObjDisp;
using AEU = DraveBex;

namespace MJM.Item
{
	public class EquipConfirmWindow : IDisposable
	{
		public enum Type{
			DEFAULT,
			DISP_MEDAL,
		};

		private Type m_type;
		private DraveBex.AEPlayer m_base_window;
		private LoopPushPauseMarkerButton m_button;
		private DraveBex.AEPlayer m_button_mask;
		private bool m_forbid_touch_by_mode;
		private bool m_forbid_touch_inner;

		public EquipConfirmWindow()
		{
		}

		public Type WindowType {
			get {
				return m_type;
			}
		}

		public void request( AEWidget.EventHandler in_push_event_handler, Type in_type ){
			m_type = in_type;
			// 状況に合わせて生成
			DraveBex.AEScreens lay = DraveBex.AEScreens.ItemMenu;
			if( m_base_window == null ){
				// ベースのウィンドウ
				if( in_type == Type.DISP_MEDAL ){
					m_base_window = AEItemCreator.CreateAEPlayar( DraveBex.FileSets.MENU.ITEM.CompList.CONFIRM_WINDOW_MEDAL, DraveBex.FileSets.MENU.ITEM.FileSet, lay );
				}else{
					m_base_window = AEItemCreator.CreateAEPlayar( DraveBex.FileSets.MENU.ITEM.CompList.CONFIRM_WINDOW, DraveBex.FileSets.MENU.ITEM.FileSet, lay );
				}
				m_base_window.priority = 52;
				m_base_window.wrapMode = AEU.WrapMode.Loop;
				AEFunctions.ConnectToLayoutPivot( m_base_window.gameObject, lay, DraveBex.LayoutBase.CONTENT_CENTER, LayoutMode.SAFE_AREA );
			}
			if( m_button == null ){
				// 押下ボタン
				AEAuthFileSet af = DraveBex.FileSets.MENU.ITEM.FileSet;
				// The button is snapped to the base window's CONFIRM_BUTTON__POS layer, so
				// m_base_window must already exist at this point.
				m_button = new LoopPushPauseMarkerButton( af, DraveBex.FileSets.MENU.ITEM.CompList.CONFIRM_BUTTON, 53, AEFunctions.GetAEManager(lay) );
				AEFunctions.SnapToAELayer(m_base_window,m_base_window.composition.FindLayerByName("CONFIRM_BUTTON__POS"),m_button.aeItem);
				// This captured local is shared by both listeners of this button. After a push,
				// further pushes are ignored until the push animation ends, so the handler runs at
				// most once per animation.
				bool is_button_anim = false;
				m_button.OnPush.AddEventListener( (object push_sender)=>{
					if( is_button_anim ){
						return;// 既に押されているので無視
					}
					is_button_anim = true;
					in_push_event_handler(push_sender);
				});
				m_button.OnPushAnimEnded.AddEventListener( (object push_sender)=>{
					is_button_anim = false;
				});
			}
            if (m_button_mask == null) {
                m_button_mask = AEItemCreator.CreateAEPlayar(DraveBex.FileSets.MENU.ITEM.CompList.CONFIRM_BUTTON_GRAY, DraveBex.FileSets.MENU.ITEM.FileSet, lay);
                m_button_mask.priority = 54;
                // Paused and clamped, the mask shows one still frame, not an animation.
                m_button_mask.wrapMode = AEU.WrapMode.ClampForever;
                m_button_mask.Pause();
                // Parented to the button so the mask moves with it.
                ObjDispUtil.attachToParent_Origin(m_button_mask.gameObject, m_button.gameObject);
                // Starts hidden; only updateTouchState shows it, when touch is locked.
                m_button_mask.videoActive = false;
            }

			m_forbid_touch_by_mode = false;
			m_forbid_touch_inner = false;
		}

		/**
		  * メダル代金の更新
		  */
		public void setMedalPrice( MedalExchangeShopPrice in_price, MedalExchangeShopPrice in_my_medals ){
			// Plain windows have no price text layers, so they skip this.
			if( m_type != Type.DISP_MEDAL ){
				return;
			}
			setMedalPriceInner( "BRONZ__TEXT", in_price[MedalKind.Bronze], in_my_medals[MedalKind.Bronze] );
			setMedalPriceInner( "SILVER__TEXT", in_price[MedalKind.Silver], in_my_medals[MedalKind.Silver] );
			setMedalPriceInner( "GOLD__TEXT", in_price[MedalKind.Gold], in_my_medals[MedalKind.Gold] );
			// A shortfall locks the button until a later call finds the medals sufficient.
			if( !in_price.Enough(in_my_medals) ){
				m_forbid_touch_inner = true;// メダルが足りない場合はタッチ不能
			}else{
				m_forbid_touch_inner = false;
			}
			updateTouchState();
		}
		/// <summary>
		/// The text turns red only when fewer medals are held than needed. For example, price 5
		/// with 3 held gives red, while 5 held gives white.
		/// </summary>
		private void setMedalPriceInner( string in_layer_name, int in_price, int in_my_medal ){
			if( m_base_window == null ){
				return;
			}
			// A layer that is not found is skipped without error.
			FontFootage ft = m_base_window.FindTextLayer(in_layer_name);
			if( ft != null ){
				ft.Text = in_price.ToString();
				if( in_my_medal < in_price ){
					ft.FontColor = ColorDefines.PriceRed;
				}else{
					ft.FontColor = ColorDefines.PriceWhite;
				}
			}
		}

		public void Dispose()
		{
			if( m_button != null ){
				m_button.Dispose();
				m_button = null;
			}
			if( m_base_window != null ){
				m_base_window.Stop();
				UnityEngine.Object.Destroy(m_base_window.gameObject);
				m_base_window = null;
			}
		}

		/// <summary>
		/// Only the button's animation is paused or resumed; the base window keeps looping.
		/// </summary>
		public void pause(bool in_flag){
			if( in_flag ){
				if( m_button != null ){
					m_button.Pause();
				}
			}else{
				if( m_button != null ){
					m_button.Play();
				}
			}
		}

		/**
		  * モードによるタッチ禁止
		  */
		public void forbidTouchByMode(){
			m_forbid_touch_by_mode = true;
			updateTouchState();
		}

		/**
		  * モードによるタッチ許可
		  */
		public void allowTouchByMode(){
			m_forbid_touch_by_mode = false;
			updateTouchState();
		}

		/// <summary>
		/// Either flag alone locks the button. For example, mode allowed but medals short gives
		/// is_forbid true, so the button is untouchable and the mask is visible.
		/// </summary>
		private void updateTouchState(){
			bool is_forbid = false;
			if( m_forbid_touch_inner || m_forbid_touch_by_mode ){
				is_forbid = true;
			}
			if( m_button != null ){
				m_button.IsTouchable = !is_forbid;
			}
			if( m_button_mask != null ){
				m_button_mask.videoActive = is_forbid;
			}
		}
	}
}
