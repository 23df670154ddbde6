/*
 * Draws a debug login panel with IMGUI that keeps a table of test accounts. Any row can log in, an
 * empty row can be filled by registering a fresh random account, and rows can be saved to a local
 * JSON file. The constructor fills the table through loadAccounts, and OnGUI must then run every
 * GUI pass; its button handlers start coroutine tasks on the global scene manager. A single
 * busyAuth object acts as the in-flight marker, so only one login or registration runs at a time;
 * it is released in each task's completion handler or in Dispose. Callers read IsFinish and
 * IsOffline to learn the outcome.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Login;
using MJM;
using MJM.Network;
using MJM.Network.Account;
using Prj.Coroutine;
using Regist;
using UnityEngine;
using AccountType = Regist.AccountData.AccountType;

namespace TestScene.SceneLoader
{
    // ==============================
    // ログイン用パネル
    // ==============================
    class SceneLoaderLoginPannel : IDisposable
    {
        /// <summary>
        /// Row 0 is the default account, taken from the stored auto-registration data or left
        /// blank. Rows from index 1 on are user-editable and are the only ones written to the save
        /// file.
        /// </summary>
        private LoginData[] datas = null;                   // アカウントデータ

        /// <summary>
        /// Target row count used for padding in loadAccounts. With no save file the table gets a
        /// blank row 0 plus eight more, nine rows in all.
        /// </summary>
        private static readonly int dataNum = 8; // 最大複数
        private static readonly string filename = "SceneLoaderData.txt";

        public bool IsFinish { get; private set; }    // ログインオフライン選択画面終了

        public bool IsOffline { get; private set; }   // オフライン選択

        /// <summary>
        /// Non-null while a login or registration task is running; each button checks it before
        /// starting a task.
        /// </summary>
        private MJM.SystemUI.BusyAuth busyAuth;

        public SceneLoaderLoginPannel()
        {
            loadAccounts();
        }

        /// <summary>
        /// Releases a busy indicator left by a task still in flight. That task's own completion
        /// handler then finds the field null and skips disposal.
        /// </summary>
        public void Dispose()
        {
            if (busyAuth != null) {
                busyAuth.Dispose();
                busyAuth = null;
            }
        }

        //
        // OnGUI
        //
        public void OnGUI()
        {
            // Scale factors against a 960x640 reference layout. On a 1920x1280 screen ax and ay
            // are 2, so a 120-unit text field gets a minimum width of 240 pixels.
            float ax = (float)(Screen.width / 960.0);   // 画面解像度X
            float ay = (float)(Screen.height / 640.0);   // 画面解像度Y
            
            GUILayout.Space(Global.StatusBar.BarHeight);

            // アカウント情報読み込み画面
            for (var i = 0; i < datas.Length; i++)
            {
                GUILayout.BeginHorizontal();

                if (i == 0)
                {
                    GUILayout.Label("Default ID : ");
                }
                else
                {
                    GUILayout.Label(string.Format("{0} ID : ", i));
                }

                // Field edits are written straight back into the row each GUI pass, so the table
                // holds what is on screen.
                datas[i].ID = GUILayout.TextField(datas[i].ID, GUILayout.MinWidth(120 * ax), GUILayout.MinHeight(28 * ay));

                GUILayout.Label("PASS : ");

                datas[i].Password = GUILayout.TextField(datas[i].Password, GUILayout.MinWidth(120 * ax), GUILayout.MinHeight(28 * ay));

                // The toggle is checked when the row's type is DORBETOR_ID. The result is cast
                // from 1 or 0, so this depends on those underlying values of AccountType.
                datas[i].AccountType = (AccountType)(GUILayout.Toggle(datas[i].AccountType == AccountType.DORBETOR_ID, "DORBETOR ID") ? 1 : 0);

                GUILayout.Space(10 * ax);

                if (GUILayout.Button("LOGIN", GUILayout.MinWidth(75 * ax), GUILayout.MinHeight(28 * ay)))
                {
                    // Ignored while another task holds busyAuth. The table is saved before the
                    // attempt and saved again after a login that ends without an error.
                    if (busyAuth == null) {
                        busyAuth = new MJM.SystemUI.BusyAuth(GetType().Name, true);
                        saveAccounts();
                        // The row goes in as the first tuple item and false as the second;
                        // loginTask passes both to LoginAgent.
                        var args = new Prj.Coroutine.Argument(Prj.TupleUtil.Make(datas[i], false));
                        var task = Task.Create<Prj.Tuple<LoginData, bool>>(loginTask, args)
                            .OnComplete(t => {
                                if (t.Error == null) {
                                    saveAccounts();
                                }
                                if (busyAuth != null) {
                                    busyAuth.Dispose();
                                    busyAuth = null;
                                }
                            });
                        GlobalSceneManager.StartGlobalCoroutine(task);
                    }
                }

                // 行分割
                if (i > 0)
                {
                    // Row 0 gets no delete, auto-generate or Keychain buttons; these exist only
                    // for rows from 1 on.
                    GUILayout.Space(10 * ax);
                    if (GUILayout.Button("削除", GUILayout.MinWidth(55 * ax), GUILayout.MinHeight(28 * ay)))
                    {
                        datas[i].ID = string.Empty;
                        datas[i].Password = string.Empty;
                    }

                    GUILayout.Space(10 * ax);
                    // Auto-generation is offered only for a fully empty row, so it cannot
                    // overwrite entered credentials. Otherwise a Box with the same caption is
                    // drawn as an inert placeholder.
                    if (string.IsNullOrEmpty(datas[i].ID) && string.IsNullOrEmpty(datas[i].Password))
                    {
                        if (GUILayout.Button("自動生成", GUILayout.MinWidth(70 * ax), GUILayout.MinHeight(28 * ay)))
                        {
                            if (busyAuth == null) {
                                busyAuth = new MJM.SystemUI.BusyAuth(GetType().Name, true);
                                // Copy of the loop index. The completion handler runs after this
                                // loop has moved on, and the for variable is shared across
                                // iterations, so capturing i would write to the wrong row.
                                var index = i;
                                // Three steps run in order, each handing its RegistData to the
                                // next. A failure in any step throws, which sets t.Error and
                                // leaves the row empty.
                                var task = Task<RegistData>.Create(genIDTask)
                                    .ContinueWith<RegistData>(decideCharaTask)
                                    .ContinueWith<RegistData>(createPlaydataTask)
                                    .OnComplete(t => {
                                        if (t.Error == null) {
                                            datas[index].ID = t.Result.MJMID;
                                            datas[index].Password = t.Result.Password;
                                            // Generated accounts are stored as MJM_ID type.
                                            datas[index].AccountType = AccountType.MJM_ID;
                                        }
                                        if (busyAuth != null) {
                                            busyAuth.Dispose();
                                            busyAuth = null;
                                        }
                                    });
                                GlobalSceneManager.StartGlobalCoroutine(task);
                            }
                        }
                    }
                    else
                    {
                        GUILayout.Box("自動生成", GUILayout.MinWidth(80 * ax), GUILayout.MinHeight(28 * ay));
                    }

                    GUILayout.Space(10 * ax);
                    // Saving to the Keychain-backed account file is allowed only when both ID and
                    // password are filled in.
                    if (!string.IsNullOrEmpty(datas[i].ID) && !string.IsNullOrEmpty(datas[i].Password))
                    {
                        if (GUILayout.Button("Keychainに保存", GUILayout.MinWidth(70 * ax), GUILayout.MinHeight(28 * ay)))
                        {
                            overwriteManualAccountData(datas[i].ID, datas[i].Password);
                        }
                    }
                    else
                    {
                        GUILayout.Box("Keychainに保存", GUILayout.MinWidth(70 * ax), GUILayout.MinHeight(28 * ay));
                    }
                }

                GUILayout.EndHorizontal();

                GUILayout.Space(14 * ay);

                // 行分割
                if (i == 0)
                {
                    GUILayout.Space(6 * ay);
                }
            }

            GUILayout.BeginHorizontal();

            // OFFLINE ends the panel with no login; the caller sees IsFinish and IsOffline both
            // true.
            if (GUILayout.Button("OFFLINE", GUILayout.MinWidth(120 * ax), GUILayout.MinHeight(60 * ay)))
            {
                this.IsFinish = true;
                this.IsOffline = true;
            }

            GUILayout.Space(10 * ax);
            if (GUILayout.Button("SAVE", GUILayout.MinWidth(60 * ax), GUILayout.MinHeight(60 * ay)))
            {
                saveAccounts();
            }

            GUILayout.Space(10 * ax);
            if (GUILayout.Button("LOAD", GUILayout.MinWidth(60 * ax), GUILayout.MinHeight(60 * ay)))
            {
                loadAccounts();
            }

            GUILayout.EndHorizontal();
        }

        /// <summary>
        /// Runs LoginAgent to completion by calling Update once per frame until IsProcessing turns
        /// false; the do-while makes at least one Update call. The result codes are then mapped to
        /// a process type, and only LoadScene marks the panel finished. Penalty, recovery, error
        /// and old-version outcomes leave the panel open for another attempt.
        /// </summary>
        private IEnumerator loginTask(Prj.Tuple<LoginData, bool> args)
        {
            // Task開始
            var loginAgent = new LoginAgent(args.Item1.ID, args.Item1.Password, args.Item1.AccountType, false, true, args.Item2, null);
            do
            {
                loginAgent.Update();
                yield return new WaitForEndOfFrame();
            } while (loginAgent.IsProcessing);
            
            // 次のシーケンスへの遷移
            var nextProcess = LoginStatusManager.DecideProcess(loginAgent.LoginStatusCode, loginAgent.PostLoginStatusCode, loginAgent.StatusMessage);
            switch (nextProcess.DecideProcessType) {
            case LoginStatusManager.ProcessType.LoadScene:
                IsFinish = true;
                break;
            case LoginStatusManager.ProcessType.WarningPenalty:
                break;
            case LoginStatusManager.ProcessType.Recovery:
                break;
            case LoginStatusManager.ProcessType.DispError:
                break;
            case LoginStatusManager.ProcessType.VersionOld:
                break;
            }
        }

        /// <summary>
        /// Asks the server for a new ID and password, then polls a flag each frame until the
        /// callback arrives. An unsuccessful reply leaves registData null and throws, which the
        /// task chain reports as an error. On success the data is passed on through res.
        /// </summary>
        private IEnumerator genIDTask(System.Action<RegistData> res)
        {
            var received = false;
            RegistData registData = null;
            ApplicationServerAPI.RequestGenerateAccount((_success, _statusCode, _id, _pass) => {
                received = true;
                if (_success) {
                    registData = new RegistData { MJMID = _id, Password = _pass };
                }
            });
            while (!received) {
                yield return new WaitForEndOfFrame();
            }
            if (registData == null) {
                throw new System.ApplicationException("IDとパスワードの生成に失敗");
            }
            res(registData);
            yield break;
        }

        /// <summary>
        /// Picks a random normal character, then asks the server for that character's initial
        /// avatars and picks one at random. Random.Range with integer bounds excludes the upper
        /// bound, so with 5 avatars the index is 0 to 4. A failed request or an empty avatar list
        /// leaves SelectedData null and throws.
        /// </summary>
        private IEnumerator decideCharaTask(RegistData registData, System.Action<RegistData> res)
        {
            var received = false;
            
            // キャラクター選択にランダム
            var chara_list = CharaUtil.getNormalCharaList();
            int id = UnityEngine.Random.Range(0, chara_list.Count);
            registData.CharaType = chara_list[id];
            
            // 選んだキャラクターの初期アバターから選択にランダム
            ApplicationServerAPI.RequestFindInitAvatar(registData.CharaType, (_success, _statusCode, _imageURLs, _avatars) =>
            {
                received = true;
                if (_success && _avatars.Count > 0) {
                    registData.SelectedData = new RegistData.AvatarSelectionData {
                        AvatarData = _avatars[UnityEngine.Random.Range(0, _avatars.Count)],
                    };
                }
            });
            while (!received) {
                yield return new WaitForEndOfFrame();
            }
            if (registData.SelectedData == null) {
                throw new System.ApplicationException("キャラ決めに失敗");
            }
            res(registData);
            yield break;
        }

        private IEnumerator createPlaydataTask(RegistData registData, System.Action<RegistData> res)
        {
            var received = false;
            var isOK = false;
            // Integer Random.Range excludes the maximum. With a Region enum of 5 values this
            // yields 1 to 4, so the value 0 is never picked.
            registData.MyRegion = (Region)UnityEngine.Random.Range(1, Enum.GetValues(typeof(Region)).Length);
            // The nickname is AUTO, followed by the region's Japanese name and a number from 0 to
            // 9999.
            registData.Nickname = "AUTO" + RegionUtil.GetRegionStringJP(registData.MyRegion) + UnityEngine.Random.Range(0, 10000).ToString();
            ApplicationServerAPI.RequestCreatePlaydata(registData.MJMID, registData.Password, registData.Nickname, registData.MyRegion, registData.SelectedData.AvatarData, (_success, _statusCode, _created, _isFoxEnable) =>
            {
                received = true;
                // Success here is judged by the created flag from the reply, not by the success
                // flag.
                isOK = _created;
            });
            while (!received) {
                yield return new WaitForEndOfFrame();
            }
            if (!isOK) {
                throw new System.ApplicationException("プレイデータ生成に失敗");
            }
            res(registData);
            yield break;
        }

        //=====
        // アカウント情報の読み込み
        // 下地としてKeychainの自動保存分は必ず先頭に置く
        //=====
        private void loadAccounts()
        {
            // Row 0 is settled first. It uses the auto-registration entry from the account file
            // when the Keychain holds data and the file has one; otherwise it is a blank MJM_ID
            // row.
            var accounts = new List<LoginData>();

            // 自動生成データ
            var autoRegistInfo = Keychain.Load();
            if (!string.IsNullOrEmpty(autoRegistInfo)) {
                // 自動保存データ読み込み
                var reader = new AccountFileReader();
                reader.Load();
                if (reader.Exist && reader.Data.AutoRegistData != null) {
                    var autoRegistData = (new LoginData()
                        { ID = reader.Data.AutoRegistData.LoginID, 
                            Password = reader.Data.AutoRegistData.Password,
                            AccountType = reader.Data.AutoRegistData.Type });
                    accounts.Add(autoRegistData);
                }
            }
            
            if (accounts.Count == 0) {
                accounts.Add(new LoginData()
                        { ID = string.Empty, Password = string.Empty, AccountType = AccountType.MJM_ID, IsForceLogin = false });
            }

            // Saved rows follow row 0 in file order, and the table is then padded with blank rows
            // up to eight. With six saved rows the table has 7 rows and is padded to 8. With no
            // file, eight blank rows follow row 0.
            if (LocalStorage.Exist(filename)) {
                //保存データが有れば読み込んで上書き
                var json = LocalStorage.Read(filename);
                var childArray = JSONUtil.GetArrayFromJSON(json, "accounts");
                foreach (object o in childArray) {
                    // A missing type value falls back to MJM_ID. A type name that is not an
                    // AccountType member makes Enum.Parse throw.
                    var item = (new LoginData()
                        { ID = JSONUtil.GetStringFromJSON((System.Collections.Hashtable)o, "id"), 
                            Password = JSONUtil.GetStringFromJSON((System.Collections.Hashtable)o, "pass"),
                            AccountType = (AccountType)Enum.Parse(typeof(AccountType), JSONUtil.NoExeption.GetStringFromJSON((System.Collections.Hashtable)o, "type") ?? AccountType.MJM_ID.ToString()) });
                    accounts.Add(item);
                }
                for (var i=accounts.Count; i<dataNum; i++) {
                    var item = (new LoginData()
                        { ID = string.Empty, Password = string.Empty, AccountType = AccountType.MJM_ID });
                    accounts.Add(item);
                }
            }
            else {
                for (var i=0; i<dataNum; i++) {
                    var item = (new LoginData()
                        { ID = string.Empty, Password = string.Empty, AccountType = AccountType.MJM_ID });
                    accounts.Add(item);
                }
            }

            // Replaces the whole table, so the LOAD button discards unsaved edits, including edits
            // to row 0.
            this.datas = accounts.ToArray();
        }

        //=====
        // アカウント情報の保存
        //=====
        private void saveAccounts() {
            // [0]オートログイン以外を保存
            Hashtable root = new Hashtable();

            // Holds one entry per row except row 0, which comes from the account file and is not
            // persisted here. The keys id, pass and type match those loadAccounts reads back.
            var list = new Hashtable[datas.Length-1];
            for (var i=1; i<datas.Length; i++) {
                list[i-1] = new Hashtable();
                list[i-1].Add("id", datas[i].ID);
                list[i-1].Add("pass", datas[i].Password);
                list[i-1].Add("type", datas[i].AccountType.ToString());
            }
            root.Add("accounts", list);

            LocalStorage.Write(filename, root);
        }

        //=====
        // 手動入力した内容をオートログイン情報に上書きする
        //=====
        private void overwriteManualAccountData(string id, string pass) 
        {
            // Does nothing unless the Keychain holds data. Otherwise it reads the existing account
            // file, or creates a new AccountData, and replaces only its manual registration entry
            // with these credentials marked as last certified. The whole record is then written
            // back, so the file's other entries are kept.
            var autoRegistInfo = Keychain.Load();
            if (!string.IsNullOrEmpty(autoRegistInfo))
            {
                // 自動保存データ読み込み
                var reader = new AccountFileReader();
                reader.Load();
                var accountData = reader.Exist ? reader.Data : new AccountData();
                accountData.ManualRegistData = new AccountData.RegistData {
                    IsLastCertifyOK = true,
                    LoginID = id,
                    Password = pass
                };
                var writer = new AccountFileWriter();
                writer.Save(accountData);
            }
        }
    }
}
