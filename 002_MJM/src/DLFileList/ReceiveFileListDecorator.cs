/*
 * Receives each requested asset file list in turn with DLFileListReceiver while a busy indicator
 * with a 20-second timeout flag is shown, and stops at the first failure. After a failure it shows
 * an OK-only message dialog built from two messages and waits for the button. It then sets
 * isError, which makes IsFinish return true and CreateNextSequence return onErrorSequence. If
 * every receive succeeds, the target is entered. Until then, the target's update, GUI and pause
 * callbacks are suppressed.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using MJM;
using MJM.Sequence;
using MJM.Delivery;
using static DLFileList.Validation;
using static DLFileList.DLFileListReceiver;


namespace DLFileList
{
    public class ReceiveFileListDecorator<T>
        : SequenceDecorator<T> where T : SequenceManager<T>
    {
        public ReceiveFileListDecorator(SequenceBase<T> target, SequenceBase<T> onErrorSequence, List<AssetFileListType> req_list, T parent)
            : base(target, parent)
        {
            this.onErrorSequence = onErrorSequence;
            this.reqList = req_list;
        }

        public override void OnEntry()
        {
            m_dl_task = CoroutineBeh.StartCoroutine(dlTask());
        }
        IEnumerator dlTask()
        {
            var is_error = false;
            // The busy scope covers only the receiving loop and ends before any error dialog
            // appears.
            using ( new MJM.SystemUI.BusyAuth("ReceiveFileListDecorator",is_20seconds_timeout : true ))
            {
                foreach(var fileListType in this.reqList)
                {
                    using(var downloader = new DLFileListReceiver(fileListType,true))
                    {
                        // Polls every frame until the receiver stops downloading.
                        while(downloader.IsDownloading)
                        {
                            yield return null;
                        }

                        // Each receiver overwrites is_error, so the break below keeps a failure
                        // from being replaced by a later success.
                        is_error = downloader.IsError;
                    }

                    // The remaining file list types are skipped after the first failure.
                    if(is_error) break;
                }
            }


            //ダウンロードに失敗した
            if(is_error)
            {
                bool isWaiting = true;

                // The dialog text is the two messages joined by a newline.
                var message = string.Format("{0}\n{1}", MJM.MjWords.ERROR_DOWNLOADING_DLFILELIST, MJM.MjWords.YOU_CAN_PLAY_OFFLINE_ONLY);
                using(var dialog = new MJM.SystemUI.MessageDialog(
                    message,
                    MJM.SystemUI.MessageDialog.ButtonType.OK
                    ))
                {
                    // Pressing the button clears isWaiting, which ends the polling loop below.
                    dialog.OnPush.AddEventListener(
                        (btn)=>{isWaiting = false;}
                    );

                    while(isWaiting)
                    {
                        yield return new UnityEngine.WaitForEndOfFrame();
                    }
                }

                // isError is set only after the dialog is closed, so the error sequence does not
                // start while the dialog is still open.
                isError = true;
                m_dl_task = null;
                yield break;
            }





            // Reached only when every file list was received; the target begins here.
            base.OnEntry();
            isTargetBegin = true;
            
            m_dl_task = null;
        }

        public override void OnExit()
        {
            if(m_dl_task != null)
            {
                CoroutineBeh.StopCoroutine(m_dl_task);
                m_dl_task = null;
            }

            base.OnExit();
        }

        //========================
        public override SequenceBase<T> CreateNextSequence()
        {
            if(isError)
            {
                return onErrorSequence;
            }
            else
            {
                return base.CreateNextSequence();
            }
        }
        //========================
        public override bool IsFinish()
        {
            // An error finishes the decorator even though the target never began.
            if(isError)
            {
                return true;
            }

            if(!isTargetBegin)
            {
                return false;
            }

            return base.IsFinish();
        }

        //========================
        public override void OnUpdate()
        {
            if(!isTargetBegin)
            {
                return;
            }
            base.OnUpdate();
        }

        //========================
        public override void OnGUI()
        {
            if(!isTargetBegin)
            {
                return;
            }
            base.OnGUI();
        }
        //========================

        public override void OnApplicationPause(bool pause)
        {
            if(!isTargetBegin)
            {
                return;
            }
            base.OnApplicationPause(pause);
        }
        //========================
        //========================
        private bool isTargetBegin;
        private bool isError;


        private SequenceBase<T> onErrorSequence;

        private List<AssetFileListType> reqList;

        private Coroutine m_dl_task;
    }
}
