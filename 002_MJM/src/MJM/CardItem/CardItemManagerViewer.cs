/*
 * Shows the card item returned by CardItemManager.GetCardItem() for debugging, either as plain
 * text in an IMGUI text area or as an HTML page in a WebView window. Start hooks onGUI into
 * DebugMenu under the "CARD ITEM DISP SW" switch, and onGUI rebuilds the text from the current
 * card on every call. debugWindowTask is a coroutine that creates the WebView window, then
 * rewrites its HTML once per frame while that same switch stays on. Each path first prints the
 * fields every card shares and then adds a bingo grid or challenge details, depending on the
 * card's runtime class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MJM.CardItem.ChallengeScore;
using MJM.Item;
using UnityEngine;

namespace MJM.CardItem
{
    /// <summary>
    /// <see cref="CardItemManager"/>で取得できる情報を確認するためのデバッグ用クラスです
    /// </summary>
    static class CardItemManagerViewer
    {
        /// <summary>
        /// Registers onGUI with the debug menu under the same switch name that debugWindowTask
        /// polls, so one menu switch drives both display paths.
        /// </summary>
        public static void Start()
        {
            DebugMenu.AddDebugDispFunc(onGUI, "CARD ITEM DISP SW", false, true);
        }

        /// <summary>
        /// Leaves 50 pixels of vertical space and then lays out the text area, building the string
        /// again on each GUI pass so the view follows the card's current state.
        /// </summary>
        static void onGUI()
        {
            GUILayout.Space(50F);
            GUILayout.TextArea(makeCardString(CardItemManager.GetCardItem()));
        }

        /// <summary>
        /// Holds the WebView window across the frames of debugWindowTask; it is cleared after
        /// Dispose so no disposed window stays referenced.
        /// </summary>
        static WebViewDebugWindow debugWindow;

        /// <summary>
        /// WebViewベースの表示を行うための処理
        /// </summary>
        static IEnumerator debugWindowTask()
        {
            // The window sits at x=0, y=100 and is 250 wide by 400 high; the first HTML is built
            // before the loop so the window has content from creation.
            Rect pos = new Rect();
            pos.x = 0;
            pos.y = 100;
            pos.width = 250.0f;
            pos.height = 400.0f;
            debugWindow = WebViewDebugWindow.CreateFromHTMLText(pos, makeHTMLText(CardItemManager.GetCardItem()));

            // The switch is read again on every pass, so turning it off ends the loop at the next
            // frame and falls through to disposing the window.
            while (DebugMenu.GetSwitch(DebugMenu.MenuTitle.DEBUG_DISP_MENU, "CARD ITEM DISP SW"))
            {
                debugWindow.SetHTMLText(makeHTMLText(CardItemManager.GetCardItem()));

                // Yielding WaitForEndOfFrame limits the HTML rebuild to one per frame.
                yield return new WaitForEndOfFrame();
            }
            debugWindow.Dispose();
            debugWindow = null;
        }

        /// <summary>
        /// カードアイテムのWebViewベースの表示用のHTMLを作成する
        /// </summary>
        /// <param name="itemHeader"></param>
        /// <returns></returns>
        static string makeHTMLText(CardItemHeader itemHeader)
        {
            // Two builders are filled in parallel by the helpers: style gathers CSS rules for the
            // head and contents gathers the body markup, and both are joined into one page at the
            // end.
            StringBuilder style = new StringBuilder();
            StringBuilder contents = new StringBuilder();

            makeCardHTMLText(itemHeader, ref contents, ref style);

            // Braces in the CSS are doubled because string.Format would otherwise read them as
            // placeholders; {0} receives the gathered style and {1} the body.
            return string.Format(@"<!DOCTYPE html><html lang = ""ja""><head><title>CardItemManagerViewer</title>
<style>
body {{  background:white;  color:black;  font-weight:bold;  font-size:42px; }}
{0}
</style>
</head>
<body>
{1}
</body></html>", style.ToString(), contents.ToString()); ;
        }

        static void makeCardHTMLText(CardItemHeader itemHeader, ref StringBuilder contents, ref StringBuilder style)
        {
            // With no card, only the null paragraph is written and no CSS is added, so the page
            // uses just the base body style.
            if (itemHeader == null)
            {
                contents.Append("<p>null</p>");
                return;
            }
            else
            {
                // The bingo grid is written before the common info table; cards of any other class
                // get the info table alone.
                if (itemHeader is CardItemBingo)
                {
                    makeBingoCardHTMLText(itemHeader as CardItemBingo, ref contents, ref style);
                }
            }

            style.Append("table.card_info { background:#F0F0F0; }");

            contents.AppendFormat(@"<table class=""card_info""><caption>カード情報</caption>
<tr><td>ID</td><td>{0}</td>
<tr><td>種類</td><td>{1}</td>
<tr><td>レアリティ</td><td>{2}</td>
<tr><td>対象モード</td><td>{3}</td>
<tr><td>名前</td><td>{4}</td>
</table>", itemHeader.CardID, itemHeader.Type, itemHeader.Rarity, itemHeader.Mode, itemHeader.Name);
        }

        static void makeBingoCardHTMLText(CardItemBingo bingoHeader, ref StringBuilder contents, ref StringBuilder style)
        {

            // Maps a flat cell index 0–8 to grid coordinates with x = index / 3 and y = index % 3,
            // so index 5 gives x=1, y=2, and indices 0–2 all have x=0, which matches the first row
            // of cells in the table below.
            Func<int, CardItemBingo, string> makeBingoNumString = (index, data) =>
            {
                string result = "";

                int y = index % 3;
                int x = index / 3;

                var paiData = BingoUtil.BingoPaiValueToPaiData(data.GetData(x, y));

                // The cell class is "kyoku" or "game" when the cell was opened now, otherwise
                // "fill" or "hide" by its fill flag. Honor tiles and PN_NULL (shown as ☆) are
                // tested first; other values below 10 print as the number plus 萬, 10–19 subtract
                // 10 and add 索, 20–29 subtract 20 and add 筒, and anything higher prints the enum
                // name. For example, 15 becomes "5索".
                result = string.Format("<td class=\"{0}\"><span class=\"{1}\">{2}</span></td>",
                                        data.GetIsFillNow(x, y) == FillNowStatus.Kyoku ? "kyoku" : data.GetIsFillNow(x, y) == FillNowStatus.Game ? "game" : (data.GetIsFill(x, y) ? "fill" : "hide"),
                                        !paiData.aka ? "normalPai" : "akaPai",
                                        paiData.paiNum == PaiNum.PN_NULL ? "☆" :
                                        paiData.paiNum == PaiNum.PN_TON ? "東" :
                                        paiData.paiNum == PaiNum.PN_NAN ? "南" :
                                        paiData.paiNum == PaiNum.PN_SHA ? "西" :
                                        paiData.paiNum == PaiNum.PN_PEI ? "北" :
                                        paiData.paiNum == PaiNum.PN_HAKU ? "白" :
                                        paiData.paiNum == PaiNum.PN_HATSU ? "發" :
                                        paiData.paiNum == PaiNum.PN_CHUN ? "中" :
                                        ((int)paiData.paiNum < 10 ? (int)paiData.paiNum + "萬" : (
                                          (int)paiData.paiNum < 20 ? ((int)paiData.paiNum - 10) + "索" : (
                                            (int)paiData.paiNum < 30 ? ((int)paiData.paiNum - 20) + "筒" : paiData.paiNum.ToString()))));

                return result;
            };


            // Turns a treasure box kind into a table cell; Unknown and any value not listed fall
            // through to the 不明 cell.
            Func<TreasureBoxKind, string> makeBingoTreasureBoxKindString = (tbk) =>
            {
                switch (tbk)
                {
                    case TreasureBoxKind.Gold:
                        return "<td class=\"tbk\">金</td>";
                    case TreasureBoxKind.Silver:
                        return "<td class=\"tbk\">銀</td>";
                    case TreasureBoxKind.Wood:
                        return "<td class=\"tbk\">木</td>";
                    case TreasureBoxKind.Special:
                        return "<td class=\"tbk\">SP</td>";
                    case TreasureBoxKind.Unknown:
                    default:
                        return "<td class=\"tbk\">不明</td>";
                }
            };

            // Placeholder 16 (box 7) fills the top row alone, boxes 0–2 lead the three cell rows,
            // and the bottom row holds box 6 and then boxes 3–5. The heading shows the bingo type
            // name with used and base game counts. TreasureBoxes must hold at least eight entries
            // or the indexing throws. The legend table is fixed markup.
            contents.AppendFormat(@"<p>{17}({18}/{19})</p>
<table class=""bingo_card"">
<tr>{16}</tr>
<tr>{9}{0}{1}{2}</tr>
<tr>{10}{3}{4}{5}</tr>
<tr>{11}{6}{7}{8}</tr>
<tr>{15}{12}{13}{14}</tr>
</table>
<table class=""bingo_card""><caption>凡例</caption>
<tr><td class=""now""><span class=""normalPai"">東</span></td><td>今回開いたマス</td></tr>
<tr><td class=""fill""><span class=""normalPai"">東</span></td><td>開いているマス</td></tr>
<tr><td class=""hide""><span class=""normalPai"">東</span></td><td>閉じているマス</td></tr>
<tr><td class=""hide""><span class=""akaPai"">5萬</span></td><td>赤牌</td></tr>
</table>
",
makeBingoNumString(0, bingoHeader),
makeBingoNumString(1, bingoHeader),
makeBingoNumString(2, bingoHeader),
makeBingoNumString(3, bingoHeader),
makeBingoNumString(4, bingoHeader),
makeBingoNumString(5, bingoHeader),
makeBingoNumString(6, bingoHeader),
makeBingoNumString(7, bingoHeader),
makeBingoNumString(8, bingoHeader),
makeBingoTreasureBoxKindString(bingoHeader.TreasureBoxes[0]),
makeBingoTreasureBoxKindString(bingoHeader.TreasureBoxes[1]),
makeBingoTreasureBoxKindString(bingoHeader.TreasureBoxes[2]),
makeBingoTreasureBoxKindString(bingoHeader.TreasureBoxes[3]),
makeBingoTreasureBoxKindString(bingoHeader.TreasureBoxes[4]),
makeBingoTreasureBoxKindString(bingoHeader.TreasureBoxes[5]),
makeBingoTreasureBoxKindString(bingoHeader.TreasureBoxes[6]),
makeBingoTreasureBoxKindString(bingoHeader.TreasureBoxes[7]),
BingoUtil.BingoTypeToString(bingoHeader.BingoType),
bingoHeader.UsedGameNum,
bingoHeader.BaseGameNum);

            // These rules style the grid and legend cells; red tiles are colored through
            // span.akaPai.
            style.Append(@"td { border:1px black solid; }
td.tbk { text-align:center; width:80px; height:80px; }
td.now { background:yellow; text-align:center; width:80px; height:80px; border:double 10px red; }
td.fill { background:yellow; text-align:center; width:80px; height:80px; }
td.hide { background:lightgray; text-align:center; width:80px; height:80px; }
span.akaPai { color:red; }");
        }

        /// <summary>
        /// カードアイテムを文字列表現に変換する
        /// </summary>
        /// <param name="itemHeader"></param>
        /// <returns></returns>
        static string makeCardString(CardItemHeader itemHeader)
        {
            // A null card gives a fixed one-line string instead of the card block.
            if (itemHeader == null)
            {
                return "card : null";
            }

            StringBuilder sb = new StringBuilder();

            sb.AppendLine("======= card info =========");
            sb.AppendFormat("id : {0}", itemHeader.CardID); sb.AppendLine();
            sb.AppendFormat("カード種別 : {0}", itemHeader.Type); sb.AppendLine();
            sb.AppendFormat("レアリティ : {0}", itemHeader.Rarity); sb.AppendLine();
            sb.AppendFormat("対象モード : {0}", itemHeader.Mode); sb.AppendLine();
            sb.AppendFormat("名前 : {0}", itemHeader.Name); sb.AppendLine();
            sb.AppendFormat("短縮名称 : {0}", itemHeader.ShortName); sb.AppendLine();
            sb.AppendFormat("売却価格 : {0}", itemHeader.TradeinPrice); sb.AppendLine();
            sb.AppendFormat("更新日時 : {0}", itemHeader.UpdateTime); sb.AppendLine();
            sb.AppendFormat("難易度 : {0}", itemHeader.Difficulty); sb.AppendLine();

            // The type-specific block is added only when both Type and the runtime class agree; a
            // mismatch, or any other type, leaves just the common lines.
            switch (itemHeader.Type)
            {
                case CardType.Bingo:
                    if (itemHeader is CardItemBingo)
                    {
                        sb = makeBingoCardString(sb, itemHeader as CardItemBingo);
                    }
                    break;

                case CardType.Challenge:
                    if (itemHeader is CardItemChallenge)
                    {
                        sb = makeChallengeCardString(sb, itemHeader as CardItemChallenge);
                    }
                    break;
            }

            return sb.ToString();
        }

        static StringBuilder makeBingoCardString(StringBuilder sb, CardItemBingo bingoHeader)
        {

            // Four-letter codes keep the tab-separated grid columns evenly aligned; Unknown and
            // unlisted kinds print "----".
            Func<TreasureBoxKind, string> makeBingoTreasureBoxKindString = (tbk) =>
            {
                switch (tbk)
                {
                    case TreasureBoxKind.Gold:
                        return "GOLD";
                    case TreasureBoxKind.Silver:
                        return "SLVR";
                    case TreasureBoxKind.Wood:
                        return "WOOD";
                    case TreasureBoxKind.Special:
                        return "SPCL";
                    case TreasureBoxKind.Unknown:
                    default:
                        return "----";
                }
            };

            // Takes the raw cell value from GetData rather than an index. It uses the same ranges
            // as the HTML path with ASCII labels: PN_NULL is "FREE", below 10 is 'M' plus the
            // value, 10–19 is 'S' plus value − 10, 20–29 is 'P' plus value − 20, and anything else
            // is '?' plus the raw number. For example, 23 gives "P3".
            Func<int, string> makeBingoNumString = (data) =>
            {
                StringBuilder result = new StringBuilder();

                var paiData = BingoUtil.BingoPaiValueToPaiData(data);

                switch (paiData.paiNum)
                {
                    case PaiNum.PN_TON:
                        result.Append("TON");
                        break;

                    case PaiNum.PN_NAN:
                        result.Append("NAN");
                        break;

                    case PaiNum.PN_SHA:
                        result.Append("SHA");
                        break;

                    case PaiNum.PN_PEI:
                        result.Append("PEI");
                        break;

                    case PaiNum.PN_HAKU:
                        result.Append("HAKU");
                        break;

                    case PaiNum.PN_HATSU:
                        result.Append("HATU");
                        break;

                    case PaiNum.PN_CHUN:
                        result.Append("CHUN");
                        break;

                    default:
                        {
                            if (paiData.paiNum == PaiNum.PN_NULL)
                            {
                                result.Append("FREE");
                            }
                            else if ((int)paiData.paiNum < 10)
                            {
                                result.Append('M');
                                result.Append((int)paiData.paiNum);
                            }
                            else if ((int)paiData.paiNum < 20)
                            {
                                result.Append('S');
                                result.Append((int)paiData.paiNum - 10);
                            }
                            else if ((int)paiData.paiNum < 30)
                            {
                                result.Append('P');
                                result.Append((int)paiData.paiNum - 20);
                            }
                            else
                            {
                                result.Append('?');
                                result.Append((int)paiData.paiNum);
                            }
                        }
                        break;
                }

                // A red tile gets a trailing 'R' after its label, so a red "M5" prints as "M5R".
                if(paiData.aka)
                {
                    result.Append('R');
                }

                return result.ToString();
            };

            // Reads the IsFill and IsFillNow arrays directly by flat index 0–8, while the HTML
            // path goes through GetIsFill(x, y). The KYOKU and GAME labels start with a space.
            Func<int, bool[], FillNowStatus[], string> makeBingoStatString = (index, isFill, nowFill) =>
            {
                return nowFill[index] == FillNowStatus.Kyoku ? " KYOKU" : nowFill[index] == FillNowStatus.Game ? " GAME" : (isFill[index] ? "FILL" : "####");
            };

            sb.AppendLine("==== bingo card info ====");
            sb.AppendFormat("type : {0}", bingoHeader.BingoType); sb.AppendLine();
            sb.AppendFormat("game num : {0} / {1}", bingoHeader.UsedGameNum, bingoHeader.BaseGameNum); sb.AppendLine();
            sb.AppendLine("==== bingo card data ====");
            // The text grid mirrors the HTML layout: box 7 alone first, rows x=0..2 each led by
            // boxes 0–2, and a last line with box 6 and then boxes 3–5.
            sb.AppendLine(makeBingoTreasureBoxKindString(bingoHeader.TreasureBoxes[7]));
            sb.AppendFormat("{0}\t{1}\t{2}\t{3}", makeBingoTreasureBoxKindString(bingoHeader.TreasureBoxes[0]), makeBingoNumString(bingoHeader.GetData(0, 0)), makeBingoNumString(bingoHeader.GetData(0, 1)), makeBingoNumString(bingoHeader.GetData(0, 2))); sb.AppendLine();
            sb.AppendFormat("{0}\t{1}\t{2}\t{3}", makeBingoTreasureBoxKindString(bingoHeader.TreasureBoxes[1]), makeBingoNumString(bingoHeader.GetData(1, 0)), makeBingoNumString(bingoHeader.GetData(1, 1)), makeBingoNumString(bingoHeader.GetData(1, 2))); sb.AppendLine();
            sb.AppendFormat("{0}\t{1}\t{2}\t{3}", makeBingoTreasureBoxKindString(bingoHeader.TreasureBoxes[2]), makeBingoNumString(bingoHeader.GetData(2, 0)), makeBingoNumString(bingoHeader.GetData(2, 1)), makeBingoNumString(bingoHeader.GetData(2, 2))); sb.AppendLine();
            sb.AppendFormat("{0}\t{1}\t{2}\t{3}", makeBingoTreasureBoxKindString(bingoHeader.TreasureBoxes[6]), makeBingoTreasureBoxKindString(bingoHeader.TreasureBoxes[3]), makeBingoTreasureBoxKindString(bingoHeader.TreasureBoxes[4]), makeBingoTreasureBoxKindString(bingoHeader.TreasureBoxes[5])); sb.AppendLine();
            sb.AppendLine("==== bingo card status ====");
            // The status grid prints three rows of three cells by flat index, in the same row
            // order as the tile grid above it.
            sb.AppendFormat("{0}\t{1}\t{2}", makeBingoStatString(0, bingoHeader.IsFill, bingoHeader.IsFillNow), makeBingoStatString(1, bingoHeader.IsFill, bingoHeader.IsFillNow), makeBingoStatString(2, bingoHeader.IsFill, bingoHeader.IsFillNow)); sb.AppendLine();
            sb.AppendFormat("{0}\t{1}\t{2}", makeBingoStatString(3, bingoHeader.IsFill, bingoHeader.IsFillNow), makeBingoStatString(4, bingoHeader.IsFill, bingoHeader.IsFillNow), makeBingoStatString(5, bingoHeader.IsFill, bingoHeader.IsFillNow)); sb.AppendLine();
            sb.AppendFormat("{0}\t{1}\t{2}", makeBingoStatString(6, bingoHeader.IsFill, bingoHeader.IsFillNow), makeBingoStatString(7, bingoHeader.IsFill, bingoHeader.IsFillNow), makeBingoStatString(8, bingoHeader.IsFill, bingoHeader.IsFillNow)); sb.AppendLine();

            return sb;
        }

        static StringBuilder makeChallengeCardString(StringBuilder sb, CardItemChallenge chal)
        {
            // スコア系の表示
            sb.AppendLine("==== チャレンジカード情報 ====");
            // The score block shows games used over base games, the current game's score, and each
            // earlier score in brackets.
            sb.AppendFormat("試合数 {0} / {1}", chal.UsedGameNum, chal.BaseGameNum); sb.AppendLine();
            sb.AppendFormat("この試合のスコア [{0}]", chal.CurrentGameScore); sb.AppendLine();
            // Each history score is bracketed and joined with no separator; an empty history
            // leaves only the label.
            sb.AppendFormat("過去のスコア履歴 {0}", chal.ScoreHistory.Select(score => $"[{score.ToString()}]").Aggregate(string.Empty, (res, x) => $"{res}{x}")); sb.AppendLine();

            // カード情報の表示
            sb.AppendLine("==== チャレンジ課題情報 ====");
            // IsSuccess, IsFailure and IsReach are evaluated against the card every time the text
            // is built, so these answers reflect its state at that moment.
            sb.AppendFormat("{0} ({1})", chal.Contents.ToString(), chal.ChallengeType); sb.AppendLine();
            sb.AppendFormat("課題文字列 : {0}", chal.ThemeString); sb.AppendLine();
            sb.AppendFormat("サムネタイトル : {0}", chal.ThumbnailText); sb.AppendLine();
            sb.AppendFormat("達成条件を満たしているか？：{0}", chal.Contents.IsSuccess(chal) ? "はい" : "いいえ"); sb.AppendLine();
            sb.AppendFormat("失敗条件を満たしているか？：{0}", chal.Contents.IsFailure(chal) ? "はい" : "いいえ"); sb.AppendLine();
            sb.AppendFormat("リーチ表示を行うか？：{0}", chal.Contents.IsReach(chal) ? "はい" : "いいえ"); sb.AppendLine();

            // 報酬情報の表示
            sb.AppendLine("==== チャレンジカード報酬 ====");
            // Rewards are bracketed and joined the same way as the score history; the += inside
            // the lambda just yields the joined string for the next step.
            sb.AppendLine(chal.Rewards.Select(reward => $"[{reward.ToString()}]").Aggregate(string.Empty, (res, str) => res += str));

            return sb;
        }
    }
}
