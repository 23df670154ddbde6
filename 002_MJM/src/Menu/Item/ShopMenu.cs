/*
 * The top shop menu step of the menu sequence. Create wraps it in tab and button decorators, then
 * in a loader for four file set managers, a file-list observation restart and an addon-download
 * decorator that also receives a MainMenu sequence. While running, OnUpdate copies the display's
 * NextSequence into next each frame, and the step finishes once that is non-null.
 */
using DraveBex.FileSets;
using DLFileList;
using MJM.OfficialInfo;
using MJM.Sequence;
using System.Collections.Generic;
using DraveBex.FileManage;
using FileSets = DraveBex.FileSets;

namespace Menu.Item
{
    class ShopMenu : SequenceBase<MenuSequenceManager>
    {
        private SequenceBase<MenuSequenceManager> next;

        private ShopMenuDisp disp;

        /// <summary>
        /// Private, so the menu is only reachable through Create with its full decorator chain.
        /// </summary>
        private ShopMenu(MenuSequenceManager parent) : base(parent)
        {
        }

        public override bool IsFinish()
        {
            return next != null;
        }

        public override SequenceBase<MenuSequenceManager> CreateNextSequence()
        {
            return next;
        }

        public static SequenceBase<MenuSequenceManager> Create(MenuSequenceManager parent)
        {
            var SequenceBase = new OfficialInfoButtonDecorator<MenuSequenceManager>(new MenuItemTabDecorator<ShopMenu>(new MainMenuButtonDecorator(new ShopMenu(parent), parent), parent), () => { return Create(parent); }, parent);

            // These managers are handed to the loading decorator wrapped around the menu sequence.
            var fileManagers = new List<AEFileSetManager>();
            fileManagers.Add(FileSets.MENU.ITEM.Manager);
            fileManagers.Add(FileSets.TREASURE.TREASURE_DISP.Manager);
            fileManagers.Add(FileSets.CARD.BINGO.Manager);
            fileManagers.Add(FileSets.CARD.CHALLENGE.Manager);

            return SequenceUtil<MenuSequenceManager>.CreateUpdatedAddonsDownloadDecorator(
                new SequenceUtil<MenuSequenceManager>.RestartFileListObservationDecorator(
                new MJM.Sequence.LoadAEFileDecorator<MenuSequenceManager>(SequenceBase, fileManagers, parent), parent), MainMenu.Create(parent), parent);
        }

        public override void OnEntry()
        {
            base.OnEntry();
            disp = new ShopMenuDisp(parent);
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            if (disp != null)
            {
                disp.OnUpdate();
                // next is polled from the display every frame. While it is null, IsFinish stays
                // false and the menu keeps running.
                next = disp.NextSequence;
            }
        }

        public override void OnExit()
        {
            base.OnExit();
            if (disp != null)
            {
                disp.OnExit();
            }
        }
    }
}
