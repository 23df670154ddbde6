/*
 * Shows a login-bonus sequence: a full-screen dimming mask, then a bonus list window, then one
 * reward popup for each granted item, then the list window again until it is closed. The sequence
 * runs as a global coroutine started from the constructor. Each step polls a window's finished
 * flag once per frame before moving on. The reward types carry the item data that each popup lays
 * out, and they can be compared field by field. BonusGetWindow sizes itself from its text,
 * positions an item plate (with an open treasure box for boxed rewards) and finishes when its OK
 * button is pressed.
 */
using System;
using System.Collections.Generic;
using AEU = DraveBex;
using AEWidget;
using MJM;
using MJM.Item;
using MJM.SystemUI;

namespace Menu.LoginBonus
{
    /// <summary>
    /// Owns the dim mask and the two kinds of window for one login-bonus display. The caller polls
    /// IsFinished and must call Dispose, because the mask is released only there.
    /// </summary>
    internal class LoginBonusDemo_Impl : IDisposable
    {
        /// <summary>
        /// Each reward popup is created 10 above the base priority, so with a base of 100 the
        /// popups start at 110.
        /// </summary>
        private int m_reward_window_priority;
        private int m_base_priority;
        private int m_mask_priority;
        /// <summary>
        /// Full-screen, half-transparent black rectangle, created at construction and kept alive
        /// until Dispose.
        /// </summary>
        private TouchableRectSprite m_touch_mask;

        /// <summary>
        /// Set once the LOGIN_BONUS file set is loaded. It is reused after the rewards, when
        /// StartWaitingSkip is called on it.
        /// </summary>
        private BonusListWindow m_bonus_window;
        /// <summary>
        /// The reward popup now on screen. Dispose clears it, and that ends the per-frame wait
        /// inside InnerTask.
        /// </summary>
        private BonusGetWindow m_get_window;

        public delegate void LoginBonusDispEndHandler();

        /// <summary>
        /// Invoked once, at the end of InnerTask, just before m_is_finished is set.
        /// </summary>
        private LoginBonusDispEndHandler m_end_delegate;
        //
        // public methods ---------------------------
        public LoginBonusDemo_Impl(
            int in_base_priority,
            int in_mask_priority,
            LoginBonusDispEndHandler in_end_delegate,
            string in_schedule_text,
            List<BonusListDispInfo> in_bonus_list,
            List<RewardInfoBase> in_get_items,
            LocalItemDB.UrlTextureInfo in_base_image_info,
            bool isNewAccount
        )
        {
            // Everything is set up here, and the sequence runs asynchronously in the coroutine
            // started below.
            m_reward_window_priority = in_base_priority + 10;
            m_base_priority = in_base_priority;
            m_mask_priority = in_mask_priority;
            m_end_delegate = in_end_delegate;

            // Covers the whole screen at the mask priority and tints it to 50% black.
            m_touch_mask = new TouchableRectSprite(
                "LoginBonusDisp.touchMask",
                new UnityEngine.Rect(0f, 0f, UnityEngine.Screen.width, UnityEngine.Screen.height),
                m_mask_priority,
                new UnityEngine.Color(0f, 0f, 0f, 0.5f),
                DraveBex.AEFunctions.GetAEManager(DraveBex.AEScreens.ItemMenu)
                );
            // Requests the login-bonus assets only if they are absent. InnerTask then waits for
            // them instead of blocking here.
            if (DraveBex.FileSets.MENU.LOGIN_BONUS.IsLoaded == false)
            {
                DraveBex.FileSets.MENU.LOGIN_BONUS.Load(true);
            }

            // The coroutine runs on the global scene manager, so it is not tied to this object.
            // Dispose stops it only through the flags and fields it checks.
            GlobalSceneManager.StartGlobalCoroutine(
                    InnerTask(in_schedule_text, in_bonus_list, in_get_items, in_base_image_info, isNewAccount)
                    );
        }

        /// <summary>
        /// Turns true at the very end of InnerTask, or as soon as Dispose runs.
        /// </summary>
        public bool IsFinished
        {
            get
            {
                return m_is_finished;
            }
        }

