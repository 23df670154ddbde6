/*
 * Runs a menu page around a CharaSelectorPageDisp. It creates the display on entry, forwards
 * updates to it each frame and calls OnExitPage on exit. The display's back callback sets next to
 * prev, which makes IsFinish true. Create wraps the page in a chain of decorators.
 */
using DLFileList;
using MJM;
using MJM.Network;
using MJM.OfficialInfo;
using MJM.Sequence;
using Prj.Coroutine;

using UnityEngine;

namespace Menu.Item
{
    internal class CharaSelectorPage : BackableSequenceBase<MenuSequenceManager>
    {
        /// <summary>
        /// Passed unchanged to the display's OnInitPage.
        /// </summary>
        ILocation itemLocation;

        CharaSelectorPageDisp disp;
        /// <summary>
        /// Null while the page runs. Back sets it to prev.
        /// </summary>
        SequenceBase<MenuSequenceManager> next;

        SequenceBase<MenuSequenceManager> prev;

        /// <summary>
        /// Protected, so outside code builds pages through Create.
        /// </summary>
        protected CharaSelectorPage(
                ILocation iLocation,
                SequenceBase<MenuSequenceManager> prev,
                MenuSequenceManager parent) : base(parent)
        {
            this.prev = prev;
            this.itemLocation = iLocation;
        }

        public override void OnEntry()
        {
            base.OnEntry();
            this.disp = new CharaSelectorPageDisp();
            // Passing Back hands the display the only path that ends this page.
            this.disp.OnInitPage(this.itemLocation, this.parent, Back);
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            if (this.disp != null)
            {
                this.disp.OnUpdate();
            }
        }

        public override void OnExit()
        {
            // disp is only assigned in OnEntry, hence the null check here and in OnUpdate.
            if (this.disp != null)
            {
                this.disp.OnExitPage();
            }
            base.OnExit();
        }

        public override void OnGUI()
        {
            base.OnGUI();
        }

        public void Back()
        {
            this.next = CreatePreviousSequence();
        }

        public override SequenceBase<MenuSequenceManager> CreateNextSequence()
        {
            return next;
        }

        public override bool IsFinish()
        {
            return next != null;
        }

        public override SequenceBase<MenuSequenceManager> CreatePreviousSequence()
        {
            return prev;
        }

        /// <summary>
        /// Layers the page in several decorators, including an add-on download step and a file-list
        /// observation step that are given the same prev and parent.
        /// </summary>
        public static SequenceBase<MenuSequenceManager> Create(
                ILocation iLocation,
                SequenceBase<MenuSequenceManager> prev,
                MenuSequenceManager parent)
        {
            return new OfficialInfoButtonDecorator<MenuSequenceManager>(
                new MenuItemTabDecorator<MyItemMenu>(
                    new MainMenuButtonDecorator(
                            SequenceUtil<MenuSequenceManager>.CreateUpdatedAddonsDownloadDecorator_MyItem(
                                new SequenceUtil<MenuSequenceManager>.RestartFileListObservationDecorator(
                                    new CharaSelectorPage(iLocation, prev, parent), parent),
                                prev, parent),
                            parent),
                parent),
                () => CharaSelectorPage.Create(iLocation, prev, parent),
                parent);
        }
    }
}
