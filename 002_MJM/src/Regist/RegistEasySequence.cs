/*
 * Defines RegistData, the shared mutable record passed along the registration chain, and the
 * sequences that fill it. Entry reads stored credentials and waits for assets. Then come nickname
 * input, the server NG word check, character type selection and the avatar list request with image
 * downloads. Each sequence reports IsFinish once its next field is set and returns that object
 * from CreateNextSequence. The Create factories wrap the sequences in the official info, back
 * button and busy decorators. Unrecoverable failures lead to a message dialog followed by the
 * Login scene.
 */
using DraveBex;
using FileSets = DraveBex.FileSets;
using MJM;
using MJM.Network;
using MJM.Sequence;
using MJM.Network.Account;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using MJM.OfficialInfo;
using UnityEngine;
using KeyboardWrapperLib;

namespace Regist
{
    /// <summary>
    /// プレイヤーの登録を制御するためのデータ
    /// </summary>
    internal class RegistData
    {

        /// <summary>
        /// アバター選択肢のデータ
        /// </summary>
        public class AvatarSelectionData
        {
            /// <summary>
            /// アバターデータを取得/設定する。
            /// </summary>
            public CharacterAvatar AvatarData { get; set; }

            /// <summary>
            /// アバター選択画像を取得/設定する。
            /// </summary>
            public Texture2D ImageTexture { get; set; }
        }

        /// <summary>
        /// 新規登録のコンストラクタ
        /// </summary>
        public RegistData()
        {
            // The array has one slot for each CharacterType value from 0 to the maximum. For
            // example, a maximum of 3 gives 4 slots. Each slot stays null until an avatar list is
            // fetched for that type.
            int arraySize = (int)CharaUtil.getMaxCharacterType() + 1;
            selectionDataArray = new List<AvatarSelectionData>[arraySize];
        }

        /// <summary>
        ///　手動登録フラグを取得/設定する
        /// </summary>
        public bool IsManual { get; set; }

        /// <summary>
        /// MJM-IDを取得/設定する
        /// </summary>
        public string MJMID { get; set; }

        /// <summary>
        /// パスワードを取得/設定する
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// ニックネームを取得/設定する。
        /// </summary>
        public string Nickname { get; set; }

        /// <summary>
        /// キャラクタータイプを取得/設定する。
        /// </summary>
        public CharacterType CharaType { get; set; }

        /// <summary>
        /// アバター選択肢のデータを取得/設定する。
        /// </summary>
        public List<AvatarSelectionData> SelectionData
        {
            // The slot used depends on CharaType at the moment of access, so CharaType must be set
            // before SelectionData is read or assigned. Each type keeps its own cached list.
            get { return selectionDataArray[(int)CharaType]; }

            set { selectionDataArray[(int)CharaType] = value; }
        }

        /// <summary>
        /// 選択したアバターのデータを取得/設定する
        /// </summary>
        public AvatarSelectionData SelectedData { get; set; }

        /// <summary>
        /// 選択した地方グループを取得/設定する。
        /// </summary>
        public RegionGroup MyRegionGroup { get; set; }

        /// <summary>
        /// 選択した地域を取得/設定する
        /// </summary>
        public Region MyRegion { get; set; }

        /// <summary>
        /// アバター選択肢のデータ
        /// </summary>
        private List<AvatarSelectionData>[] selectionDataArray { get; set; }
    }


    // 部品シーケンス

    /// <summary>
    /// 簡単登録シーケンス
    /// </summary>
    class EntryEasyRegistSequence : SequenceBase<RegistSequenceManager>
    {
        private RegistData registData;
        private SequenceBase<RegistSequenceManager> next;

        /// <summary>
        /// インスタンスを生成する
        /// </summary>
        /// <param name="data">登録情報</param>
        private EntryEasyRegistSequence(RegistData data, RegistSequenceManager parent)
            : base(parent)
        {
            registData = data;
        }

        #region [EntryEasyRegistSequence method]
        public override SequenceBase<RegistSequenceManager> CreateNextSequence()
        {
            return this.next;
        }

        public override bool IsFinish()
        {
            return next != null;
        }