        // inner helpers -------
        private System.Collections.IEnumerator InnerTask(
            string in_schedule_text,
            List<BonusListDispInfo> in_bonus_list,
            List<RewardInfoBase> in_get_items,
            LocalItemDB.UrlTextureInfo in_base_image_info,
            bool isNewAccount
            )
        {
            // Waits frame by frame while the file set is loading. If it is neither loaded nor
            // loading, the loop exits and the list window is skipped.
            while (DraveBex.FileSets.MENU.LOGIN_BONUS.IsLoaded == false)
            {
                if (DraveBex.FileSets.MENU.LOGIN_BONUS.IsLoading == false)
                {
                    break;
                }
                yield return new UnityEngine.WaitForEndOfFrame();
            }

            // Without the file set, no list window is created, but the reward popups below are
            // still shown.
            if (DraveBex.FileSets.MENU.LOGIN_BONUS.IsLoaded)
            {
                m_bonus_window = new BonusListWindow(
                            m_base_priority,
                            in_schedule_text,
                            in_bonus_list,
                            in_base_image_info,
                            isNewAccount
                        );

                // Dispose sets m_bonus_window to null, so the null test ends this wait if the
                // object is disposed mid-display.
                while ((m_bonus_window != null) && (m_bonus_window.IsDemoFinished == false))
                {
                    yield return new UnityEngine.WaitForEndOfFrame();
                }
            }

            // Popups are shown strictly one after another, in list order. An empty list goes
            // straight on to closing the list window.
            foreach (RewardInfoBase aItem in in_get_items)
            {
                // Set by Dispose, so no further popups are opened once the owner disposes this
                // object.
                if (m_is_finished)
                {
                    break;
                }

                // The using statement keeps the new window in a hidden variable and disposes that
                // instance when the block ends, even if Dispose has already nulled the field.
                using (m_get_window = new BonusGetWindow(m_reward_window_priority, aItem))
                {
                    // Ends when the popup's OK button is pressed, or when Dispose clears
                    // m_get_window.
                    while ((m_get_window != null) && (m_get_window.IsFinished == false))
                    {
                        yield return new UnityEngine.WaitForEndOfFrame();
                    }
                }

                if (m_get_window != null)
                {
                    m_get_window.Dispose();
                    m_get_window = null;
                    // A 0.1 second gap follows each popup that closed normally, before the next
                    // popup opens.
                    yield return new UnityEngine.WaitForSeconds(0.1f);
                }
            }

            if (m_bonus_window != null)
            {
                // After the rewards, the list window is told to start waiting for a skip, and this
                // loop waits until it reports finished.
                m_bonus_window.StartWaitingSkip();
                while (m_bonus_window.IsFinished == false)
                {
                    yield return new UnityEngine.WaitForEndOfFrame();
                }

                m_bonus_window.Dispose();
                m_bonus_window = null;
            }

            // This still runs when Dispose ended the earlier waits. Inside the callback,
            // IsFinished still returns false because the flag is set afterwards.
            if (m_end_delegate != null)
            {
                m_end_delegate();
            }

            m_is_finished = true;
        }

        /// <summary>
        /// Can be called at any point. Setting the flag first stops further popups in InnerTask,
        /// and nulling each field ends its pending wait.
        /// </summary>
        public void Dispose()
        {
            m_is_finished = true;

            if (m_get_window != null)
            {
                m_get_window.Dispose();
                m_get_window = null;
            }

            if (m_bonus_window != null)
            {
                m_bonus_window.Dispose();
                m_bonus_window = null;
            }

            if (m_touch_mask != null)
            {
                m_touch_mask.Dispose();
                m_touch_mask = null;
            }
        }

        // members ---------------------------
        private bool m_is_finished;
    }

    /// <summary>
    /// Common data for one granted reward. Each subclass sets infoType to mark its own kind, and
    /// BonusGetWindow reads these fields to build its text.
    /// </summary>
    public class RewardInfoBase
    {
        public enum InfoType
        {
            NONE = 0,
            NAKED = 1,
            IN_TREASURE_BOX = 2,
            TEXTURED = 3,
        };

