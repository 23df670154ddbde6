/*
 * A bottom bar button labeled "MY PAGE" that opens the Openrec my page when pushed. It never moves
 * to another sequence, because Destination is always null.
 */
using AEU = DraveBex;

using MJM;
using MJM.Sequence;

using Menu.Internal;


namespace Menu
{
    /// <summary>
    /// マイページボタン
    /// </summary>
    internal class MyPageButton : MenuButton
    {
        public MyPageButton(MenuSequenceManager manager,SequenceBase<MenuSequenceManager> nextSeq):base(null, manager)
        {
            button = new BottomBarButton("MY PAGE", BottomBarButton.IconType.Setting);
            button.OnPush.AddEventListener((sender) =>
            {
                Openrec.OpenrecManager.ShowMyPage();
            });
            dest = null;
        }

        public override SequenceBase<MenuSequenceManager> Destination { get { return dest; } }
        /// <summary>
        /// Listeners on OnPush fire after the press animation ends. The my page call is attached to
        /// the button's plain OnPush event.
        /// </summary>
        public override AEWidget.EventHandlerObject OnPush { get { return button.OnPushAnimEnded; } }
        public override void Dispose()
        {
            button.Dispose();
        }

        private BottomBarButton button;
        private SequenceBase<MenuSequenceManager> dest;
    }
}
