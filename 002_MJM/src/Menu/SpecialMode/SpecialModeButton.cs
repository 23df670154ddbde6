/*
 * Shows a menu button whose graphics come from a delivered file set that may not be present yet.
 * The constructor starts loadTask as a coroutine, which waits for the file, loads it and only then
 * builds the inner ButtonImpl. OnPush returns a handler object that exists from construction, so
 * listeners can attach before the graphics load, and ButtonImpl's animation-ended event forwards
 * into it. Dispose stops a load that is still running, disposes the inner button and unloads the
 * file set.
 */
using System.Collections;
using UnityEngine;
using AEU = DraveBex;
using AEW = AEWidget;
using MJM;
using MJM.Delivery;
using MJM.Network.Playdata;
using MJM.Sequence;
using MJM.SpMode;

namespace Menu.SpecialMode
{
    class SpecialModeButton : Menu.Internal.MenuButton
    {
        private ButtonImpl impl;
        private AEW.EventHandlerObject onPushEventHandler = new AEW.EventHandlerObject();
        /// <summary>
        /// Holds the running load coroutine so Dispose can stop it; it is cleared once loading
        /// completes.
        /// </summary>
        private IEnumerator task;

        public SpecialModeButton(AEU.AEPlayer baseImagePlayer, MenuSequenceManager manager) 
            : base(baseImagePlayer, manager)
        {
            this.task = loadTask();
            CoroutineBeh.StartCoroutine(task);
        }

        public override SequenceBase<MenuSequenceManager> Destination
        {
            // A new menu sequence is created on every read.
            get { return OfficialSpecialModeMenu.Create(this.Manager); }
        }

        public override void Dispose()
        {
            if (this.task != null)
            {
                CoroutineBeh.StopCoroutine(this.task);
                this.task = null;
            }
            if (this.impl != null)
            {
                this.impl.Dispose();
                this.impl = null;
            }
            // ファイルセットのアンロード
            if (AEU.FileSets.SPECIALMODE.SPECIALMODE_BUTTON.IsLoaded)
            {
                AEU.FileSets.SPECIALMODE.SPECIALMODE_BUTTON.Unload();
            }
        }

        public override AEW.EventHandlerObject OnPush
        {
            get { return onPushEventHandler; }
        }

        private IEnumerator loadTask()
        {
            SpecialModeSetting setting = null;
            // Without stored special mode settings, no button is built and pushes never fire.
            if (!UserDataManager.GetData<SpecialModeSetting>(UserDataType.SpecialModeSettings, out setting) 
                || setting == null)
            {
                yield break;
            }

            // A main menu button file takes priority, but it is loaded only when a delivery file
            // name is also set. Otherwise the delivery file itself is loaded, and with neither
            // name no button appears.
            if (!string.IsNullOrEmpty(setting.MainMenuButtonFileName))
            {
                if (string.IsNullOrEmpty(setting.DeliveryFileName)) { yield break; }

                //■ファイル待ち
                while (!DeliveryFileUtil.IsExistDeliveryFile(setting.MainMenuButtonFileName))
                {
                    // Checks once a second until the delivered file exists, with no time limit.
                    yield return new WaitForSeconds(1.0f);
                }
                AEU.FileSets.SPECIALMODE.SPECIALMODE_BUTTON.Manager.LoadDeliveryFile(setting.MainMenuButtonFileName, false);
            }
            else if (!string.IsNullOrEmpty(setting.DeliveryFileName))
            {
                //■ファイル待ち
                while (!DeliveryFileUtil.IsExistDeliveryFile(setting.DeliveryFileName))
                {
                    yield return new WaitForSeconds(1.0f);
                }
                AEU.FileSets.SPECIALMODE.SPECIALMODE_BUTTON.Manager.LoadDeliveryFile(setting.DeliveryFileName, false);
            }
            else
            {
                yield break;
            }

            while (AEU.FileSets.SPECIALMODE.SPECIALMODE_BUTTON.IsLoading)
            {
                // Waits frame by frame while the set is loading, then stops without a button if it
                // did not end up loaded.
                yield return null;
            }

            if (!AEU.FileSets.SPECIALMODE.SPECIALMODE_BUTTON.IsLoaded) { yield break; }

            this.impl = new ButtonImpl(AEU.FileSets.SPECIALMODE.SPECIALMODE_BUTTON.CompList.BUTTON,
                        "MAIN_BUTTON_LIMITED__POS", this.baseImagePlayer, AEU.FileSets.SPECIALMODE.SPECIALMODE_BUTTON.FileSet);
            // Forwards the inner button's animation-ended event to the handler returned by OnPush.
            this.impl.OnPushAnimEnded.AddEventListener(sender => { this.onPushEventHandler.Exec(sender); });
            this.task = null;
        }

        private class ButtonImpl : AEW.LoopPushMarkerButton
        {
            public ButtonImpl(string buttonCompName, string positionLayerName,
                              AEU.AEPlayer baseImagePlayer, AEAuthFileSet fileSet)
                : base(fileSet, buttonCompName, 2, Menu.Internal.MenuAEManager.Instance.UserScreenManager)
            {
                // Anchored at the bottom centre and placed on the named layer of the base image.
                AEU.AEFunctions.SetAnchorPoint(this.aePlayer, AEU.LayoutPivot.BottomCenter);
                AEU.AEFunctions.SnapToAELayer(baseImagePlayer, positionLayerName, this.transform);

                this.OnPush.AddEventListener(sender =>
                {
                    SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE3, SoundManager.SourceCategory.SE_2D, false, 0, null);
                });
            }

            public void SetDisable()
            {
                // Switches the button to the looping GRAY marker state.
                AEW.State.MarkerAuthState st = new AEW.State.MarkerAuthState(this.aePlayer, this.aePlayer.composition, "GRAY", true, true, AEU.WrapMode.Loop, AEU.PlayState.Playing, 1.0f);
                SetState(st);
            }
        }
    }
}