        /// <summary>
        /// Left at NONE by this constructor. Only the subclass constructors set it.
        /// </summary>
        public InfoType infoType;
        public BonusItemKind itemKind;
        /// <summary>
        /// BonusGetWindow appends a suffix to the name only when this is greater than 1.
        /// </summary>
        public int multiplier;
        /// <summary>
        /// May contain '\n'. BonusGetWindow shows each part as its own centred line.
        /// </summary>
        public string itemName;
        public string expirationDateStr;
        public MJM.Item.ItemLocation itemLocation;

        public RewardInfoBase(
                BonusItemKind in_kind,
                int in_multiplier,
                string in_name,
                string in_expiration_date_str,
                MJM.Item.ItemLocation in_item_location
            )
        {
            itemKind = in_kind;
            multiplier = in_multiplier;
            itemName = in_name;
            expirationDateStr = in_expiration_date_str;
            itemLocation = in_item_location;
        }

        /// <summary>
        /// Compares kind tag, item kind, name, expiration text and location type and ID. The
        /// multiplier is not compared, so rewards that differ only in count still match. The
        /// opponent must not be null.
        /// </summary>
        protected bool isSameItem(RewardInfoBase in_opponent)
        {
            // Each subclass sets its own infoType, so this check rejects a different subclass
            // before the subclass casts its opponent.
            if (infoType != in_opponent.infoType)
            {
                return false;
            }

            if (itemKind != in_opponent.itemKind)
            {
                return false;
            }

            if (itemName != in_opponent.itemName)
            {
                return false;
            }

            if (expirationDateStr != in_opponent.expirationDateStr)
            {
                return false;
            }

            if (itemLocation.LocationType != in_opponent.itemLocation.LocationType)
            {
                return false;
            }

            if (itemLocation.ID != in_opponent.itemLocation.ID)
            {
                return false;
            }

            return true;
        }
    };

    /// <summary>
    /// A reward shown as coming out of a treasure box. BonusGetWindow draws an opened box of
    /// boxKind next to the item and uses the UNKNOWN frame colour.
    /// </summary>
    public class ItemInTreasureBox : RewardInfoBase
    {
        public TreasureBoxKind boxKind;

        public ItemInTreasureBox(
                BonusItemKind in_kind,
                int in_multiplier,
                string in_name,
                string in_expiration_date_str,
                TreasureBoxKind in_box_kind,
                MJM.Item.ItemLocation in_item_location
            )
        : base(in_kind, in_multiplier, in_name, in_expiration_date_str, in_item_location)
        {
            infoType = InfoType.IN_TREASURE_BOX;
            boxKind = in_box_kind;
        }

        /// <summary>
        /// Runs the shared base checks first. That guarantees the opponent has the IN_TREASURE_BOX
        /// tag before the cast below.
        /// </summary>
        public bool IsSameItem(RewardInfoBase in_opponent)
        {
            if (isSameItem(in_opponent) == false)
            {
                return false;
            }

            // 相違点チェック
            if (boxKind != ((ItemInTreasureBox)in_opponent).boxKind)
            {
                return false;
            }

            return true;
        }
    };

    /// <summary>
    /// A reward shown on its own, framed in wakuColor.
    /// </summary>
    public class ItemNaked : RewardInfoBase
    {
        public WakuColor wakuColor;

        public ItemNaked(
                BonusItemKind in_kind,
                int in_multiplier,
                string in_name,
                string in_expiration_date_str,
                WakuColor in_waku_color,
                MJM.Item.ItemLocation in_item_location
            )
        : base(in_kind, in_multiplier, in_name, in_expiration_date_str, in_item_location)
        {
            infoType = InfoType.NAKED;
            wakuColor = in_waku_color;
        }

        /// <summary>
        /// The base check confirms the NAKED tag before the opponent is cast to ItemNaked.
        /// </summary>
        public bool IsSameItem(RewardInfoBase in_opponent)
        {
            if (isSameItem(in_opponent) == false)
            {
                return false;
            }

            // 相違点チェック
            if (wakuColor != ((ItemNaked)in_opponent).wakuColor)
            {
                return false;
            }

            return true;
        }
    };

