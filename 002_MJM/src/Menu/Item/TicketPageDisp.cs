/*
 * Display side of the ticket page. The constructor loads the ticket background, selects TICKET
 * under its TITLE layer, sets the directory text and wires the back button to the supplied
 * callback. Its only other service is the web view rectangle taken from the background; the page,
 * status and sub-window overrides are empty.
 */
using System;
using MJM;
using MJM.Item;
using MJM.Item.Treasure.TreasureDisp;
using UnityEngine;

/**
 チケットページ
*/
namespace Menu.Item
{
    internal class TicketPageDisp : MyItemMainWindowBase
    {
        public TicketPageDisp(MenuSequenceManager in_manager, PlayerInfoWindow in_player_window, System.Action requestBackFunc)
        {
            RequestBG((string)DraveBex.FileSets.MENU.ITEM.CompList.TICKET_MENU);
            ItemDispUtil.selectSingleChildLayer(
                this.m_bg_auth.composition,
                "TITLE", "TICKET");
            // ディレクトリ表示テキストを初期化
            SetDirectoryText("MYアイテム", "チケット");

            RequestBackButton(
                (sender) =>
                {
                    requestBackFunc();
                });
        }

        //--

        public bool getWebViewScreenRect(out Rect dst_rect)
        {
            // Returns false when the background gives no rectangle, and TicketPage then keeps its
            // default.
            return getWebViewScreenRectFromBG(out dst_rect);
        }

        public override void recalcStatus() { }

        public override void changePage(int in_page) { }

        public override void closeSubWindow() { }

        public void OnUpdate()
        {
            Update();
        }

        public void OnExit()
        {
            Dispose();
        }
    }
}
