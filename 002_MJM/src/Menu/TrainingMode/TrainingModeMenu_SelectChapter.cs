/*
 * Runs the chapter selection screen for the current training book. OnEntry builds
 * SelectChapterDisp, wires its back button to book selection and starts loading chapter data; the
 * load callback fills the display and scrolls to a start page. The start page is the bookmarked
 * chapter's page when returning from the step list, and page 1 otherwise. It then moves to the
 * first page, at or after that one, holding a chapter for which isPracticeQualifiedChapter is
 * false. Pushing a chapter button moves the bookmark to that chapter and requests the step menu.
 */
using DraveBex;
using DraveBex.FileManage;
using MJM;
using MJM.Sequence;
using MJM.OfficialInfo;
using System.Collections.Generic;
using UnityEngine;
using AEWidget;
using FileSets = DraveBex.FileSets;

namespace Menu.TrainingMode
{

    /// <summary>
    /// 章ページ
    /// </summary>
    class TrainingModeMenu_SelectChapter : SequenceBase<MenuSequenceManager>
    {
        /// <summary>
        /// Becomes non-null from the display's NextSequence, the back button or a load error;
        /// IsFinish ends the sequence once it is set.
        /// </summary>
        SequenceBase<MenuSequenceManager> next = null;

        //ディスプレイクラス
        SelectChapterDisp disp = null;

        //下位メニューから戻ってきたか
        bool m_is_from_lower_menu = false;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parent">シーケンスマネージャ</param>
        /// <param name="in_is_from_lower_menu">下位メニューから戻ってきたか</param>
        TrainingModeMenu_SelectChapter(MenuSequenceManager parent, bool in_is_from_lower_menu)
            : base(parent)
        {
            // True when the step menu sends the player back, so the start page follows the
            // bookmarked chapter.
            m_is_from_lower_menu = in_is_from_lower_menu;

            // As in the book menu, a leftover practice flag is cleared on construction.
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
        /// <param name="in_parent">シーケンスマネージャ</param>
        /// <param name="in_is_from_lower_menu">下位メニューから戻ってきたか</param>
        /// <returns></returns>
        public static SequenceBase<MenuSequenceManager> Create(MenuSequenceManager in_parent, bool in_is_from_lower_menu = false)
        {
            OfficialInfoButtonDecorator<MenuSequenceManager> tmp_decorator = new OfficialInfoButtonDecorator<MenuSequenceManager>(
                        new TrainingModeMenu_SelectChapter(in_parent, in_is_from_lower_menu),
                        in_parent
                    );

            List<AEFileSetManager> list = new List<AEFileSetManager>();

            list.Add(FileSets.MENU.TRAINING.Manager);

            return new LoadAEFileDecorator<MenuSequenceManager>(
                    tmp_decorator,
                    list,
                    in_parent
                );
        }

        /// <summary>
        /// このシーケンスに遷移してきたときのイベント（継承用）
        /// </summary>
        public override void OnEntry()
        {
            base.OnEntry();

            // Records the current book name with the global sequence recorder.
            Global.GlobalSequenceRecorder.write(GlobalTrainingStatus.CurrentTrainingBook.ToString());

            //dispを初期化
            disp = new SelectChapterDisp(parent);

            //クリックイベントを追加
            disp.BackButton.OnPushAnimEnded.AddOnceEventListener((sender) =>{
                // Back returns to book selection with None, so the book buttons are shown instead
                // of reopening a book.
                next = TrainingModeMenu_SelectBook.Create(parent, GlobalTrainingStatus.BookName.None);
            });

            //指導者データ読み込み
            GlobalTrainingStatus.LoadChapterData(LoadChapterEndFunc);
        }

        /// <summary>
        /// 指導者データ読み込み後のイベント
        /// </summary>
        /// <param name="in_chapter_data_list"></param>
        /// <param name="in_is_error"></param>
        private void LoadChapterEndFunc(List<Training.ChapterData> in_chapter_data_list, bool in_is_error)
        {
            // On error the exit to the main menu is taken unless next is already set; otherwise
            // the sequence already chosen is kept.
            if (in_is_error)
            {
                //エラー起動
                if (next == null)
                {
                    next = Training.Util.ExitToMainMenu(parent);
                }
            }
            else
            {
                //章リストを指導者モードメインページに格納
                disp.SetChapterList(in_chapter_data_list);

                //有効範囲に現在位置を格納
                int tmp_page = 1;

                if (m_is_from_lower_menu)
                {
                    // Chapter numbers start at 1 while content IDs start at 0, so chapter 5 is
                    // looked up as ID 4.
                    tmp_page = disp.GetPageNumFromContentsID(GlobalTrainingStatus.BookMark.Chapter - 1);
                }

                //クリアしてない章番号を検索
                List<int> cant_play_page_list = new List<int>();
                // chapter_pages ends as the largest page number that holds any chapter. It stays 0
                // for an empty list, which skips the search loop.
                int chapter_pages = 0;
                foreach (var tmp_alldata in in_chapter_data_list)
                {
                    int tmp_page_num = disp.GetPageNumFromContentsID(tmp_alldata.m_chapter_num - 1);
                    chapter_pages = Mathf.Max(chapter_pages, tmp_page_num);
                    if (!Training.Util.isPracticeQualifiedChapter(tmp_alldata))
                    {
                        cant_play_page_list.Add(tmp_page_num);
                    }
                }

                //現在位置以降でクリアしてない章番号を検索
                int current_page = tmp_page - 1;
                // Wrap-around search from the start page. With 3 pages, start page 2 and an
                // unqualified chapter only on page 1, it checks page 2, then 3, then (1+2)%3+1 =
                // 1, and picks page 1. If every chapter qualifies, tmp_page is left unchanged.
                for(int i = 0; i < chapter_pages; ++i)
                {
                    int caluc_page = (current_page + i) % chapter_pages;
                    int tmp_num = caluc_page + 1;
                    if (cant_play_page_list.Exists(x => x == tmp_num))
                    {
                        tmp_page = tmp_num;
                        break;
                    }
                }

                //任意のページへ移動
                disp.MoveScrollBarToPage(tmp_page);
            }
        }

        /// <summary>
        /// このシーケンスの更新時に呼ばれるイベント（継承用）
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();
            if (disp != null)
            {
                //画面変更時に自動で次のシーケンスへ移行できるようにする。
                next = disp.NextSequence;
            }
        }

