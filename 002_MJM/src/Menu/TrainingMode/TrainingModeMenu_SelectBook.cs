/*
 * Runs the book selection screen of the training mode and moves on to the chapter menu for the
 * chosen book. Create wraps the sequence in decorators that load the training file set. When
 * online, the decorators also restart file list observation and download sounds and updated
 * add-ons. OnEntry builds SelectBookDisp, resets the global bookmark and current book, then builds
 * the page; each OnUpdate copies the display's NextSequence into next, which ends the sequence.
 * When a book is passed to Create, the display skips the buttons and jumps straight to that book.
 */
using DraveBex;
using DraveBex.FileManage;
using DLFileList;
using MJM;
using MJM.OfficialInfo;
using MJM.Sequence;
using Sound;
using System.Collections.Generic;
using UnityEngine;
using AEWidget;
using FileSets = DraveBex.FileSets;

namespace Menu.TrainingMode
{

    /// <summary>
    /// 本選択ページ
    /// </summary>
    class TrainingModeMenu_SelectBook : SequenceBase<MenuSequenceManager>
    {
        /// <summary>
        /// Set from disp.NextSequence in OnUpdate; a non-null value ends this sequence and becomes
        /// the next one.
        /// </summary>
        SequenceBase<MenuSequenceManager> next = null;

        //ディスプレイクラス
        SelectBookDisp disp = null;

        /// <summary>
        /// BookName.None shows the three book buttons; any other value opens that book at once.
        /// </summary>
        GlobalTrainingStatus.BookName m_next_book;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parent">シーケンスマネージャ</param>
        /// <param name="book">開く本</param>
        TrainingModeMenu_SelectBook(MenuSequenceManager parent, GlobalTrainingStatus.BookName book)
            : base(parent)
        {
            m_next_book = book;

            // Clears the practice flag, so a later training page does not treat a leftover flag as
            // a returning practice game.
            GlobalTrainingStatus.IsPracticeBusy = false;
        }

        /// <summary>
        /// 終了
        /// </summary>
        /// <returns></returns>
        public override bool IsFinish()
        {
            return next != null;
        }

        /// <summary>
        /// 次のシーケンスを作成
        /// </summary>
        /// <returns></returns>
        public override SequenceBase<MenuSequenceManager> CreateNextSequence()
        {
            return next;
        }

        /// <summary>
        /// 読み込みから開始
        /// </summary>
        /// <param name="parent">シーケンスマネージャ</param>
        /// <param name="book">開く本</param>
        /// <returns></returns>
        public static SequenceBase<MenuSequenceManager> Create(MenuSequenceManager parent, GlobalTrainingStatus.BookName book = GlobalTrainingStatus.BookName.None)
        {
            // Offline mode uses only the loading and official info decorators. The online chain
            // adds file list observation and the downloads around the same core sequence.
            if (GameModeUtil.IsOfflineMode())
            {
                OfficialInfoButtonDecorator<MenuSequenceManager> tmp_decorator = new OfficialInfoButtonDecorator<MenuSequenceManager>(
                            new TrainingModeMenu_SelectBook(parent, book),
                            parent
                        );

                List<AEFileSetManager> list = new List<AEFileSetManager>();

                list.Add(FileSets.MENU.TRAINING.Manager);

                return new LoadAEFileDecorator<MenuSequenceManager>(
                        tmp_decorator,
                        list,
                        parent
                    );
            }
            else
            {


                //ファイルリストの更新
                SequenceUtil<MenuSequenceManager>.RestartFileListObservationDecorator decorator = new SequenceUtil<MenuSequenceManager>.RestartFileListObservationDecorator(
                            new OfficialInfoButtonDecorator<MenuSequenceManager>(
                                new TrainingModeMenu_SelectBook(parent, book),
                                parent
                            ),
                            parent
                        );

                List<AEFileSetManager> list = new List<AEFileSetManager>();

                list.Add(FileSets.MENU.TRAINING.Manager);

                // The outermost decorator also receives MainMenu.Create(parent) alongside the
                // wrapped chain.
                return SequenceUtil<MenuSequenceManager>.CreateUpdatedAddonsDownloadDecorator(
                    SoundUtil.CreateAssetSoundsDownloadDecorator(
                        new LoadAEFileDecorator<MenuSequenceManager>(
                            decorator,
                            list,
                            parent
                        ),
                        parent
                    ),

                    MainMenu.Create(parent),
                    parent
                );
            }
        }

        /// <summary>
        /// このシーケンスに遷移してきたときのイベント（継承用）
        /// </summary>
        public override void OnEntry()
        {
            base.OnEntry();

            //dispを初期化
            disp = new SelectBookDisp(parent, m_next_book);

            // The BGM is requested only when the bookmark is not valid. This check reads the
            // bookmark before the next line replaces it.
            if (!GlobalTrainingStatus.BookMark.IsValid) Training.Util.requestTrainingBGM();
            // The reset must come before MoveScrollBarToPage. With a preset book, that call runs
            // JumpToSettings, which sets the bookmark and current book that this reset would
            // otherwise wipe.
            GlobalTrainingStatus.BookMark = new TrainingBookmark();
            GlobalTrainingStatus.CurrentTrainingBook = GlobalTrainingStatus.BookName.None;

            //このシーケンスではページ初期化のみ
            disp.MoveScrollBarToPage(1);
        }