        public override void OnEntry()
        {
            base.OnEntry();

            // The entry work runs as a Unity coroutine on the parent, so IsFinish stays false
            // until it assigns next.
            parent.StartCoroutine(onEntryTask());
        }
        #endregion

        /// <summary>
        /// 生成メソッド
        /// </summary>
        /// <param name="data">登録情報</param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static SequenceBase<RegistSequenceManager> Create(RegistData data, RegistSequenceManager parent)
        {
            // Only the official info decorator is applied here; there is no back button on this
            // step.
            return new OfficialInfoButtonDecorator<RegistSequenceManager>(new EntryEasyRegistSequence(data, parent), parent);
        }

        private IEnumerator onEntryTask()
        {
            {
                // Manual credentials take precedence over automatic ones, and IsManual is true
                // only when the manual data was used.
                registData.IsManual = false;
                var reader = new AccountFileReader();
                reader.Load();
                if (reader.Data != null)
                {
                    AccountData.RegistData regitData = null;
                    if (reader.Data.ManualRegistData != null)
                    {
                        regitData = reader.Data.ManualRegistData;
                        registData.IsManual = true;
                    }
                    else if (reader.Data.AutoRegistData != null)
                    {
                        regitData = reader.Data.AutoRegistData;
                    }

                    if (regitData != null)
                    {
                        registData.MJMID = regitData.LoginID;
                        registData.Password = regitData.Password;
                    }
                }

                // アカウントが取得できなかった場合は、簡単新規登録はしない
                if (string.IsNullOrEmpty(registData.MJMID) || string.IsNullOrEmpty(registData.Password))
                {
                    next = new MessageDialogSequence<RegistSequenceManager>(
                        "MJM-IDの発行に失敗しました。",
                        new LoadLevelSequence<RegistSequenceManager>(SceneName.Login, parent),
                        parent);
                }
            }

            if (next == null)
            {
                // アセットの読み込みが終わるまで待つ
                FileSets.MENU.REGIST.Load(true);
                // The loop waits a frame at a time while the set reports loading and not loaded.
                // If Load does not put the set into a loading state, the loop exits at once.
                while (FileSets.MENU.REGIST.IsLoading == true && FileSets.MENU.REGIST.IsLoaded == false)
                {
                    yield return new WaitForEndOfFrame();
                }

                // The manager is started only after loading, so it captures the loaded file set.
                RegistAEManager.Start();
                next = InputNicknameSequence.Create(registData, parent);
            }
        }
    }

    /// <summary>
    /// 名前入力シーケンス
    /// </summary>
    class InputNicknameSequence : BackableSequenceBase<RegistSequenceManager>
    {
        private SequenceBase<RegistSequenceManager> next;
        private RegistData registData;
        private NicknameWindow nicknameWindow;
        private string errorMessage;

        /// <summary>
        /// インスタンスを生成する
        /// </summary>
        /// <param name="data">登録情報</param>
        private InputNicknameSequence(RegistData data, RegistSequenceManager parent)
            : this(data, null, parent)
        {
        }

        /// <summary>
        /// errorMessage is shown in the window and keeps the OK button hidden until the user edits
        /// the text.
        /// </summary>
        private InputNicknameSequence(RegistData data, string errorMessage, RegistSequenceManager parent)
            : base(parent)
        {
            registData = data;

            this.errorMessage = errorMessage;
        }

        #region [InputNicknameSequence method]
        public override SequenceBase<RegistSequenceManager> CreateNextSequence()
        {
            return this.next;
        }

        public override SequenceBase<RegistSequenceManager> CreatePreviousSequence()
        {
            // Going back from nickname input leaves registration for the Login scene.
            return new LoadLevelSequence<RegistSequenceManager>(SceneName.Login, parent);
        }

        public override bool IsFinish()
        {
            return next != null;
        }

        public override void OnEntry()
        {
            base.OnEntry();

            nicknameWindow = new NicknameWindow(registData.Nickname, errorMessage);

            nicknameWindow.OnOKButtonDown.AddOnceEventListener(sender =>
            {
                // CheckNGWordSequence reads registData.Nickname in its OnEntry, so this sequence's
                // OnExit, which copies the nickname, must run before that.
                next = CheckNGWordSequence.Create(registData, parent);
            });
        }