        public override void OnExit()
        {
            base.OnExit();

            if (disp != null)
            {
                disp.OnExit();
            }
        }
    }

    /// <summary>
    /// 章選択
    /// </summary>
    class SelectChapterDisp : TrainingSelectorDispBase
    {
        /// <summary>
        /// シーケンス管理
        /// </summary>
        private MenuSequenceManager m_manager = null;

        /// <summary>
        /// 戻るボタン
        /// </summary>
        AEWidget.LoopPushMarkerButton m_back_button = null;

        /// <summary>
        /// 書籍データ
        /// </summary>
        private List<Training.ChapterData> m_chapter_data_list = new List<Training.ChapterData>();

        public SelectChapterDisp(MenuSequenceManager in_manager)
            : base(in_manager)
        {
            m_manager = in_manager;
            // The scroll bar is given OnScrollBarMoved as its page callback.
            createScrollBar(OnScrollBarMoved);
            toggleTrainingModeTitle(true);

            //戻るボタンの初期化
            m_back_button = createPushButton(FileSets.MENU.TRAINING.FileSet, "BUTTON_BACK", "BASE/BUTTON_BACK__POS");

            //操作イベント追加
            m_back_button.OnPush.AddOnceEventListener((sender) =>
            {
                //back開始SE
                requestBackButtonSE();
            });
        }

