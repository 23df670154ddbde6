/*
 * Shows one page of a training step, moves between the step's pages, saves achievements and hands
 * control back to the menus by setting m_next_sequence. The second constructor passes the chapter
 * list and the chapter, step and page numbers to SetChapterList. SetChapterList finds the chapter
 * and the step and, when both exist, disposes the background and calls changePage. changePage
 * updates the global bookmark, disposes the previous page display and builds a text, quiz or
 * practice display from the page's tag, wiring its buttons and callbacks. OnUpdate, OnGUI and
 * OnExit only forward to whichever page display is current, so a page updates only while its owner
 * keeps calling them.
 */
using AE;
using AEWidget;
using AEWidget.Footage;
using MJM;
using MJM.RichText;
using System;
using System.Collections.Generic;
using Training;
using UnityEngine;

namespace Menu.TrainingMode
{

    /// <summary>
    /// 中分類のメインディスプレイ
    /// </summary>
    class TrainingMainDisp : MenuDispBase
    {
        /// <summary>
        /// シーケンス管理
        /// </summary>
        private MenuSequenceManager m_manager = null;

        /// <summary>
        /// 章の情報
        /// </summary>
        private ChapterData m_current_chapter_data = null;

        /// <summary>
        /// 節の情報
        /// </summary>
        private StepData m_current_step_data = null;

        /// <summary>
        /// 書籍データ
        /// </summary>
        private List<ChapterData> m_chapter_data_list = new List<ChapterData>();

        /// <summary>
        /// 現在見ている章ページ
        /// </summary>
        private int m_chapter_num = 1;

        /// <summary>
        /// 現在参照しているページの番号
        /// </summary>
        private int m_page_cursor = 0;

        /// <summary>
        /// 表示中のページ
        /// </summary>
        private TrainingPageDispBase m_page_display = null;

