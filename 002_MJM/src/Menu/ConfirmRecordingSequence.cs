/*
 * A menu step that can show a RecMenu asking whether to record this match. Either button sets
 * isFinish, and when disp is false it starts out set. The next OnUpdate closes the menu and
 * chooses the next sequence: a busy-wrapped RequestPlayAuthSequence for multiplayer,
 * EntryMatchingSequence otherwise. IsFinish keys on that chosen sequence, so the step ends only
 * after an OnUpdate has run.
 */
using AEU = DraveBex;

using System;

using AE;
using DraveBex;
using DraveBex.FileSets.MENU;

using MJM;
using MJM.Sequence;

using Sound;

using Openrec;
using AEWidget;

namespace Menu
{
    internal class ConfirmRecordingSequence : SequenceBase<MenuSequenceManager>
    {
        public ConfirmRecordingSequence(MenuSequenceManager parent,bool disp) :base(parent) 
        {
            if (disp)
            {
                rec_menu = new RecMenu(
                       funcRec,
                       funcCancel);
                if (rec_menu != null)
                {
                    rec_menu.Start();
                    isFinish = false;
                }
                else 
                {
                    isFinish = true;
                }
            }
            else 
            {
                isFinish = true;
            }

        }


        public override SequenceBase<MenuSequenceManager> CreateNextSequence()
        {
            return next;
        }
        public override bool IsFinish()
        {
            return (next != null);
        }

        public override void OnEntry()
        {
            base.OnEntry();
        }
        public override void OnUpdate()
        {
            base.OnUpdate();
            // The step stays here until a button callback, or a false disp, has set isFinish.
            if (!isFinish)
            {
                return;
            }
            if (rec_menu != null)
            {
                rec_menu.End();
            }
            // The game mode is checked when the step ends, not when the menu was built.
            if (GameModeUtil.IsMultiPlay())
            {
                next = new BusyAuthDecorator<MenuSequenceManager>(new RequestPlayAuthSequence(this.parent), this.parent);
            }
            else
            {
                next = new EntryMatchingSequence(this.parent);
            }
        }
        /// <summary>
        /// Turns recording mode on and plays the button sound. The button's name comes back
        /// unchanged and is not used.
        /// </summary>
        private string funcRec(string val)
        {
           
            isFinish = true;
            OpenrecManager.MakeGmaeModeTag();
            OpenrecManager.SetRecordingMode();

            SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE3, SoundManager.SourceCategory.SE_2D);

            return val;
        }


        private string funcCancel(String val)
        {
            isFinish = true;
            // Turns recording mode off, then plays the same sound as the record button.
            OpenrecManager.CancelRecordingMode();

            SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_BUTTON_TYPE3, SoundManager.SourceCategory.SE_2D);


            return val;
        }



        private SequenceBase<MenuSequenceManager> next;
        private RecMenu rec_menu;
        private bool isFinish;
    }
}
