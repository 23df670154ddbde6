namespace Commentary
{
    /// <summary>
    /// Commentary on calls (chi, pon, kan). No talk category of the commentary flow belongs to
    /// calls, so its list is empty and each call point only starts what is already queued.
    /// </summary>
    public class Judge_Naki : IJudgeBase
    {
        CommentTalkList[] m_talk_list = new CommentTalkList[0];

        public CommentTalkList[] TalkList
        {
            get { return m_talk_list; }
        }

        public void CallCommentaryOnNakiMenuOpen()
        {
            if (Manager.GameParam == null) { return; }
            Manager.StartVoice();
        }

        public void CallCommentaryNaki()
        {
            if (Manager.GameParam == null) { return; }
            Manager.StartVoice();
        }

        public void CallCommentaryNakiCancel(bool in_is_touched)
        {
            if (Manager.GameParam == null) { return; }
            Manager.StartVoice();
        }

        public void CallCommentaryNakiKandora()
        {
            if (Manager.GameParam == null) { return; }
            Manager.StartVoice();
        }
    }
}
