/*
 * Shows a login message in a dialog and then continues with the given next sequence. Create wraps
 * it in OfficialInfoButtonDecorator, and RequestLoginSequence uses it to show the server's login
 * message before whichever transition it picked.
 */
using MJM.Sequence;

namespace Login
{
	/// <summary>
	/// ログイン時のメッセージを表示するシーケンス
	/// </summary>
	internal class DispLoginMessageSequence : MessageDialogSequence<LoginSequenceManager>
	{
		protected DispLoginMessageSequence(string message, SequenceBase<LoginSequenceManager> next, LoginSequenceManager parent) : base(message, next, parent)
		{}

		public static SequenceBase<LoginSequenceManager> Create(string message, SequenceBase<LoginSequenceManager> next, LoginSequenceManager parent)
		{
			return new MJM.OfficialInfo.OfficialInfoButtonDecorator<LoginSequenceManager>((new DispLoginMessageSequence(message, next, parent)), parent);
		}
	}
}
