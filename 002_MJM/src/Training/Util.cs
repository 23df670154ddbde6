/*
 * Training-mode helpers. They classify a training JSON node by its "tag" string and start the
 * training or result BGM. They also leave training for the main menu after resetting the global
 * training status. The rest compute how many correct answers a step needs and whether every step
 * in a chapter has reached a given achievement, read from GlobalTrainingStatus.Achievement.
 */
using System.Collections;
using MJM;
using Menu.TrainingMode;
using Sound;

namespace Training
{
    public static class Util
    {
        /// <summary>
        /// Correct answers needed for SILVER on a quiz of any length other than 1 or 5.
        /// </summary>
        public readonly static int QUIZ_GOOD_QUALIFY_Q10= 6;
        /// <summary>
        /// Correct answers needed for SILVER on a 5-question quiz.
        /// </summary>
        public readonly static int QUIZ_GOOD_QUALIFY_Q5 = 3;

        public enum TrainingDataTag
        {
            UNKNOWN = 0,
            CHAPTER,
            STEP_TEXT,
            STEP_QUIZ,
            STEP_PRACTICE,   
        }

        /// <summary>
        /// The match is exact and case-sensitive; a missing or empty tag or any other string gives
        /// UNKNOWN.
        /// </summary>
        public static TrainingDataTag getTrainingDataTag(Hashtable json)
        {
            string strTag = MJM.JSONUtil.NoExeption.GetStringFromJSON(json, "tag");
            if( !string.IsNullOrEmpty(strTag) )
            {
                if(strTag== "CHAPTER")
                {
                    return TrainingDataTag.CHAPTER;
                }
                else
                if(strTag== "STEP_TEXT")
                {
                    return TrainingDataTag.STEP_TEXT;
                }
                else
                if(strTag== "STEP_QUIZ")
                {
                    return TrainingDataTag.STEP_QUIZ;
                }
                else
                if(strTag== "STEP_PRACTICE")
                {
                    return TrainingDataTag.STEP_PRACTICE;
                }
            }
            return TrainingDataTag.UNKNOWN;
        }

        public static void requestTrainingBGM()
        {
            // Both BGM helpers pass identical arguments apart from the clip and loop-size
            // constants.
            SoundManager.requestSceneBGM_IntroLoop(
                                    SoundDefines.TRAINING_MAIN_BGM, SoundManager.SourceCategory.BGM,
                                    0.0f, null, 
                                    SoundDefines.TRAINING_MAIN_BGM_LOOP_SIZE, true);
        }

        public static void requestResultBGM()
        {
            SoundManager.requestSceneBGM_IntroLoop(SoundDefines.RESULT_START_BGM, SoundManager.SourceCategory.BGM,
                                                0.0f, null, 
                                                SoundDefines.RESULT_START_BGM_LOOP_SIZE, true);
        }

        public delegate void TrainingModeExitFunc();
        public static MJM.Sequence.SequenceBase<MenuSequenceManager> ExitToMainMenu(MenuSequenceManager in_manager, TrainingModeExitFunc in_func = null)
        {
            // Order: stop the current BGM, start the menu BGM unless it is already playing, reset
            // the bookmark and busy flag, then run the callback so it sees the reset status, and
            // finally build the main menu sequence.
            SoundManager.stopBGM();

            Sound.SoundUtil.requestMenuBGM_IfIsNotPlaying();
            GlobalTrainingStatus.BookMark = new TrainingBookmark();
            GlobalTrainingStatus.IsPracticeBusy = false;
            if( in_func !=null)
                in_func();
            return Menu.MainMenu.Create(in_manager);
        }

        /// <summary>
        /// GOLD needs every challenge; SILVER needs 1 of 1, 3 of 5, or 6 for any other count; any
        /// other status gives 0. For example, (10, SILVER) gives 6 and (5, GOLD) gives 5.
        /// </summary>
        public static int GetStepQualify(int in_challenge_num, AchieveStat in_stat)
        {
            int qualify = 0;
            switch(in_stat)
            {
                case AchieveStat.GOLD:
                    qualify = in_challenge_num;
                    break;

                case AchieveStat.SILVER:
                {
                    if(in_challenge_num == 1)
                    {
                        qualify = 1;  
                    }
                    else if(in_challenge_num == 5)
                    {
                        qualify = QUIZ_GOOD_QUALIFY_Q5;
                    }
                    else
                    {
                        qualify = QUIZ_GOOD_QUALIFY_Q10;
                    }
                }
                break;

                default:
                    break;                
                
            }

            return qualify;
        }

        /// <summary>
        /// True only if every step is GOLD; the loop stops at the first step that is not, and an
        /// empty step list gives true.
        /// </summary>
        public static bool isPracticeCompletedChapter(ChapterData in_chapter_data)
        {
            bool is_completed = true;
            foreach (StepData item in in_chapter_data.m_step_list) {
                AchieveStat status = GlobalTrainingStatus.Achievement.GetStatus(item.m_chapter_num, item.m_step_num);
                if (status != AchieveStat.GOLD) {
                    is_completed = false;
                    break;
                }
            }    
            return is_completed;
        }

        /// <summary>
        /// Same scan as above, but SILVER also passes.
        /// </summary>
        public static bool isPracticeQualifiedChapter(ChapterData in_chapter_data)
        {
            bool is_completed = true;
            foreach (StepData item in in_chapter_data.m_step_list) {
                AchieveStat status = GlobalTrainingStatus.Achievement.GetStatus(item.m_chapter_num, item.m_step_num);
                if (status != AchieveStat.GOLD && status != AchieveStat.SILVER) {
                    is_completed = false;
                    break;
                }
            }    
            return is_completed;
        }

    }
}