        public override void OnExit()
        {
            base.OnExit();
            // The nickname is copied out before the window is disposed.
            registData.Nickname = nicknameWindow.Nickname;

            nicknameWindow.Dispose();
            nicknameWindow = null;
        }
        #endregion

        /// <summary>
        /// 生成メソッド
        /// </summary>
        /// <param name="data">登録情報</param>
        /// <param name="errorMessage">エラーメッセージ</param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static SequenceBase<RegistSequenceManager> Create(RegistData data, string errorMessage, RegistSequenceManager parent)
        {
            var seq = new BackButtonDecorator<RegistSequenceManager>(new InputNicknameSequence(data, errorMessage, parent), parent);
            // The official info decorator receives a factory that rebuilds this same wrapped
            // sequence with the same data and error message.
            return new OfficialInfoButtonDecorator<RegistSequenceManager>(seq, () => Create(data, errorMessage, parent), parent);
        }

        public static SequenceBase<RegistSequenceManager> Create(RegistData data, RegistSequenceManager parent)
        {
            return Create(data, null, parent);
        }
    }

    /// <summary>
    /// NGワード検索シークエンス
    /// </summary>
    class CheckNGWordSequence : SequenceBase<RegistSequenceManager>
    {
        private SequenceBase<RegistSequenceManager> next;
        private RegistData registData;
        private NicknameWindow nicknameWindow;
        private int retryCount;
        /// <summary>
        /// There are three retries after the first failed request, so at most four requests are
        /// sent.
        /// </summary>
        private readonly int retryMax = 3;

        /// <summary>
        /// インスタンスを生成する
        /// </summary>
        /// <param name="data">登録情報</param>
        private CheckNGWordSequence(RegistData data, RegistSequenceManager parent)
            : base(parent)
        {
            registData = data;
        }

        #region [CheckNGWordSequence method]
        public override SequenceBase<RegistSequenceManager> CreateNextSequence()
        {
            return next;
        }

        public override bool IsFinish()
        {
            return next != null;
        }

        public override void OnEntry()
        {
            base.OnEntry();
            // The request is sent before the window is built. The window is recreated without an
            // error message only so that it stays visible during the check.
            ApplicationServerAPI.RequestCheckNickname(registData.Nickname, onReceiveResult);
            nicknameWindow = new NicknameWindow(registData.Nickname);
        }

        public override void OnExit()
        {
            base.OnExit();
            nicknameWindow.Dispose();
        }
        #endregion

        #region [CheckNGWordSequence method]
        private void onReceiveResult(bool success, HttpStatusCode statusCode, bool valid)
        {
            // This condition is true exactly when success is set and the status is OK.
            if (!(!success || statusCode != HttpStatusCode.OK))
            {
                if (valid)
                {
                    next = SelectCharacterTypeSequence.Create(registData, parent);
                }
                else
                {
                    // A rejected nickname returns to input with a message, and the stored nickname
                    // is kept for editing.
                    next = InputNicknameSequence.Create(registData, "不適切な文字が含まれています。", parent);
                }
            }
            else
            {
                // The counter starts at 0. Failures one to three each trigger a resend, and the
                // fourth failure, with the counter at 3, shows the dialog.
                if (this.retryCount >= this.retryMax)
                {
                    next = new MessageDialogSequence<RegistSequenceManager>(
                        "サーバーと通信できません。",
                        new LoadLevelSequence<RegistSequenceManager>(SceneName.Login, parent),
                        parent);
                }
                else
                {
                    ++this.retryCount;
                    ApplicationServerAPI.RequestCheckNickname(registData.Nickname, onReceiveResult);
                }
            }
        }
        #endregion

        #region Create()
        /// <summary>
        /// 生成メソッド
        /// </summary>
        /// <param name="data">登録情報</param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static SequenceBase<RegistSequenceManager> Create(RegistData data, RegistSequenceManager parent)
        {
            SequenceBase<RegistSequenceManager> seq = new CheckNGWordSequence(data, parent);
            seq = new OfficialInfoButtonDecorator<RegistSequenceManager>(seq, parent);
            // The busy decorator is outermost, wrapping the official info decorator.
            return new BusyAuthDecorator<RegistSequenceManager>(seq, parent);
        }
        #endregion
    }

