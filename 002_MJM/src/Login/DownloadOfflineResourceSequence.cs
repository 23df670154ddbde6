/*
 * A login step that asks for the GAME_OFFLINE menu file set to load and then hands over to a
 * caller-given next sequence. Its constructor is private, so Create is the way to build it. Create
 * wraps the step first in a download decorator, so the addon files in OfflineResourceDlList are
 * fetched before this step's OnEntry runs, with EntryLoginSequence taken on error or cancel. It
 * then wraps that in an official-info button decorator.
 */
using AEU = DraveBex;

using DraveBex;

using MJM.Sequence;

namespace Login
{
    internal class DownloadOfflineResourceSequence : LoginSequenceBase
    {
        /// <summary>
        /// The base gets null as its next sequence. The real next sequence is kept in nextSeq and
        /// returned by createNextSequence.
        /// </summary>
        private DownloadOfflineResourceSequence(SequenceBase<LoginSequenceManager> next, LoginSequenceManager parent)
            : base(null, parent)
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

        public override void OnEntry()
        {
            base.OnEntry();

            // The flag is set before the load is requested, so isFinish reports done on its first
            // check without waiting for GAME_OFFLINE to finish loading.
            this.isLoaded = true;

            // The load is not requested again when the set is already loaded or a load is in
            // progress.
            if(!DraveBex.FileSets.MENU.GAME_OFFLINE.IsLoaded && !DraveBex.FileSets.MENU.GAME_OFFLINE.IsLoading)
            {
                DraveBex.FileSets.MENU.GAME_OFFLINE.Load();
            }
        }


        public static SequenceBase<LoginSequenceManager> Create(SequenceBase<LoginSequenceManager> next, LoginSequenceManager parent)
        {

            // The outer layer is the official-info decorator. The download decorator inside it
            // decides whether this step starts at all.
            return new MJM.OfficialInfo.OfficialInfoButtonDecorator<LoginSequenceManager>(
                new MJM.Delivery.DownloadAddonResourceDecorator<LoginSequenceManager>(
                    new DownloadOfflineResourceSequence(next, parent),
                    new EntryLoginSequence(parent),
                    OfflineResourceDlList,
                    parent
                    ),
                parent
                );
        }

        private SequenceBase<LoginSequenceManager> nextSeq = null;
        private bool isLoaded = false;
    }
}
