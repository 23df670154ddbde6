/*
 * Item-menu page for choosing a win effect. It builds its display on entry, forwards per-frame
 * updates to it, and tears it down on exit. The page finishes only after the display calls Back,
 * which makes the previous sequence the next one. Create is the only way to get a page: it wraps
 * the page in decorators for file-list observation, add-on download checks, a main-menu button,
 * the item tabs and official-info buttons, and returns the outermost one.
 */
namespace Menu.Item
{
    using MJM;
    using MJM.OfficialInfo;
    using MJM.Sequence;

    /// <summary>
    /// 和了演出選択
    /// </summary>
    class AgariEffectSelectPage : BackableSequenceBase<MenuSequenceManager>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        protected AgariEffectSelectPage(ILocation iLocation, SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent)
            : base(parent)
        {
            this._prev = prev;
            this._itemLocation = iLocation;
            // Item info is read from the manager once, at construction, so the page shows what was
            // held at that moment.
            this._myItemInfo = parent.myItemInfo;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void OnEntry()
        {
            base.OnEntry();

            this._disp = new AgariEffectSelectPageDisp();
            // Back is handed to the display as the callback it invokes when the user returns.
            this._disp.OnInitPage(this._itemLocation, this._myItemInfo, parent.playerInfoWindow, Back);
        }

        /// <summary>
        /// 更新
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();

            // The display is null before OnEntry and after OnExit, so updates outside that span
            // are ignored.
            if (this._disp != null)
            {
                this._disp.OnUpdate();
            }
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        public override void OnExit()
        {
            if (this._disp != null)
            {
                // The display is torn down before the base exit, the reverse of OnEntry's order.
                this._disp.OnExitPage();
                this._disp = null;
            }

            base.OnExit();
        }

        /// <summary>
        /// OnGUI
        /// </summary>
        public override void OnGUI()
        {
            base.OnGUI();
        }

        /// <summary>
        /// 次のシーケンスを作成する。
        /// </summary>
        public override SequenceBase<MenuSequenceManager> CreateNextSequence()
        {
            return this._next;
        }

        /// <summary>
        /// 前のシーケンスを作成する。
        /// </summary>
        public override SequenceBase<MenuSequenceManager> CreatePreviousSequence()
        {
            return this._prev;
        }

        /// <summary>
        /// 終了判定を行います。
        /// </summary>
        public override bool IsFinish()
        {
            // Only Back sets _next, so the page stays open until the user goes back.
            return this._next != null;
        }

        /// <summary>
        /// 生成
        /// </summary>
        public static SequenceBase<MenuSequenceManager> Create(ILocation iLocation, SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent)
        {
            // The constructor is protected, so outside callers always get the decorated chain
            // built here.
            var page = new AgariEffectSelectPage(iLocation, prev, parent);

            // ファイルリスト監視の再開
            var restartObservation = new DLFileList.SequenceUtil<MenuSequenceManager>.RestartFileListObservationDecorator(page, parent);
            // アドオン更新確認
            var addondl = DLFileList.SequenceUtil<MenuSequenceManager>.CreateUpdatedAddonsDownloadDecorator_MyItem(restartObservation, prev, parent);
            // 関連動作: メインメニューボタンを追加
            var returnToMain = new Menu.Item.MainMenuButtonDecorator(addondl, parent);
            // アイテム画面共通の処理
            var tabLayerPage = new MenuItemTabDecorator<MyItemMenu>(returnToMain, parent);

            // オフィシャルイベント関連のボタン制御
            var officialinfo = new OfficialInfoButtonDecorator<MenuSequenceManager>(tabLayerPage,
                () => Create(iLocation, prev, parent), parent);

            return officialinfo;
        }

        /// <summary>
        /// 戻る
        /// </summary>
        private void Back()
        {
            // Going back means _next becomes the stored previous sequence, which makes IsFinish
            // true.
            this._next = this.CreatePreviousSequence();
        }

        /// <summary>
        /// 次のシーケンス
        /// </summary>
        private SequenceBase<MenuSequenceManager> _next;

        /// <summary>
        /// 前のシーケンス
        /// </summary>
        private SequenceBase<MenuSequenceManager> _prev;

        /// <summary>
        /// 保存場所
        /// </summary>
        private ILocation _itemLocation;

        /// <summary>
        /// 持ち物情報
        /// </summary>
        private MyItemInfo _myItemInfo;

        /// <summary>
        /// メニュー画面ビュー
        /// </summary>
        private AgariEffectSelectPageDisp _disp;
    }
}