    /// <summary>
    /// キャラクタータイプ選択シーケンス
    /// </summary>
    class SelectCharacterTypeSequence : BackableSequenceBase<RegistSequenceManager>
    {
        private RegistData registData;
        private SequenceBase<RegistSequenceManager> next;
        private CharaSelectWindow charaSelWindow;

        /// <summary>
        /// インスタンスを生成する
        /// </summary>
        /// <param name="data">登録情報</param>
        private SelectCharacterTypeSequence(RegistData data, RegistSequenceManager parent)
            : base(parent)
        {
            registData = data;
        }

        #region [InputNicknameSequence method]
        public override SequenceBase<RegistSequenceManager> CreateNextSequence()
        {
            return this.next;
        }

        public override SequenceBase<RegistSequenceManager> CreatePreviousSequence()
        {
            // Going back returns to nickname input with no error message.
            return InputNicknameSequence.Create(registData, parent);
        }

        public override bool IsFinish()
        {
            return next != null;
        }

        public override void OnEntry()
        {
            base.OnEntry();
            charaSelWindow = new CharaSelectWindow();
            charaSelWindow.OnButtonDown.AddOnceEventListener(sender =>
            {
                // CharaType is set before the next sequence is created, because that sequence
                // selects its cached avatar slot through CharaType.
                registData.CharaType = charaSelWindow.SelectCharaType;
                next = RequestAvatarSelectionSequence.Create(registData, parent);
            });
        }

        public override void OnExit()
        {
            base.OnExit();
            charaSelWindow.Dispose();
        }
        #endregion

        /// <summary>
        /// 生成メソッド
        /// </summary>
        /// <param name="data">登録情報</param>
        public static SequenceBase<RegistSequenceManager> Create(RegistData data, RegistSequenceManager parent)
        {
            var seq = new BackButtonDecorator<RegistSequenceManager>(new SelectCharacterTypeSequence(data, parent), parent);
            return new OfficialInfoButtonDecorator<RegistSequenceManager>(seq, () => Create(data, parent), parent);
        }
    }

    /// <summary>
    /// アバターのリストを要求するシークエンス
    /// </summary>
    class RequestAvatarSelectionSequence : SequenceBase<RegistSequenceManager>
    {
        private RegistData registData;
        private SequenceBase<RegistSequenceManager> next;
        private CharaSelectWindow charaSelWindow;
        private int retryAppRequestCount;
        /// <summary>
        /// There are three retries after the first failed avatar list request.
        /// </summary>
        private readonly int retryAppRequestMax = 3;
        private List<string> imageURLs = new List<string>();

        /// <summary>
        /// インスタンスを生成する
        /// </summary>
        /// <param name="data">登録情報</param>
        private RequestAvatarSelectionSequence(RegistData data, RegistSequenceManager parent)
            : base(parent)
        {
            registData = data;
        }

        #region [InputNicknameSequence method]
        public override SequenceBase<RegistSequenceManager> CreateNextSequence()
        {
            return this.next;
        }

        public override bool IsFinish()
        {
            return next != null;
        }

        public override void OnEntry()
        {
            base.OnEntry();
            // A cached list whose textures are all present skips the network. All also returns
            // true for an empty cached list, which skips the network as well.
            if (registData.SelectionData != null &&
                registData.SelectionData.All(sel => sel.ImageTexture != null))
            {
                next = SelectAvatarSelectionSequence.Create(registData, parent);
            }
            else
            {
                // The request and the image coroutine start together; the coroutine waits until
                // the response has delivered URLs.
                ApplicationServerAPI.RequestFindInitAvatar(registData.CharaType, onReceiveResult);
                parent.StartCoroutine(receiveImage());
            }

            // The character window is shown again only as a backdrop while data loads.
            charaSelWindow = new CharaSelectWindow();
        }

        public override void OnExit()
        {
            base.OnExit();
            charaSelWindow.Dispose();
        }
        #endregion

