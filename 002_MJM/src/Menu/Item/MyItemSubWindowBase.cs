/*
 * Base for item-menu sub windows that owns one base window player and what is attached to it: a
 * one-shot animation the base window is re-snapped to on every Update, an optional fading black
 * screen, and a list of system and close buttons placed on named layers of the base window.
 * createBaseWindow must run first, because SnapToBaseWindow, requestBaseAnimation and both button
 * factories do nothing or return null while no base window exists. A subclass calls Update each
 * frame and Dispose once. Dispose cancels the animation, then disposes the base window, the black
 * screen and every button, in that order.
 */
using System.Linq;
using System.Collections.Generic;
using AEU = DraveBex;

namespace Menu.Item
{
	public class MyItemSubWindowBase
	{
		private class SystemButtonInfo
		{
			public SystemButtonInfo(string in_unique_name, AEWidget.LoopPushPauseMarkerButton in_button, AE.ILayer in_snap_layer, bool in_is_touchable)
			{
				m_unique_name = in_unique_name;
				m_button = in_button;
				m_snap_layer = in_snap_layer;
				m_is_touchable = in_is_touchable;
			}
			public string m_unique_name;
			public AEWidget.LoopPushPauseMarkerButton m_button;
			public AE.ILayer m_snap_layer;
			public bool m_is_touchable;
		}




		/// <summary>
		/// m_root supplies the auth file set used to build buttons; m_parent is only stored here.
		/// </summary>
		public MyItemMainWindowBase m_root;
		public MyItemSubWindowBase m_parent;
		public DraveBex.AEScreens m_ae_screen;
		protected DraveBex.AEPlayer	m_base_auth;
		protected DraveBex.AEPlayer	m_base_anim;
		private AE.ILayer		m_base_snap_layer;
		private List<SystemButtonInfo>	m_button_list;
		private MJM.Item.ItemDispUtil.BlackScreen	m_black_screen;
		private bool m_is_disposed;




		public MyItemSubWindowBase(MyItemMainWindowBase in_root, MyItemSubWindowBase in_parent, DraveBex.AEScreens in_ae_screen)
		{
			m_is_disposed = false;
			m_root = in_root;
			m_parent = in_parent;
			m_ae_screen = in_ae_screen;
			m_button_list = new List<SystemButtonInfo>();
		}




		protected void Update()
		{
			if (m_black_screen != null) {
				m_black_screen.OnUpdate();
			}
			callbackBaseAnimation();
		}




		protected void Dispose()
		{
			// Set first, so isDisposed already returns true while the erase calls below run.
			m_is_disposed = true;
			cancelBaseAnimation();
			eraseBaseWindow();
			eraseBlackScreen();
			eraseSystemButtons();
		}




		protected bool isDisposed()
		{
			return m_is_disposed;
		}




		protected DraveBex.AEPlayer createBaseWindow(string in_auth_name, int in_priority)
		{
			// A second call returns the existing player and ignores the new name and priority. The
			// player loops and is pinned to the content centre of the safe area.
			if (m_base_auth == null) {
				m_base_auth = DraveBex.AEItemCreator.CreateAEPlayar(in_auth_name, DraveBex.FileSets.MENU.ITEM.FileSet, m_ae_screen);
				m_base_auth.priority = in_priority;
				m_base_auth.wrapMode = AEU.WrapMode.Loop;
				DraveBex.AEFunctions.ConnectToLayoutPivot(m_base_auth.gameObject, m_ae_screen, DraveBex.LayoutBase.CONTENT_CENTER, DraveBex.LayoutMode.SAFE_AREA);
			}
			return m_base_auth;
		}




		protected void eraseBaseWindow()
		{
			if (m_base_auth != null) {
				m_base_auth.Dispose();
				m_base_auth = null;
			}
		}




		protected void SnapToBaseWindow(string in_position_layer_name, AEU.SpriteBase in_ae_item)
		{
			// The item is placed at the named layer of the base window; nothing happens before
			// createBaseWindow.
			if (m_base_auth == null) {
				return;
			}
			DraveBex.AEFunctions.SnapToAELayer(m_base_auth, in_position_layer_name, in_ae_item);
		}




		protected DraveBex.AEPlayer requestBaseAnimation(string in_auth_name, string in_snap_layer_name)
		{
			if (m_base_auth == null) {
				return null;
			}
			// Only one base animation exists at a time; any previous one is disposed before the
			// new player is created.
			cancelBaseAnimation();
			m_base_anim = DraveBex.AEItemCreator.CreateAEPlayar(in_auth_name, DraveBex.FileSets.MENU.ITEM.FileSet, m_ae_screen);
			m_base_anim.wrapMode = AEU.WrapMode.Once;
			// The layer is found in the animation's own composition and kept.
			// callbackBaseAnimation uses it to snap the base window to that layer again on every
			// Update while the animation moves it.
			m_base_snap_layer = m_base_anim.composition.FindLayerByName(in_snap_layer_name);
			DraveBex.AEFunctions.SnapToAELayer(m_base_anim, m_base_snap_layer, m_base_auth);
			return m_base_anim;
		}




		private void callbackBaseAnimation()
		{
			// The animation stays referenced until cancelBaseAnimation or Dispose, so the base
			// window keeps following its layer until then.
			if (m_base_anim != null && m_base_auth != null) {
				DraveBex.AEFunctions.SnapToAELayer(m_base_anim, m_base_snap_layer, m_base_auth);
			}
		}




