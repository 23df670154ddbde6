/*
 * Runs a timed multiple-choice quiz over a list of quiz pages, then shows a results screen, and
 * also supplies the answer-toggle button and a plain text-page display used by the training menu.
 * PageDisplay_Quiz is driven entirely by OnUpdate, which advances a SeqStep state machine once per
 * frame and uses a shared countdown, m_seq_timer, to hold each step until an animation or delay
 * ends. Button callbacks only set flags or the step; OnUpdate does the actual transitions.
 * Per-question objects are created in DISP_QUESTION_TEXT and INIT_RESPONSE and disposed in
 * WAIT_RESPONSE before the next question. After the last question, the correct count picks a grade
 * that is reported through the result callback, and pushing OK reports the end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using AEU = DraveBex;
using MJM.RichText;
using FontRender;
using DraveBex;
using AEWidget;

using Training;
using FileSets = DraveBex.FileSets;
using FileManage = DraveBex.FileManage;
using Util = Training.Util;

namespace Menu.TrainingMode
{
    /// <summary>
    /// Quiz page display; construct it once with the full question list, then call OnUpdate every
    /// frame until the step reaches FINISH.
    /// </summary>
    internal class PageDisplay_Quiz : TrainingPageDispBase
    {
        /// <summary>
        /// Invoked once after the last question, with the grade, the number of questions answered
        /// and the number answered correctly.
        /// </summary>
        public delegate void QuizResultFunc( QuizResult in_result, int in_challenge_num, int in_success_num );
        /// <summary>
        /// Invoked when the OK button on the results screen is pushed.
        /// </summary>
        public delegate void QuizEndFunc();

        /// <summary>
        /// Steps run roughly in declaration order; DISP_QUESTION_NUM through WAIT_RESPONSE repeat
        /// once per question.
        /// </summary>
        private enum SeqStep
        {
            INIT,
            INIT_START_TELOP,
            WAIT_START_TELOP,
            DISP_QUESTION_NUM,
            DISP_QUESTION_TEXT,
            WAIT_ANSWER,
            INIT_RESPONSE,
            WAIT_RESPONSE,
            INIT_RESULT_TELOP,
            WAIT_RESULT_TELOP,
            INIT_RESPONSE_LIST,
            WAIT_RESPONSE_LIST,
            INIT_GRADE_TELOP,
            WAIT_GRADE_TELOP,
            WAIT_OK,
            FINISH
        }
        /// <summary>
        /// SELECT_ALL is used when more than one answer is marked correct; it requires an explicit
        /// decide button instead of deciding on the first toggle.
        /// </summary>
        private enum QuestionType
        {
            SELECT_ONE,
            SELECT_ALL
        }

        /// <summary>
        /// Grade chosen by getQuizResult from the final correct count.
        /// </summary>
        public enum QuizResult
        {
            NORMAL,
            GOOD,
            PERFECT
        }

        /// <summary>
        /// Extra seconds added after the opening telop's end time before the first question
        /// appears.
        /// </summary>
        private readonly float WAIT_AFTER_CHALLENGE_TELOP = 1.0f;
        private readonly float QUESTION_NUM_DISP_TIME = 1.0f;
        /// <summary>
        /// Added to the result telop's end time so the result marks start appearing two seconds
        /// before the telop finishes.
        /// </summary>
        private readonly float RESULT_OX_START_OFFSET = -2.0f;
        /// <summary>
        /// Seconds between each result mark starting to play.
        /// </summary>
        private readonly float RESULT_OX_START_INTERVAL = 0.25f;

        /// <summary>
        /// Background layer whose rect receives both the question number and the question text.
        /// </summary>
        private readonly string MAIN_TEXT_LAYER_NAME = "MAIN_TXT__POS";


        private SeqStep m_seq_step;
        private QuestionType m_question_type;
        /// <summary>
        /// Stays null when the constructor rejects the input, which makes OnUpdate go straight to
        /// FINISH.
        /// </summary>
        private List<PageData> m_page_list;
        
        /// <summary>
        /// Opening and result telops; only one exists at a time because requestMainTelop disposes
        /// the previous one.
        /// </summary>
        private AEPlayer m_main_telop_demo_auth;
        private AEPlayer m_sub_telop_demo_auth;
        /// <summary>
        /// Holds the decide button during a SELECT_ALL question and later the OK button on the
        /// results screen; clearDecideButtons disposes whichever is present.
        /// </summary>
        private LoopPushMarkerButton m_decide_button;
        private AEPlayer m_gray_decide_icon;
        /// <summary>
        /// Set by button callbacks when the answer is locked in; WAIT_ANSWER polls it and
        /// INIT_RESPONSE clears it.
        /// </summary>
        private bool m_is_decided;
        /// <summary>
        /// Countdown in seconds, decreased each frame and never below zero; a waiting step proceeds
        /// once it reaches zero.
        /// </summary>
        private float m_seq_timer;

        /// <summary>
        /// Index into m_page_list of the question currently shown.
        /// </summary>
        private int m_question_id;
        /// <summary>
        /// One button per answer, in the same order as the page's answer list, so index i matches
        /// answer i.
        /// </summary>
        private List<QuizAnswerButton> m_answer_buttons = new List<QuizAnswerButton>();
        /// <summary>
        /// Markers placed on every correct answer's button after a question is decided.
        /// </summary>
        private List<AEPlayer> m_check_layers = new List<AEPlayer>();
        private QuizResult m_result;
        private int m_correct_num;
        /// <summary>
        /// Holds the O/X effect during a question's response and, after the last question, the
        /// result marks in answer order.
        /// </summary>
        private List<AEPlayer> m_effect_parts = new List<AEPlayer>();
        /// <summary>
        /// One entry per answered question: true if the selection matched the correct answers
        /// exactly.
        /// </summary>
        private List<bool> m_response_list = new List<bool>();

        private QuizResultFunc m_result_func;
        private QuizEndFunc m_end_func;


        /// <summary>
        /// Validates every page before storing anything: each must be a QuizPageData tagged
        /// STEP_QUIZ with at most eight answers, because the button layouts only go up to eight
        /// positions. On failure it returns early, so no background is requested and the list stays
        /// null.
        /// </summary>
        public PageDisplay_Quiz(List<PageData> in_page_list, RichTextSpriteDB in_parts_db, string in_midashi_text, QuizResultFunc in_result_func, QuizEndFunc in_end_func) : base(in_parts_db)
        {
            foreach( PageData pdata in in_page_list )
            {
                QuizPageData quiz_pdata = pdata as QuizPageData;
                if( quiz_pdata == null || quiz_pdata.Tag != Util.TrainingDataTag.STEP_QUIZ ){
                    return;
                }
                if( quiz_pdata.m_answer_list.Count > 8 ){
                    return;
                }
            }
            // Only reached when every page passed the checks above.
            m_page_list = in_page_list;
            m_result_func = in_result_func;
            m_end_func = in_end_func;
            // The quiz background must exist before its MIDASHI__TEXT layer is looked up and
            // before later steps snap buttons onto its layers.
            RequestBG( FileSets.MENU.TRAINING.FileSet, FileSets.MENU.TRAINING.CompList.QUIZ_MENU );
            BgAuth.FindTextLayer("MIDASHI__TEXT").Text = in_midashi_text;
            this.BgAuth.FindTextLayer("MIDASHI__TEXT").Layer.videoActive = true;

            m_seq_step = SeqStep.INIT;
            m_seq_timer = 0.0f;
        }

        /// <summary>
        /// Advances the quiz one step per call; most steps either do one-off setup and move on, or
        /// wait for m_seq_timer or a flag.
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();
            // Decrementing before the switch means a timer set this frame is first checked on the
            // next call.
            m_seq_timer = Mathf.Max( 0.0f, m_seq_timer - Time.deltaTime );


            // Guards every step against a missing list or an index past the end by ending the
            // quiz.
            if( m_page_list == null || m_question_id >= m_page_list.Count ){
                m_seq_step = SeqStep.FINISH;
                return;
            }
            QuizPageData quiz_pdata = m_page_list[m_question_id] as QuizPageData;
            if( quiz_pdata == null ){
                m_seq_step = SeqStep.FINISH;
                return;
            }

            FontRenderStyle question_text_style = DispUtil.getFontRenderStyle( Color.black, 24 );
            FontRenderStyle question_num_style = DispUtil.getFontRenderStyle( Color.black, 48 );

            // Only one step runs per frame, so each transition takes effect on the next call.
            switch( m_seq_step )
            {
            case SeqStep.INIT:
                m_seq_step = SeqStep.INIT_START_TELOP;
                break;
            case SeqStep.INIT_START_TELOP:
                requestMainTelop(FileSets.MENU.TRAINING.CompList.QUIZ_OP, out m_seq_timer );
                SoundManager.requestSceneSE( Sound.SoundDefines.MENU_SE_TRAINING_CHALLENGE, SoundManager.SourceCategory.SE_2D );
                // Example: an opening telop ending at 2.5 s gives a 3.5 s wait before the first
                // question number.
                m_seq_timer += WAIT_AFTER_CHALLENGE_TELOP;
                m_seq_step = SeqStep.WAIT_START_TELOP;
                break;
            // The opening telop is disposed here, so it stays on screen until the wait ends.
            case SeqStep.WAIT_START_TELOP:
                if( m_seq_timer > 0.0f ){
                    break;
                }
                disposeMainTelop();
                m_seq_step = SeqStep.DISP_QUESTION_NUM;
                break;

            // Shows the question number for one second; the last question gets a fixed label
            // instead of a number.
            case SeqStep.DISP_QUESTION_NUM:
                string question_num;
                // With three pages, indices 0 and 1 get numbered labels and index 2 gets the
                // final-question label.
                if( m_question_id < m_page_list.Count-1 ){ question_num = string.Format("第{0}問", m_question_id+1 ); }
                else{ question_num = "最終問題"; }
                createTextOnRectLayer( this.BgAuth, this.MAIN_TEXT_LAYER_NAME, new List<string>{question_num}, question_num_style, TextAnchor.MiddleCenter, 2 );
                m_seq_timer = QUESTION_NUM_DISP_TIME;
                m_seq_step = SeqStep.DISP_QUESTION_TEXT;
                break;
            // Replaces the number with the question text in the same layer, then builds the answer
            // buttons.
            case SeqStep.DISP_QUESTION_TEXT:
                if( m_seq_timer > 0.0f ){
                    break;
                }
                createTextOnRectLayer( this.BgAuth, this.MAIN_TEXT_LAYER_NAME, quiz_pdata.m_text_list, question_text_style, TextAnchor.MiddleCenter, 2 );

                // Counting correct answers decides the interaction: two or more correct gives
                // SELECT_ALL, one or zero gives SELECT_ONE.
                int success_num = 0;
                foreach( QuizPageData.Answer ans in quiz_pdata.m_answer_list )
                {
                    if( ans.m_is_correct ){
                        success_num++;
                    }
                }
                if( success_num > 1 ){ m_question_type = QuestionType.SELECT_ALL; }
                else{ m_question_type = QuestionType.SELECT_ONE; }

                // Layout by answer count: up to 4 uses the large BUTTON layout, 5 to 6 the BUTTONM
                // layout, 7 to 8 the BUTTONS layout.
                string button_prefix = "BUTTON";
                string answer_button_comp_name = FileSets.MENU.TRAINING.CompList.QUIZ_BUTTON;
                if( quiz_pdata.m_answer_list.Count <= 4 ){}
                else if( quiz_pdata.m_answer_list.Count <= 6 ){ button_prefix = "BUTTONM"; answer_button_comp_name = FileSets.MENU.TRAINING.CompList.QUIZ_BUTTON_M; }
                else if( quiz_pdata.m_answer_list.Count <= 8 ){ button_prefix = "BUTTONS"; answer_button_comp_name = FileSets.MENU.TRAINING.CompList.QUIZ_BUTTON_S; }

                int button_num = 1;
                foreach( QuizPageData.Answer ans in quiz_pdata.m_answer_list )
                {
                    // Example: the third answer of a six-answer question snaps to "BUTTONM3__POS".
                    string button_snap_layer_name = string.Format( "{0}{1}__POS", button_prefix, button_num );
                    QuizAnswerButton new_button = new QuizAnswerButton( answer_button_comp_name );
                    AEFunctions.SnapToAELayer( this.BgAuth, button_snap_layer_name, new_button.aeItem );
                    new_button.SetText( new List<string>{ ans.m_answer_text }, this.PartsDB );

                    // In SELECT_ALL mode the decide button appears while at least one answer is
                    // toggled on, and the grayed icon shows otherwise.
                    if( m_question_type == QuestionType.SELECT_ALL ){
                        // m_decide_button and m_gray_decide_icon are created after this loop, so
                        // the null checks cover toggles before they exist.
                        new_button.OnChangeOn.AddEventListener( (object sender) =>
                        {
                            SoundManager.requestSystemSE( Sound.SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D );
                            if( m_gray_decide_icon != null ){
                                m_gray_decide_icon.videoActive = false;
                            }
                            if( m_decide_button != null ){
                                m_decide_button.Visible = true;
                            }
                        });
                        new_button.OnChangeOff.AddEventListener( (object sender) =>
                        {
                            SoundManager.requestSystemSE( Sound.SoundDefines.SYS_SE_BUTTON_TYPE1, SoundManager.SourceCategory.SE_2D );
                            // Scans all answer buttons; only when none remains on does the decide
                            // button hide again.
                            bool all_off = true;
                            foreach( QuizAnswerButton check_target in m_answer_buttons ){
                                if( check_target.IsToggleOn ){
                                    all_off = false;
                                    break;
                                }
                            }
                            if( all_off ){
                                if( m_gray_decide_icon != null ){
                                    m_gray_decide_icon.videoActive = true;
                                }
                                if( m_decide_button != null ){
                                    m_decide_button.Visible = false;
                                }
                            }
                        });
                    }else{
                        // SELECT_ONE: the first toggle locks every button and decides the answer,
                        // so only one can be chosen.
                        new_button.OnChangeOn.AddOnceEventListener( (object sender) =>
                        {
                            foreach( QuizAnswerButton all_method_button in m_answer_buttons ){
                                all_method_button.IsTouchable = false;
                            }
                            m_is_decided = true;
                        });
                    }
                    m_answer_buttons.Add( new_button );

                    button_num++;
                }

                // The decide button starts hidden with the gray icon shown, since no answer is
                // toggled yet.
                if( m_question_type == QuestionType.SELECT_ALL )
                {
                    m_decide_button = createPushButton( FileSets.MENU.TRAINING.FileSet, FileSets.MENU.TRAINING.CompList.BUTTON_FA, "FA__POS" );
                    m_decide_button.OnPush.AddOnceEventListener( (object sender) => 
                    {
                        foreach( QuizAnswerButton all_method_button in m_answer_buttons ){
                            all_method_button.IsTouchable = false;
                        }
                        m_is_decided = true;
                    });
                    m_gray_decide_icon = AEItemCreator.CreateAEPlayar( FileSets.MENU.TRAINING.CompList.BUTTON_FA_G, AEScreens.User );
                    m_gray_decide_icon.priority = 8;
                    m_gray_decide_icon.wrapMode = DraveBex.WrapMode.Loop;
                    AEFunctions.SnapToAELayer( this.BgAuth, "FA__POS", m_gray_decide_icon );
                    m_decide_button.Visible = false;
                    m_gray_decide_icon.videoActive = true;
                }
                m_seq_step = SeqStep.WAIT_ANSWER;
                break;

            // Waits for either the SELECT_ONE toggle or the SELECT_ALL decide push to set
            // m_is_decided.
            case SeqStep.WAIT_ANSWER:
                if( m_is_decided ){
                    m_seq_step = SeqStep.INIT_RESPONSE;
                }
                break;

            case SeqStep.INIT_RESPONSE:
                // Cleared right away so the next question waits for a fresh decision.
                m_is_decided = false;

                string answer_effecter_name = "OX_ALL__POS";
                // Success requires every button's toggle state to equal its answer's correctness,
                // so choosing extra or too few answers fails.
                bool is_success = true;
                for( int ansid=0; ansid<quiz_pdata.m_answer_list.Count; ansid++ )
                {
                    if( m_answer_buttons[ansid].IsToggleOn != quiz_pdata.m_answer_list[ansid].m_is_correct ){
                        is_success = false;
                        break;
                    }
                }

                // The marker size follows the same 4, 6 and 8 answer thresholds as the button
                // layout.
                string click_effect_comp_data = (string)FileSets.MENU.TRAINING.CompList.CHECK_BUTTON;
                if( quiz_pdata.m_answer_list.Count <= 4 ){}
                else if( quiz_pdata.m_answer_list.Count <= 6 ){ click_effect_comp_data = (string)FileSets.MENU.TRAINING.CompList.CHECK_BUTTON_M; }
                else if( quiz_pdata.m_answer_list.Count <= 8 ){ click_effect_comp_data = (string)FileSets.MENU.TRAINING.CompList.CHECK_BUTTON_S; }
                // Marks every correct answer, whether or not the player chose it, so the player
                // sees the right answers.
                for( int ansid=0; ansid<quiz_pdata.m_answer_list.Count; ansid++ )
                {
                    if( quiz_pdata.m_answer_list[ansid].m_is_correct == false ){
                        continue;
                    }
                    AEPlayer click_effect = AEItemCreator.CreateAEPlayar( click_effect_comp_data, FileSets.MENU.TRAINING.FileSet, AEScreens.User );
                    click_effect.priority = 5;
                    click_effect.wrapMode = AEU.WrapMode.ClampForever;
                    click_effect.Play();
                    // Placed at the button's current world position, which relies on
                    // m_answer_buttons matching the answer order.
                    click_effect.transform.position = m_answer_buttons[ansid].transform.position;
                    m_check_layers.Add( click_effect );
                }

                // Defaults to the O effect; switched to X with the wrong-answer sound on failure.
                FileManage.CompData response_effecter_comp_data = FileSets.MENU.TRAINING.CompList.O;
                if( is_success ){
                    SoundManager.requestSceneSE( Sound.SoundDefines.MENU_SE_TRAINING_RIGHT, SoundManager.SourceCategory.SE_2D );
                }else{
                    response_effecter_comp_data = FileSets.MENU.TRAINING.CompList.X;
                    SoundManager.requestSceneSE( Sound.SoundDefines.MENU_SE_TRAINING_WRONG, SoundManager.SourceCategory.SE_2D );
                }
                // Recorded before the effect plays; the results screen later reads this list in
                // question order.
                m_response_list.Add( is_success );

                if( string.IsNullOrEmpty( answer_effecter_name ) ){
                    m_seq_step = SeqStep.WAIT_RESPONSE;
                    break;
                }

                AEPlayer response_effect = AEItemCreator.CreateAEPlayar( response_effecter_comp_data, AEScreens.User );
                response_effect.priority = 6;
                response_effect.wrapMode = AEU.WrapMode.ClampForever;
                response_effect.Play();
                AEFunctions.SnapToAELayer( this.BgAuth, answer_effecter_name, response_effect );
                m_effect_parts.Add( response_effect );
                // The response step lasts as long as the O/X animation.
                m_seq_timer = response_effect.endTime;

                m_seq_step = SeqStep.WAIT_RESPONSE;
                break;

            // After the response animation, removes all per-question objects before moving on.
            case SeqStep.WAIT_RESPONSE:
                if( m_seq_timer > 0.0f ){
                    break;
                }
                disposeTextOnRectLayer( this.MAIN_TEXT_LAYER_NAME );
                clearAnswerButtons();
                clearEffectParts();
                clearDecideButtons();
                clearCheckLayers();

                // Advances to the next question, or to the results when this was the last one.
                if( m_question_id < m_page_list.Count-1 ){
                    m_question_id++;
                    m_seq_step = SeqStep.DISP_QUESTION_NUM;
                }else{
                    m_seq_step = SeqStep.INIT_RESULT_TELOP;
                }

                break;
            // Counts correct answers, grades the quiz, reports it through the callback, and starts
            // the result telop and BGM.
            case SeqStep.INIT_RESULT_TELOP:
                m_correct_num = 0;
                foreach( bool is_correct in m_response_list ){
                    if( is_correct ){
                        m_correct_num++;
                    }
                }
                m_result = getQuizResult( m_response_list.Count, m_correct_num );
                if( m_result_func != null ){ m_result_func( m_result, m_response_list.Count, m_correct_num ); }
                Util.requestResultBGM();

                requestMainTelop(FileSets.MENU.TRAINING.CompList.QUIZ_KEKKA, out m_seq_timer );
                SoundManager.requestSceneSE( Sound.SoundDefines.MENU_SE_TRAINING_RESULT, SoundManager.SourceCategory.SE_2D );
                // Example: a 3.0 s telop end time gives a 1.0 s wait before result marks begin; if
                // the end time is under 2 s, the timer clamps to zero next frame.
                m_seq_timer += RESULT_OX_START_OFFSET;
                m_seq_step = SeqStep.WAIT_RESULT_TELOP;
                break;
            case SeqStep.WAIT_RESULT_TELOP:
                if( m_seq_timer > 0.0f ){
                    break;
                }
                m_seq_step = SeqStep.INIT_RESPONSE_LIST;
                break;

            // Creates one stopped O or X mark per answered question on numbered layers;
            // WAIT_RESPONSE_LIST then starts them one by one.
            case SeqStep.INIT_RESPONSE_LIST:
                string response_list_prefix = string.Empty;
                int response_layer_num = 1;
                int response_show_param = 1;
                // Five questions use the dedicated KEKKA5_OX layers 1 to 5; other counts use
                // KEKKA_OX layers starting at 6 minus half the count, clamped to 1..5.
                if( m_response_list.Count == 5 )
                {
                    response_list_prefix = "KEKKA5_OX";
                    response_layer_num = 1;
                    response_show_param = 5;
                }else{
                    response_list_prefix = "KEKKA_OX";
                    // Example: ten questions start at layer 1 (layers 1 to 10); four questions
                    // start at layer 4 (layers 4 to 7).
                    response_layer_num = 6 - m_response_list.Count / 2;
                    response_layer_num = Mathf.Clamp( response_layer_num, 1, 5 );
                    response_show_param = 10;
                }
                int show_layer_param = response_layer_num;
                foreach( bool is_correct_answer in m_response_list )
                {
                    string snap_layer_name = response_list_prefix + show_layer_param + "__POS";
                    AEPlayer response_mark;
                    if( is_correct_answer ){ response_mark = AEItemCreator.CreateAEPlayar( FileSets.MENU.TRAINING.CompList.KEKKA_O, AEScreens.User ); }
                    else{ response_mark = AEItemCreator.CreateAEPlayar( FileSets.MENU.TRAINING.CompList.KEKKA_X, AEScreens.User ); }
                    response_mark.priority = 2;
                    response_mark.wrapMode = DraveBex.WrapMode.ClampForever;
                    response_mark.Stop();
                    AEFunctions.SnapToAELayer( this.BgAuth, snap_layer_name, response_mark );
                    m_effect_parts.Add( response_mark );

                    show_layer_param++;
                    // Stops creating marks once the layer number passes the layout's limit of 5 or
                    // 10.
                    if( show_layer_param > response_show_param ){ break; }
                }
                m_seq_timer = RESULT_OX_START_INTERVAL;
                m_seq_step = SeqStep.WAIT_RESPONSE_LIST;
                break;
            // Every 0.25 s, plays the first mark still in the Stopped state with a sound; when
            // none is found, moves to the grade telop.
            case SeqStep.WAIT_RESPONSE_LIST:
                if( m_seq_timer > 0.0f ){
                    break;
                }

                bool can_next_index = false;
                foreach( AEPlayer response_mark in m_effect_parts )
                {
                    if( response_mark.playState == DraveBex.PlayState.Stopped ){
                        response_mark.Play();
                        SoundManager.requestSystemSE( Sound.SoundDefines.SYS_SE_BUTTON_TYPE2, SoundManager.SourceCategory.SE_2D );
                        m_seq_timer = RESULT_OX_START_INTERVAL;
                        can_next_index = true;
                        break;
                    }
                }
                if( can_next_index == false ){ m_seq_step = SeqStep.INIT_GRADE_TELOP; }
                break;

            // PERFECT and GOOD each show their own telop and sound; NORMAL shows the correct-count
            // telop, or just waits one second when nothing was correct.
            case SeqStep.INIT_GRADE_TELOP:
                switch( m_result )
                {
                    case QuizResult.PERFECT:
                        requestSubTelop_PERFECT( out m_seq_timer );
                        SoundManager.requestSceneSE( Sound.SoundDefines.MENU_SE_TRAINING_PERFECT, SoundManager.SourceCategory.SE_2D );
                        break;
                    case QuizResult.GOOD:
                        requestSubTelop_GOOD( m_correct_num, out m_seq_timer );
                        SoundManager.requestSceneSE( Sound.SoundDefines.MENU_SE_TRAINING_GOOD, SoundManager.SourceCategory.SE_2D );
                        break;
                    case QuizResult.NORMAL:
                        if( m_correct_num == 0 ){ m_seq_timer = 1.0f; }
                        else{ requestSubTelop_NORMAL( m_correct_num, out m_seq_timer ); }
                        break;
                }

                m_seq_step = SeqStep.WAIT_GRADE_TELOP;
                break;
            case SeqStep.WAIT_GRADE_TELOP:
                if( m_seq_timer > 0.0f ){
                    break;
                }


                // Shows OK after the grade telop; pushing it ends the quiz, calls the end callback
                // and restores the training BGM.
                m_decide_button = createPushButton( FileSets.MENU.TRAINING.FileSet, FileSets.MENU.TRAINING.CompList.BUTTON_OK, "OK__POS");
                m_decide_button.OnPush.AddOnceEventListener( (object sender) =>
                {
                    SoundManager.requestSystemSE( Sound.SoundDefines.SYS_SE_BUTTON_TYPE3, SoundManager.SourceCategory.SE_2D );
                    m_seq_step = SeqStep.FINISH;
                    if( m_end_func != null ){ m_end_func(); }
                    Util.requestTrainingBGM();
                });
                m_seq_step = SeqStep.WAIT_OK;
                break;
            // Idle until the OK push handler sets FINISH.
            case SeqStep.WAIT_OK:
                break;

            case SeqStep.FINISH:
                break;
            }
        }

        /// <summary>
        /// Disposes and forgets the O/X effects or result marks.
        /// </summary>
        private void clearEffectParts()
        {
            foreach( AEPlayer player in m_effect_parts ){
                player.Dispose();
            }
            m_effect_parts.Clear();
        }

        /// <summary>
        /// Disposes the answer buttons, which also destroys their text objects.
        /// </summary>
        private void clearAnswerButtons()
        {
            foreach( QuizAnswerButton button in m_answer_buttons ){
                button.Dispose();
            }
            m_answer_buttons.Clear();
        }

        /// <summary>
        /// Disposes whichever of the decide or OK buttons and the gray icon exist, then nulls them
        /// so repeated calls do nothing.
        /// </summary>
        private void clearDecideButtons()
        {
            if( this.m_decide_button != null ){
                m_decide_button.Dispose();
                m_decide_button = null;
            }
            if( m_gray_decide_icon != null ){
                m_gray_decide_icon.Dispose();
                m_gray_decide_icon = null;
            }
        }

        private void clearCheckLayers()
        {
            foreach( AEPlayer check_layer in m_check_layers ){
                check_layer.Dispose();
            }
            m_check_layers.Clear();
        }

        /// <summary>
        /// Releases telops and every per-question and result object, then the base display.
        /// </summary>
        public override void Dispose()
        {
            this.disposeMainTelop();
            disposeSubTelop();

            clearEffectParts();
            clearAnswerButtons();
            clearDecideButtons();
            clearCheckLayers();
            base.Dispose();
        }

        /// <summary>
        /// Replaces any existing main telop and outputs its end time, or 0 when no player was
        /// returned.
        /// </summary>
        private void requestMainTelop( FileManage.CompData in_comp, out float out_end_time )
        {
            out_end_time = 0.0f;
            disposeMainTelop();
            m_main_telop_demo_auth = requestTelopInner( in_comp );
            if( m_main_telop_demo_auth != null )
            {
                out_end_time = m_main_telop_demo_auth.endTime;
            }
        }

        private void disposeMainTelop()
        {
            if( m_main_telop_demo_auth != null ){
                m_main_telop_demo_auth.Dispose();
                m_main_telop_demo_auth = null;
            }
        }

        /// <summary>
        /// Sub telops replace each other through requestSubTelop_Inner, so only one grade telop
        /// exists at a time.
        /// </summary>
        private void requestSubTelop_PERFECT( out float out_end_time )
        {
            requestSubTelop_Inner( FileSets.MENU.TRAINING.CompList.QUIZ_PERFECT, out out_end_time );
        }
        /// <summary>
        /// Turns on the telop's digit layer for the correct count; example: 7 correct shows layer
        /// "ASC7", and counts of 10 or more show no digit.
        /// </summary>
        private void requestSubTelop_GOOD( int in_param_num, out float out_end_time )
        {
            AEPlayer telop = requestSubTelop_Inner( FileSets.MENU.TRAINING.CompList.QUIZ_GOOD, out out_end_time );
            if( telop != null && in_param_num < 10 )
            {
                AE.ILayer param_layer = AEFunctions.FindLayer( telop, "ASC"+in_param_num );
                if( param_layer != null ){ param_layer.videoActive = true; }
            }
        }
        private void requestSubTelop_NORMAL( int in_param_num, out float out_end_time )
        {
            AEPlayer telop = requestSubTelop_Inner( FileSets.MENU.TRAINING.CompList.QUIZ_SEIKAI, out out_end_time );
            if( telop != null && in_param_num < 10 )
            {
                AE.ILayer param_layer = AEFunctions.FindLayer( telop, "ASC"+in_param_num );
                if( param_layer != null ){ param_layer.videoActive = true; }
            }
        }

        private void disposeSubTelop()
        {
            if( m_sub_telop_demo_auth != null ){
                m_sub_telop_demo_auth.Dispose();
                m_sub_telop_demo_auth = null;
            }
        }
        /// <summary>
        /// Same replace-and-report-end-time pattern as requestMainTelop, but also returns the
        /// player so callers can enable layers on it.
        /// </summary>
        private AEPlayer requestSubTelop_Inner( FileManage.CompData in_comp, out float out_end_time )
        {
            out_end_time = 0.0f;
            disposeSubTelop();
            m_sub_telop_demo_auth = requestTelopInner( in_comp );
            if( m_sub_telop_demo_auth != null )
            {
                out_end_time = m_sub_telop_demo_auth.endTime;
            }
            return m_sub_telop_demo_auth;
        }

        /// <summary>
        /// Creates a clamped telop player at priority 7, which is higher than the effect and
        /// result-mark priorities used in this class.
        /// </summary>
        private AEPlayer requestTelopInner( FileManage.CompData in_comp ){
            AEPlayer telop_demo = AEItemCreator.CreateAEPlayar( in_comp, AEScreens.User );
            telop_demo.priority = 7;
            telop_demo.wrapMode = AEU.WrapMode.ClampForever;
            return telop_demo;
        }

        /// <summary>
        /// All correct gives PERFECT; otherwise the GOOD threshold depends on whether the quiz has
        /// exactly five questions or any other number.
        /// </summary>
        private QuizResult getQuizResult( int in_question_num, int in_correct_num )
        {
            if( in_correct_num == in_question_num ){
                return QuizResult.PERFECT;
            }
            // Any question count other than five uses the ten-question threshold.
            if( in_question_num == 5 ){
                if( in_correct_num >= Util.QUIZ_GOOD_QUALIFY_Q5 ){ return QuizResult.GOOD; }
            }else{
                if( in_correct_num >= Util.QUIZ_GOOD_QUALIFY_Q10 ){ return QuizResult.GOOD; }
            }
            return QuizResult.NORMAL;
        }
    }

    /// <summary>
    /// クイズ項目ボタン
    /// </summary>
    internal class QuizAnswerButton : ToggleButton
    {
        /// <summary>
        /// Mirrors the toggle state through the button's own change events so IsToggleOn can be
        /// read at any time.
        /// </summary>
        private bool m_is_toggle_on;
        /// <summary>
        /// Rich-text objects created by SetText; Dispose destroys their game objects.
        /// </summary>
        private List<AEWidget.Impl.RichTextComponent> m_text_components = new List<AEWidget.Impl.RichTextComponent>();

        /// <summary>
        /// Starts in the Off state with the template's BUTTON__TEXT emptied, because the answer is
        /// drawn as rich text by SetText.
        /// </summary>
        public QuizAnswerButton( string in_comp_name )
                :base( FileSets.MENU.TRAINING.FileSet, in_comp_name, 3, AEFunctions.GetAEManager(AEScreens.User), ToggleButton.State.Off )
        {
            m_is_toggle_on = false;
            AEWidget.Footage.FontFootage button_text = this.aePlayer.FindTextLayer( "BUTTON__TEXT" );
            if( button_text != null ){
                button_text.Text = string.Empty;
            }
            OnChangeOn.AddEventListener( (object sender) =>   m_is_toggle_on = true  );
            OnChangeOff.AddEventListener( (object sender) =>  m_is_toggle_on = false );
        }

        public bool IsToggleOn
        {
            get{ return m_is_toggle_on; }
        }

        /// <summary>
        /// Renders the answer in the button's BUTTON_TXT__POS rect; if that rect is not found,
        /// nothing is drawn and the component list is left as it was.
        /// </summary>
        public void SetText( List<string> in_text, RichTextSpriteDB in_db )
        {
            Rect text_rect;
            if( DispUtil.getTextRect( this.aePlayer, "BUTTON_TXT__POS", out text_rect ) )
            {
                FontRenderStyle text_style = DispUtil.getFontRenderStyle( Color.white, 24 );
                m_text_components = RichTextUtil.setTextInRect( in_text, text_style, in_db, text_rect, TextAnchor.MiddleCenter, 4 );
            }
        }
        /// <summary>
        /// Text objects are separate game objects, so they are destroyed before the base button is
        /// disposed.
        /// </summary>
        public override void Dispose()
        {
            foreach( AEWidget.Impl.RichTextComponent component in m_text_components ){
                UnityEngine.Object.Destroy( component.gameObject );
            }
            base.Dispose();
        }
    }


    /// <summary>
    /// テキスト形式の項目を表示するクラス
    /// </summary>
    internal class PageDisplay_Text : TrainingPageDispBase
    {
        /// <summary>
        /// Exposed through NextButton and BeforeButton; both are null if the constructor returned
        /// early.
        /// </summary>
        private LoopPushMarkerButton m_next_button;
        private LoopPushMarkerButton m_before_button;

        private readonly string MAIN_TEXT_LAYER_NAME = "MAIN_TXT__POS";
        

        /// <summary>
        /// Builds a static text page with back, next and previous buttons; a page not tagged
        /// STEP_TEXT returns before anything is created.
        /// </summary>
        public PageDisplay_Text( PageData in_page_data, RichTextSpriteDB in_parts_db, string in_midashi_text ) : base(in_parts_db)
        {
            if( in_page_data.Tag != Util.TrainingDataTag.STEP_TEXT ){ return; }

            this.RequestBG( FileSets.MENU.TRAINING.FileSet, FileSets.MENU.TRAINING.CompList.EXP_MENU );
            // Line feeds are removed from the heading here, unlike the quiz heading, which is used
            // as given.
            BgAuth.FindTextLayer("MIDASHI__TEXT").Text = DispUtil.removeLineFeed( in_midashi_text );

            this.createBackButton();
            m_next_button = createPushButton( FileSets.MENU.TRAINING.FileSet, FileSets.MENU.TRAINING.CompList.BUTTON_NEXT, "NEXT__POS");
            // Each button plays the page-move sound only on its first push, since the listener is
            // added once.
            m_next_button.OnPush.AddOnceEventListener( (object sender) => { requestMovePageSE(); } );
            m_before_button = createPushButton( FileSets.MENU.TRAINING.FileSet, FileSets.MENU.TRAINING.CompList.BUTTON_BEFORE, "BEFORE__POS");
            m_before_button.OnPush.AddOnceEventListener( (object sender) => { requestMovePageSE(); } );


            FontRenderStyle text_style = DispUtil.getFontRenderStyle( Color.white, 24 );
            TextPageData text_pdata = in_page_data as TextPageData;
            // Text is left-aligned, unlike the centered quiz text.
            createTextOnRectLayer( this.BgAuth, this.MAIN_TEXT_LAYER_NAME, text_pdata.m_text_list, text_style, TextAnchor.MiddleLeft, 2 );
        }
        public LoopPushMarkerButton NextButton
        {
            get{ return m_next_button; }
        }
        public LoopPushMarkerButton BeforeButton
        {
            get{ return m_before_button; }
        }

        /// <summary>
        /// Disposes both buttons if present and nulls them before the base display.
        /// </summary>
        public override void Dispose()
        {
            if( m_next_button != null ){
                m_next_button.Dispose();
                m_next_button = null;
            }
            if( m_before_button != null ){
                m_before_button.Dispose();
                m_before_button = null;
            }
            base.Dispose();
        }
    }
}