        private void onReceiveResult(bool success, HttpStatusCode statusCode, List<string> imageURLs, List<CharacterAvatar> avatars)
        {
            if (success && statusCode == HttpStatusCode.OK)
            {
                // The new list is stored in the slot for the current CharaType, with textures
                // still empty.
                registData.SelectionData = new List<RegistData.AvatarSelectionData>();
                foreach(var avatar in avatars)
                {
                    registData.SelectionData.Add(new RegistData.AvatarSelectionData(){
                        AvatarData = avatar,
                        ImageTexture = null,
                    });
                }

                foreach(var imageURL in imageURLs)
                {
                    // The field list is filled here, not the parameter of the same name, because
                    // receiveImage waits on the field.
                    this.imageURLs.Add(imageURL);
                }

                // URLs and avatars are paired by position, so a count mismatch ends in the error
                // dialog.
                if (registData.SelectionData.Count != this.imageURLs.Count)
                {
                    next = new MessageDialogSequence<RegistSequenceManager>("サーバーと通信できません。", new LoadLevelSequence<RegistSequenceManager>(SceneName.Login, parent), parent);
                }
            }
            else
            {
                if (retryAppRequestCount < retryAppRequestMax)
                {
                    // Failures one to three resend the request, and the fourth failure shows the
                    // dialog.
                    ++retryAppRequestCount;
                    ApplicationServerAPI.RequestFindInitAvatar(registData.CharaType, onReceiveResult);
                }
                else
                {
                    next = new MessageDialogSequence<RegistSequenceManager>("サーバーと通信できません。", new LoadLevelSequence<RegistSequenceManager>(SceneName.Login, parent), parent);
                }
            }
        }

        private IEnumerator receiveImage()
        {
            // The coroutine polls every frame until the response has copied in at least one URL.
            while (imageURLs.Count <= 0)
            {
                yield return new WaitForEndOfFrame();
            }

            // The enumerator walks SelectionData in step with the URLs, so the i-th image goes to
            // the i-th avatar.
            var iter = registData.SelectionData.GetEnumerator();
            foreach (var url in imageURLs)
            {
                Texture2D wwwTexture = null;

                // tryCount runs from 0 to 3, so each URL gets up to four attempts, each created
                // with a 10-second TimeSpan.
                for (int tryCount = 0; tryCount <= 3; ++tryCount)
                {
                    using (var www = new WWWWrapper(url, new System.TimeSpan(0, 0, 10)))
                    {
                        // The wait ends when the download is done or an error is reported; only an
                        // error-free result is kept.
                        while (!www.isDone && string.IsNullOrEmpty(www.error))
                        {
                            yield return new WaitForEndOfFrame();
                        }
                        if (string.IsNullOrEmpty(www.error))
                        {
                            wwwTexture = www.texture;
                            break;
                        }
                    }
                }

                // The first URL without a texture stops the loop, leaving the remaining avatars
                // without images.
                if (wwwTexture != null && iter.MoveNext())
                {
                    iter.Current.ImageTexture = wwwTexture;
                }
                else
                {
                    // 3回リトライで失敗。
                    break;
                }
            }

            // Any avatar still lacking a texture sends the user to the error dialog instead of
            // avatar selection.
            if (registData.SelectionData.Any(data => data.ImageTexture == null))
            {
                next = new MessageDialogSequence<RegistSequenceManager>("サーバーと通信できません。", new LoadLevelSequence<RegistSequenceManager>(SceneName.Login, parent), parent);
            }
            else
            {
                next = SelectAvatarSelectionSequence.Create(registData, parent);
            }
        }

        #region Create()
        /// <summary>
        /// 生成メソッド
        /// </summary>
        /// <param name="data">登録情報</param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static SequenceBase<RegistSequenceManager> Create(RegistData data, RegistSequenceManager parent)
        {
            SequenceBase<RegistSequenceManager> seq = new RequestAvatarSelectionSequence(data, parent);
            seq = new OfficialInfoButtonDecorator<RegistSequenceManager>(seq, parent);
            // The busy decorator is outermost, as in CheckNGWordSequence.
            return new BusyAuthDecorator<RegistSequenceManager>(seq, parent);
        }
        #endregion
    }
}