		protected void cancelBaseAnimation()
		{
			if (m_base_anim != null) {
				m_base_anim.Dispose();
				m_base_anim = null;
			}
		}




		protected void requestBlackScreen(UnityEngine.Color in_color, float in_time, int in_priority)
		{
			// The screen is created once and starts clear, so in_priority only counts on the first
			// call. Each call starts a new fade to in_color over in_time.
			if (m_black_screen == null) {
				m_black_screen = new MJM.Item.ItemDispUtil.BlackScreen(UnityEngine.Color.clear, m_ae_screen, in_priority);
			}
			m_black_screen.reqFadeColor(in_color, in_time);
		}




		protected void eraseBlackScreen()
		{
			if (m_black_screen == null) {
				return;
			}
			m_black_screen.OnDispose();
			m_black_screen = null;
		}




		protected AEWidget.LoopPushPauseMarkerButton createSystemButton(string in_auth_name, string in_position_layer_name, int in_priority, bool in_is_touchable = true)
		{
			if (m_base_auth == null) {
				return null;
			}
			// The button is snapped to the named layer of the base window and parented to its
			// transform, so it moves with it. Its entry records the requested touchability for
			// switchSystemButtonsTouchArea.
			var aeButton = new AEWidget.LoopPushPauseMarkerButton(m_root.getItemAuthFileSet(), in_auth_name, in_priority, DraveBex.AEFunctions.GetAEManager(DraveBex.AEScreens.ItemMenu));
			aeButton.IsTouchable = in_is_touchable;
			AE.ILayer layer = m_base_auth.composition.FindLayerByName(in_position_layer_name);
			DraveBex.AEFunctions.SnapToAELayer(m_base_auth, layer, aeButton.aeItem);
			aeButton.transform.parent = m_base_auth.transform;
			SystemButtonInfo info = new SystemButtonInfo(in_auth_name, aeButton, layer, in_is_touchable);
			m_button_list.Add(info);
			return aeButton;
		}




		protected AEWidget.LoopPushPauseMarkerButton createCloseButton(string in_auth_name, string in_position_layer_name, int in_priority, bool in_is_touchable = true)
		{
			if (m_base_auth == null) {
				return null;
			}
			// Same steps as createSystemButton, but the CloseButton also registers itself on the
			// Android back button stack when constructed.
			var aeButton = new CloseButton(m_root.getItemAuthFileSet(), in_auth_name, in_priority, DraveBex.AEFunctions.GetAEManager(DraveBex.AEScreens.ItemMenu));
			aeButton.IsTouchable = in_is_touchable;
			AE.ILayer layer = m_base_auth.composition.FindLayerByName(in_position_layer_name);
			DraveBex.AEFunctions.SnapToAELayer(m_base_auth, layer, aeButton.aeItem);
			aeButton.transform.parent = m_base_auth.transform;
			SystemButtonInfo info = new SystemButtonInfo(in_auth_name, aeButton, layer, in_is_touchable);
			m_button_list.Add(info);
			return aeButton;
		}




		public void pauseSystemButtons()
		{
			if (m_button_list != null) {
				m_button_list.ToList().ForEach(info => info.m_button.Pause());
			}
		}




		public void reactiveSystemButtons()
		{
			if (m_button_list != null) {
				m_button_list.ToList().ForEach(info => info.m_button.Play());
			}
		}




		protected void eraseSystemButtons()
		{
			if (m_button_list != null) {
				m_button_list.ToList().ForEach(info => info.m_button.Dispose());
				m_button_list.Clear();
			}
		}




		protected void eraseSystemButton(string in_auth_name)
		{
			if (m_button_list != null) {
				// Entries are matched by the auth name given at creation. Only the first match is
				// disposed and removed, so later entries with the same name stay.
				for (int iii = 0; iii < m_button_list.Count; iii++) {
					if (m_button_list[iii].m_unique_name != in_auth_name) {
						continue;
					}
					m_button_list[iii].m_button.Dispose();
					m_button_list.RemoveAt(iii);
					break;
				}
			}
		}




		protected void switchSystemButtonsTouchArea(bool in_flag)
		{
			if (m_button_list != null) {
				foreach (SystemButtonInfo button_info in m_button_list) {
					// A button created untouchable stays untouchable whatever in_flag is.
					if (button_info.m_is_touchable == false) {
						button_info.m_button.IsTouchable = false;
						continue;
					}
					button_info.m_button.IsTouchable = in_flag;
				}
			}
		}




		protected class CloseButton : AEWidget.LoopPushPauseMarkerButton, MJM.SystemUI.Android.IAndroidBackButton
		{
			public CloseButton(AEAuthFileSet fileAsset, string compName, int priority, AEAuthScreenManager screen) : base(fileAsset, compName, priority, screen) {
				MJM.SystemUI.Android.BackButtonEventManager.getInstance().pushButton(this); // stack into the android back button stack
			}

			public void onAndroidBackButtonPush() { // force execute OnPush by android back button
				OnPush.Exec(this);
				OnPushAnimEnded.Exec(this);
			}

			/// <summary>
			/// The IsDisposed check keeps a second Dispose from popping the stack again.
			/// </summary>
			public override void Dispose() {
				if(this.IsDisposed == false) {
					base.Dispose();
					MJM.SystemUI.Android.BackButtonEventManager.getInstance().popMatchButton(this); // remove from the back button stack
				}
			}
		}
	}
}
