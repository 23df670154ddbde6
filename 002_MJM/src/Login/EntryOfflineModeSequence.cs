/*
 * Starts the game in offline mode. On entry it clears the network session, resets the file number
 * on BribeVex.GSEmu and marks itself finished at once, so the manager moves on without waiting.
 * The next sequence loads the Menu scene inside two decorators, both given the CommentaryAssets
 * file list: one loads asset headers and one updates the download manager status.
 */
using System.Collections.Generic;
using MJM.Network;
using MJM.Sequence;
using DLFileList;
using static DLFileList.Defines;


namespace Login
{
	/// <summary>
	/// オフライン用のゲーム開始状態。
	/// </summary>
	class EntryOfflineModeSequence : SequenceBase<LoginSequenceManager>
	{
		private bool isFinish;


		private EntryOfflineModeSequence( LoginSequenceManager parent )
			: base( parent )
		{
		}


		public override SequenceBase<LoginSequenceManager> CreateNextSequence()
		{
			List<DLFileListResourceDownloader.ReqArgs> dlReqList = new List<DLFileListResourceDownloader.ReqArgs>();
			dlReqList.Add( Util.CreateDLFileListResourceDownloaderReqArgs( FileListID.CommentaryAssets ) );

			LoadLevelSequence<LoginSequenceManager> loadSequence = new LoadLevelSequence<LoginSequenceManager>( MJM.SceneName.Menu, parent );

			List <FileListID> fileListIDList = new List<FileListID> ();
			fileListIDList.Add ( FileListID.CommentaryAssets );

			// loadSequence is the innermost sequence. The asset-header decorator wraps it, and the
			// download-status decorator wraps that. Both take the same single CommentaryAssets
			// entry, so a new file list must be added to both lists.
			return new UpdateDLManagerStatusDecorator<LoginSequenceManager>( new LoadAssetHeaderListDecorator <LoginSequenceManager> ( loadSequence, fileListIDList, parent ), 
			                                                                dlReqList, parent );
		}

		public override bool IsFinish()
		{
			return this.isFinish;
		}

		public override void OnEntry()
		{
			base.OnEntry();

			NetworkSessionManager.Clear();
			BribeVex.GSEmu.ResetFileNo();

			// Set only after the session and file number are reset, so IsFinish becomes true on
			// the same entry that did the work.
			this.isFinish = true;
		}

		//---------------------------------------------------

		public static SequenceBase<LoginSequenceManager> Create( LoginSequenceManager parent )
		{
			return new EntryOfflineModeSequence( parent );
		}
	}
}
