/*
 * Shows the player's character items as a paged grid of buttons and lets the player pick one to
 * open a character-change dialog. OnInitPage builds the background, back button, page scroll and
 * sort button, then asks for default items. OnUpdate then moves through three flags in a fixed
 * order: all changeable characters loaded, equip and default items loaded, plus-voice list loaded.
 * Only after the last one does it open page 1. changePage asks the ItemListLoader for one page of
 * headers, and OnReceiveHeader makes a button for each unlocked header. When an item finishes
 * loading, its button is either wired at once or first gets plus-character voice data through the
 * parent's shared LoadedVoiceItemDB.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DraveBex;
using MJM;
using MJM.Item;
using MJM.Item.Treasure;
using MJM.Item.Treasure.TreasureDisp;
using Sound;

namespace Menu.Item
{
    public class CharaSelectorPageDisp : MyItemMainWindowBase
    {
        #region private internal class
        /// <summary>
        /// Treasure button that also keeps its slot index, its LoadedItemInfo and whether its plus
        /// voice failed, and can own one pending voice loader.
        /// </summary>
        private class CharaSelectorButton : TreasureDispLegacy
        {
            /// <summary>
            /// Set true by FinalizePlusVoiceCharaButton when the voice data came back as an error
            /// or with an empty request name.
            /// </summary>
            public bool IsLoadFailed = false;
            /// <summary>
            /// Slot index within the current page, used for the content layer slot and the
            /// "PUSHED:n" messages.
            /// </summary>
            public readonly int ButtonID;

            public CharaSelectorButton(int buttonID, ItemHeader itemHeader, bool isDefault, int priority, AEScreens screen) : base(itemHeader, isDefault, priority, screen)
            {
                ButtonID = buttonID;
            }

            /// <summary>
            /// Non-null only while a load is running; RequestLoadVoice uses it to ignore a second
            /// request instead of starting another loader.
            /// </summary>
            private PlusVoiceLoader m_voice_loader = null;

            /// <summary>
            /// A call made while a load is running returns at once and its in_end_func is never
            /// called. On finish, the caller's callback runs first, then the loader is disposed and
            /// the field cleared, so a later request can start a new load.
            /// </summary>
            public void RequestLoadVoice(uint in_item_id, CharaVoiceLoadFinishEventHandler in_end_func)
            {
                if (m_voice_loader != null) return;
                m_voice_loader = new PlusVoiceLoader();
                m_voice_loader.OnLoadFinished += (CharaVoiceLoadFinishEventArgs data) =>
                {
                    in_end_func(data);
                    m_voice_loader.Dispose();
                    m_voice_loader = null;
                };
                m_voice_loader.LoadFromDLResources(in_item_id);
            }

            private LoadedItemInfo m_loaded_item_info = null;

            public LoadedItemInfo LoadedItem
            {
                get { return m_loaded_item_info; }
            }

            public void SetLoadedItemInfo(LoadedItemInfo in_info)
            {
                m_loaded_item_info = in_info;
            }
        }
        #endregion
        #region private member
        private ILocation m_location_interface = null;
        private MyItemInfo m_my_item_info = null;
        private PlayerInfoWindow m_player_window = null;
        /// <summary>
        /// Comes from the parent and is not disposed here, so entries written by this page stay for
        /// later visits.
        /// </summary>
        private LoadedVoiceItemDB m_loaded_voice_item_db = null;
        private ItemListLoader m_loader = null;
        /// <summary>
        /// Keys this page added to the voice DB, kept so OnExitPage can drop the ones still
        /// loading.
        /// </summary>
        private List<string> m_requested_voice_keys = new List<string>();

        /// <summary>
        /// Three flags that OnUpdate sets strictly in order; OnInitPage resets all of them.
        /// </summary>
        bool m_is_default_item_ready = false;
        bool m_is_equip_item_ready = false;
        bool m_is_voice_list_ready = false;
        #endregion
        #region public methods
        public CharaSelectorPageDisp()
        {
        }

        /// <summary>
        /// Must run before OnUpdate. It expects in_location_interface to be a MyItemLocation, since
        /// the last line reads loc.m_item_location without a null check.
        /// </summary>
        public void OnInitPage(ILocation in_location_interface, MenuSequenceManager in_parent, Action requestBackFunc)
        {
            m_location_interface = in_location_interface;
            m_my_item_info = in_parent.myItemInfo;
            m_player_window = in_parent.playerInfoWindow;
            m_loaded_voice_item_db = in_parent.loadedVoiceItemDB;

            RequestBG("LIST_MENU", 1);

            string categoryAuthName = ItemDispUtil.getCategoryAuthName(ItemCategory.Character, true);

            MJM.Item.ItemDispUtil.selectSingleChildLayer(m_bg_auth.composition, "TITLE", categoryAuthName);

            RequestBackButton((object sender) =>
            {
                requestBackFunc();
            });
            SetDirectoryText("MYアイテム", "キャラクター");

			// Reloads the current page only when the page flag is set, then clears it, so a scroll
			// that ends on the same page makes no request.
			AEWidget.EventHandler scrollEndFunc = (object push_sender) =>
			{
            	if (m_is_page_changed) 
                {
					changePage(m_current_page);
                	m_is_page_changed = false;
				}
			};

			InitPageScrollEasy(2,scrollEndFunc);
            RequestCharaSelectorSortButton();

            // Until this loader exists, IsShutDowned reports true, so load callbacks that arrive
            // earlier are ignored.
            m_loader = new ItemListLoader(m_my_item_info, m_location_interface);

            // Cleared again by OnExitPage before the loader is disposed.
            m_my_item_info.setCurrentMainWindow(this);

            m_is_default_item_ready = false;
            m_is_equip_item_ready = false;
            m_is_voice_list_ready = false;

            // Resets the content-load watch before the first changePage starts it again.
            ResetWatchingContentsLoad();

            MyItemLocation loc = m_location_interface as MyItemLocation;
            m_my_item_info.requestDownloadDefaultItems_AllChangeableChara(loc.m_item_location);
        }
        /// <summary>
        /// Order matters: the page unregisters and disposes its loader before the loop edits the
        /// shared voice DB, and Dispose runs last. Entries whose status is Ok or Failed stay in the
        /// DB.
        /// </summary>
        public void OnExitPage()
        {
            m_my_item_info.clearCurrentMainWindow();
            if (m_loader != null) m_loader.OnDispose();            
            // Entries still loading are removed, so the next visit requests the voice again.
            foreach (var key in m_requested_voice_keys)
            {
                if (m_loaded_voice_item_db.GetStatus(key) == VoiceLoadInfo.LoadStatus.Loading)
                {
                    m_loaded_voice_item_db.RemoveLoadedSound(key);
                }
            }
            // The list is created once with the object, so it is cleared here to keep keys from
            // one visit out of the next.
            m_requested_voice_keys.Clear();
            Dispose();
        }
        /// <summary>
        /// At most one stage moves forward per frame. For example: in frame 1 the characters are
        /// loaded, so the first flag is set and equip items are requested unless already loaded. In
        /// a later frame they are loaded, so the voice list load starts. Once it stops loading,
        /// page 1 is requested. Update() runs every frame whatever the stage.
        /// </summary>
        public void OnUpdate()
        {
            if (!m_is_default_item_ready)
            {
                if (m_my_item_info.isAllChangeableCharactersLoaded())
                {
                    m_is_default_item_ready = true;
                    // Skips a second equip download when the earlier call already brought in equip
                    // and default items.
                    if(!m_my_item_info.isEquipAndDefaultItemLoaded())
                    {
                        m_my_item_info.requestDownloadEquipItems();
                    }
                }
            }
            else if(!m_is_equip_item_ready)
            {
                if (m_my_item_info.isEquipAndDefaultItemLoaded())
                {
                    m_is_equip_item_ready = true;
                    AddonSoundVoiceListLoader.LoadVoiceList(AddonSoundInfo.SoundGroup.PLUS_VOICE);
                }
            }
            else if (!m_is_voice_list_ready)
            {
                if(!AddonSoundVoiceListLoader.IsVoiceListLoading(AddonSoundInfo.SoundGroup.PLUS_VOICE))
                {
                    m_is_voice_list_ready = true;
                    // The only place the first page is requested, and it runs once per visit
                    // because the flag then stays true.
                    changePage(1);
                }
            }
            Update();
        }
        /// <summary>
        /// Recalculates the equip state shown on each current button.
        /// </summary>
        public override void recalcStatus()
        {
            refleshEquipIcons();
        }

        /// <summary>
        /// Clears the old buttons and disables sorting, then asks for NUM_OF_CONTENT items from
        /// top_id. With a page size of 10, for example, page 3 gives top_id 20, and any page below
        /// 1 is treated as 1, giving top_id 0.
        /// </summary>
        public override void changePage(int in_page)
        {
            DisableSortButton();
            clearContentsButton();
            // ページ数に基づいて、開始位置を調整する
            if (in_page < 1)
            {
                in_page = 1;
            }
            int top_id = (in_page - 1) * NUM_OF_CONTENT;

            // リクエストを送り、データを取りに行く
            MyItemLocation loc = m_location_interface as MyItemLocation;
            // When the location is not a MyItemLocation, nothing is requested and the page stays
            // empty.
            if (loc != null)
            {
                StartWatchingContentsLoad();
                m_loader.requestLoad(
                    loc.m_item_location,
                    ItemCategory.Character,
                    top_id, NUM_OF_CONTENT,
                    m_sort_type, OnReceiveHeader);
            }
        }
        /// <summary>
        /// out_item_list is assigned first because every return path, the shutdown one included,
        /// must set it. Each LoadedItemInfo added to it carries an OnItemLoaded handler that
        /// finishes its button.
        /// </summary>
        private void OnReceiveHeader(ItemHeader[] in_headers, int in_top_id, int in_total_item_count, out List<LoadedItemInfo> out_item_list)
        {
            out_item_list = new List<LoadedItemInfo>();

            if (IsShutDowned()) return;

            // topIDが0以上で、ヘッダがない場合、最後のページのはず。
            if ((in_top_id != 0) && (in_headers == null || in_headers.Length == 0))
            {
                // A later page that came back empty steps back one page and asks again. If the
                // count reaches 0, changePage clamps it to page 1, whose top_id is 0, so this
                // branch cannot repeat from there.
                m_current_page--;
                changePage(m_current_page);
                return;
            }

            int maxPage = ItemDispUtil.calcMaxPageNumber(in_total_item_count, NUM_OF_CONTENT);
            UpdatePageNumber(m_current_page, maxPage);

            // Stays true when there are no headers or every header was skipped as locked. Then no
            // button will call CheckAllContentsLoadEnd, so OnAllContentsLoadEnd is called
            // directly.
            bool is_loaded_empty = true;

            if (in_headers != null)
            {
                int button_id = 0;
                foreach (var ihead in in_headers)
                {
                    //レイアウト制限
                    if (button_id >= NUM_OF_CONTENT) break;

                    // キャラ解禁日が過ぎていない場合は処理を飛ばす
                    if (!CharaUtil.isUnlockedChara(ihead.CharacterType)) continue;

                    // Locked characters do not use up a button_id, so the buttons stay packed
                    // without gaps.
                    CharaSelectorButton button = createIconButton(button_id, ihead, false);
                    // Buttons cannot be touched until their item load handler wires a touch event.
                    button.IsTouchable = false;
                    var contents_button = addContentsButton<ITreasureDisp>(button);

                    LoadedItemInfo linfo = new LoadedItemInfo(ihead, HoldingAttribute.MY_ITEM);
                    button.SetLoadedItemInfo(linfo);

                    linfo.OnItemLoaded += () =>
                    {
                        // Guards against a load that finishes after the page was left or after a
                        // page change disposed this button.
                        if(IsShutDowned()) return;
                        if (contents_button.IsDisposed) return;

                        if (linfo.m_sample_texture != null) button.SetTexture(linfo.m_sample_texture);

                        // プラスキャラか、声付きかを判断して個別処理に入る
                        bool isPlusChara = linfo.m_header.IsSpCharPlus;
                        uint plUpVoiceID = linfo.m_header.SpCharPlusVoiceID;
                        // A plus character with a nonzero voice id takes the voice path; every
                        // other character is finished at once further down.
                        if (isPlusChara && plUpVoiceID != 0)
                        {

                            string plus_voice_key = m_loaded_voice_item_db.GetPlusVoiceKeyNameStr(plUpVoiceID);
                            var db_status = m_loaded_voice_item_db.GetStatus(plus_voice_key);
                            // A cached Ok entry is reused without loading, and the button is
                            // finished as a success right away.
                            if ( db_status == VoiceLoadInfo.LoadStatus.Ok)
                            {
                                VoiceLoadInfo cache_data;
                                if (m_loaded_voice_item_db.TryGetValue(plus_voice_key, out cache_data))
                                {
                                    FinalizePlusVoiceCharaButton(contents_button, new CharaVoiceLoadFinishEventArgs(false, cache_data.LoadedItem.RequestName, cache_data.LoadedItem.SuffixList), linfo.m_header.SpCharPlusVoiceID);
                                }
                                CheckAllContentsLoadEnd();
                            }
                            else if (db_status == VoiceLoadInfo.LoadStatus.Loading)
                            {
                                // Another request for the same key is in flight; its callback goes
                                // over all current buttons and finishes this one too when the
                                // voice ids match.
                                ; // 処理しない
                            }
                            else // リストに情報がない | エラー
                            {
                                // ロードエラーを一回クリアする
                                if (db_status == VoiceLoadInfo.LoadStatus.Failed)
                                {
                                    // Dropping the failed entry makes this visit try the load
                                    // again instead of keeping the old failure.
                                    m_loaded_voice_item_db.RemoveLoadedSound(plus_voice_key);
                                }

                                // DBにこのアイテムの情報を書き込んでおく
                                // ダウンロード中は処理を送らないようにする
                                m_loaded_voice_item_db.AddLoadedSound(plus_voice_key, new VoiceLoadInfo());
                                // Recorded so OnExitPage can remove the entry if the page closes
                                // before the load finishes.
                                m_requested_voice_keys.Add(plus_voice_key);

                                // プラスキャラで、声付きの場合、ダウンロード処理を発行して、終わる。
                                // 終わったら、本処理を実行する。
                                button.RequestLoadVoice(plUpVoiceID, (in_data) =>
                                {
                                    // Once the page is gone, the result is not written to the DB
                                    // and no button is touched.
                                    if(IsShutDowned()) return;
                                    // エラーの場合は表示をしなくて良い
                                    if (in_data.IsError || String.IsNullOrEmpty(in_data.RequestName))
                                    {
                                        VoiceLoadInfo db_item;
                                        if (m_loaded_voice_item_db.TryGetValue(plus_voice_key, out db_item))
                                        {
                                            // Marking the entry Failed lets the next item with
                                            // this key drop it and retry.
                                            db_item.Status = VoiceLoadInfo.LoadStatus.Failed;
                                        }
                                    }
                                    else
                                    {
                                        // cueがある場合は、挨拶を思い出挨拶に切り替え
                                        if (in_data.SuffixList.Contains(SoundDefines.CV_HELLO_SUFFIX))
                                        {
                                            // Moves the hello suffix to the front, so [a, hello,
                                            // b] becomes [hello, a, b]. The list is changed in
                                            // place, and this same list is stored below and passed
                                            // to the buttons.
                                            in_data.SuffixList.Remove(SoundDefines.CV_HELLO_SUFFIX);
                                            in_data.SuffixList.Insert(0, SoundDefines.CV_HELLO_SUFFIX);
                                        }

                                        VoiceLoadInfo db_item;
                                        if (m_loaded_voice_item_db.TryGetValue(plus_voice_key, out db_item))
                                        {
                                            db_item.Status = VoiceLoadInfo.LoadStatus.Ok;
                                            // この時点の値でよい
                                            db_item.LoadedItem = new VoicePlayRequestInfo(in_data.RequestName, in_data.SuffixList, ihead);
                                        }
                                    }

                                    // Every button on the page is passed, not just this one,
                                    // because buttons with the same voice id waited in the Loading
                                    // branch. FinalizePlusVoiceCharaButton skips buttons that are
                                    // ready or have a different id, and on error the waiting
                                    // buttons are finished as failed.
                                    foreach (var item in getContentsList())
                                    {
                                        FinalizePlusVoiceCharaButton(item
                                                                     , in_data, linfo.m_header.SpCharPlusVoiceID);
                                    }
                                    // Called once per callback, however many buttons were
                                    // finished.
                                    CheckAllContentsLoadEnd();

                                });
                            }
                        }
                        else
                        {
                            // Ordinary characters get their equip state and touch event here and
                            // are marked ready at once.
                            button.EquipState = ItemEquipUtil.calcEquipState_CharacterItem(m_my_item_info, linfo);
                            addCharacterButtonTouchEvent(button, linfo, "PUSHED:" + button_id.ToString());
                            button.IsTouchable = true;

                            contents_button.IsReady = true;
                            CheckAllContentsLoadEnd();
                        }
                    };
                    out_item_list.Add(linfo);

                    is_loaded_empty = false;
                    button_id++;
                }
            }

            if (is_loaded_empty) OnAllContentsLoadEnd();
        }

        /// <summary>
        /// Finishing a button can only happen once, because ready buttons are skipped. A missing
        /// voice shows NOT_DOWNLOADED_YET and a warning on touch, while a good voice gets its equip
        /// state and the plus dialog. Either way the button ends ready and touchable.
        /// </summary>
        private void FinalizePlusVoiceCharaButton(ContentsButton contents_button, CharaVoiceLoadFinishEventArgs in_data, uint in_plus_voice_id)
        {
            if(contents_button.IsDisposed) return;

            var button = contents_button.getContent<ITreasureDisp>() as CharaSelectorButton;
            if (button == null) return;
            var linfo = button.LoadedItem;
            if (linfo == null) return;
            if(contents_button.IsReady) return;
            // Several plus characters can be waiting at once, so only buttons with the same voice
            // id take this result.
            if (linfo.m_header.SpCharPlusVoiceID != in_plus_voice_id) return;


            if (in_data.IsError || String.IsNullOrEmpty(in_data.RequestName))
            {
                button.SetEquipState(EquipStates.NOT_DOWNLOADED_YET);
                button.IsLoadFailed = true;
                addNoDataPlusCharaButtonTouchEvent(button, "PUSHED:" + button.ButtonID.ToString());
            }
            else
            {
                button.EquipState = ItemEquipUtil.calcEquipState_CharacterItem(m_my_item_info, linfo);
                addCharacterPlusButtonTouchEvent(button, linfo, in_data.RequestName, in_data.SuffixList, "PUSHED:" + button.ButtonID.ToString());
            }

            contents_button.IsReady = true;
            button.IsTouchable = true;
        }


        /// <summary>
        /// This page opens no sub window of its own, so there is nothing to close.
        /// </summary>
        public override void closeSubWindow()
        {
            ;
        }

        /// <summary>
        /// Each button is reset to NONE before recalculating, so a slot with no loaded info shows
        /// no equip mark. Loaded info is looked up by the button's position in the contents list.
        /// </summary>
        public void refleshEquipIcons()
        {
            List<ContentsButton> items = getContentsList();
            for (int idx = 0; idx < items.Count; idx++)
            {
                var item = items[idx].getContent<ITreasureDisp>();
                if (item == null) continue;

                item.EquipState = EquipStates.NONE;
                LoadedItemInfo linfo = m_loader.getLoadedItemInfo(idx);
                if (linfo == null) continue;
                item.EquipState = ItemEquipUtil.calcEquipState_CharacterItem(m_my_item_info, linfo);
            }
        }

        #endregion

        #region private auth operation

        /// <summary>
        /// True when the loader is missing or shut down, or the background composition is gone;
        /// async callbacks check this before touching the UI.
        /// </summary>
        private bool IsShutDowned()
        {
            if(m_loader == null || m_loader.IsShutDowned || m_bg_auth == null) 
                return true;

            return false;
        }

        /// <summary>
        /// Attaches the button to the centre content pivot in the safe area and snaps it to the
        /// BASE layer of slot in_content_id.
        /// </summary>
        private CharaSelectorButton createIconButton(int in_content_id, ItemHeader in_header, bool isDefault = false)
        {
            CharaSelectorButton button = new CharaSelectorButton(in_content_id, in_header, isDefault, 10, AEScreens.User);
            AEFunctions.ConnectToLayoutPivot(button.gameObject, AEScreens.User, LayoutBase.CONTENT_CENTER, LayoutMode.SAFE_AREA);
            SnapToContentLayer(in_content_id, button.aeItem, "BASE");
            return button;
        }

        /// <summary>
        /// On push, the single-touch gate and the equip-change lock are checked before the sound
        /// plays. A dialog opens only when the character's equip state is NONE.
        /// </summary>
        private void addCharacterButtonTouchEvent(CharaSelectorButton in_button, LoadedItemInfo in_linfo, string in_push_message = null)
        {

            LoadedItemInfo linfo = in_linfo;
            ItemHeader tmp_header = linfo.m_header;
            in_button.OnPush.AddEventListener((sender) =>
            {
                if (!ItemDispUtil.OnPushSingleTouchButton()) return;

                if (ItemEquipUtil.IsEquipChangeForbidden()) return;

                SoundManager.requestSystemSE(SoundDefines.SYS_SE_BUTTON_TYPE2);

                // A special character opens the dialog only when an avatar texture exists. Other
                // characters need only the NONE state.
                if (tmp_header.CharacterType == CharacterType.Special)
                {
                    Texture2D texture = ItemDispUtil.getItemTextureForAvatar(linfo.m_item_textures);
                    // A special character with no avatar texture opens no dialog.
                    if (texture == null) { }
                    else if (ItemEquipUtil.calcEquipState_CharacterItem(m_my_item_info, linfo) == EquipStates.NONE)
                    {
                        ItemEquipUtil.requestChangeCharacterDialog(m_my_item_info, m_player_window, tmp_header, linfo.m_item_textures);
                    }
                }
                else
                {
                    if (ItemEquipUtil.calcEquipState_CharacterItem(m_my_item_info, linfo) == EquipStates.NONE)
                    {
                        ItemEquipUtil.requestChangeCharacterDialog(m_my_item_info, m_player_window, tmp_header);
                    }
                }
            });
        }

        /// <summary>
        /// Same flow as the ordinary handler, with a shutdown and disposed check first; it passes
        /// the voice prefix and ordered suffix list to the plus dialog.
        /// </summary>
        private void addCharacterPlusButtonTouchEvent(CharaSelectorButton in_button, LoadedItemInfo in_linfo
                                                     , string in_voice_prefix, List<string> in_suffix_list, string in_push_message = null)
        {

            LoadedItemInfo linfo = in_linfo;
            ItemHeader tmp_header = linfo.m_header;

            in_button.OnPush.AddEventListener(
                (sender) =>
                {
                     if(IsShutDowned()) return;
                     if (in_button.IsDisposed) return;

                    if (!ItemDispUtil.OnPushSingleTouchButton()) return;

                    if (ItemEquipUtil.IsEquipChangeForbidden()) return;

                    SoundManager.requestSystemSE(SoundDefines.SYS_SE_BUTTON_TYPE2);

                    if (tmp_header.CharacterType == CharacterType.Special)
                    {
                        Texture2D texture = ItemDispUtil.getItemTextureForAvatar(linfo.m_item_textures);
                        if (texture == null) { }

                        else
                        {
                            var state = ItemEquipUtil.calcEquipState_CharacterItem(m_my_item_info, linfo);
                            // A plus character can reopen its dialog while equipped (CURRENT) as
                            // well as when NONE. Ordinary characters allow NONE only.
                            if (state == EquipStates.NONE || state == EquipStates.CURRENT)
                            {
                                //　ダイアログを生成して表示
                                ItemEquipUtil.requestChangeCharacterPlusDialog(m_my_item_info, m_player_window
                                    , tmp_header, linfo.m_item_textures, in_voice_prefix, in_suffix_list);
                            }
                        }
                    }
                    else
                    {
                        if (ItemEquipUtil.calcEquipState_CharacterItem(m_my_item_info, linfo) == EquipStates.NONE)
                        {
                            ItemEquipUtil.requestChangeCharacterDialog(m_my_item_info, m_player_window, tmp_header);
                        }
                    }
                }
              );

        }

        /// <summary>
        /// Used for plus characters whose voice failed to load. A push only plays the sound and
        /// shows a warning, and never opens a dialog.
        /// </summary>
        private void addNoDataPlusCharaButtonTouchEvent(CharaSelectorButton in_button, string in_push_message = null)
        {

            in_button.OnPush.AddEventListener(
                (sender) =>
                {
                    if(IsShutDowned()) return;
                    if (in_button.IsDisposed) return;

                    if (!ItemDispUtil.OnPushSingleTouchButton()) return;
                    
                    if (ItemEquipUtil.IsEquipChangeForbidden()) return;
                    
                    SoundManager.requestSystemSE(SoundDefines.SYS_SE_BUTTON_TYPE2);

                    ItemDispUtil.requestWarnMessage("このアイテムは現在使用できません", 2f);
                }
              );

        }
        #endregion
    }
}