    /// <summary>
    /// A reward identified by a texture URL and its SHA-1. BonusGetWindow uses only the base fields
    /// and the BLUE default frame for this kind.
    /// </summary>
    public class ItemTextured : RewardInfoBase
    {
        public WakuColor wakuColor;
        public string url;
        public string sha1;

        /// <summary>
        /// Texture-only form: kind NONE, multiplier 1 and empty name and expiration. A popup for it
        /// therefore shows no name lines, no suffix and no expiration line.
        /// </summary>
        public ItemTextured(
                LocalItemDB.UrlTextureInfo in_info,
                WakuColor in_waku_color,
                MJM.Item.ItemLocation in_item_location
            ) :
            base(BonusItemKind.NONE, 1, string.Empty, string.Empty, in_item_location)
        {
            infoType = InfoType.TEXTURED;
            wakuColor = in_waku_color;
            url = in_info.Url;
            sha1 = in_info.Sha1;
        }

        public ItemTextured(
                BonusItemKind in_kind,
                int in_multiplier,
                LocalItemDB.UrlTextureInfo in_info,
                string in_name,
                string in_expiration_date_str,
                WakuColor in_waku_color,
                MJM.Item.ItemLocation in_item_location
            )
        : base(in_kind, in_multiplier, in_name, in_expiration_date_str, in_item_location)
        {
            infoType = InfoType.TEXTURED;
            wakuColor = in_waku_color;
            url = in_info.Url;
            sha1 = in_info.Sha1;
        }

        /// <summary>
        /// Matches only when the base fields, the frame colour, the URL and the SHA-1 string all
        /// match.
        /// </summary>
        public bool IsSameItem(RewardInfoBase in_opponent)
        {
            if (isSameItem(in_opponent) == false)
            {
                return false;
            }

            // 相違点チェック
            if (wakuColor != ((ItemTextured)in_opponent).wakuColor)
            {
                return false;
            }

            if (url != ((ItemTextured)in_opponent).url)
            {
                return false;
            }

            if (sha1 != ((ItemTextured)in_opponent).sha1)
            {
                return false;
            }

            return true;
        }
    };
}

namespace Menu.LoginBonus
{
    /// <summary>
    /// Modal popup announcing one reward. The constructor builds and lays out all widgets, and
    /// IsFinished turns true when OK is pressed.
    /// </summary>
    internal class BonusGetWindow : IDisposable
    {
        private static readonly DraveBex.AEScreens DISP_SCREEN = DraveBex.AEScreens.ItemMenu;

        /// <summary>
        /// The computed size is clamped to 600..920 by 300..600.
        /// </summary>
        private static readonly int WIN_WIDTH_MIN = 600;
        private static readonly int WIN_WIDTH_MAX = 920;
        private static readonly int WIN_HEIGHT_MIN = 300;
        private static readonly int WIN_HEIGHT_MAX = 600;
        /// <summary>
        /// Inner margins between the window edge and its content.
        /// </summary>
        private static readonly int WIN_MERGINE_UP = 20;
        private static readonly int WIN_MERGINE_DOWN = 32;
        private static readonly int WIN_MERGINE_LEFT = 20;
        private static readonly int WIN_MERGINE_RIGHT = 32;
        /// <summary>
        /// Side length of the square item slot on the left of the window.
        /// </summary>
        private static readonly int ITEM_WIDTH = 180;
        /// <summary>
        /// Boxed items are shifted 28 up-left and the box 28 down-right, so the two overlap
        /// diagonally.
        /// </summary>
        private static readonly int TREASURE_OFFSET = 28;
        private static readonly int DEFAULT_FONT_SIZE = 32;
        private static readonly int EXPILATION_FONT_SIZE = 24;
        private static readonly int LOCATION_FONT_SIZE = 24;

