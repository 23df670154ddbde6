/*
 * Draws an IMGUI panel for choosing which result-screen effects to play. Toggles fill the public
 * SequenceInfo, a two-way grid picks the normal or high-rank dani result, and an optional grid
 * picks a card. A text field can also select a saved result parameter number. OnGUI recomputes
 * SelectedResultType on every pass and sets IsFinish when the start button is pressed or the
 * load-and-start number is accepted. The caller then uses SetSelctedInfo to hand the choices to
 * ResultDebugParam.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MJM;
using Result;
using UnityEngine;

namespace TestScene.SceneLoader
{
    // ==============================
    // 演出挿入用パネル
    // ==============================
    class SceneLoaderResultPannel
    {
        /// <summary>
        /// Kept as text for the three-character field; -1 or a non-number counts as no selection.
        /// </summary>
        private string loadSelectedNoString = "-1";  // リザルトパラメータの呼び出し番号

        public ResultParamTest.DaniResultType SelectedResultType { get; private set; } // SequenceInfoからの情報

        public Result.SequenceInfo SequenceInfo;    // シーケンスの組み合わせ
        private int daniSelectedId; // 段位演出の種類選択用ID

        private int cardSelectedId;
        /// <summary>
        /// Card choices keyed by display name. The card grid is not drawn and GetSelectedCard
        /// returns null while this is null.
        /// </summary>
        private Dictionary<string, MJM.CardItem.CardItemHeader> cardList;

        /// <summary>
        /// Defaults to the official four-player dani mode with every effect flag on except
        /// isSoudatsu.
        /// </summary>
        public SceneLoaderResultPannel()
        {
            SequenceInfo.mode = MJM.GameMode.OfficialDani4NinTonpu;
            SequenceInfo.isSoudatsu = false;
            SequenceInfo.isDoubleUp = true;
            SequenceInfo.isChip = true;

            SequenceInfo.isDani = true;
            SequenceInfo.isHighDani = true;
            SequenceInfo.isScore = true;
            SequenceInfo.isEvent = true;
            SequenceInfo.isLeague = true;
            SequenceInfo.isTournament = true;
            SequenceInfo.isCard = true;
            SequenceInfo.isMileage = true;
            IsFinish = false;
        }

        public bool IsFinish { get; private set; }    // GUIのOK処理でTrue  呼び先で使って処理をする

        public void OnGUI()
        {
            var winArea = new Rect(Screen.width * 0.1f, Global.StatusBar.BarHeight, Screen.width * 0.8f, Screen.height - Global.StatusBar.BarHeight - 100);

            // シーケンス
            GUILayout.BeginArea(winArea);
            //-----------------------------
            // シーケンス
            GUILayout.Box("シーケンス選択");
            GUILayout.BeginHorizontal();

            // Toggle values go to locals first and are copied into SequenceInfo after the area is
            // closed.
            var isSoudatsu = GUILayout.Toggle(SequenceInfo.isSoudatsu, "SOUDATU");
            var isDoubleUp = GUILayout.Toggle(SequenceInfo.isDoubleUp, "W_UP");
            var isChip = GUILayout.Toggle(SequenceInfo.isChip, "CHIP");

            var isDani = GUILayout.Toggle(SequenceInfo.isDani, "DANI");
            var isScore = GUILayout.Toggle(SequenceInfo.isScore, "SCORE");
            var isEvent = GUILayout.Toggle(SequenceInfo.isEvent, "EVENT");
            var isLeague = GUILayout.Toggle(SequenceInfo.isLeague, "LEAGUE");
            var isTournament = GUILayout.Toggle(SequenceInfo.isTournament, "TOURNAMENT");
            var isCard = GUILayout.Toggle(SequenceInfo.isCard, "CARD");
            var isMileage = GUILayout.Toggle(SequenceInfo.isMileage, "MILEAGE");
            GUILayout.EndVertical();
            //-----------------------------
            GUILayout.Space(20);
            //-----------------------------
            // 段位演出の種類
            GUILayout.Box("段位結果の種類");
            GUILayout.BeginHorizontal();
            daniSelectedId = GUILayout.SelectionGrid(daniSelectedId, new[] { "通常段位結果", "上級段位結果" }, 2, "Toggle");
            GUILayout.EndVertical();

            GUILayout.Space(20);

            if (cardList != null) {
                // カード結果の種類
                GUILayout.Box("カード結果の種類");
                GUILayout.BeginHorizontal();
                var cardNames = new string[cardList.Keys.Count];
                cardList.Keys.CopyTo(cardNames, 0);
                cardSelectedId = GUILayout.SelectionGrid(cardSelectedId, cardNames, 2, "Toggle");
                GUILayout.EndVertical();

                GUILayout.Space(20);
            }
            //-----------------------------
            // OKボタン
            var isOk = GUILayout.Button(string.Format("\n開始\n"));

            //-----------------------------
            GUILayout.Space(40);

            // リザルトパラメータのロード
            GUILayout.Box("リザルトパラメーターのロード");
            GUILayout.BeginHorizontal();
            GUILayout.Label("Load Result No : ");
            loadSelectedNoString = GUILayout.TextField(loadSelectedNoString, 3);
            //-----------------------------
            // ロードするリザルトパラメータの番号で開始
            var LoadBtn = GUILayout.Button("ロードして開始");

            GUILayout.EndHorizontal();

            GUILayout.EndArea();

            SequenceInfo.isSoudatsu = isSoudatsu;
            SequenceInfo.isDoubleUp = isDoubleUp;
            SequenceInfo.isChip = isChip;

            SequenceInfo.isDani = isDani;
            // isHighDani has no toggle of its own and follows the DANI toggle.
            SequenceInfo.isHighDani = isDani;
            SequenceInfo.isScore = isScore;
            SequenceInfo.isEvent = isEvent;
            SequenceInfo.isLeague = isLeague;
            SequenceInfo.isTournament = isTournament;
            SequenceInfo.isCard = isCard;
            SequenceInfo.isMileage = isMileage;

            // With DANI off the type is None; otherwise grid index 0 gives Normal and 1 gives
            // HighDani.
            SelectedResultType = ResultParamTest.DaniResultType.None;
            if (isDani)
            {
                if (daniSelectedId == 0)
                {
                    SelectedResultType = ResultParamTest.DaniResultType.Normal;
                }
                else
                {
                    SelectedResultType = ResultParamTest.DaniResultType.HighDani;
                }
            }

            if (isOk)
            {
                IsFinish = true;
            }
            if (LoadBtn)
            {
                // The load button finishes the panel only when the number is accepted.
                if (setDebugParamLoad(loadSelectedNoString))
                {
                    IsFinish = true;
                }
            }
        }

        //
        // (外部呼び出しあり)
        // このデバッグ演出シーンで選択された情報を(CPU対局後の)リザルトパラメータ生成時のデバッグ用に格納
        // GUIの段位演出の種類や、カードのタイプを入れる
        //
        public void SetSelctedInfo()
        {
            ResultDebugParam.SetSelectedInfo(GetSelectedCard(), SequenceInfo, SelectedResultType);
        }

        /// <summary>
        /// リザルトパラメータのロード
        /// </summary>
        /// <param name="noString"></param>
        /// <returns></returns>
        private bool setDebugParamLoad(string noString)
        {
            // int.Parse throws on non-numeric text. The exception is swallowed, so saveNo stays -1
            // and false is returned. The value -1 itself also counts as no selection. For "12",
            // the number 12 is stored under the debug menu's LOAD RESULT NO count.
            var saveNo = -1;
            try  // 数字以外が入っていた場合の例外を回避
            {
                saveNo = int.Parse(noString);
            }
            catch { }
            if (saveNo == -1) return false;

            // 保存番号の書き出し
            DebugMenu.SetCount(DebugMenu.MenuTitle.DEBUG_PARAM_MENU, "LOAD RESULT NO", saveNo);

            return true;
        }

        public MJM.CardItem.CardItemHeader GetSelectedCard()
        {
            if (cardList == null) return null;

            // An index outside the key count, including the 0 default with an empty dictionary,
            // returns null.
            if (cardSelectedId < 0 || cardSelectedId >= cardList.Keys.Count)
            {
                return null;
            }

            // Keys are copied in the same enumeration order used for the grid labels in OnGUI. The
            // grid index therefore maps to the same key as long as the dictionary is unchanged.
            var cardKeyArray = new string[cardList.Keys.Count];
            cardList.Keys.CopyTo(cardKeyArray, 0);

            var selectedKey = cardKeyArray[cardSelectedId];
            return cardList[selectedKey];
        }
    }
}
