/*
 * Before entering the wrapped sequence, re-checks every request whose Manager status is not
 * already Completed or BgmIsReady. For each such request it loads the file list, builds
 * DLFileInformation entries (narrowed to the requested item IDs for BGM), and validates the local
 * files with CRC checks skipped. If every result is Ok, it records a passed resource check in
 * Manager: by path for EventAddon, by list ID otherwise. Failures are not reported; the target is
 * entered once all requests are processed. Until then, the target's update, GUI and pause
 * callbacks are suppressed.
 */
using System.Collections.Generic;
using System.Collections;

using UnityEngine;

using MJM;
using MJM.Sequence;
using MJM.Delivery;
using static DLFileList.Validation;
using static DLFileList.Defines;
using static DLFileList.DLFileListResourceDownloader;
using static DLFileList.DLFileListLoader;

using SystemUI = MJM.SystemUI;

namespace DLFileList
{
    public class UpdateDLManagerStatusDecorator<T>
        : SequenceDecorator<T> where T : SequenceManager<T>
    {
        public UpdateDLManagerStatusDecorator(SequenceBase<T> target, List<DLFileListResourceDownloader.ReqArgs> req_list, T parent)
            : base(target, parent)
        {
            this.reqList = req_list;
        }

        public override void OnEntry()
        {
            m_check_task = CoroutineBeh.StartCoroutine(checkTask());
        }

        IEnumerator checkTask()
        {
            // The busy indicator covers the whole loop, including every list load.
            using ( new MJM.SystemUI.BusyAuth("UpdateDLManagerStatusDecorator",is_20seconds_timeout : true ))
            {
                foreach(var req in this.reqList)
                {
                    //すでに完了しているのなら何もしない
                    var local_status = Manager.GetLocalStatus(req.ListID);
                    // Requests already in a finished state are skipped, so their files are not
                    // validated again.
                    if(local_status == Manager.LocalStatus.Completed || local_status == Manager.LocalStatus.BgmIsReady)
                    {
                        continue;
                    }


                    //ファイルリストからリスト化
                    bool is_error = false;
                    // Holds the entries of this request only; the list is rebuilt for each
                    // request.
                    var validate_list = new List<DLFileInformation>();

                    var loader_args = new DLFileListLoader.ReqArgs(req.ListID, req.Path, req.FileType, req.IsErrorAllowed);
                    using(var list_loader = new DLFileListLoader(loader_args))
                    {
                        while(!list_loader.IsFinished)
                        {
                            yield return new UnityEngine.WaitForEndOfFrame();
                        }

                        // On a load error the request is left at its current status and the loop
                        // moves to the next one.
                        if(list_loader.IsError)
                        {
                            is_error = true;
                        }
                        else
                        {
                            var info_list = list_loader.LoadedInfoList;
                            var validate_info_list = Util.CreateDLFileInformationList(req.ListID, req.IsErrorAllowed, info_list);
                            // Only BGM lists are narrowed to req.BgmItemIdList; other lists are
                            // validated in full.
                            if(req.ListID == FileListID.BgmAssets)
                            {
                                //BGMならリストの絞殻
                                validate_info_list = Util.ListupDownloadBgmInformation(validate_info_list, req.BgmItemIdList);
                            }
                            validate_list.AddRange(validate_info_list);
                        }
                    }

                    if(!is_error)
                    {
                        // SkipCrcCheck is used, so this pass does not compare file contents
                        // against their CRC values.
                        var validated_results = Validation.ValidateLocalFiles(Validation.CheckLevel.SkipCrcCheck, validate_list);
                        foreach(var result in validated_results)
                        {
                            // A single non-Ok result fails the whole request.
                            if(result.Status != Validation.ValidateStatus.Ok)
                            {
                                is_error = true;
                                break;
                            }
                        }
                    }

                    //検証に成功していたらステータスを上げる
                    if(!is_error)
                    {
                        // EventAddon results are stored by path, so that each event addon list
                        // keeps its own result.
                        if(req.ListID == FileListID.EventAddon)
                        {
                            Manager.SetResourceCheckResult_Event(req.Path, true);
                        }
                        else
                        {
                            Manager.SetResourceCheckResult(req.ListID, true);
                        }
                    }
                }
            }

            // The target is entered whether or not any request failed validation.
            base.OnEntry();
            isTargetBegin = true;
            m_check_task = null;
        }

        /// <summary>
        /// Leaving early stops the check coroutine, so the target is never entered afterwards.
        /// </summary>
        public override void OnExit()
        {
            if(m_check_task != null)
            {
                CoroutineBeh.StopCoroutine(m_check_task);
                m_check_task = null;
            }

            base.OnExit();
        }

        //========================
        public override SequenceBase<T> CreateNextSequence()
        {
            return base.CreateNextSequence();
        }
        //========================
        public override bool IsFinish()
        {
            if(!isTargetBegin) return false;

            return base.IsFinish();
        }

        //========================
        public override void OnUpdate()
        {
            if(!isTargetBegin) return;
            base.OnUpdate();
        }

        //========================
        public override void OnGUI()
        {
            if(!isTargetBegin) return;
            base.OnGUI();
        }
        //========================

        public override void OnApplicationPause(bool pause)
        {
            if(!isTargetBegin) return;
            base.OnApplicationPause(pause);
        }
        //========================
        //========================
        private bool isTargetBegin;


        private List<DLFileListResourceDownloader.ReqArgs> reqList;

        private Coroutine m_check_task;
    }
}