        /// <summary>
        /// Offsets added to the base priority for each layer of the popup.
        /// </summary>
        private enum PriorityOffset
        {
            WINDOW = 0,
            TREASURE_BOX = 1,
            ITEM = 2,
            BUTTON = 3,
            MESSAGE = 4,
        };

        private AEWidget.TexturedRect m_base_window;
        private UnityEngine.Texture m_window_texture;

        private CommonButton m_ok_button;
        private ItemPlate m_item_icon;
        private DraveBex.AEPlayer m_treasure_box_icon;

        /// <summary>
        /// Labels are created before the window exists and are reparented to it once its size is
        /// known.
        /// </summary>
        private List<AEWidget.TextLabel> m_message_list = new List<AEWidget.TextLabel>();

        private bool m_is_finished;

        private int m_base_priority;

        //
        // public methods ---------------------------
        public BonusGetWindow(int in_priority, RewardInfoBase in_args)
        {
            m_base_priority = in_priority;

            int win_width = WIN_WIDTH_MIN;
            int win_height = WIN_HEIGHT_MIN;

            // message_top is a running distance measured downward from the top of the text area.
            // It starts one and a half lines (48) below the top.
            float message_top = DEFAULT_FONT_SIZE * 1.5f;

            // setup messages
            if (string.IsNullOrEmpty(in_args.itemName) == false)
            {
                // Each line of the name becomes one label, and each label moves message_top down
                // by 35.2.
                string[] list = in_args.itemName.Split('\n');
                if (0 < list.Length)
                {
                    // テキスト末尾に倍率を追加
                    if (1 < in_args.multiplier)
                    {
                        switch (in_args.itemKind)
                        {
                            case BonusItemKind.CHIP:
                            case BonusItemKind.CASINO_CHIP:
                                list[list.Length - 1] += string.Format(" ＋{0}{1}", in_args.multiplier, MjWords.UNIT_OF_CHIP);
                                break;

                            default:
                                list[list.Length - 1] += string.Format(" ×{0}", in_args.multiplier);
                                break;
                        }
                    }

                    foreach (string word in list)
                    {
                        AEWidget.TextLabel label = new AEWidget.TextLabel(word, DEFAULT_FONT_SIZE, DISP_SCREEN);
                        label.Alignment = UnityEngine.TextAlignment.Center;
                        // x and y are only temporary here. y holds the downward distance, which
                        // the layout loop below turns into the real position.
                        label.transform.localPosition = new UnityEngine.Vector3(0f, message_top, 0f);
                        label.Style.FontColor = UnityEngine.Color.black;
                        m_message_list.Add(label);
                        message_top += DEFAULT_FONT_SIZE * 1.1f;
                    }
                }
            }

            if (string.IsNullOrEmpty(in_args.expirationDateStr) == false)
            {
                AEWidget.TextLabel label = new AEWidget.TextLabel(in_args.expirationDateStr, EXPILATION_FONT_SIZE, DISP_SCREEN);
                label.Alignment = UnityEngine.TextAlignment.Center;
                // Placed at message_top minus 8 (32 - 24), so the smaller expiration font sits
                // slightly higher than a full line would.
                label.transform.localPosition = new UnityEngine.Vector3(0f, message_top - DEFAULT_FONT_SIZE + EXPILATION_FONT_SIZE, 0f);
                label.Style.FontColor = UnityEngine.Color.black;
                m_message_list.Add(label);
                message_top += DEFAULT_FONT_SIZE * 1.5f;
            }
            else
            {
                // Without an expiration line, a single line's height is left blank instead of the
                // 48 used above.
                message_top +=  DEFAULT_FONT_SIZE;
            }

            {
                {
                    // The closing line is always added, so the width list below is never empty.
                    AEWidget.TextLabel label = new AEWidget.TextLabel("を獲得しました！", DEFAULT_FONT_SIZE, DISP_SCREEN);
                    label.Alignment = UnityEngine.TextAlignment.Right;
                    label.transform.localPosition = new UnityEngine.Vector3(0f, message_top, 0f);
                    label.Style.FontColor = UnityEngine.Color.black;
                    m_message_list.Add(label);

                    message_top += DEFAULT_FONT_SIZE;
                }

                string locationText = string.Empty;

                switch (in_args.itemLocation.LocationType)
                {
                    case ItemLocationType.Temporary: locationText = MjWords.TEMPORARY_GARAGE; break;
                    case ItemLocationType.CardBinder: locationText = MjWords.CARD_BINDER; break;
                }

                if (string.IsNullOrEmpty(locationText) == false)
                {
                    // The location note is pushed down by its own font size and drawn in red. It
                    // appears only for the Temporary and CardBinder locations.
                    message_top += LOCATION_FONT_SIZE;
                    AEWidget.TextLabel label = new AEWidget.TextLabel("(" + locationText + "へ収納)　", LOCATION_FONT_SIZE, DISP_SCREEN);
                    label.Alignment = UnityEngine.TextAlignment.Right;
                    label.transform.localPosition = new UnityEngine.Vector3(0f, message_top, 0f);
                    label.Style.FontColor = UnityEngine.Color.red;
                    m_message_list.Add(label);
                }

                message_top +=  DEFAULT_FONT_SIZE;

                // ウィンドウサイズ計算
                List<float> messageSizeList = new List<float>();
                foreach (AEWidget.TextLabel label in m_message_list)
                {
                    messageSizeList.Add(label.Width);
                }

                // The widest label sets the text width, rounded up to a whole number.
                int maxMessageWidth = UnityEngine.Mathf.CeilToInt(UnityEngine.Mathf.Max(messageSizeList.ToArray()));

                // Width example: a widest label of 300 gives 300+180+20+32 = 532, which is clamped
                // up to 600.
                win_width = UnityEngine.Mathf.Clamp(maxMessageWidth + ITEM_WIDTH + WIN_MERGINE_LEFT + WIN_MERGINE_RIGHT, WIN_WIDTH_MIN, WIN_WIDTH_MAX);
                // Height example: two name lines, no expiration and a Temporary location give
                // message_top = 48+70.4+32+32+24+32 = 238.4. Then ceil(238.4+64+20+32) = 355.
                win_height = UnityEngine.Mathf.Clamp(UnityEngine.Mathf.CeilToInt(message_top + 64f + WIN_MERGINE_UP + WIN_MERGINE_DOWN), WIN_HEIGHT_MIN, WIN_HEIGHT_MAX);
            }

            // アイテム表示位置、メッセージ表示位置 決定
            int message_width = win_width - (WIN_MERGINE_LEFT + WIN_MERGINE_RIGHT);
            // For 600 by 355, item_left = -(300-110) = -190 and item_top = 177-110 = 67. That puts
            // the slot's centre in the top-left corner, inside the margins.
            int item_left = -(win_width / 2 - (WIN_MERGINE_LEFT + ITEM_WIDTH / 2));
            int item_top = win_height / 2 - (WIN_MERGINE_UP + ITEM_WIDTH / 2);
            // right_adjust = 300-32 = 268 and left_adjust = 268-(548-180)/2 = 84. The integer
            // divisions drop any half unit.
            int right_adjust = win_width / 2 - (WIN_MERGINE_RIGHT);
            int left_adjust = right_adjust - (message_width - ITEM_WIDTH) / 2;

            // シート描画位置
            m_window_texture = UnityEngine.Resources.Load("Texture/GUI/WINDOW") as UnityEngine.Texture;
            m_base_window = new TexturedRect(win_width, win_height, DISP_SCREEN, m_window_texture);
            m_base_window.Priority = m_base_priority + (int)PriorityOffset.WINDOW;
            // Anchors the window at its own centre, so children can be placed with centre-relative
            // coordinates.
            m_base_window.aeItem.anchorPoint = new UnityEngine.Vector3(m_base_window.Width * 0.5f, m_base_window.Height * 0.5f, 0f);

            DraveBex.AEFunctions.ConnectToLayoutPivot(
                m_base_window.gameObject,
                DraveBex.AEFunctions.GetAEManager(DISP_SCREEN),
                DraveBex.LayoutBase.CONTENT_CENTER,
                DraveBex.LayoutMode.SAFE_AREA
            );

            // 文字描画位置をセットする
            {
                // For height 355 this is 177.5-20-16 = 141.5. A label stored with message_top 48
                // ends up at y = 93.5.
                float message_base_top = win_height * 0.5f - WIN_MERGINE_UP - DEFAULT_FONT_SIZE / 2;

                foreach (AEWidget.TextLabel label in m_message_list)
                {
                    if (label == null)
                    {
                        continue;
                    }

                    float old_top = label.transform.localPosition.y;

                    // Labels are parented to the window before their final local position and
                    // scale are set.
                    label.transform.parent = m_base_window.transform;

                    // Right-aligned labels (the closing line and the location note) sit at
                    // right_adjust. Centred ones sit at left_adjust.
                    if (label.Alignment == UnityEngine.TextAlignment.Right)
                    {
                        label.transform.localPosition = new UnityEngine.Vector3(right_adjust, message_base_top - old_top, 0f);
                    }
                    else
                    {
                        label.transform.localPosition = new UnityEngine.Vector3(left_adjust, message_base_top - old_top, 0f);
                    }
                    label.transform.localScale = UnityEngine.Vector3.one;
                    label.aeItem.priority = m_base_priority + (int)PriorityOffset.MESSAGE;
                }
            }

            // ボタン描画位置
            CommonButton button = new CommonButton(
                CommonButton.Color.Green,
                "　 ＯＫ 　",
                40,
                m_base_priority + (int)PriorityOffset.BUTTON,
                DISP_SCREEN);

            button.transform.parent = m_base_window.transform;
            // Places the button near the bottom edge, raised by the bottom margin plus the
            // button's own height.
            button.transform.localPosition = new UnityEngine.Vector3(0, -(win_height / 2 - (WIN_MERGINE_DOWN + button.Height)), 0);
            button.transform.localScale = UnityEngine.Vector3.one;
            // Pressing OK plays the system sound and sets the flag that LoginBonusDemo_Impl polls.
            button.OnDown.AddEventListener((obj) =>
            {
                SoundManager.requestSystemSE_StepOverScenes(Sound.SoundDefines.SYS_SE_BUTTON_TYPE2);
                m_is_finished = true;
            });
            m_ok_button = button;

            // アイテム画像描画位置
            WakuColor waku_color = WakuColor.BLUE;
            {
                ItemNaked arg = in_args as ItemNaked;
                if (arg != null)
                {
                    waku_color = arg.wakuColor;
                }
            }

            {
                ItemInTreasureBox arg = in_args as ItemInTreasureBox;
                if (arg != null)
                {
                    waku_color = WakuColor.UNKNOWN;
                }
            }

            // The item plate is built from the chosen frame colour and the reward's kind and
            // multiplier. Its frame object is then moved into the item slot.
            ItemPlate item = new ItemPlate(DISP_SCREEN, 0, waku_color, in_args.itemKind, in_args.multiplier, BonusItemKind.NONE, 1, false);
            item.Priority = m_base_priority + (int)PriorityOffset.ITEM;
            {
                item.WakuAuth.transform.parent = m_base_window.transform;
                item.WakuAuth.transform.localPosition = new UnityEngine.Vector3(item_left, item_top, 0f);
                item.WakuAuth.transform.localScale = UnityEngine.Vector3.one;
            }
            m_item_icon = item;

            // 宝箱アイテムの場合は開けている画像を表示する
            {
                ItemInTreasureBox arg = in_args as ItemInTreasureBox;
                if (arg != null)
                {
                    m_item_icon.WakuAuth.transform.localPosition = new UnityEngine.Vector3(item_left - TREASURE_OFFSET, item_top + TREASURE_OFFSET, 0f);

                    // Wood is the fallback when boxKind matches none of the cases.
                    DraveBex.FileManage.CompData boxData = DraveBex.FileSets.MENU.LOGIN_BONUS.CompList.BOX_OPEN_WOOD;
                    switch (arg.boxKind)
                    {
                        case TreasureBoxKind.Wood: boxData = DraveBex.FileSets.MENU.LOGIN_BONUS.CompList.BOX_OPEN_WOOD; break;
                        case TreasureBoxKind.Silver: boxData = DraveBex.FileSets.MENU.LOGIN_BONUS.CompList.BOX_OPEN_SILVER; break;
                        case TreasureBoxKind.Gold: boxData = DraveBex.FileSets.MENU.LOGIN_BONUS.CompList.BOX_OPEN_GOLD; break;
                        case TreasureBoxKind.Special: boxData = DraveBex.FileSets.MENU.LOGIN_BONUS.CompList.BOX_OPEN_SP; break;
                    }

                    DraveBex.AEPlayer box = DraveBex.AEItemCreator.CreateAEPlayar(boxData, DISP_SCREEN);
                    box.transform.parent = m_base_window.transform;
                    box.transform.localPosition = new UnityEngine.Vector3(item_left + TREASURE_OFFSET, item_top - TREASURE_OFFSET, 0f);
                    box.transform.localScale = UnityEngine.Vector3.one;
                    box.priority = m_base_priority + (int)PriorityOffset.TREASURE_BOX;
                    // The opened-box animation loops for as long as the popup is shown.
                    box.wrapMode = AEU.WrapMode.Loop;
                    box.Play();
                    m_treasure_box_icon = box;
                }
            }

            // フラグ初期化
            if (m_item_icon != null)
            {
                // Item and box start hidden. InnerTask reveals them one frame later.
                m_item_icon.setVisibleFlag(false);
            }

            if (m_treasure_box_icon != null)
            {
                m_treasure_box_icon.videoActive = false;
            }

            // Runs independently of this constructor and only toggles visibility, so IsFinished
            // does not wait for it.
            GlobalSceneManager.StartGlobalCoroutine(InnerTask());
        }

