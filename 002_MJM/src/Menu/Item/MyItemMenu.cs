using DraveBex;

using MJM;
using MJM.Network;
using MJM.SystemUI;
using MJM.Sequence;
using MJM.Item;
using MJM.Item.Treasure;
using MJM.OfficialInfo;


using AEWidget;

using UnityEngine;

using System.Collections.Generic;

using Sound;

namespace Menu.Item
{
/// <summary>
/// Self contained <see cref="SequenceBase{T}"/> class wrapping the My Item menu UI.
/// </summary>
class MyItemMenu : SequenceBase<MenuSequenceManager>
{
    SequenceBase<MenuSequenceManager> next;

    /// <summary>
    /// Create as decorated <see cref="SequenceBase{T}"/> that loads the required files first.
    /// </summary>
    /// <param name="parent"></param>
    /// <returns></returns>
    public static SequenceBase<MenuSequenceManager> Create(MenuSequenceManager parent)
    {

        // Decorator chain: the innermost MyItemMenu is wrapped by main-menu button, item tab and
        // official-info layers. The lambda lets the info decorator rebuild this same chain.
        var self =
            new OfficialInfoButtonDecorator<MenuSequenceManager>(
            new MenuItemTabDecorator<MyItemMenu>(
            new MainMenuButtonDecorator(

                new MyItemMenu(parent), 
                parent), 
                parent), 
            () => Create(parent), 
            parent);

        // Asset sets that must be loaded before the decorated menu starts; if loading fails, the
        // flow falls back to the main menu sequence.
        var fileList =
            new List<DraveBex.FileManage.AEFileSetManager>
            {
                DraveBex.FileSets.MENU.ITEM.Manager,
                DraveBex.FileSets.TREASURE.TREASURE_DISP.Manager,
                DraveBex.FileSets.CARD.BINGO.Manager,
                DraveBex.FileSets.CARD.CHALLENGE.Manager,
            };

        return
            DLFileList.
            SequenceUtil<MenuSequenceManager>.
            CreateUpdatedAddonsDownloadDecorator(
                new DLFileList.
                    SequenceUtil<MenuSequenceManager>.
                    RestartFileListObservationDecorator(
                        new LoadAEFileDecorator<MenuSequenceManager>(
                            self, // succeeded
                            fileList, // target file
                            parent),
                        parent),
                        MainMenu.Create(parent),
                        parent);
    }

    MyItemMenuDisp disp;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="parent"></param>
    MyItemMenu(MenuSequenceManager parent) : base(parent) { }

    /// <summary>
    /// Sequence entrance
    /// </summary>
    public override void OnEntry()
    {
        base.OnEntry();
        // The display is created on entry rather than in the constructor, so each entry gets a
        // fresh view.
        disp = new MyItemMenuDisp(parent);
    }

    /// <summary>
    /// Sequence update
    /// </summary>
    public override void OnUpdate()
    {
        base.OnUpdate();
        // The display's NextSequence is copied every frame. Once it is non-null, IsFinish reports
        // true and the manager moves on.
        if (null != disp)
            next = disp.NextSequence;
    }

    /// <summary>
    /// Sequence exit
    /// </summary>
    public override void OnExit()
    {
        base.OnExit();

        // disp is only set in OnEntry, so it can still be null if exit runs before entry.
        if(null!=disp)
            disp.OnExit();
    }

    /// <summary>
    /// Returns true if this sequence is finished
    /// </summary>
    /// <returns></returns>
    public override bool IsFinish()
    {
        return null != next;
    }

    /// <summary>
    /// Create the next sequence.
    /// </summary>
    /// <returns></returns>
    public override SequenceBase<MenuSequenceManager> CreateNextSequence()
    {
        // The next sequence is returned as it stands; it stays null until the display picks a
        // destination.
        return next;
    }
}
} // Menu