        /// <summary>
        /// 画像データベース
        /// </summary>
        RichTextSpriteDB m_parts_db = new RichTextSpriteDB();


        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="in_manager">シーケンス管理</param>
        public TrainingMainDisp(MenuSequenceManager in_manager)
        {
            // This constructor builds only the menu frame: it adds the main menu button, requests
            // the background and empties the heading text. It opens no page, so m_page_display
            // stays null.
            m_manager = in_manager;
            createMainMenuButton(in_manager);
            RequestBG(DraveBex.FileSets.MENU.TRAINING.FileSet, "EXP_MENU");
            BgAuth.FindTextLayer("MIDASHI__TEXT").Text = string.Empty;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="in_manager">シーケンス管理</param>
        /// <param name="in_list">章データリスト</param>
        /// <param name="in_parts_db">画像データベース</param>
        /// <param name="in_chapter_num">章番号</param>
        /// <param name="in_step_num">節番号</param>
        /// <param name="in_page_num">ページ番号</param>
        public TrainingMainDisp(MenuSequenceManager in_manager, List<ChapterData> in_list, RichTextSpriteDB in_parts_db, int in_chapter_num, int in_step_num, int in_page_num)
        {
            // No background is requested here. SetChapterList disposes the background once a page
            // can be shown; on a missing chapter or step it only sets m_next_sequence and leaves
            // m_page_display null.
            m_manager = in_manager;
            //画像データベースを格納
            m_parts_db = in_parts_db;

            //title名の変更
            SetChapterList(in_list, in_chapter_num, in_step_num, in_page_num);
        }

        /// <summary>
        /// 終了処理（継承用）
        /// </summary>
        public override void OnExit()
        {
            // Releases the current page before the base teardown. The null check covers the first
            // constructor, a failed lookup, or a tag that built no display.
            if (m_page_display != null)
            {
                m_page_display.Dispose();
                m_page_display = null;
            }
            base.OnExit();
        }

        /// <summary>
        /// 更新処理
        /// </summary>
        public void OnUpdate()
        {
            // Nothing is forwarded until changePage has created a page display; a page with an
            // unhandled tag also leaves this null.
            if (m_page_display != null)
            {
                m_page_display.OnUpdate();
            }
        }

        /// <summary>
        /// 更新処理
        /// </summary>
        public void OnGUI()
        {
            if (m_page_display != null)
            {
                m_page_display.OnGUI();
            }
        }

        /// <summary>
        /// タイトル文字の設定
        /// </summary>
        /// <param name="in_text"></param>
        public void setTitleText(string in_text)
        {
            // The layer lookup can return null, in which case the heading text is left unchanged.
            FontFootage tmp_footage = BgAuth.FindTextLayer("MIDASHI__TEXT");
            if (tmp_footage != null)
            {
                tmp_footage.Text = in_text;
            }
        }

        /// <summary>
        /// 画像データベースの登録（再登録）
        /// </summary>
        /// <param name="in_parts_db">画像データベース</param>
        public void SetPartsDB(RichTextSpriteDB in_parts_db)
        {
            // Only replaces the reference. Displays already built keep the database they were
            // given, so the change applies to pages opened by later changePage calls.
            m_parts_db = in_parts_db;
        }

        /// <summary>
        /// 章リストのセット
        /// </summary>
        /// <param name="in_list">章リスト</param>
        /// <param name="in_chapter_num">章番号</param>
        /// <param name="in_step_num">節番号</param>
        /// <param name="in_page_num">ページ番号</param>
        public void SetChapterList(List<ChapterData> in_list, int in_chapter_num, int in_step_num, int in_page_num)
        {
            //章リストを格納
            m_chapter_data_list = in_list;
            m_chapter_num = in_chapter_num;

            // The first chapter whose number equals in_chapter_num is used, and any later
            // duplicates are ignored.
            foreach (ChapterData chapter_data in m_chapter_data_list)
            {
                if (chapter_data.m_chapter_num != in_chapter_num) continue;

                m_current_chapter_data = chapter_data;
                break;
            }
            // With no matching chapter the screen falls back to chapter selection. It passes true
            // so that menu treats this as a return from a lower menu and opens on the bookmarked
            // chapter's page.
            if (m_current_chapter_data == null)
            {
                //目次に戻る
                m_next_sequence = TrainingModeMenu_SelectChapter.Create(m_manager, true);
                return;
            }

            // Steps are matched on their number, not their list position, so step 3 need not be at
            // index 2.
            foreach (StepData step_data in m_current_chapter_data.m_step_list)
            {
                if (step_data.m_step_num != in_step_num) continue;

                m_current_step_data = step_data;
                break;
            }

            // A missing step falls back to the step list of the same chapter, which m_chapter_num
            // already holds.
            if (m_current_step_data == null)
            {
                //目次に戻る
                m_next_sequence = TrainingModeMenu_SelectStep.Create(m_manager, m_chapter_num);
                return;
            }

            // The background is disposed only after both lookups succeed, so both fallback paths
            // keep it.
            DisposeBG();

            // m_page_cursor is the index that the text page's next and previous buttons read, so
            // it must be set before changePage builds them.
            m_page_cursor = in_page_num;
            //現在位置に該当するページを開く。
            changePage(m_page_cursor);

        }

        /// <summary>
        /// 新しいページを割り当てる
        /// </summary>
        /// <param name="in_page_num">開くページ番号</param>
        private void changePage(int in_page_num)
        {
            // The bookmark is moved before the page is built, so it records the page even when its
            // tag is not one handled below.
            GlobalTrainingStatus.MoveBookmarkLocationInBook(m_current_step_data.m_chapter_num, m_current_step_data.m_step_num, in_page_num);

            // in_page_num is a 0-based index into m_page_list.
            PageData page_data = m_current_step_data.m_page_list[in_page_num];

            // Each page change replaces the display and disposes the old one first, including when
            // changePage runs from a button callback of that old page.
            if (m_page_display != null)
            {
                m_page_display.Dispose();
                m_page_display = null;
            }

            switch (page_data.Tag)
            {
                case Util.TrainingDataTag.STEP_PRACTICE:
                    {
                        var page = page_data as PracticePageData;
                        if (page == null)break;
                        // IsPracticeBusy is set only by the game-start callback below. Finding it
                        // true means the player has come back from this page's practice game, so
                        // the result screen is shown instead of the challenge.
                        if (GlobalTrainingStatus.IsPracticeBusy)
                        {
                            //戻ってきたらプレイ結果を代入し、思考を終了
                            GlobalTrainingStatus.IsPracticeBusy = false;

                            // The result is all or nothing: a successful practice saves GOLD, any
                            // other outcome saves OUT_OF_RANK, always with counts 1 and 1.
                            AchieveStat tmp_stat = AchieveStat.OUT_OF_RANK;

                            if (MJM.TrainingMode.TrainingMode.IsTrainingSuccess())
                            {
                                //チャレンジ成功
                                tmp_stat = AchieveStat.GOLD;
                            }

                            GlobalTrainingStatus.Achievement.TryUpdateStatusAndSave(
                                m_current_step_data.m_chapter_num,
                                m_current_step_data.m_step_num,
                                new AchieveData(tmp_stat, 1, 1),
                                m_chapter_data_list
                            );

                            //配牌練習のページを開く
                            PageDisplay_PracticeResult tmp_page = new PageDisplay_PracticeResult(page_data, m_parts_db, () =>
                            {
                                // Closing the result screen returns to the step list of the
                                // current chapter.
                                m_next_sequence = TrainingModeMenu_SelectStep.Create(m_manager, m_chapter_num);
                            });
                            m_page_display = tmp_page;
                        }
                        else
                        {
                            //配牌練習のページを開く

                            AEWidget.EventHandler on_push_anim_ended = null;
                            // In test mode the handler stays null, so pushing the challenge starts
                            // no game.
                            if (DispConfig.getStartupMode() != DispConfig.StartupMode.TEST_MODE)
                            {
                                on_push_anim_ended = (sender) =>
                                {
                                    // Line feeds are removed from the challenge text before it is
                                    // handed to the training mode.
                                    string sCleanedChallengeText = DispUtil.removeLineFeed(page.ChallengeText);

                                    // Everything below runs only when InitTrainingMode succeeds.
                                    // On failure the page stays open, and neither the flag nor the
                                    // game mode is changed.
                                    if (MJM.TrainingMode.TrainingMode.InitTrainingMode(m_current_step_data.m_chapter_num, m_current_step_data.m_step_num, sCleanedChallengeText))
                                    {
                                        // Setting the flag before leaving makes the next
                                        // changePage on this page take the result branch above.
                                        GlobalTrainingStatus.IsPracticeBusy = true;
                                        UserDataManager.SetData<GameMode>(UserDataType.GameMode, GameMode.FreeTraining4NinTonpu);
                                        UserDataManager.SetData<GameModeAttribute>(UserDataType.GameModeAttribute, GameModeAttribute.Normal);
                                        // The game mode and attribute are stored first and the
                                        // rule is set next. Only after that is the game-mode
                                        // sequence requested.
                                        Game.Rule.SetRule();
                                        //対局開始
                                        m_next_sequence = new FinishSelectGameModeSequence(m_manager);
                                    }
                                };
                            }

                            m_page_display = new PageDisplay_Practice(page_data, m_parts_db, on_push_anim_ended);
                        }
                    }
                    break;
                case Util.TrainingDataTag.STEP_QUIZ:
                    {
                        //同じ指導者データが続く限りクイズページで探索
                        List<PageData> tmp_page_list = new List<PageData>();
                        // Quiz pages are grouped: starting at in_page_num, each following page is
                        // collected until the first page with another tag. For example, tags quiz,
                        // quiz, text from index 0 give a list of two pages shown by one display.
                        for (int i = in_page_num; i < m_current_step_data.m_page_list.Count; i++)
                        {
                            //指導者パートの情報
                            PageData tmp_page_data = m_current_step_data.m_page_list[i];
                            if (tmp_page_data.Tag != Util.TrainingDataTag.STEP_QUIZ) break;

                            //基本指導者の情報を貯めていく
                            tmp_page_list.Add(tmp_page_data);
                        }

                        string title_message;
                        // Beginner titles get a "Step{n} " prefix. The two quiz books, and any
                        // other book via default, use the bare step title.
                        switch (GlobalTrainingStatus.CurrentTrainingBook)
                        {
                            default:
                            case GlobalTrainingStatus.BookName.TensuuQuiz:
                            case GlobalTrainingStatus.BookName.MachiQuiz:
                                title_message = m_current_step_data.m_step_title;
                                break;
                            case GlobalTrainingStatus.BookName.Beginner:
                                title_message = string.Format("Step{0} {1}", m_current_step_data.m_step_num, m_current_step_data.m_step_title);
                                break;
                        }

                        var tmp_page = new PageDisplay_Quiz(tmp_page_list, m_parts_db, title_message,
                            (quiz_result, challenge_num, correct_num) =>
                            {
                                // The result callback saves nothing in test mode.
                                if (DispConfig.getStartupMode() != DispConfig.StartupMode.TEST_MODE)
                                {
                                    AchieveStat tmp_stat = AchieveStat.OUT_OF_RANK;
                                    // GOOD maps to SILVER and PERFECT maps to GOLD. Any other
                                    // result is saved as OUT_OF_RANK, together with the challenge
                                    // and correct counts the quiz reports.
                                    switch (quiz_result)
                                    {
                                        case PageDisplay_Quiz.QuizResult.GOOD: tmp_stat = AchieveStat.SILVER; break;
                                        case PageDisplay_Quiz.QuizResult.PERFECT: tmp_stat = AchieveStat.GOLD; break;
                                    }

                                    GlobalTrainingStatus.Achievement.TryUpdateStatusAndSave(
                                        m_current_step_data.m_chapter_num, m_current_step_data.m_step_num,
                                        new AchieveData(tmp_stat, challenge_num, correct_num),
                                        m_chapter_data_list);
                                }
                            },
                            () =>
                            {
                                // The second callback returns to the step list of the current
                                // chapter, except in test mode.
                                if (DispConfig.getStartupMode() != DispConfig.StartupMode.TEST_MODE)
                                {
                                    //勉強し直しので節の開きなおし
                                    m_next_sequence = TrainingModeMenu_SelectStep.Create(m_manager, m_chapter_num);
                                }
                            }
                            );
                        m_page_display = tmp_page;
                    }
                    break;
                case Util.TrainingDataTag.STEP_TEXT:
                        {
                            // Text pages always use the "Step{n} title" form, whatever the book.
                            var tmp_page = new PageDisplay_Text(page_data, m_parts_db,
                                string.Format("Step{0} {1}", m_current_step_data.m_step_num, m_current_step_data.m_step_title));
                            // ページ送りボタン表示・押下イベント
                            if (m_page_cursor < m_current_step_data.m_page_list.Count - 1)
                            {
                                // Next is wired only while the cursor is below the last index;
                                // with 5 pages it is hidden at index 4.
                                tmp_page.NextButton.OnPush.AddOnceEventListener((sender) =>
                                {
                                    // The first push locks all three buttons, so no other button
                                    // can act before this animation ends and the page is replaced.
                                    tmp_page.NextButton.IsTouchable = false;
                                    tmp_page.BeforeButton.IsTouchable = false;
                                    tmp_page.BackButton.IsTouchable = false;
                                });
                                tmp_page.NextButton.OnPushAnimEnded.AddOnceEventListener((sender) =>
                                {
                                    // The clamp keeps the cursor inside the list even though the
                                    // button exists only below the last index. changePage then
                                    // disposes this page from inside its own callback.
                                    m_page_cursor = Mathf.Min(m_page_cursor + 1, m_current_step_data.m_page_list.Count - 1);
                                    //次のページを開く
                                    changePage(m_page_cursor);
                                });
                            }
                            else
                            {
                                //続きが無ければ表示しない
                                tmp_page.NextButton.Visible = false;
                            }

                            // ページ戻りボタン表示・押下イベント
                            if (m_page_cursor > 0)
                            {
                                tmp_page.BeforeButton.OnPush.AddOnceEventListener((sender) =>
                                {
                                    tmp_page.NextButton.IsTouchable = false;
                                    tmp_page.BeforeButton.IsTouchable = false;
                                    tmp_page.BackButton.IsTouchable = false;
                                });
                                tmp_page.BeforeButton.OnPushAnimEnded.AddOnceEventListener((sender) =>
                                {
                                    // The same pattern runs backwards: the cursor is clamped at 0,
                                    // and Before is shown only when the cursor is above 0.
                                    m_page_cursor = Mathf.Max(m_page_cursor - 1, 0);
                                    //前のページを開く
                                    changePage(m_page_cursor);
                                });
                            }
                            else
                            {
                                //前が無ければ表示しない
                                tmp_page.BeforeButton.Visible = false;
                            }

                            // Backボタン押下イベント
                            if (DispConfig.getStartupMode() != DispConfig.StartupMode.TEST_MODE)
                            {
                                // Back is wired only outside test mode; in test mode it gets no
                                // handlers here.
                                tmp_page.BackButton.OnPush.AddOnceEventListener((sender) =>
                                {
                                    tmp_page.NextButton.IsTouchable = false;
                                    tmp_page.BeforeButton.IsTouchable = false;
                                    tmp_page.BackButton.IsTouchable = false;
                                });
                                tmp_page.BackButton.OnPushAnimEnded.AddOnceEventListener((sender) =>
                                {
                                    //勉強し直しので節の開きなおし
                                    m_next_sequence = TrainingModeMenu_SelectStep.Create(m_manager, m_chapter_num);
                                });
                            }

                            //テキストのページを開く
                            m_page_display = tmp_page;
                        }
                    break;
                // For other tags m_page_display stays null after the old display was disposed.
                default: break;
            }
        }
    }
}
