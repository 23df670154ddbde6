/*
 * Shows the region window for one RegionGroup, with one labelled button for each region listed for
 * that group in RegionUtil.RegionList. Each button is placed on a numbered position layer. The
 * first completed push animation on a button stores its region in SelectRegion and fires
 * OnButtonDown with the window as sender. After the buttons are built, the constructor switches
 * off the AREAINFO sub-layers of all other groups except Etc.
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
    /// 地域を選ぶウィジェット
    /// </summary>
    class RegionSelectWindow : IDisposable
    {
        /// <summary>
        /// 地域選択のボタン用ウィジェット
        /// </summary>
        private class RegionButton : LoopPushMarkerButton
        {
            public Region region { get; private set; }

            /// <summary>
            /// This is the text layer of the button's own player, overwritten with the region's
            /// display name.
            /// </summary>
            private AEWidget.Footage.FontFootage textOverrider;

            public RegionButton(Region region)
                : base(RegistAEManager.Instance.RegistAeFileSet,
                FileSets.MENU.REGIST.CompList.BUTTON_SELKEN,
                2,
                RegistAEManager.Instance.UserScreenManager)
            {
                this.region = region;
                textOverrider = aePlayer.FindTextLayer("LABEL__TEXT");
                // The label text comes from RegionUtil.GetRegionStringJP for the button's region.
                textOverrider.Text = RegionUtil.GetRegionStringJP(region);

                this.OnPush.AddEventListener(sender =>
                {
                    // The push only plays the decide sound; the region is recorded after the push
                    // animation ends.
                    SoundManager.requestSystemSE(global::Sound.SoundDefines.SYS_SE_TOUCH_DECIDE);
                });
            }
        }

        /// <summary>
        /// このインスタンスの認証画面用AEプレイヤー
        /// </summary>
        AEPlayer windowAuthPlayer = null;

        /// <summary>
        /// ボタンリスト
        /// </summary>
        List<RegionButton> buttons = new List<RegionButton>();

        /// <summary>
        /// ボタンが押された際に通知されるイベント
        /// </summary>
        public EventHandlerObject OnButtonDown = new EventHandlerObject();

        /// <summary>
        /// 選択中の地域を取得する
        /// </summary>
        public Region SelectRegion { get; private set; }

        /// <summary>
        /// インスタンスを生成する
        /// </summary>
        public RegionSelectWindow(RegionGroup group)
        {
            windowAuthPlayer = AEItemCreator.CreateAEPlayar(
                FileSets.MENU.REGIST.CompList.WINDOW_SELKEN,
                RegistAEManager.Instance.RegistAeFileSet,
                RegistAEManager.Instance.UserScreenManager);
            windowAuthPlayer.wrapMode = WrapMode.Loop;
            windowAuthPlayer.priority = 1;
            windowAuthPlayer.Play();

            // List order fixes the placement. Index 0 goes to "BUTTON_SELKEN01__POS" and index 9
            // to "BUTTON_SELKEN10__POS", so the window needs a position layer for every index in
            // the list.
            var currentRegions = RegionUtil.RegionList[group];
            for (int i = 0; i < currentRegions.Count; i++)
            {
                var region = currentRegions[i];
                var btn = new RegionButton(region);
                // The lambda captures the btn of this loop pass, so each button reports its own
                // region exactly once.
                btn.OnPushAnimEnded.AddOnceEventListener(sender =>
                {
                    this.SelectRegion = btn.region;
                    OnButtonDown.Exec(this);
                });
                AEFunctions.SnapToAELayer(windowAuthPlayer, string.Format("BUTTON_SELKEN{0,2:D2}__POS", i + 1), btn.transform);
                buttons.Add(btn);
            }

            // AREAINFO is expected to hold one child layer for each group, named after that group.
            var areaInfo = windowAuthPlayer.composition.FindLayerByName("AREAINFO");
            foreach (RegionGroup exceptGroup in
                System.Enum.GetValues(typeof(RegionGroup)) as RegionGroup[])
            {
                // Only the layers of other groups are switched off. The chosen group's layer and
                // the Etc layer are left as they are.
                if (exceptGroup != group && exceptGroup != RegionGroup.Etc)
                {
                    // The child name is the enum value plus one, padded to two digits. For
                    // example, value 2 gives "03".
                    var label = string.Format("{0,2:D2}", (int)exceptGroup + 1);
                    var layer = areaInfo.FindLayerByName(label);
                    layer.videoActive = false;
                    layer.audioActive = false;
                }
            }
        }

        #region [RegionGroupSelectSequence.IDisposable]
        /// <summary>
        /// このインスタンスが保持するリソースの解放。
        /// </summary>
        public void Dispose()
        {
            // The player is destroyed before the buttons are disposed. References are cleared, so
            // a second call does nothing.
            if (windowAuthPlayer != null)
            {
                AEItemCreator.DestroyAEPlayer(windowAuthPlayer);
                windowAuthPlayer = null;
            }

            if (buttons != null)
            {
                buttons.ForEach(btn =>
                {
                    btn.Dispose();
                });

                buttons.Clear();
                buttons = null;
            }
        }

        #endregion
    }
}
