/*
 * Builds the recording prompt: a looping base animation from the REC_PLAY REC_BASE composition,
 * with two buttons placed on its "__POS" layers. Each button calls its function once, with its own
 * name, after its press animation ends. Start configures the base animation and plays it; End
 * disposes the base and both buttons. The constructor creates the objects, but nothing plays until
 * Start is called.
 */
using AEU = DraveBex;

using System;

using UnityEngine.Events;
using AE;
using DraveBex;
using DraveBex.FileManage;
using UnityEngine;

using Menu.Internal;
using MJM;
using MJM.Sequence;
using MJM.OfficialInfo;
using DraveBex.FileSets.MENU;
using AEWidget;




namespace Menu
{
    public class RecMenu
    {
        /// <summary>
        /// 記録モードか確認するメニュー
        /// </summary>
        /// <param name="funcRec">記録する</param>
        /// <param name="funcCancel">記録をキャンセル</param>
        public RecMenu(Func<string,string>  funcRec, Func<string, string> funcCancel)
        {
            {
                rec_base =
                    AEItemCreator.CreateAEPlayar(
                    DraveBex.FileSets.MENU.REC_PLAY.CompList.REC_BASE,
                    DraveBex.FileSets.MENU.REC_PLAY.FileSet,
                    Internal.MenuAEManager.Instance.UserScreenManager);
                // The buttons are placed from rec_base, so it must be created first.
                btn_rec = new RecButton(DraveBex.FileSets.MENU.REC_PLAY.CompList.BUTTON_REC, rec_base, funcRec);
                btn_cancel = new RecButton(DraveBex.FileSets.MENU.REC_PLAY.CompList.BUTTON_REC_CANCEL, rec_base, funcCancel);
            }
        }
        public void Start() 
        {
            // The base loops, with priority 5; the buttons are created with 6.
            rec_base.wrapMode = DraveBex.WrapMode.Loop;
            rec_base.priority = 5;

            // Shows the VS_TITLE layer switch and hides REPLAY_TITLE.
            AEFunctions.SetVisibleLayerSwitch(rec_base.composition,"VS_TITLE", true);
            AEFunctions.SetVisibleLayerSwitch(rec_base.composition, "REPLAY_TITLE", false);

            rec_base.Play();
        }
        public void End() 
        {
            rec_base.Dispose();
            btn_rec .Dispose();
            btn_cancel.Dispose();
        }

        private DraveBex.AEPlayer rec_base;
        private LoopPushMarkerButton btn_rec;
        private LoopPushMarkerButton btn_cancel;

        public class RecButton : LoopPushMarkerButton
        {
            private Func<string, string> onPushFunc;


            public RecButton(
                string buttonCompName,
                DraveBex.AEPlayer basePlayer,
                Func<string, string> func)
                : base(
                DraveBex.FileSets.MENU.REC_PLAY.FileSet,
                buttonCompName,
                6,
                Menu.Internal.MenuAEManager.Instance.UserScreenManager)
            {
                // The button is anchored at its top center, then moved to its layer in the base
                // animation. For BUTTON_REC that layer is BUTTON_REC__POS.
                AEFunctions.SetAnchorPoint(aePlayer, AEU.LayoutPivot.TopCenter);
                AEFunctions.SnapToAELayer(basePlayer, buttonCompName + "__POS", this.transform);


                // Registered once, so a second press does not call the function again. The lambda
                // reads onPushFunc and name when it fires, so assigning them below still takes
                // effect.
                this.OnPushAnimEnded.AddOnceEventListener(
                    (sender) =>
                    {
                       
                        if (onPushFunc != null)
                        {
                            // The function's return value is thrown away.
                            onPushFunc(this.name);
                        }
                    }
                    );

                this.name = buttonCompName;
                this.onPushFunc = func;

            }



        }
    }




}
