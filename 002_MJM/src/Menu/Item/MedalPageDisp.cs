using MJM;

/**
 メダルページ
*/
namespace Menu.Item
{
    /// <summary>
    /// Medal page frame: background, title and back button. The medal counts are shown by the
    /// player info window, which is switched to its medal-showing mode while the page is open and
    /// back to the default mode on exit.
    /// </summary>
    internal class MedalPageDisp : MyItemMainWindowBase
    {
        private readonly PlayerInfoWindow m_player_window;

        public MedalPageDisp(MenuSequenceManager in_manager, PlayerInfoWindow in_player_window, System.Action requestBackFunc)
        {
            m_player_window = in_player_window;

            RequestBG((string)DraveBex.FileSets.MENU.ITEM.CompList.MYITEM_MENU_MEDAL);
            // ディレクトリ表示テキストを初期化
            SetDirectoryText("MYアイテム", "メダル");

            RequestBackButton(
                (sender) =>
                {
                    requestBackFunc();
                });

            if (m_player_window != null)
            {
                m_player_window.changeDispMode(PlayerInfoWindow.DispMode.FOR_SHOP_MENU);
            }
        }

        /// <summary>
        /// No paging or sub windows on this page, so these overrides do nothing.
        /// </summary>
        public override void recalcStatus() { }

        public override void changePage(int in_page) { }

        public override void closeSubWindow() { }

        public void OnUpdate()
        {
            Update();
        }

        public void OnExit()
        {
            if (m_player_window != null)
            {
                m_player_window.changeDispMode(PlayerInfoWindow.DispMode.DEFAULT);
            }
            Dispose();
        }
    }
}