        /// <summary>
        /// このシーケンスの更新時に呼ばれるイベント（継承用）
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();
            // disp is null until OnEntry; once it is built, next follows its NextSequence every
            // frame.
            if (disp != null)
            {
                //画面変更時に自動で次のシーケンスへ移行できるようにする。
                next = disp.NextSequence;
            }
        }

        public override void OnExit()
        {
            base.OnExit();

            // The display's teardown runs after the sequence's own teardown.
            if (disp != null)
            {
                disp.OnExit();
            }
        }
    }

    /// <summary>
    /// 最上位メニューのページ送り用分類
    /// </summary>
    class SelectBookDisp : TrainingSelectorDispBase
    {
        /// <summary>
        /// シーケンス管理
        /// </summary>
        private MenuSequenceManager m_manager = null;

        /// <summary>
        /// Copied from the sequence and checked on every page build.
        /// </summary>
        GlobalTrainingStatus.BookName m_next_book;

        public SelectBookDisp(MenuSequenceManager in_manager, GlobalTrainingStatus.BookName book)
            : base(in_manager)
        {
            m_manager = in_manager;
            m_next_book = book;
            // Unlike the chapter and step screens, no scroll bar is created here, so the only page
            // build is the explicit MoveScrollBarToPage call.
            toggleTrainingModeTitle(true);
            
        }

        /// <summary>
        /// テスト用
        /// </summary>
        /// <param name="in_id"></param>
        /// <returns></returns>
        public int GetPageNumFromContentsID(int in_id)
        {
            return getPageNumFromContentsID(in_id);
        }

        /// <summary>
        /// テスト用
        /// </summary>
        /// <param name="in_page_num"></param>
        public void MoveScrollBarToPage(int in_page_num)
        {
            // The page number is passed on but not used for layout; the three book buttons are the
            // same on every call.
            OnScrollBarMoved(in_page_num);
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();
        }

        /// <summary>
        /// ページが切り替わるタイミングで全コンテンツを入れ替える
        /// </summary>
        /// <param name="in_page_num"></param>
        private void OnScrollBarMoved(int in_page_num)
        {
            // Buttons are cleared first even on the direct jump, so no stale buttons remain.
            clearButtons();
            if (m_next_book != GlobalTrainingStatus.BookName.None)
            {
                JumpToSettings(m_next_book);
                return;
            }

            //基本指導者ボタン
            CreateJumpButton("MENU_BUTTON1", 0, GlobalTrainingStatus.BookName.Beginner);
            //まち牌カード
            CreateJumpButton("MENU_BUTTON2", 1, GlobalTrainingStatus.BookName.MachiQuiz);
            //点数計算カード
            CreateJumpButton("MENU_BUTTON3", 2, GlobalTrainingStatus.BookName.TensuuQuiz);
        }
        /// <summary>
        /// Maps the book to its chapter data root directory. For None or any other unlisted value
        /// it returns without changing state or choosing a next sequence.
        /// </summary>
        void JumpToSettings(GlobalTrainingStatus.BookName bookName)
        {
            //本の情報
            string book_name = string.Empty;
            switch (bookName)
            {
                default: return;
                case GlobalTrainingStatus.BookName.Beginner:
                    book_name = GlobalTrainingStatus.CHAPTER_DATA_ROOT_DIR_BEGINNER;
                    break;
                case GlobalTrainingStatus.BookName.MachiQuiz:
                    book_name = GlobalTrainingStatus.CHAPTER_DATA_ROOT_DIR_MACHIQUIZ;
                    break;
                case GlobalTrainingStatus.BookName.TensuuQuiz:
                    book_name = GlobalTrainingStatus.CHAPTER_DATA_ROOT_DIR_TENSUUQUIZ;
                    break;
            }

            // The current book and a fresh bookmark at 1, 1, 0 are stored before the chapter menu
            // sequence is requested.
            GlobalTrainingStatus.CurrentTrainingBook = bookName;

            //最初のしおりの位置をセット
            GlobalTrainingStatus.BookMark = new TrainingBookmark(book_name, 1, 1, 0);

            //次のシーケンスに登録
            m_next_sequence = TrainingModeMenu_SelectChapter.Create(m_manager);

        }

        /// <summary>
        /// ジャンプ用ボタンを作成
        /// </summary>
        /// <param name="compName"></param>
        /// <param name="in_id"></param>
        /// <param name="bookName"></param>
        private void CreateJumpButton(string compName, int in_id, GlobalTrainingStatus.BookName bookName)
        {
            //ボタン生成
            LoopPushMarkerButton tmp_button = new LoopPushMarkerButton(FileSets.MENU.TRAINING.FileSet, compName, 3, AEFunctions.GetAEManager(AEScreens.User));

            //ボタン情報を登録
            addTopMenuButtons(in_id, tmp_button);

            //ボタン操作イベント追加
            tmp_button.OnPush.AddOnceEventListener((sender) =>
            {
                //コンテンツ選択ができないように
                disableContentsButtonTouch();
                //move開始SE
                requestMoveInSE();
            });
            // The jump waits for the push animation to end. By then, OnPush has called
            // disableContentsButtonTouch and requested the move SE.
            tmp_button.OnPushAnimEnded.AddOnceEventListener((sender) =>
            {
                JumpToSettings(bookName);
            });
        }
    }
}
