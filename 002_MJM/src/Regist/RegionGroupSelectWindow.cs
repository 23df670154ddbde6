/*
 * Shows the region group window with one button for each RegionGroup enum value. Each button is
 * placed on a layer named after its composition plus "__POS". The first completed push animation
 * on a button stores that button's group in SelectRegionGroup and fires OnButtonDown with the
 * window as sender. Dispose releases the buttons and then the player, and clearing the references
 * makes a second call do nothing.
 */
using AEU = DraveBex;
using DraveBex;
using FileSets = DraveBex.FileSets;
using System;
using System.Collections.Generic;
using AEWidget;
using MJM;

namespace Regist
{
    /// <summary>
    /// 地域を選ぶウインドウ
    /// </summary>
    class RegionGroupSelectWindow : IDisposable
    {
        /// <summary>
        /// 地域選択のボタン用ウィジェット
        /// </summary>
        private class RegionGroupButton : LoopPushMarkerButton
        {
            /// <summary>
            /// This is the group the button selects, copied into SelectRegionGroup when it is
            /// chosen.
            /// </summary>
            public RegionGroup regionGroup { get; private set; }

            public RegionGroupButton(RegionGroup group)
                : base(RegistAEManager.Instance.RegistAeFileSet,
                getCompName(group),
                2,
                RegistAEManager.Instance.UserScreenManager)
            {
                regionGroup = group;
                // The push only plays the decide sound; the selection itself is made after the
                // push animation ends.
                this.OnPush.AddEventListener(sender =>
                {
                    SoundManager.requestSystemSE(global::Sound.SoundDefines.SYS_SE_TOUCH_DECIDE);
                });
            }

            public static string getCompName(RegionGroup group)
            {
                // The name relies on the enum's integer value, plus one and padded to two digits.
                // For example, value 0 gives "BUTTON_AREA01" and value 9 gives "BUTTON_AREA10".
                // The composition and the "__POS" layer must exist for every value.
                var areaNo = (int)group + 1;
                return string.Format("BUTTON_AREA{0,2:D2}", areaNo);
            }
        }

        /// <summary>
        /// このインスタンスの認証画面用AEプレイヤー
        /// </summary>
        AEPlayer windowAuthPlayer = null;

        /// <summary>
        /// ボタンリスト
        /// </summary>
        List<RegionGroupButton> buttons = new List<RegionGroupButton>();

        /// <summary>
        /// ボタンが押された際に通知されるイベント
        /// </summary>
        public EventHandlerObject OnButtonDown = new EventHandlerObject();

        /// <summary>
        /// 選択中の地方グループを取得する
        /// </summary>
        public RegionGroup SelectRegionGroup { get; private set; }

        /// <summary>
        /// インスタンスを作成
        /// </summary>
        public RegionGroupSelectWindow()
        {
            windowAuthPlayer = AEItemCreator.CreateAEPlayar(
                FileSets.MENU.REGIST.CompList.WINDOW_SELAREA,
                RegistAEManager.Instance.RegistAeFileSet,
                RegistAEManager.Instance.UserScreenManager);
            windowAuthPlayer.wrapMode = WrapMode.Loop;
            windowAuthPlayer.priority = 1;

            // ボタンの生成
            var regionGroups = System.Enum.GetValues(typeof(RegionGroup)) as RegionGroup[];
            foreach (var regionGroup in regionGroups)
            {
                var btn = new RegionGroupButton(regionGroup);
                // A once-listener fires a single time per button. The lambda captures the btn of
                // its own loop pass, so each button reports its own group.
                btn.OnPushAnimEnded.AddOnceEventListener(sender =>
                {
                    this.SelectRegionGroup = btn.regionGroup;
                    OnButtonDown.Exec(this);
                });
                AEFunctions.SnapToAELayer(windowAuthPlayer, RegionGroupButton.getCompName(btn.regionGroup) + "__POS", btn.transform);
                buttons.Add(btn);
            }

            // Playback starts only after every button has been created and placed.
            windowAuthPlayer.Play();
        }

        #region [RegionGroupSelectSequence.IDisposable]
        /// <summary>
        /// Buttons are disposed before the player they sit on is destroyed.
        /// </summary>
        public void Dispose()
        {
            if (buttons != null)
            {
                buttons.ForEach(btn =>
                {
                    btn.Dispose();
                });

                buttons.Clear();
                buttons = null;
            }

            if (windowAuthPlayer != null)
            {
                AEItemCreator.DestroyAEPlayer(windowAuthPlayer);
                windowAuthPlayer = null;
            }
        }

        #endregion
    }
}
