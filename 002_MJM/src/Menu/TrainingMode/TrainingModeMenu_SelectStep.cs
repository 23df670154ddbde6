/*
 * Runs the step selection screen for one chapter. The sequence loads chapter data in OnEntry and
 * passes it, with its chapter number, to SelectStepDisp. The display finds the chapter, sets the
 * title and step count, and shows the page that holds the bookmarked step. Each step button
 * carries a gold or silver star from the saved achievement; once pushed, it moves the bookmark to
 * that step and requests the training main screen at page 0. A missing chapter sends the player
 * back to the chapter menu, and so does the back button.
 */
using DraveBex;
using DraveBex.FileManage;
using MJM;
using MJM.OfficialInfo;
using MJM.Sequence;
using System.Collections.Generic;
using AEWidget;
using FileSets = DraveBex.FileSets;

namespace Menu.TrainingMode
{

    /// <summary>
    /// 指導者モード節ページ
    /// </summary>
    class TrainingModeMenu_SelectStep : SequenceBase<MenuSequenceManager>
    {
        /// <summary>
        /// Set in OnUpdate from the display, by the back button, or on a load error; a non-null
        /// value ends the sequence.
        /// </summary>
        SequenceBase<MenuSequenceManager> next = null;

        //章情報
        int m_chapter_num;

