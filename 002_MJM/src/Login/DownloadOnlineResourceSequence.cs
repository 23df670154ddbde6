/*
 * A pass-through step whose own body ends at once: OnEntry marks it loaded, so isFinish is true
 * from the first check and the given next sequence follows. Create wraps it in the online login
 * decorator from DLFileList.SequenceUtil and then in OfficialInfoButtonDecorator.
 */
using MJM.Sequence;

namespace Login
{
	internal class DownloadOnlineResourceSequence : LoginSequenceBase
	{
		private bool					isLoaded	= false;
		private SequenceBase<LoginSequenceManager >	nextSeq;

		private DownloadOnlineResourceSequence(SequenceBase<LoginSequenceManager> next, LoginSequenceManager parent) : base(null, parent)
		{
			nextSeq = next;
		}

		protected override SequenceBase<LoginSequenceManager> createNextSequence()
		{
			return nextSeq;
		}

		protected override bool isFinish()
		{
			return isLoaded;
		}

		public override void OnEntry ()
		{
			base.OnEntry ();

			isLoaded	= true;
		}

		static public SequenceBase<LoginSequenceManager> Create(SequenceBase<LoginSequenceManager> next, LoginSequenceManager parent )
		{
			// The online login decorator receives this step together with a separate
			// EntryLoginSequence for the same parent.
			return new MJM.OfficialInfo.OfficialInfoButtonDecorator<LoginSequenceManager>(
				(DLFileList.SequenceUtil<LoginSequenceManager>.CreateOnlineLoginDecorator( new DownloadOnlineResourceSequence( next, parent ), new EntryLoginSequence( parent ), parent )),
				parent );
		}
	}
}
