/*
 * Final step of registration: it shows the new MJMID and password in a ConfirmIDWindow and moves
 * to the Login scene once OK is pressed. Unlike the other steps, it tracks completion with a bool
 * instead of a stored next step, because the next step is always the same. OnEntry also stores the
 * chosen avatar's image texture in the user data. Create keeps a reference from the step to its
 * OfficialInfoButtonDecorator, so the window can be given that decorator as an
 * IInfoButtonEnableSwitch.
 */
using MJM;
using MJM.Sequence;
using MJM.OfficialInfo;

namespace Regist
{
    /// <summary>
    /// ＭＪ．Ｍ．ＩＤ表示シーケンス。
    /// </summary>
    internal class DispMJMIDSequence : SequenceBase<RegistSequenceManager>
    {

        ///<summary>登録データ。</summary>
        RegistData registData;

        ///<summary>完了かどうか。</summary>
        private bool isFinish = false;

        ConfirmIDWindow confirmWindow;

        ///<summary>コンストラクタ。</summary>
        ///<param name='data'>登録データ</param>
        ///<param name='parent'>親シーケンス</param>
        private DispMJMIDSequence(RegistData data, RegistSequenceManager parent)
            : base(parent)
        {
            this.registData = data;
        }

        /// <summary>
        /// Assigned only by Create, after the decorator exists and before OnEntry runs; OnEntry
        /// passes it on to ConfirmIDWindow.
        /// </summary>
        public IInfoButtonEnableSwitch InfoButtonSW
        {
            get;
            private set;
        }

        public override SequenceBase<RegistSequenceManager> CreateNextSequence()
        {
            // A new LoadLevelSequence is built on each call, and the target is always the Login
            // scene.
            return new LoadLevelSequence<RegistSequenceManager>(SceneName.Login, this.parent);
        }

        public override void OnEntry()
        {
            base.OnEntry();
            this.confirmWindow = new ConfirmIDWindow(this.registData.MJMID, registData.Password, false, InfoButtonSW);
            this.confirmWindow.OnOKButtonDown.AddOnceEventListener((sender) =>
            {
                this.isFinish = true;
            });

            // SelectedData is set by the avatar picker; here its ImageTexture is written into the
            // user data as the avatar image.
            MJM.UserDataManager.SetData(MJM.UserDataType.AvatarImage, registData.SelectedData.ImageTexture);
        }

        public override void OnExit()
        {
            base.OnExit();
            this.confirmWindow.Dispose();
            this.confirmWindow = null;
        }

        public override bool IsFinish()
        {
            return this.isFinish;
        }

        /// <summary>
        /// シーケンス生成処理。
        /// </summary>
        /// <param name='data'>登録データ</param>
        /// <param name='parent'>親シーケンス</param>
        public static SequenceBase<RegistSequenceManager> Create(RegistData data, RegistSequenceManager parent)
        {
            var seq = new DispMJMIDSequence(data, parent);
            var res =  new OfficialInfoButtonDecorator<RegistSequenceManager>(seq, () => Create(data, parent), parent);
            // The decorator needs the step and the step needs the decorator, so the step is built
            // first and this property is filled in afterwards.
            seq.InfoButtonSW = res;

            return res;
        }
    }
}
