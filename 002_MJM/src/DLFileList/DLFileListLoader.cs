/*
 * Reads a downloaded file list from local storage in a coroutine that the constructor starts,
 * turning each tab-separated line into a DLFileData and collecting the results in LoadedInfoList.
 * After reading, the entries are converted with Util.CreateDLFileInformationList and handed to
 * Manager. Event addon lists are keyed by their path and other lists by their list ID. Callers
 * poll IsFinished, then check IsError (file missing) and IsDecodeError (at least one bad line).
 * Dispose stops a load that is still running and marks it finished.
 */
using Global;
using static Global.MemoryUtil;
using MJM;
using static DLFileList.Defines;
using static DLFileList.Validation;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using FileListID = DLFileList.Defines.FileListID;

namespace DLFileList
{
    /// <summary>
    /// ローカルのファイルリストを読む
    /// </summary>
    public class DLFileListLoader : System.IDisposable
    {
        /// <summary>
        /// Holds the running coroutine so Dispose can stop it; the task clears it after its only
        /// yield.
        /// </summary>
        private Coroutine m_load_task = null;  //読込みタスク

        private List<DLFileData> loadedInfoList = new List<DLFileData>();

        public DLFileListLoader(ReqArgs req)
        {
            // Loading begins at once, so the object is usable only by polling its flags; there is
            // no separate start call.
            m_load_task = CoroutineBeh.StartCoroutine(loadTask( req ));
        }

        /// <summary>
        /// ロードに失敗したか
        /// </summary>
        public bool IsError { get; private set; }
        /// <summary>
        /// ロードが完了したか
        /// </summary>
        public bool IsFinished { get; private set; }
        /// <summary>
        /// デコードに失敗したか
        /// </summary>
        public bool IsDecodeError { get; private set; }
        /// <summary>
        /// ロードした列挙
        /// </summary>
        public List<DLFileData> LoadedInfoList { get { return loadedInfoList; } }

        /// <summary>
        /// ロード
        /// </summary>
        /// <returns></returns>
        private IEnumerator loadTask(ReqArgs req) {
            string fullpath = req.Path;
            // A missing file is logged only when the game is online and the request does not
            // tolerate errors, but IsError is set in every case and Manager is not updated.
            if (!File.Exists(fullpath))
            {
                if ( !MJM.GameModeUtil.IsOfflineMode() && !req.IsErrorAllowed )
                {
                    Util.WriteLogAndAddPlayLog(string.Format("ERR: DLFileListLoader: filelist is not exist.(online) {0}", fullpath));
                }

                IsError = true;
            }
            else
            {
                using (var stream = new FileStream(fullpath, FileMode.Open, FileAccess.Read))
                using (var reader = new StreamReader(stream))
                {
                    // Everything up to the yield below runs without waiting, so the whole file is
                    // read and decoded in a single step of the coroutine.
                    while (!reader.EndOfStream)
                    {
                        string line = reader.ReadLine();
                        DLFileData info;
                        // A line that fails to decode is skipped and reading goes on; the good
                        // lines are still kept and reported, and IsError stays false.
                        if (tryDecode(line, out info, req.FileType))
                        {
                            loadedInfoList.Add(info);
                        }
                        else
                        {
                            string message = string.Format("ERR: DLFileListLoader: failed to decode line. {0}", line);
                            // Only the first bad line is logged, so a corrupt file produces one
                            // log entry rather than one per line.
                            if ( !IsDecodeError )
                            {
                                Util.WriteLogAndAddPlayLog(message);
                            }
                            IsDecodeError = true;
                        }
                    }
                }

                // 読み込んだ内容から生成したファイル情報をマネージャへ通知
                List<DLFileInformation> informationList = new List<DLFileInformation>();
                // Manager is updated even when some lines failed to decode, using only the lines
                // that did decode.
                informationList = Util.CreateDLFileInformationList(req.ListID, req.IsErrorAllowed, LoadedInfoList);

                if (req.ListID == FileListID.EventAddon)
                {
                    // イベントアドオン
                    Manager.UpdateInformation_Event(req.Path, informationList);
                }
                else
                {
                    // 一般的なアドオン
                    Manager.UpdateInformation(req.ListID, informationList);
                }
            }
            IsFinished = true;
            // Because this is the only yield, the constructor has already stored m_load_task
            // before the next line clears it. IsFinished is true while the coroutine is still
            // suspended here.
            yield return null;  //必ず１回待つ

            m_load_task = null;
        }

        /// <summary>
        /// ダウンロードファイルリストから情報を生成
        /// </summary>
        /// <param name="data_str"></param>
        /// <param name="out_data"></param>
        /// <param name="fileType"></param>
        /// <returns></returns>
        private bool tryDecode(string data_str, out DLFileData out_data, MJM.Delivery.FileType fileType)
        {
            out_data = null;

            // Expected line: checksum in hex, size in decimal, then path, separated by tabs. For
            // example "1F<tab>2048<tab>sound\a.bnd" gives checksum 31, size 2048 and path
            // "sound/a.bnd". Fields after the third are ignored, and an empty line splits into one
            // field and fails here.
            string[] splitted = data_str.Split('\t');
            if (splitted.Length < 3)
            {
                return false;
            }

            ulong checkSum;
            if ( !ulong.TryParse(splitted[0], System.Globalization.NumberStyles.HexNumber, null, out checkSum) )
            {
                return false;
            }

            long fileSize;
            // The size must be a plain decimal integer; a hex value or a unit suffix makes the
            // line fail.
            if ( !long.TryParse(splitted[1], out fileSize) )
            {
                return false;
            }

            // フォルダ区切りを区切り文字（/）で統一させる
            string webPath = splitted[2].Replace("\\", "/");
            // A line whose third field is empty is rejected even when the first two fields parse.
            if ( string.IsNullOrEmpty(webPath) )
            {
                return false;
            }

            out_data = new DLFileData(checkSum, fileSize, webPath, fileType);
            return true;
        }

        /// <summary>
        /// 処理を中断
        /// </summary>
        public void Dispose()
        {
            // All reading happens before the coroutine's only yield, so stopping it here can at
            // most skip the final clearing of m_load_task, which is done here instead.
            if (m_load_task != null)
            {
                CoroutineBeh.StopCoroutine(m_load_task);
                m_load_task = null;
            }

            // Forced true so a caller polling IsFinished stops waiting after Dispose.
            IsFinished = true;
        }

        // ロードの引数
        public class ReqArgs
        {
            public readonly FileListID ListID;
            public readonly string     Path;
            public readonly MJM.Delivery.FileType FileType;
            public readonly bool IsErrorAllowed;

            public ReqArgs(FileListID id, string path, MJM.Delivery.FileType fileType, bool isErrorAllowed)
            {
                ListID = id;
                Path = path;
                FileType = fileType;
                IsErrorAllowed = isErrorAllowed;
            }
        }
    }
}
