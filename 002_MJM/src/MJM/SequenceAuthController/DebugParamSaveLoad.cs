using static MJM.PrjUtil;
using System;
using UnityEngine;

namespace MJM.SequenceAuthController
{
    public class DebugParamSaveLoad
    {
        public DebugParamSaveLoad()
        {
        }

        /// <summary>
        /// whether or not to auto save
        /// </summary>
        public bool IsAutoSave(string keyString)
        {
            // Both queries always return false, so auto save and load are never triggered through
            // them.
            return false;
        }

        /// <summary>
        /// セットファイルを読み込むか調べる
        /// </summary>
        public bool IsLoad(string keyString)
        {
            return false;
        }

        /// <summary>
        /// Auto save
        /// </summary>
        public void AutoSave(string keyString, string saveString)
        {
            if (saveString == "") return;

            //--ファイルカウント取得
            var count = -1;
            var fileNames = DebugSaveLoad.GetFileNames(keyString.ToLower());
            foreach (var fileName in fileNames) {
                // File names look like key_N_... and the largest N found is used; names whose
                // second part is not a number are skipped. With no files, count becomes 0.
                string[] nameSplit = fileName.Split(new char[] { '.', '_' });
                if (nameSplit.Length < 2) continue;
                var fileNumber = -1;
                try {
                    fileNumber = int.Parse(nameSplit[1]);
                } catch (Exception) {
                    continue;
                }
                if (fileNumber > count) count = fileNumber;
            }
            count = count + 1;

            //--現在時間テキスト
            var date = DateTime.Now.ToString("yyyyMMdd HHmmss");

            //--ＩＤ取得
            var id = BribeVex.SpAPI.get_arg_id().ToString();

            //--ファイル名作成
            string fname = "";
            if (id != "") {
                fname = $"{keyString.ToLower()}_{count}_id{id}_{date}.txt";
            }
            else {
                fname = $"{keyString.ToLower()}_{count}_{date}.txt";
            }

            //--同名ファイル存在確認
            if (DebugSaveLoad.IsExist(keyString.ToLower(), fname)) {
                return;
            }

            //--セーブ
            DebugSaveLoad.SaveFile(keyString.ToLower(), fname, saveString);
        }

        /// <summary>
        /// Load
        /// </summary>
        public string Load(string keyString)
        {
            var menuString = $"LOAD {keyString.ToUpper()} NO";
            var loadNo = DebugMenu.GetCount(DebugMenu.MenuTitle.DEBUG_PARAM_MENU, menuString);
            // -1 from the menu means no load is selected.
            if (loadNo == -1) return "";

            //--ファイル名一覧取得
            var fileNames = DebugSaveLoad.GetFileNames(keyString.ToLower());
            if (fileNames == null) return "";

            string loadFile = "";
            var loadFileString = $"{keyString.ToLower()}_{loadNo}";
            foreach (var fileName in fileNames) {
                string[] nameSplit = fileName.Split(new char[] { '_', '.' });
                if (nameSplit.Length < 2) continue;
                string name = $"{nameSplit[0]}_{nameSplit[1]}";
                // Matches on the key and number only, so the first file with that number wins. If
                // none matches, LoadFile is called with an empty name.
                if (name == loadFileString) {
                    loadFile = fileName;
                    break;
                }
            }

            //--ロードファイルテキスト取得
            var loadString = DebugSaveLoad.LoadFile(keyString.ToLower(), loadFile);

            return loadString;
        }
    }
}
