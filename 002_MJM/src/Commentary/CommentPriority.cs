/*
 * Holds a pair of integer priorities, a main and a sub value, which the constructor sets together.
 */
namespace Commentary
{
	public struct CommentPriority
	{
	    public int								m_main_priority;			//メイン優先度
	    public int								m_sub_priority;				//サブ優先度
	    
	    public CommentPriority(int in_main, int in_sub)
	    {
	        m_main_priority = in_main;
	        m_sub_priority = in_sub;
	    }
	}
}