        //節リストのディスプレイ
        SelectStepDisp disp = null;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parent">シーケンスマネージャ</param>
        /// <param name="in_chapter_num">開く章の番号</param>
        TrainingModeMenu_SelectStep(MenuSequenceManager parent, int in_chapter_num)
            : base(parent)
        {
            //章番号情報
            m_chapter_num = in_chapter_num;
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
        /// <param name="in_chapter_num">開く章のページ</param>
        /// <returns></returns>
        public static SequenceBase<MenuSequenceManager> Create(MenuSequenceManager parent, int in_chapter_num)
        {
            OfficialInfoButtonDecorator<MenuSequenceManager> tmp_decorator = new OfficialInfoButtonDecorator<MenuSequenceManager>(
                        new TrainingModeMenu_SelectStep(parent, in_chapter_num),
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

        /// <summary>
        /// このシーケンスに遷移してきたときのイベント（継承用）
        /// </summary>
        public override void OnEntry()
        {
            base.OnEntry();
            // The recorded label is the book name followed by "_CHAPTER" and the chapter number.
            Global.GlobalSequenceRecorder.write(GlobalTrainingStatus.CurrentTrainingBook.ToString() + "_CHAPTER" + m_chapter_num);

            //dispを初期化
            disp = new SelectStepDisp(parent);

            //クリックイベントを追加
            disp.BackButton.OnPushAnimEnded.AddOnceEventListener((sender) =>
            {
                // Passing true tells the chapter menu this is a return, so it opens on the
                // bookmarked chapter's page.
                next = TrainingModeMenu_SelectChapter.Create(parent, true);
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
            // As in the chapter menu, the main-menu exit on error is taken only when no next
            // sequence has been chosen yet.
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
                //節リストを指導者モードメインページに格納
                disp.SetChapterList(in_chapter_data_list, m_chapter_num);
            }
        }

        /// <summary>
        /// このシーケンスの更新時に呼ばれるイベント（継承用）
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();
            // disp exists from OnEntry onward, so next follows disp.NextSequence every frame.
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
    /// 指導者モード最上位メニューのページ送り用分類
    /// </summary>
    class SelectStepDisp : TrainingSelectorDispBase
    {
        /// <summary>
        /// 書籍データ
        /// </summary>
        private List<Training.ChapterData> m_chapter_data_list = new List<Training.ChapterData>();

        /// <summary>
        /// 書籍データ
        /// </summary>
        private Training.ChapterData m_current_chapter = null;

        /// <summary>
        /// シーケンス管理
        /// </summary>
        private MenuSequenceManager m_manager = null;

        /// <summary>
        /// 戻るボタン
        /// </summary>
        AEWidget.LoopPushMarkerButton m_back_button = null;

        public SelectStepDisp(MenuSequenceManager in_manager)
            : base(in_manager)
        {
            m_manager = in_manager;
            createScrollBar(OnScrollBarMoved);
            // The title stays empty until SetChapterList writes the chapter name, and remains
            // empty if the chapter is not found.
            setTitleText(string.Empty);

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
            get { return m_back_button; }
        }

        /// <summary>
        /// 節リストのセット
        /// </summary>
        /// <param name="in_list"></param>
        /// <param name="in_chapter_num"></param>
        public void SetChapterList(List<Training.ChapterData> in_list, int in_chapter_num)
        {
            //節リストを格納
            m_chapter_data_list = in_list;

            // The first chapter with a matching number is used.
            foreach (Training.ChapterData chapter_data in m_chapter_data_list)
            {
                if (chapter_data.m_chapter_num != in_chapter_num) continue;

                m_current_chapter = chapter_data;
                break;
            }
            // With no matching chapter, no title, count or buttons are set; only the chapter menu
            // is requested.
            if (m_current_chapter == null)
            {
                //目次に戻る
                m_next_sequence = TrainingModeMenu_SelectChapter.Create(m_manager, true);
                return;
            }

            //タイトル文字を章名に書き換える。
            string tmp_title = m_current_chapter.m_chapter_title.Replace("\n", string.Empty);
            // Line feeds are stripped from the chapter title only; chapter 2 gives "第2章 " + title
            // + " " + m_desc.
            setTitleText("第" + m_current_chapter.m_chapter_num.ToString() + "章" + " " + tmp_title + " " + m_current_chapter.m_desc);

            // The scroll range is the number of steps in this chapter.
            setNumOfAllContnets(m_current_chapter.m_step_list.Count);

            // Steps are 1-based and content IDs are 0-based, so step 1 is looked up as ID 0.
            int tmp_page_num = getPageNumFromContentsID(GlobalTrainingStatus.BookMark.Step - 1);

            // Any page number of 1 or less, including 0 or a negative value, ends up as page 1.
            if (tmp_page_num > 1)
            {
            }
            else
            {
                //最初
                tmp_page_num = 1;
            }

            //任意のページへ移動
            MoveScrollBarForPage(tmp_page_num);
            // As in the chapter display, the bar is moved and the buttons are rebuilt directly.
            OnScrollBarMoved(tmp_page_num);
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        public override void OnExit()
        {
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
        /// <param name="page_num"></param>
        private void OnScrollBarMoved(int page_num)
        {
            clearButtons();

            // A page callback that arrives before a chapter has been found only clears the
            // buttons.
            if (m_current_chapter == null) return;

            // Paging works as in the chapter display: page 1 shows steps 0 to NUM_OF_CONTENTS-1,
            // and a short last page stops at the end of the list.
            int tmp_cnt = (page_num - 1) * NUM_OF_CONTENTS;
            for (int i = 0; i < NUM_OF_CONTENTS; ++i)
            {
                if (tmp_cnt + i >= m_current_chapter.m_step_list.Count) break;

                //節の情報
                Training.StepData step_data = m_current_chapter.m_step_list[tmp_cnt + i];

                //ボタンを生成
                TrainingModeSelectorButton tmp_button = new TrainingModeSelectorButton("Step" + step_data.m_step_num);

                //ボタンを登録
                addContentsButtons(i, tmp_button);

                //ボタンに文字を登録
                tmp_button.SetText(new List<string>() { step_data.m_step_title });

                // The star comes from GlobalTrainingStatus.Achievement, the store that the
                // training pages' results update. Statuses other than GOLD and SILVER show no
                // star.
                switch (GlobalTrainingStatus.Achievement.GetStatus(step_data.m_chapter_num, step_data.m_step_num))
                {
                    case AchieveStat.GOLD:
                        {
                            //ゴールド判定
                            var footage = tmp_button.aePlayer.composition.FindLayerByName("GOLD_STAR");
                            if (footage != null)
                            {
                                footage.videoActive = true;
                            }
                            break;
                        }
                    case AchieveStat.SILVER:
                        {
                            //シルバー判定
                            var footage = tmp_button.aePlayer.composition.FindLayerByName("SILVER_STAR");
                            if (footage != null)
                            {
                                footage.videoActive = true;
                            }
                            break;
                        }
                    default:
                        break;
                }

                //ボタン操作イベント追加
                tmp_button.OnPush.AddOnceEventListener((sender) =>
                {
                    //コンテンツ選択ができないように
                    disableContentsButtonTouch();
                    //move開始SE
                    requestMoveInSE();
                });
                // The pushed step's numbers come from the step_data captured in this iteration.
                tmp_button.OnPushAnimEnded.AddOnceEventListener((sender) =>
                {
                    //しおりの位置を保持し、次のページへ
                    GlobalTrainingStatus.MoveBookmarkLocationInBook(
                        step_data.m_chapter_num, step_data.m_step_num, 0
                    );

                    // The training main screen opens at page index 0, matching the bookmark just
                    // set.
                    m_next_sequence = TrainingModeMenu_Main.Create(m_manager, step_data.m_chapter_num, step_data.m_step_num, 0);
                });
            }
        }
    }
}
