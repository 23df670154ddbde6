/*
 * Builds the login bonus screen. BonusListWindow runs a coroutine that shows a title composition,
 * lays one ItemPlate per BonusListDispInfo into numbered anchors, waits, applies stamps and then
 * signals completion. ItemPlate assembles a frame, item icons, multiplier digits, a slot number
 * and a stamp animation from AE players, showing either kind-based icons or a texture fetched by
 * URL and SHA-1 through LocalItemDB. Callers poll IsDemoFinished, then call StartWaitingSkip and
 * poll IsFinished; Dispose releases every player and forces both flags true. Draw order comes from
 * ItemPlate.Priority, which must be set again after a stamp is created.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Serialization;
using UnityEngine;
using System.Collections;
using AEWidget;
using AEWidget.Footage;
using MJM;
using MJM.SystemUI;
using MJM.SystemUI.Notification;
using MJM.OfficialInfo;
using MJM.Item;
using MJM.Network;
using ObjDisp;
using DraveBex;
using AEU = DraveBex;
using FileSets = DraveBex.FileSets;

namespace Menu.LoginBonus
{
    /// <summary>
    /// One bonus entry: a frame player with snapped child players for up to two item icons and
    /// their multipliers, an optional separate number frame, and a stamp created on demand; the
    /// plate disposes all of them.
    /// </summary>
    class ItemPlate : IDisposable
    {
        private AEPlayer m_waku_auth = null;
        private AEPlayer m_item_auth_1 = null;
        private AEPlayer m_item_auth_2 = null;
        private AEPlayer m_multiply_auth_1 = null;
        private AEPlayer m_multiply_auth_2 = null;
        private AEPlayer m_stamp_auth = null;
        private AEPlayer m_number_auth = null;
        private AEScreens m_screen = AEScreens.System;
        /// <summary>
        /// Set by reserveNewStamp; the stamp player is built only when requestReservedStamp sees
        /// this flag.
        /// </summary>
        private bool m_is_stamp_requested = false;

        /// <summary>
        /// Builds a frame with one or two kind-based icons. Outside the icon test, multipliers
        /// above 9 become 1, which createMultiplierParts turns into no multiplier part at all; the
        /// test path lets larger values through so the multi-digit layers can be shown.
        /// </summary>
        public ItemPlate(AEScreens in_screen, int in_waku_id, WakuColor in_waku_color, BonusItemKind in_item_kind_1, int in_multiplier_1, BonusItemKind in_item_kind_2 = BonusItemKind.NONE, int in_multiplier_2 = 1, bool is_for_render_icon_test = false)
        {
            if (!is_for_render_icon_test)
            {
                if (9 < in_multiplier_1) { in_multiplier_1 = 1; }
                if (9 < in_multiplier_2) { in_multiplier_2 = 1; }
            }

            m_screen = in_screen;
            m_waku_auth = setupEmptyWaku(in_waku_id, in_waku_color, m_screen);
            m_item_auth_1 = createItemIcon(in_item_kind_1);
            m_item_auth_2 = createItemIcon(in_item_kind_2);
            if (!is_for_render_icon_test && 9 < in_multiplier_1)
            {
            }
            else
            {
                m_multiply_auth_1 = createMultiplierParts(in_multiplier_1);
            }
            if (!is_for_render_icon_test && 9 < in_multiplier_2)
            {
            }
            else
            {
                m_multiply_auth_2 = createMultiplierParts(in_multiplier_2);
            }

            // With two items the 02 anchors place both icons and multipliers side by side; with
            // one, the 01 anchors are used. A NONE first kind leaves the frame empty even if a
            // second kind is given.
            if ((m_item_auth_1 != null))
            {
                if ((m_item_auth_2 != null))
                {
                    AEFunctions.SnapToAELayerPermanent(m_waku_auth, "CONTENTS02_01__POS", m_item_auth_1);
                    if ((m_multiply_auth_1 != null))
                    {
                        AEFunctions.SnapToAELayerPermanent(m_waku_auth, "MULTIPLY02_01__POS", m_multiply_auth_1);
                    }
                    AEFunctions.SnapToAELayerPermanent(m_waku_auth, "CONTENTS02_02__POS", m_item_auth_2);
                    if ((m_multiply_auth_2 != null))
                    {
                        AEFunctions.SnapToAELayerPermanent(m_waku_auth, "MULTIPLY02_02__POS", m_multiply_auth_2);
                    }
                }
                else
                {
                    AEFunctions.SnapToAELayerPermanent(m_waku_auth, "CONTENTS01__POS", m_item_auth_1);
                    if ((m_multiply_auth_1 != null))
                    {
                        AEFunctions.SnapToAELayerPermanent(m_waku_auth, "MULTIPLY01__POS", m_multiply_auth_1);
                    }
                }
            }

            // Applies the layer offsets to every player created so far.
            this.Priority = 0;
        }

        /// <summary>
        /// Builds a plate whose icon is a downloaded texture. The main frame gets id 0, so none of
        /// its number layers show, while a second frame with colour UNKNOWN and its background
        /// hidden shows only the slot number and is parented at the main frame's origin.
        /// </summary>
        public ItemPlate(AEScreens in_screen, int in_waku_id, WakuColor in_waku_color, String in_url, String in_sha1)
        {
            m_screen = in_screen;
            m_waku_auth = setupEmptyWaku(0, in_waku_color, m_screen);
            m_number_auth = setupEmptyWaku(in_waku_id, WakuColor.UNKNOWN, m_screen);
            {
                var tmp_layer = AEFunctions.FindLayer(m_number_auth, "waku_bg");
                if ((tmp_layer != null))
                {
                    tmp_layer.videoActive = false;
                }
                ObjDispUtil.attachToParent_Origin(m_number_auth.gameObject, m_waku_auth.gameObject);
            }

            // The placeholder icon stays until the request's callback swaps in the texture; a null
            // texture keeps the placeholder.
            m_item_auth_1 = createTexturedIcon();
            if ((m_item_auth_1 != null))
            {
                AEFunctions.SnapToAELayerPermanent(m_waku_auth, "CONTENTS01__POS", m_item_auth_1);
            }

            var texture_info = new LocalItemDB.UrlTextureInfo(in_url, in_sha1);
            // The callback reads m_item_auth_1 when it fires, so after Dispose it passes null and
            // overwriteTexturedIconTexture returns without touching anything.
            LocalItemDB.RequestLoginBonusImage(texture_info,
                (LocalItemDB.UrlTextureInfo url, UnityEngine.Texture2D texture) =>
            {
                if (texture != null)
                {
                    this.overwriteTexturedIconTexture(m_item_auth_1, texture);
                }
                return;
            });

            this.Priority = 0;
        }

        public AEPlayer WakuAuth
        {
            get { return m_waku_auth; }
        }

        /// <summary>
        /// Sets draw order from one base value: frame +0, icons +1, multipliers +2, number frame
        /// +3, stamp +4; base 10 puts the stamp at 14, above every other part. Players created
        /// later miss this, so it must be set again once a stamp exists.
        /// </summary>
        public int Priority
        {
            set
            {
                if ((m_waku_auth != null))
                {
                    m_waku_auth.priority = value;
                }
                if ((m_number_auth != null))
                {
                    m_number_auth.priority = value + 3;
                }
                if ((m_item_auth_1 != null))
                {
                    m_item_auth_1.priority = value + 1;
                }
                if ((m_item_auth_2 != null))
                {
                    m_item_auth_2.priority = value + 1;
                }
                if ((m_multiply_auth_1 != null))
                {
                    m_multiply_auth_1.priority = value + 2;
                }
                if ((m_multiply_auth_2 != null))
                {
                    m_multiply_auth_2.priority = value + 2;
                }
                if ((m_stamp_auth != null))
                {
                    m_stamp_auth.priority = value + 4;
                }
            }
        }

        /// <summary>
        /// Shows or hides every part that currently exists; a stamp created afterwards is not
        /// affected by an earlier call.
        /// </summary>
        public void setVisibleFlag(bool in_flag)
        {
            if ((m_waku_auth != null))
            {
                m_waku_auth.videoActive = in_flag;
            }
            if ((m_number_auth != null))
            {
                m_number_auth.videoActive = in_flag;
            }
            if ((m_item_auth_1 != null))
            {
                m_item_auth_1.videoActive = in_flag;
            }
            if ((m_item_auth_2 != null))
            {
                m_item_auth_2.videoActive = in_flag;
            }
            if ((m_multiply_auth_1 != null))
            {
                m_multiply_auth_1.videoActive = in_flag;
            }
            if ((m_multiply_auth_2 != null))
            {
                m_multiply_auth_2.videoActive = in_flag;
            }
            if ((m_stamp_auth != null))
            {
                m_stamp_auth.videoActive = in_flag;
            }
        }

        /// <summary>
        /// Disposes each player once and nulls its field, so a second Dispose does nothing and late
        /// texture callbacks see null.
        /// </summary>
        public void Dispose()
        {
            if ((m_waku_auth != null))
            {
                m_waku_auth.Dispose();
                m_waku_auth = null;
            }
            if ((m_number_auth != null))
            {
                m_number_auth.Dispose();
                m_number_auth = null;
            }
            if ((m_item_auth_1 != null))
            {
                m_item_auth_1.Dispose();
                m_item_auth_1 = null;
            }
            if ((m_item_auth_2 != null))
            {
                m_item_auth_2.Dispose();
                m_item_auth_2 = null;
            }
            if ((m_multiply_auth_1 != null))
            {
                m_multiply_auth_1.Dispose();
                m_multiply_auth_1 = null;
            }
            if ((m_multiply_auth_2 != null))
            {
                m_multiply_auth_2.Dispose();
                m_multiply_auth_2 = null;
            }
            if ((m_stamp_auth != null))
            {
                m_stamp_auth.Dispose();
                m_stamp_auth = null;
            }
        }

        /// <summary>
        /// Creates a looping frame. Among the BLUE, SILVER and GOLD layers only the one matching
        /// the colour stays visible, and among NUM01 to NUM05 only the one equal to the id, so id 3
        /// shows NUM03 while id 0 or any id above 5 hides all of them. Missing layers are skipped.
        /// </summary>
        private AEPlayer setupEmptyWaku(int in_waku_id, WakuColor in_waku_color, AEScreens in_screen)
        {
            AEPlayer tmp_waku_auth = AEItemCreator.CreateAEPlayar(FileSets.MENU.LOGIN_BONUS.CompList.WAKU, m_screen);
            {
                tmp_waku_auth.wrapMode = AEU.WrapMode.Loop;
                tmp_waku_auth.Play();

                WakuColor[] tmp_color_names = new WakuColor[] { LoginBonus.WakuColor.BLUE, LoginBonus.WakuColor.SILVER, LoginBonus.WakuColor.GOLD };
                foreach (var itr in tmp_color_names)
                {
                    var tmp_layer = AEFunctions.FindLayer(tmp_waku_auth, (itr.ToString() + "_WAKU"));
                    if ((tmp_layer == null))
                    {
                        continue;
                    }

                    tmp_layer.videoActive = (in_waku_color == itr);
                }

                for (int i = 0; i < 5; ++i)
                {
                    var tmp_layer = AEFunctions.FindLayer(tmp_waku_auth, "NUM0" + (i + 1));
                    if ((tmp_layer == null))
                    {
                        continue;
                    }
                    tmp_layer.videoActive = ((i + 1) == in_waku_id);
                }
            }

            return tmp_waku_auth;
        }

        /// <summary>
        /// Shows the stamp as already applied: it is created at once and jumped to its end frame,
        /// which ClampForever then holds, so no animation plays.
        /// </summary>
        public void requestPastStamp()
        {
            this.reserveNewStamp();
            this.requestReservedStamp();
            if ((m_stamp_auth != null))
            {
                m_stamp_auth.currentTime = m_stamp_auth.endTime;
            }
        }

        public void reserveNewStamp()
        {
            m_is_stamp_requested = true;
        }

        /// <summary>
        /// Creates the stamp at most once and only after reserveNewStamp; it snaps onto the first
        /// content anchor and plays once, held on its last frame. The caller has to reapply
        /// Priority for it to draw on top.
        /// </summary>
        public void requestReservedStamp()
        {
            if ((m_stamp_auth != null))
            {
                return;
            }
            if (!m_is_stamp_requested)
            {
                return;
            }

            m_stamp_auth = AEItemCreator.CreateAEPlayar(FileSets.MENU.LOGIN_BONUS.CompList.STAMP_EFF, m_screen);
            if ((m_stamp_auth != null))
            {
                m_stamp_auth.wrapMode = AEU.WrapMode.ClampForever;
                AEFunctions.SnapToAELayerPermanent(m_waku_auth, "CONTENTS01__POS", m_stamp_auth);

                m_stamp_auth.Play();
            }
        }

        /// <summary>
        /// NONE yields no icon; any other kind's enum name selects the composition in the login
        /// bonus file set.
        /// </summary>
        private AEPlayer createItemIcon(BonusItemKind in_kind)
        {
            if (in_kind == BonusItemKind.NONE) { return null; }

            AEPlayer tmp_auth = AEItemCreator.CreateAEPlayar(in_kind.ToString(), FileSets.MENU.LOGIN_BONUS.FileSet, m_screen);
            if ((tmp_auth != null))
            {
                tmp_auth.wrapMode = AEU.WrapMode.Loop;
                tmp_auth.Play();
            }
            return tmp_auth;
        }

        /// <summary>
        /// Builds a multiplier graphic only for values from 2 to 199; 1 or less and 200 or more
        /// return null. One of NUM_X, NUM_X0 and NUM_X00 is picked by digit count, all digit layers
        /// are cleared, then the needed ones are shown: 7 shows NUM_7, 25 shows NUM_20 and NUM_5,
        /// 20 shows NUM_20 and NUM_0, and 105 shows NUM_100, NUM_00 and NUM_5, since a zero lower
        /// digit still shows when a higher digit exists.
        /// </summary>
        private AEPlayer createMultiplierParts(int in_multiplier)
        {
            if (in_multiplier > 1)
            {
                if (200 <= in_multiplier)
                {
                    return null;
                }

                AEPlayer tmp_auth = AEItemCreator.CreateAEPlayar("MULTIPLY", FileSets.MENU.LOGIN_BONUS.FileSet, m_screen);
                if ((tmp_auth != null))
                {
                    tmp_auth.wrapMode = AEU.WrapMode.Loop;
                    tmp_auth.Play();
                }

                AEFunctions.SetVisibleLayerSwitch(tmp_auth.composition, "NUM_X", (in_multiplier < 10));
                AEFunctions.SetVisibleLayerSwitch(tmp_auth.composition, "NUM_X0", (10 <= in_multiplier && in_multiplier < 100));
                AEFunctions.SetVisibleLayerSwitch(tmp_auth.composition, "NUM_X00", (100 <= in_multiplier && in_multiplier < 1000));
                for (int i = 0; i <= 9; ++i)
                {
                    AEFunctions.SetVisibleLayerSwitch(tmp_auth.composition, "NUM_" + i, false);
                    AEFunctions.SetVisibleLayerSwitch(tmp_auth.composition, "NUM_" + i + "0", false);
                }
                AEFunctions.SetVisibleLayerSwitch(tmp_auth.composition, "NUM_100", false);

                int per_1 = in_multiplier % 10;
                int per_10 = (in_multiplier / 10) % 10;
                int per_100 = (in_multiplier / 100) % 10;
                if (0 < per_100)
                {
                    AEFunctions.SetVisibleLayerSwitch(tmp_auth.composition, "NUM_" + per_100 + "00", true);
                }
                if (0 < per_10 || 0 < per_100)
                {
                    AEFunctions.SetVisibleLayerSwitch(tmp_auth.composition, "NUM_" + per_10 + "0", true);
                }
                if (0 < per_1 || 0 < per_10 || 0 < per_100)
                {
                    AEFunctions.SetVisibleLayerSwitch(tmp_auth.composition, "NUM_" + per_1, true);
                }

                return tmp_auth;
            }
            return null;
        }

        /// <summary>
        /// Placeholder icon used by the textured constructor until the download arrives.
        /// </summary>
        private AEPlayer createTexturedIcon()
        {
            AEPlayer tmp_auth = AEItemCreator.CreateAEPlayar("HAISIN_ITEM", FileSets.MENU.LOGIN_BONUS.FileSet, m_screen);
            if ((tmp_auth != null))
            {
                tmp_auth.wrapMode = AEU.WrapMode.Loop;
                tmp_auth.Play();
            }
            return tmp_auth;
        }

        /// <summary>
        /// Replaces the footage of the ITEM_BASE layer with the texture. A null texture or player
        /// returns quietly; a missing layer or footage is only logged.
        /// </summary>
        private void overwriteTexturedIconTexture(AEPlayer in_auth, Texture in_texture)
        {
            if (in_texture == null) { return; }
            if (in_auth == null) { return; }
            var tmp_layer = in_auth.composition.FindLayerByName("ITEM_BASE");
            if (tmp_layer == null)
            {
                UnityEngine.Debug.LogError("find layer is failed.");
                return;
            }
            var tmp_footage = TextureFootage.Override(tmp_layer);
            if (tmp_footage == null)
            {
                UnityEngine.Debug.LogError("find footage is failed.");
                return;
            }
            tmp_footage.UpdateTexture(in_texture);
        }
    }

    /// <summary>
    /// Input for one plate: the frame colour, a reward list whose first entry decides the plate
    /// type, and the stamp state. PUSHED shows the stamp already applied, REQUEST stamps it during
    /// the sequence, NONE adds no stamp.
    /// </summary>
    public class BonusListDispInfo
    {
        public enum StampStatus
        {
            NONE,
            PUSHED,
            REQUEST
        }

        public StampStatus stampStatus;
        public WakuColor wakuColor;
        public List<RewardInfoBase> items;

        public BonusListDispInfo(WakuColor in_waku_color, List<RewardInfoBase> in_items, StampStatus in_stamp_status)
        {
            wakuColor = in_waku_color;
            items = in_items;
            stampStatus = in_stamp_status;
        }
    }

    /// <summary>
    /// Runs the login bonus sequence on a global coroutine that the constructor starts.
    /// IsDemoFinished turns true when the automatic part ends, IsFinished when the button from
    /// StartWaitingSkip is pushed or Dispose runs.
    /// </summary>
    class BonusListWindow : IDisposable
    {
        private AEPlayer m_main_auth = null;
        private int m_base_priority = 0;
        private bool m_is_demo_finished = false;
        private bool m_is_finished = false;
        private List<ItemPlate> m_disp_item_list = null;
        private StandAloneSkipButton skipButton = null;

        public BonusListWindow(int in_base_priority, string in_schedule_text, List<BonusListDispInfo> in_bonus_info_list, LocalItemDB.UrlTextureInfo in_base_image_info, bool in_isNewAccount)
        {
            GlobalSceneManager.StartGlobalCoroutine(InnerTask(in_base_priority, in_schedule_text, in_bonus_info_list, in_base_image_info, in_isNewAccount));
        }

        public bool IsDemoFinished
        {
            get { return m_is_demo_finished; }
        }

        public bool IsFinished
        {
            get { return m_is_finished; }
        }

        private IEnumerator InnerTask(int in_base_priority, string in_schedule_text, List<BonusListDispInfo> in_bonus_info_list, LocalItemDB.UrlTextureInfo in_base_image_info, bool in_isNewAccount)
        {
            m_base_priority = in_base_priority;

            m_main_auth = AEItemCreator.CreateAEPlayar(FileSets.MENU.LOGIN_BONUS.CompList.TITLE, AEScreens.ItemMenu);
            m_main_auth.priority = m_base_priority;
            m_main_auth.wrapMode = AEU.WrapMode.Loop;
            // The title stays paused and hidden until the layout, the image wait and the plates
            // are set up, so half-built states are not shown.
            m_main_auth.Pause();
            m_main_auth.videoActive = false;

            bool is_image_decided = false;
            // New accounts use the NEW_BASE layer and hide BASE and the date text; other accounts
            // hide NEW_BASE and may get a downloaded image on BASE.
            if (in_isNewAccount)
            {
                {
                    var tmp_layer = m_main_auth.composition.FindLayerByName("BASE");
                    if (tmp_layer != null)
                    {
                        tmp_layer.videoActive = false;
                    }
                }
                {
                    FontFootage tmp_text = m_main_auth.FindTextLayer("DATE__TEXT");
                    if (tmp_text != null)
                    {
                        tmp_text.Layer.videoActive = false;
                    }
                }
            }
            else
            {
                {
                    var tmp_layer = m_main_auth.composition.FindLayerByName("NEW_BASE");
                    if (tmp_layer != null)
                    {
                        tmp_layer.videoActive = false;
                    }
                }

                // Without both a URL and a SHA-1 no image is requested and BASE keeps its existing
                // footage.
                if (string.IsNullOrEmpty(in_base_image_info.Url) || string.IsNullOrEmpty(in_base_image_info.Sha1))
                {
                    is_image_decided = true;
                }
                else
                {
                    var texture_info = in_base_image_info;
                    // The callback sets is_image_decided even for a null texture, which ends the
                    // wait below. It still applies an image that arrives after the wait has given
                    // up, as long as m_main_auth exists.
                    LocalItemDB.RequestLoginBonusImage(texture_info,
                    (LocalItemDB.UrlTextureInfo info, UnityEngine.Texture2D texture) =>
                    {
                        if (texture != null && m_main_auth != null)
                        {
                            var tmp_layer = m_main_auth.composition.FindLayerByName("BASE");
                            if (tmp_layer == null)
                            {
                                UnityEngine.Debug.LogError("find layer is failed.");
                            }
                            else
                            {
                                var tmp_footage = TextureFootage.Override(tmp_layer);
                                if (tmp_footage == null)
                                {
                                    UnityEngine.Debug.LogError("find footage is failed.");
                                }
                                else
                                {
                                    tmp_footage.UpdateTexture(texture);
                                }
                            }
                        }
                        is_image_decided = true;
                        return;
                    });

                    // Waits frame by frame for the image for at most 2 seconds; the stopwatch is
                    // stopped while checking and restarted before each yield, so 2100 ms elapsed
                    // gives 2.1 and breaks out.
                    var sw = Stopwatch.StartNew();
                    while (!is_image_decided)
                    {
                        sw.Stop();
                        var tmp_time = (0.001f * sw.ElapsedMilliseconds);
                        if (2 <= tmp_time)
                        {
                            break;
                        }
                        sw.Start();
                        yield return new WaitForEndOfFrame();
                    }
                    sw.Stop();
                }

                {
                    FontFootage tmp_text = m_main_auth.FindTextLayer("DATE__TEXT");
                    if (tmp_text != null)
                    {
                        tmp_text.Layer.videoActive = true;

                        // An empty schedule text shows the fixed prefix followed by a dash instead
                        // of the schedule.
                        if (string.IsNullOrEmpty(in_schedule_text))
                        {
                            tmp_text.Text = "有効期間\u3000－";
                        }
                        else
                        {
                            tmp_text.Text = "有効期間\u3000" + in_schedule_text;
                        }
                    }
                }
            }
            m_main_auth.videoActive = true;

            m_disp_item_list = new List<ItemPlate>();
            // cnt advances only for plates actually created, so skipped entries leave no gaps: the
            // third created plate snaps to NUM03__POS and shows slot number 3.
            int cnt = 1;
            foreach (var itr in in_bonus_info_list)
            {
                if (itr == null)
                {
                    continue;
                }

                ItemPlate tmp_plate = null;
                // The first reward decides the kind: a textured reward builds a URL-image plate,
                // otherwise two or one rewards build a kind-based plate with their multipliers.
                // Any other count, or a textured entry that is not an ItemTextured, is skipped.
                if (itr.items[0].infoType == RewardInfoBase.InfoType.TEXTURED)
                {
                    ItemTextured tmp_item = itr.items[0] as ItemTextured;
                    if (tmp_item != null)
                    {
                        tmp_plate = new ItemPlate(AEScreens.ItemMenu, cnt, itr.wakuColor, tmp_item.url, tmp_item.sha1);
                    }
                }
                else if (itr.items.Count == 2)
                {
                    tmp_plate = new ItemPlate(AEScreens.ItemMenu, cnt, itr.wakuColor, itr.items[0].itemKind, itr.items[0].multiplier, itr.items[1].itemKind, itr.items[1].multiplier);
                }
                else if (itr.items.Count == 1)
                {
                    tmp_plate = new ItemPlate(AEScreens.ItemMenu, cnt, itr.wakuColor, itr.items[0].itemKind, itr.items[0].multiplier);
                }
                if (tmp_plate == null)
                {
                    continue;
                }

                AEFunctions.SnapToAELayerPermanent(m_main_auth, "NUM0" + cnt + "__POS", tmp_plate.WakuAuth);

                // PUSHED stamps are applied now in their final state; REQUEST only reserves one
                // for the stamping step after the first wait.
                if (itr.stampStatus == BonusListDispInfo.StampStatus.PUSHED)
                {
                    tmp_plate.requestPastStamp();
                }
                else if (itr.stampStatus == BonusListDispInfo.StampStatus.REQUEST)
                {
                    tmp_plate.reserveNewStamp();
                }

                // Puts each plate one above the title, so with base 5 the frame is at 6 and a
                // stamp would be at 10.
                tmp_plate.Priority = m_base_priority + 1;
                m_disp_item_list.Add(tmp_plate);
                ++cnt;
            }

            bool is_skipped = false;
            // This skip button only shortens the two waits below and is disposed before the demo
            // is marked finished.
            skipButton = new StandAloneSkipButton(m_base_priority, AEFunctions.GetAEManager(AEScreens.System));
            skipButton.OnPushAnimEnded.AddEventListener((object sender) => { is_skipped = true; });

            // 待機時間計測
            {
                // Waits until skipped or for 3 whole seconds; Elapsed.Seconds is the seconds
                // component, which counts from 0 to 59.
                var sw = Stopwatch.StartNew();
                while (!is_skipped)
                {
                    sw.Stop();
                    if (3 <= sw.Elapsed.Seconds)
                    {
                        break;
                    }
                    sw.Start();

                    yield return new WaitForEndOfFrame();
                }
                sw.Stop();
            }

            // Clearing the flag keeps a skip pressed during the first wait from also cutting the
            // second wait short.
            is_skipped = false;
            var tmp_is_stamp_requested = false;
            // Creates every reserved stamp, then reapplies Priority so the new stamp players get
            // the +4 layer. The stamp sound plays once if the list holds any non-null plate.
            foreach (var itr in m_disp_item_list)
            {
                if (itr == null)
                {
                    continue;
                }
                itr.requestReservedStamp();
                tmp_is_stamp_requested = true;
                itr.Priority = m_base_priority + 1;
            }
            if (tmp_is_stamp_requested)
            {
                SoundManager.requestSceneSE(Sound.SoundDefines.MENU_SE_STAMP, SoundManager.SourceCategory.SE_2D);
            }

            // 待機時間計測
            {
                // Second wait, under the same rule, gives the stamps time to play before the demo
                // is marked finished.
                var sw = Stopwatch.StartNew();
                while (!is_skipped)
                {
                    sw.Stop();
                    if (3 <= sw.Elapsed.Seconds)
                    {
                        break;
                    }
                    sw.Start();

                    yield return new WaitForEndOfFrame();
                }
                sw.Stop();
            }
            is_skipped = false;
            if (skipButton != null)
            {
                skipButton.Dispose();
                skipButton = null;
            }

            // After this point StartWaitingSkip finds no button and creates a fresh one.
            m_is_demo_finished = true;
        }

        /// <summary>
        /// If the sequence's skip button still exists, it is disposed and the window finishes at
        /// once; otherwise a new button is created and IsFinished turns true when its push
        /// animation ends. A second call while that button exists therefore also finishes
        /// immediately.
        /// </summary>
        public void StartWaitingSkip()
        {
            if (skipButton != null)
            {
                skipButton.Dispose();
                skipButton = null;
                m_is_finished = true;
                return;
            }
            skipButton = new StandAloneSkipButton(m_base_priority, AEFunctions.GetAEManager(AEScreens.System));
            skipButton.OnPushAnimEnded.AddEventListener((object sender) =>
            {
                m_is_finished = true;
            });
        }

        /// <summary>
        /// Releases the title, every plate and any skip button, then forces both flags true so code
        /// polling them stops waiting.
        /// </summary>
        public void Dispose()
        {
            if ((m_main_auth != null))
            {
                m_main_auth.Dispose();
                m_main_auth = null;
            }

            foreach (var itr in m_disp_item_list)
            {
                if (itr == null)
                {
                    continue;
                }

                itr.Dispose();
            }
            m_disp_item_list.Clear();

            if (skipButton != null)
            {
                skipButton.Dispose();
                skipButton = null;
            }

            m_is_demo_finished = true;
            m_is_finished = true;
        }
    }
}
