/*
 * Runs the menu page that lists the player's voice items and lets one be chosen as the character
 * voice. VoiceSelectorPage is the sequence step: it creates a VoiceSelectorPageDisp on entry,
 * forwards update and exit to it, and finishes once Back stores the previous sequence. The display
 * waits for the SP voice list to finish loading, then requests the equipped items, and only after
 * both does it load page 1. Each page's buttons are built from item headers fetched by
 * ItemListLoader. Each voice's sound is looked up by key in the shared LoadedVoiceItemDB and
 * reused if already loaded, or else loaded per button, with its status kept in the DB. A load
 * result unlocks the matching button by item ID and attaches a push handler that opens the
 * change-voice dialog or shows a warning.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DraveBex;
using AEWidget;
using MJM;
using MJM.Network;
using MJM.Sequence;
using MJM.OfficialInfo;
using MJM.Item;
using MJM.Item.Treasure;
using DLFileList;
using Sound;
using MJM.Item.Treasure.TreasureDisp;
using TreasureDisp = MJM.Item.Treasure.TreasureDisp;

namespace Menu.Item
{
	/// <summary>
	/// Sequence step with no drawing of its own; IsFinish turns true as soon as Back has stored a
	/// non-null sequence in next, which CreateNextSequence then returns.
	/// </summary>
	internal class VoiceSelectorPage : BackableSequenceBase<MenuSequenceManager> {

		private ILocation							itemLocation;
		private VoiceSelectorPageDisp				disp;
		private SequenceBase<MenuSequenceManager>	next;
		private SequenceBase<MenuSequenceManager>	prev;

		/// <summary>
		/// Protected, so pages are built through Create, which wraps them in the menu decorators.
		/// </summary>
		protected VoiceSelectorPage(ILocation iLocation, SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent) : base(parent) {
			this.prev = prev;
			this.itemLocation = iLocation;
		}

		public override void OnEntry() {
			base.OnEntry();

			this.disp = new VoiceSelectorPageDisp();
			// Back is handed over as the back-button callback, so pressing that button finishes
			// this sequence.
			this.disp.OnInitPage(this.itemLocation, parent, Back);
		}

		public override void OnUpdate() {
			base.OnUpdate();

			// disp is only created in OnEntry, so these calls are skipped if they arrive before
			// it.
			if (this.disp != null) {
				this.disp.OnUpdate();
			}
		}

		public override void OnExit() {
			if (this.disp != null) {
				this.disp.OnExitPage();
			}

			base.OnExit();
		}

		public override void OnGUI() {
			base.OnGUI();
		}

		public void Back() {
			// next becomes prev; if prev is null the sequence never reports finished.
			next = CreatePreviousSequence();
		}

		public override SequenceBase<MenuSequenceManager> CreateNextSequence() {
			return next;
		}

		public override bool IsFinish() {
			return next != null;
		}

		public override SequenceBase<MenuSequenceManager> CreatePreviousSequence() {
			return prev;
		}

		/// <summary>
		/// Wraps the page from the inside out: file-list observation restart, updated-addon
		/// download check, main menu button, MyItemMenu tab, and the official info button
		/// outermost. The official info decorator gets a factory that rebuilds this whole chain
		/// with the same arguments.
		/// </summary>
		public static SequenceBase<MenuSequenceManager> Create(ILocation iLocation, SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent) {
			var retval = new VoiceSelectorPage(iLocation, prev, parent);
			var addonCheckDLEnabled = SequenceUtil<MenuSequenceManager>.CreateUpdatedAddonsDownloadDecorator_MyItem(
				new SequenceUtil<MenuSequenceManager>.RestartFileListObservationDecorator(retval, parent),
				prev,
				parent);
			var showAfterUpdateCheck = new MainMenuButtonDecorator(addonCheckDLEnabled, parent);
			var showAfterAddonCheck = new MenuItemTabDecorator<MyItemMenu>(showAfterUpdateCheck, parent);
			return new OfficialInfoButtonDecorator<MenuSequenceManager>(showAfterAddonCheck, () => Create(iLocation, prev, parent), parent);
		}
	}

	public class VoiceSelectorPageDisp : MyItemMainWindowBase
	{
		/// <summary>
		/// Voice item button that remembers its content slot, the item it shows and at most one
		/// pending voice load.
		/// </summary>
		private class VoiceSelectorButton : TreasureDispVoice
		{
			public bool IsLoadFailed = false;
			public readonly int ButtonID;
			private SpVoiceLoader m_voice_loader = null;
			private LoadedItemInfo m_loaded_item_info = default(LoadedItemInfo);

			public VoiceSelectorButton(int buttonID, ItemHeader itemHeader, bool isDefault, int priority, AEScreens screen)
				: base(itemHeader, isDefault, priority, screen)
			{
				ButtonID = buttonID;
			}

			public void RequestLoadVoice(uint in_item_id, CharaVoiceLoadFinishEventHandler in_end_func)
			{
				// A second request is ignored while one is running; the field is cleared in the
				// finish handler, so a later request can start again.
				if (m_voice_loader != null) {
					return;
				}

				m_voice_loader = new SpVoiceLoader();
				// The caller's callback runs before the loader is disposed and released.
				m_voice_loader.OnLoadFinished += (CharaVoiceLoadFinishEventArgs data) => {
					in_end_func(data);
					m_voice_loader.Dispose();
					m_voice_loader = null;
				};
				m_voice_loader.LoadFromDLResources(in_item_id);
			}

			public LoadedItemInfo LoadedItem
			{
				get
				{
					return m_loaded_item_info;
				}
			}

			public void SetLoadedItemInfo(LoadedItemInfo in_info)
			{
				m_loaded_item_info = in_info;
			}
		}

		private ILocation			m_location_interface = null;
		private	MyItemInfo			m_my_item_info = null;
		private PlayerInfoWindow	m_player_window = null;
		private LoadedVoiceItemDB	m_loaded_voice_item_db = null;
		private ItemListLoader		m_loader = null;
		/// <summary>
		/// Keys whose loads this page started; OnExitPage uses them to drop entries that are still
		/// loading.
		/// </summary>
		private List<string>		m_requested_voice_keys = new List<string>();
		/// <summary>
		/// Number of fixed buttons placed before the items on page 1; changePage sets it to 1 for
		/// the default-voice button.
		/// </summary>
		private int					m_nb_system_buttons = 0;
		/// <summary>
		/// This flag and the next gate the startup in OnUpdate: voice list first, then equipped
		/// items.
		/// </summary>
		private	bool				m_is_voice_list_ready = false;
		private	bool				m_is_equip_item_ready = false;

		public VoiceSelectorPageDisp()
		{
		}

		/// <summary>
		/// Must run before OnUpdate. It takes the item info, player window and voice DB from the
		/// parent manager, sets up background, title, back button and paging, and starts the voice
		/// list load that OnUpdate waits for.
		/// </summary>
		public void OnInitPage(ILocation in_location_interface, MenuSequenceManager in_parent, System.Action requestBackFunc)
		{
			this.m_location_interface	= in_location_interface;
			this.m_my_item_info			= in_parent.myItemInfo;
			this.m_player_window		= in_parent.playerInfoWindow;
			this.m_loaded_voice_item_db	= in_parent.loadedVoiceItemDB;

			RequestBG("CATEGORY_MENU", 1);

			var typeAuth = ItemDispUtil.getCategoryAuthName(ItemCategory.Voice, true);
			ItemDispUtil.selectSingleChildLayer(m_bg_auth.composition, "TITLE", typeAuth);

			RequestBackButton(obj =>
				{
					requestBackFunc();
				} );

			SetDirectoryText("MYアイテム", "ボイス", null);

			AEWidget.EventHandler OnPageChange_EventHandler = (object push_sender) =>
			{
				// Reloads only when the base class has flagged a page change, and clears the flag
				// so the same change is not loaded twice.
				if ( m_is_page_changed )
				{
					this.changePage( m_current_page );
					m_is_page_changed	= false;
				}
			};
			InitPageScrollEasy( 2 , OnPageChange_EventHandler );

			m_loader = new ItemListLoader(this.m_my_item_info, this.m_location_interface);
			// Registers this window as current; OnExitPage clears it again.
			m_my_item_info.setCurrentMainWindow(this);

			m_is_voice_list_ready = false;
			m_is_equip_item_ready = false;
			ResetWatchingContentsLoad();

			AddonSoundVoiceListLoader.LoadVoiceList(AddonSoundInfo.SoundGroup.SP_VOICE);
		}

		public void OnExitPage()
		{
			m_my_item_info.clearCurrentMainWindow();
			if (m_loader != null) {
				m_loader.OnDispose();
			}
			// Entries still loading are removed, so the next visit requests the voice again.
			foreach (var key in m_requested_voice_keys) {
				if (m_loaded_voice_item_db.GetStatus(key) == VoiceLoadInfo.LoadStatus.Loading) {
					m_loaded_voice_item_db.RemoveLoadedSound(key);
				}
			}
			m_requested_voice_keys.Clear();
			// Dispose comes last, after the loader and the unfinished voice entries are released.
			Dispose();
		}

		/// <summary>
		/// Called every frame. The first frame on which the voice list is no longer loading
		/// requests the equipped items, and the first frame after they are loaded shows page 1
		/// once. Update runs on every frame either way.
		/// </summary>
		public void OnUpdate()
		{
			if (!m_is_voice_list_ready) {
				if (!AddonSoundVoiceListLoader.IsVoiceListLoading(AddonSoundInfo.SoundGroup.SP_VOICE)) {
					m_is_voice_list_ready = true;
					m_my_item_info.requestDownloadEquipItems();
				}
			} else if (!m_is_equip_item_ready && m_my_item_info.isEquipItemLoaded()) {
				m_is_equip_item_ready = true;
				changePage(1);
			}

			Update();
		}

		override public void recalcStatus()
		{
			refleshEquipIcons();
		}

		/// <summary>
		/// Page 1 reserves one slot for the default button, and later pages shift back by it so no
		/// item is skipped. With NUM_OF_CONTENT of 8: page 1 loads 7 items from offset 0, page 2
		/// loads 8 from offset 7, page 3 loads 8 from offset 15.
		/// </summary>
		override public void changePage(int in_page)
		{
			clearContentsButton();

			// Pages below 1 are treated as page 1.
			in_page = (in_page < 1) ? 1 : in_page;
			int		offset		= (in_page - 1) * NUM_OF_CONTENT;
			int		count		= NUM_OF_CONTENT;

			m_nb_system_buttons	= 1;

			if ( in_page == 1 )
			{
				count		-= m_nb_system_buttons;
			}
			else
			{
				offset		-= m_nb_system_buttons;
			}

			MyItemLocation	my_item_location_interface	= this.m_location_interface as MyItemLocation;
			// Only a MyItemLocation starts a load; for any other location the page stays empty.
			if ( my_item_location_interface != null )
			{
				// Paired with OnAllContentsLoadEnd at the end of OnReceiveHeader.
				StartWatchingContentsLoad();
				this.m_loader.requestLoad(my_item_location_interface.m_item_location, ItemCategory.Voice, offset, count, ItemSort.InsertTimeDesc, OnReceiveHeader);
			}
		}

		/// <summary>
		/// Loader callback for one page of headers. Buttons are built in slot order, and
		/// out_item_list receives their item infos in the same order, which refleshEquipIcons
		/// relies on when it reads the loader by button index.
		/// </summary>
		private void OnReceiveHeader(ItemHeader[] in_headers, int in_top_id, int in_total_item_count, out List<LoadedItemInfo> out_item_list)
		{
			out_item_list = new List<LoadedItemInfo>();

			// After shutdown it returns an empty list and builds no buttons.
			if (this.IsShutDowned())
			{
				return;
			}

			// A page with no headers past the first item means the page no longer exists, for
			// example after items were removed, so it steps back one page and reloads.
			if (in_top_id != 0 && (in_headers == null || in_headers.Length == 0))
			{
				m_current_page--;
				this.changePage(m_current_page);
				return;
			}

			// The default button counts toward the page total, so 15 items need room for 16
			// buttons.
			int nb_all_buttons			= in_total_item_count + m_nb_system_buttons;
			int new_max_page_number		= ItemDispUtil.calcMaxPageNumber(nb_all_buttons, NUM_OF_CONTENT);
			this.UpdatePageNumber(m_current_page, new_max_page_number);

			int button_index = 0;
			// Only page 1 gets the default-voice button, built on a placeholder header with ID 0.
			if (m_current_page == 1)
			{
				// 初期ボイスボタン
				var dummy_data = new System.Collections.BitArray(0);
				ItemHeader dummy_item_header = new ItemHeader(
					0,
					0,
					ItemCategory.Voice,
					"初期ボイス",
					string.Empty,
					ItemRarity.Common,
					string.Empty,
					0,
					0,
					false,
					false,
					0,
					string.Empty,
					dummy_data,
					dummy_data,
					false,
					CharacterType.Street,
					CharaVoiceInfo.DefaultVoiceType.Unknown,
					VoiceItemIconType.Unknown,
					false,
					0,
					0,
					string.Empty,
					TreasureItemType.CustomizeItem
					);

				int button_id_for_push_func = button_index;
				// Marked as default; because its ID is 0, createIconButton sets no voice icon
				// type.
				VoiceSelectorButton				isys	= this.createIconButton(button_index, dummy_item_header, true);
				var voice_names = new List<string>();
				// The default voice needs no loaded data, so it gets an empty prefix and an empty
				// suffix list.
				addVoiceButtonTouchEvent(isys, dummy_item_header, string.Empty, voice_names, ("PUSHED:" + button_id_for_push_func));
				isys.EquipState = ItemEquipUtil.calcEquipState_VoiceItem(m_my_item_info, 0);
				// Touchable at once, unlike item buttons, which wait for their voice load.
				isys.IsTouchable = true;

				ContentsButton cb = this.addContentsButton<TreasureDisp.ITreasureDisp>(isys);
				LoadedItemInfo loaded_item = new LoadedItemInfo(
					dummy_item_header,
					HoldingAttribute.MY_ITEM,
					default(MedalExchangeShopPrice));
				out_item_list.Add(loaded_item);

				button_index++;
			}

			if (in_headers != null)
			{
				for (int header_index = 0; header_index < in_headers.Length; button_index++, header_index++)
				{
					ItemHeader ihead = in_headers[header_index];
					// The slot limit counts the default button too, so page 1 takes at most
					// NUM_OF_CONTENT - 1 headers.
					if (button_index >= NUM_OF_CONTENT)
					{
						break;
					}

					VoiceSelectorButton				isys	= this.createIconButton(button_index, ihead);
					// Stays untouchable until its voice result is applied or its data is found
					// missing.
					isys.IsTouchable	= false;

					ContentsButton cb = this.addContentsButton<TreasureDisp.ITreasureDisp>(isys);
					LoadedItemInfo loaded_item = new LoadedItemInfo(
						ihead,
						HoldingAttribute.MY_ITEM,
						default(MedalExchangeShopPrice));

					
					int button_id_for_push_func = button_index;
					// Set before any load starts so FinalizeSpVoiceCharaButton can match the
					// button by header ID.
					isys.SetLoadedItemInfo(loaded_item);

					string sp_voice_key = m_loaded_voice_item_db.GetSpVoiceKeyNameStr(loaded_item.m_header.ID);
					uint sp_voice_id = loaded_item.m_header.ID; // ALPHAでボイスキャラクターのid != アイテムのIDになるので、必要に応じて使い分ける
					var sp_voice_load_status = m_loaded_voice_item_db.GetStatus(sp_voice_key);
					// Already loaded: the cached request name and suffixes are applied at once.
					if (sp_voice_load_status == VoiceLoadInfo.LoadStatus.Ok) {
						VoiceLoadInfo voice_info;
						if (m_loaded_voice_item_db.TryGetValue(sp_voice_key, out voice_info)) {
							FinalizeSpVoiceCharaButton(cb, new CharaVoiceLoadFinishEventArgs(false, voice_info.LoadedItem.RequestName, voice_info.LoadedItem.SuffixList), loaded_item.m_header.ID);
							out_item_list.Add(loaded_item);
						}
					} else if (sp_voice_load_status == VoiceLoadInfo.LoadStatus.Loading) {
						// Another request is already loading this key. This button is left for
						// that load's callback, which visits every current button. It is still
						// added to out_item_list so the list stays aligned with the buttons.
						out_item_list.Add(loaded_item);
						continue;
					} else {
						if (sp_voice_load_status == VoiceLoadInfo.LoadStatus.Failed) {
							// VoiceManager.Instance から除外
							m_loaded_voice_item_db.RemoveLoadedSound(sp_voice_key);
						}
						// sp_voice_keyのuniqueを保障するためにロード開始時に格納
						m_loaded_voice_item_db.AddLoadedSound(sp_voice_key, new VoiceLoadInfo());

						// No valid asset for this voice means its data is not downloaded: the
						// entry is marked failed and the button only shows a warning.
						AddonSoundAssetInfo asset_info = CharaVoiceLoader.GetValidVoiceInfo(AddonSoundInfo.SoundGroup.SP_VOICE, sp_voice_id);
						if (asset_info == null) {
							isys.SetEquipState(TreasureDisp.EquipStates.NOT_DOWNLOADED_YET);
							isys.IsLoadFailed = true;
							VoiceLoadInfo voice_info;
							if (m_loaded_voice_item_db.TryGetValue(sp_voice_key, out voice_info)) {
								voice_info.Status = VoiceLoadInfo.LoadStatus.Failed;
							}
							addNoDataVoiceButtonTouchEvent(isys, "PUSHED:" + button_id_for_push_func);
							isys.IsTouchable = true;
						} else {
							// Recorded so OnExitPage can remove the entry if the page closes
							// before the load ends.
							m_requested_voice_keys.Add(sp_voice_key);
							isys.RequestLoadVoice(sp_voice_id, (CharaVoiceLoadFinishEventArgs in_data) => {
								// The page may have closed while the load was running.
								if (this.IsShutDowned()) {
									return;
								}

								if (in_data.IsError || string.IsNullOrEmpty(in_data.RequestName)) {
									VoiceLoadInfo voice_info;
									if (m_loaded_voice_item_db.TryGetValue(sp_voice_key, out voice_info)) {
										voice_info.Status = VoiceLoadInfo.LoadStatus.Failed;
									}
								} else {
									// Moves the hello suffix to the front, so ["a", HELLO, "b"]
									// becomes [HELLO, "a", "b"].
									if (in_data.SuffixList.Contains(SoundDefines.CV_HELLO_SUFFIX)) {
										in_data.SuffixList.Remove(SoundDefines.CV_HELLO_SUFFIX);
										in_data.SuffixList.Insert(0, SoundDefines.CV_HELLO_SUFFIX);
									}

									VoiceLoadInfo voice_info;
									if (m_loaded_voice_item_db.TryGetValue(sp_voice_key, out voice_info)) {
										voice_info.Status     = VoiceLoadInfo.LoadStatus.Ok;
										voice_info.LoadedItem = new VoicePlayRequestInfo(in_data.RequestName, in_data.SuffixList, ihead);
									}
								}

								// Every current button is offered the result;
								// FinalizeSpVoiceCharaButton keeps only unready buttons with this
								// item ID, which also serves buttons left waiting in the Loading
								// branch.
								foreach(var contents_button in getContentsList()) {
									FinalizeSpVoiceCharaButton(contents_button, in_data, sp_voice_id);
								}
							});
						}
						// Added in slot order whether the load is pending or the data is missing.
						out_item_list.Add(loaded_item);
					}
				}
			}

			// Ends the load watch started in changePage.
			OnAllContentsLoadEnd();
		}

		/// <summary>
		/// Applies a voice result to one button at most once. It skips disposed slots, non-voice
		/// contents, buttons without item info, buttons already ready and other item IDs.
		/// </summary>
		private void FinalizeSpVoiceCharaButton(ContentsButton contents_button, CharaVoiceLoadFinishEventArgs in_data, uint in_item_id) {
			if (contents_button.IsDisposed) {
				return;
			}

			VoiceSelectorButton button = contents_button.getContent<TreasureDisp.ITreasureDisp>() as VoiceSelectorButton;
			if (button == null) {
				return;
			}

			LoadedItemInfo loaded_item = button.LoadedItem;
			if (loaded_item == null) {
				return;
			}

			if (contents_button.IsReady) {
				return;
			}

			if (loaded_item.m_header.ID != in_item_id) {
				return;
			}

			if (in_data.IsError || string.IsNullOrEmpty(in_data.RequestName)) {
				button.SetEquipState(TreasureDisp.EquipStates.NOT_DOWNLOADED_YET);
				button.IsLoadFailed = true;
				addNoDataVoiceButtonTouchEvent(button, "PUSHED:" + button.ButtonID);
			} else {
				button.EquipState = ItemEquipUtil.calcEquipState_VoiceItem(m_my_item_info, loaded_item.m_header.ID);
				addVoiceButtonTouchEvent(button, loaded_item.m_header, in_data.RequestName, in_data.SuffixList, ("PUSHED:" + button.ButtonID));
			}
			// Marking ready stops later callbacks from adding a second push listener.
			contents_button.IsReady = true;
			button.IsTouchable = true;
		}

		public override void closeSubWindow()
		{
		}

		/// <summary>
		/// Recomputes equip states after an equip change, through recalcStatus. Failed buttons stay
		/// untouchable; the others take their item from the loader by the same index as the button.
		/// </summary>
		public void refleshEquipIcons()
		{
			var	contents_list = getContentsList ();
			for (var index = 0; index < contents_list.Count; index++) {
				TreasureDisp.ITreasureDisp content = contents_list[index].getContent<TreasureDisp.ITreasureDisp>();
				if (content == null) {
					continue;
				}

				VoiceSelectorButton isysdisp = content as VoiceSelectorButton;
				if (isysdisp == null) {
					continue;
				}
				if (isysdisp.IsDisposed) {
					continue;
				}
				if (isysdisp.IsLoadFailed) {
					isysdisp.EquipState		= TreasureDisp.EquipStates.NOT_DOWNLOADED_YET;
					isysdisp.IsTouchable	= false;
				} else {
					isysdisp.EquipState		= TreasureDisp.EquipStates.NONE;
					LoadedItemInfo loaded_item = m_loader.getLoadedItemInfo(index);
					if (loaded_item == null) {
						continue;
					}

					isysdisp.EquipState = ItemEquipUtil.calcEquipState_VoiceItem(m_my_item_info, loaded_item.m_header.ID);
				}
			}
		}
		//----------------------------------------------------------------------
		// Private Function.
		private bool IsShutDowned()
		{
			// The page counts as shut down when the loader is gone or shut down, or the background
			// is gone.
			if (m_loader == null || m_loader.IsShutDowned || this.m_bg_auth == null) {
				return true;
			}

			return false;
		}

		/// <summary>
		/// Creates a button with priority 10, attaches it to the centre layout pivot in the safe
		/// area and snaps it to the BASE layer of slot in_content_id.
		/// </summary>
		VoiceSelectorButton createIconButton(int in_content_id,  ItemHeader in_header, bool isDefault = false)
		{
			VoiceSelectorButton isys = new VoiceSelectorButton(in_content_id, in_header, isDefault, 10, DraveBex.AEScreens.User);
			if (in_header.ID != 0) {
				isys.SetVoiceItemIconType(in_header.VoiceItemIconType);
			}
			DraveBex.AEFunctions.ConnectToLayoutPivot(isys.gameObject, DraveBex.AEScreens.User, DraveBex.LayoutBase.CONTENT_CENTER, DraveBex.LayoutMode.SAFE_AREA);
			SnapToContentLayer(in_content_id, isys.aeItem, "BASE");
			return (isys);
		}

		/// <summary>
		/// Failed buttons are made untouchable and get no listener. On push the checks run in
		/// order: page alive, button alive, single-touch guard, equip change allowed. Then a button
		/// sound plays, and the dialog opens only when the equip state is NONE or CURRENT.
		/// </summary>
		private void addVoiceButtonTouchEvent(VoiceSelectorButton in_button, ItemHeader in_header, string in_voice_prefix, List<string> in_suffix_list, string in_push_message = null) {
			if (in_button.IsLoadFailed) {
				in_button.IsTouchable = false;
				return;
			}

			in_button.OnPush.AddEventListener((object sender) => {
				if (this.IsShutDowned()) {
					return;
				}
				if (in_button.IsDisposed) {
					return;
				}

				if (!ItemDispUtil.OnPushSingleTouchButton()) {
					return; // 連打対策
				}

				if (ItemEquipUtil.IsEquipChangeForbidden()) {
					return;
				}
				SoundManager.requestSystemSE(SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D);

				var tclSate = ItemEquipUtil.calcEquipState_VoiceItem(m_my_item_info, in_header.ID);
				if (tclSate == TreasureDisp.EquipStates.NONE || tclSate == TreasureDisp.EquipStates.CURRENT) {
					ItemEquipUtil.requestChangeVoiceDialog(m_my_item_info, m_player_window, in_header, in_voice_prefix, in_suffix_list);
				}
			});
		}

		/// <summary>
		/// Same guards as the voice handler, but the push only shows a warning message for 2
		/// seconds.
		/// </summary>
		private void addNoDataVoiceButtonTouchEvent(VoiceSelectorButton in_button, string in_push_message = null) {
			in_button.OnPush.AddEventListener((object sender) => {
				if (this.IsShutDowned()) {
					return;
				}
				if (in_button.IsDisposed) {
					return;
				}

				if (!ItemDispUtil.OnPushSingleTouchButton()) {
					return; // 連打対策
				}

				if (ItemEquipUtil.IsEquipChangeForbidden()) {
					return;
				}
				SoundManager.requestSystemSE(SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D);

				ItemDispUtil.requestWarnMessage("このアイテムは現在使用できません", 2f);
			});
		}
	}
}