        public bool IsFinished
        {
            get
            {
                return m_is_finished;
            }
        }

        // inner helpers -------
        private System.Collections.IEnumerator InnerTask()
        {
            // Waits until the end of the first frame before revealing the item.
            yield return new UnityEngine.WaitForEndOfFrame();

            // アイテム表示
            if (m_item_icon != null)
            {
                m_item_icon.setVisibleFlag(true);
            }

            if (m_treasure_box_icon != null)
            {
                m_treasure_box_icon.videoActive = true;
                // When a box is shown, the plate's frame is switched off. m_item_icon is always
                // set by the constructor, so it is non-null here.
                m_item_icon.WakuAuth.videoActive = false;
            }
        }

        /// <summary>
        /// Releases the labels, box, item and button, which are all parented to the window, before
        /// the window itself. The texture reference is then dropped.
        /// </summary>
        public void Dispose()
        {
            foreach (AEWidget.TextLabel label in m_message_list)
            {
                if (label == null)
                {
                    continue;
                }
                label.Dispose();
            }
            m_message_list.Clear();

            if (m_treasure_box_icon != null)
            {
                m_treasure_box_icon.Dispose();
                m_treasure_box_icon = null;
            }

            if (m_item_icon != null)
            {
                m_item_icon.Dispose();
                m_item_icon = null;
            }

            if (m_ok_button != null)
            {
                m_ok_button.Dispose();
                m_ok_button = null;
            }

            if (m_base_window != null)
            {
                m_base_window.Dispose();
                m_base_window = null;
            }

            m_window_texture = null;
        }

        /// <summary>
        /// Applies black text, parenting to the window, unit scale, the MESSAGE priority and the
        /// given alignment. m_base_window must already exist.
        /// </summary>
        private void commonSetupTextLabel(AEWidget.TextLabel in_label, UnityEngine.Vector3 in_local_position, UnityEngine.TextAlignment in_alignment)
        {
            in_label.Style.FontColor = UnityEngine.Color.black;
            in_label.transform.parent = m_base_window.transform;
            in_label.transform.localPosition = in_local_position;
            in_label.transform.localScale = UnityEngine.Vector3.one;
            in_label.aeItem.priority = m_base_priority + (int)PriorityOffset.MESSAGE;
            in_label.Alignment = in_alignment;
        }

    }
}
