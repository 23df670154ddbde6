/*
 * A commentary judge that offers one talk entry through TalkList, under the KAIMAKU_KYOKU main
 * category with the SINGLE_LOTTERY_H flag, and a method that hands that list to the commentary
 * Manager and then starts voice output.
 */
namespace Commentary
{
    public class Judge_Kikenhai : IJudgeBase
    {
        private CommentTalkList[] m_talk_list;

        public Judge_Kikenhai()
        {
            // The array holds exactly one entry, and CallCommentaryKikenhai asks for the same
            // KAIMAKU_KYOKU and MAX categories used here.
            m_talk_list = new CommentTalkList[]
            {
                new CommentTalkList(
                    new CommentFunction( func1 ),
                    TalkCategoryMain.KAIMAKU_KYOKU,
                    TalkCategorySub.MAX,
                    TalkCategoryMain.END,
                    TalkEntryFlag.SINGLE_LOTTERY_H),
            };
        }

        private CommentFuncResult func1(CommentFuncArgs param)
        {
            if (Manager.GameParam == null)
            {
                return CommentFuncResult.Failed_Other;
            }
            
            return CommentFuncResult.Failed_UnderConstruction;
        }


        public CommentTalkList[] TalkList { get { return m_talk_list; } }

        /////////////////////////////////////////////////////////////////////////////////////////
        //安全運転発言
        public void CallCommentaryKikenhai()
        {
            // Queues this judge's list under KAIMAKU_KYOKU with sub-category MAX and passes true,
            // then starts voice output.
            Manager.CallSubFlowCommentary(m_talk_list, TalkCategoryMain.KAIMAKU_KYOKU, TalkCategorySub.MAX, true);
            Manager.StartVoice();
        }
    }
}