        /// <summary>
        /// 戻るボタンのゲッター
        /// </summary>
        public AEWidget.LoopPushMarkerButton BackButton
        {
            // The sequence adds its own OnPushAnimEnded handler to this button; the display only
            // plays the back SE on push.
            get { return m_back_button; }
        }

        /// <summary>
        /// 章リストのセット
        /// </summary>
        /// <param name="in_list"></param>
        public void SetChapterList(List<Training.ChapterData> in_list)
        {
            //章リストを格納
            m_chapter_data_list = in_list;
            //章リストの分だけスクロールできる
            setNumOfAllContnets(m_chapter_data_list.Count);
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
            // Moves the bar and then rebuilds the buttons for that page directly.
            MoveScrollBarForPage(in_page_num);
            OnScrollBarMoved(in_page_num);
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        public override void OnExit()
        {
            // The back button is disposed before base.OnExit and set to null, so a repeated OnExit
            // skips it.
            if (m_back_button != null)
            {
                //戻るボタンを終了処理
                m_back_button.Dispose();
                m_back_button = null;
            }

            base.OnExit();
        }

        /// <summary>
        /// ページが切り替わるタイミングで全コンテンツを入れ替える
        /// </summary>
        /// <param name="in_page_num"></param>
        private void OnScrollBarMoved(int in_page_num)
        {
            clearButtons();
            // Items are laid out NUM_OF_CONTENTS per page from index (page-1)*NUM_OF_CONTENTS,
            // with pages counted from 1; page 2 starts at index NUM_OF_CONTENTS.
            int tmp_cnt = (in_page_num - 1) * NUM_OF_CONTENTS;
            for (int i = 0; i < NUM_OF_CONTENTS; ++i)
            {
                // The last page may be partly filled; the loop stops at the end of the list.
                if (tmp_cnt + i >= m_chapter_data_list.Count) break;

                //章の情報
                Training.ChapterData chapter_data = m_chapter_data_list[tmp_cnt + i];

                //ボタンを生成
                TrainingModeSelectorButton tmp_button = new TrainingModeSelectorButton("第" + chapter_data.m_chapter_num.ToString() + "章");

                //ボタンを登録
                addContentsButtons(i, tmp_button);

                //ボタンに文字を登録
                tmp_button.SetText(new List<string>() { chapter_data.m_chapter_title });

                //実践済みか判定
                if (Training.Util.isPracticeCompletedChapter(chapter_data))
                {
                    //ゴールド判定
                    var footage = tmp_button.aePlayer.composition.FindLayerByName("GOLD_STAR");
                    // Completed chapters get the gold star. The silver check runs only when the
                    // chapter is not completed, so a chapter never shows both stars. A missing
                    // layer just leaves the star hidden.
                    if (footage != null)
                    {
                        footage.videoActive = true;
                    }
                }
                else
                    if (Training.Util.isPracticeQualifiedChapter(chapter_data))
                    {
                        //シルバー判定
                        var footage = tmp_button.aePlayer.composition.FindLayerByName("SILVER_STAR");
                        // Silver marks chapters that qualify without being completed.
                        if (footage != null)
                        {
                            footage.videoActive = true;
                        }
                    }

                //ボタン操作イベント追加
                tmp_button.OnPush.AddOnceEventListener((sender) =>
                {
                    //コンテンツ選択ができないように
                    disableContentsButtonTouch();
                    //move開始SE
                    requestMoveInSE();
                });
                // Each handler uses the chapter captured in its own loop iteration. The bookmark
                // moves to step 1, page 0 of that chapter before the step menu is requested.
                tmp_button.OnPushAnimEnded.AddOnceEventListener((sender) =>
                {
                    //しおりの位置を保持し、次のページへ
                    GlobalTrainingStatus.MoveBookmarkLocationInBook(
                        chapter_data.m_chapter_num, 1, 0
                    );

                    m_next_sequence = TrainingModeMenu_SelectStep.Create(m_manager, chapter_data.m_chapter_num);
                });
            }
        }
    }
}
