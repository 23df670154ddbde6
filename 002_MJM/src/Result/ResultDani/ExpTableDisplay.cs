//************************************
//
//  Exp経験値テーブル画面
//
//************************************

using UnityEngine;
using System;
using DraveBex;
using MJM;
using MJM.Design;
using AEU = DraveBex;
using FileManage = DraveBex.FileManage;
using FileSets = DraveBex.FileSets;

namespace Result.ResultDani
{
    /// <summary>
    /// Creates and owns the result-gauge table overlay: one table player, up to six coloured frame
    /// players and one looping flash player, all disposed in Dispose. The snap target is passed in
    /// by the caller and is only referenced.
    /// </summary>
    class ExpTableDisplay : System.IDisposable
    {
        /// <summary>
        /// Row count of the rank-difference table: three positive rows and three mirrored negative
        /// rows. The water table uses at most the first four.
        /// </summary>
        const int rankDiffTableLine = 6;

        DraveBex.AEPlayer tablePlayer;
        DraveBex.AEPlayer flashPlayer;
        DraveBex.AEPlayer snapPlayer;

        DraveBex.AEPlayer[] linePlayer = new DraveBex.AEPlayer[rankDiffTableLine];

        /// <summary>
        /// Frames draw at this priority, the table one above it and the flash two above it, so the
        /// flash covers the table and the table covers the frames.
        /// </summary>
        int basePriority;

        public ExpTableDisplay()
        {
        }

        /// <summary>
        /// 解放
        /// </summary>
        public void Dispose()
        {
            // Every field is nulled after disposal, so a second call does nothing, and Disp skips
            // the frames afterwards.
            if(tablePlayer != null)
            {
                tablePlayer.Dispose();
                tablePlayer = null;
            }

            if(linePlayer != null)
            {
                for(int i=0;i < linePlayer.Length; i++)
                {
                    if(linePlayer[i] != null)
                    {
                        linePlayer[i].Dispose();
                        linePlayer[i] = null;
                    }
                }
                linePlayer = null;
            }

            if(flashPlayer != null)
            {
                flashPlayer.Dispose();
                flashPlayer = null;
            }

            // Only the reference is dropped, because the snap target came from a caller.
            snapPlayer = null;
        }

        /// <summary>
        /// Uses the 3-player composition when the mode is sanma, otherwise the 4-player one, and
        /// always snaps it to the GEN_4MA_EXPTABLE layer. expTable must hold at least playerNum
        /// values.
        /// </summary>
        public void SetWaterTable(int[] expTable, DraveBex.AEPlayer snapPlayer, int priority, GameMode mode)
        {
            this.snapPlayer = snapPlayer;
            this.basePriority = priority;

            FileManage.CompData tableCompData = FileSets.RESULT.GAUGE.CompList.GEN_4MA_EXPTABLE;
            int playerNum = 4;

            if (GameModeUtil.IsSanma(mode))
            {
                tableCompData = FileSets.RESULT.GAUGE.CompList.GEN_3MA_EXPTABLE;
                playerNum = 3;
            }

            tablePlayer = AEItemCreator.CreateAEPlayar(tableCompData, AEScreens.User);
            tablePlayer.wrapMode = AEU.WrapMode.ClampForever;
            tablePlayer.priority = basePriority +1;
            tablePlayer.Play();

            DraveBex.AEFunctions.SnapToAELayer(snapPlayer, "GEN_4MA_EXPTABLE", tablePlayer);

            for(int i = 0; i < 4; i++)
            {
                string textPath = string.Format("EXP_TEXT/EXP0{0}__TEXT", i+1);
                AEWidget.Footage.FontFootage text = tablePlayer.FindTextLayerByPath(textPath);

                // A row whose text layer is missing gets no frame either.
                if (text == null) continue;

                // Rows past the player count are blanked and get no frame; in sanma this is the
                // fourth row.
                if (i < playerNum)
                {
                    text.Text = HighDaniEvent.WaterToString(expTable[i]);
                }
                else
                {
                    text.Text = string.Empty;
                    continue;
                }

                linePlayer[i] = DraveBex.AEItemCreator.CreateAEPlayar(FileSets.RESULT.GAUGE.CompList.EXP_WAKU_COLOR, AEScreens.User);
                linePlayer[i].wrapMode = AEU.WrapMode.ClampForever;
                linePlayer[i].priority = basePriority;
                linePlayer[i].Play();

                // The seat index cast to a rank gives the matching snap layer, for example i = 2
                // gives "GEN_3EXP_WAKU_COLOR__POS".
                string snapLayer = getRankSnapName((ResultRankType)i);
                DraveBex.AEFunctions.SnapToAELayer(snapPlayer, snapLayer, linePlayer[i]);

                string layer = "GRAY";
                // Colour follows the sign: RED for a gain, BLUE for a loss, GRAY for zero.
                if (expTable[i] > 0) layer = "RED";
                else if (expTable[i] < 0) layer = "BLUE";

                DraveBex.AEFunctions.SetVisibleLayer(linePlayer[i], layer, true);
            }
        }

        public void SetSoudatuTable(
            int rankDiff1Water, int rankDiff2Water, int rankDiff3Water,
            int addGen,
            DraveBex.AEPlayer snapPlayer, int priority, GameMode mode)
        {
            this.snapPlayer = snapPlayer;
            this.basePriority = priority;

            // Rows run from the largest gain to the largest loss. For example, arguments 10, 20
            // and 30 give 30, 20, 10, -10, -20, -30.
            int[] rankDiffWater = new int[]
            {
                rankDiff3Water,
                rankDiff2Water,
                rankDiff1Water,
                -rankDiff1Water,
                -rankDiff2Water,
                -rankDiff3Water
            };

            FileManage.CompData tableCompData = FileSets.RESULT.GAUGE.CompList.SDT_4MA_EXPTABLE;

            if (GameModeUtil.IsSanma(mode))
            {
                tableCompData = FileSets.RESULT.GAUGE.CompList.SDT_3MA_EXPTABLE;
            }

            tablePlayer = AEItemCreator.CreateAEPlayar(tableCompData, AEScreens.User);
            tablePlayer.wrapMode = AEU.WrapMode.ClampForever;
            tablePlayer.priority = basePriority + 1;
            tablePlayer.Play();

            // This table is snapped by its composition data, unlike the water table, which is
            // snapped by layer name.
            DraveBex.AEFunctions.SnapToAELayer(snapPlayer, tableCompData, tablePlayer);

            for (int i = 0; i < rankDiffTableLine; i++)
            {
                string textPath = string.Format("SDT_TEXT/EXP0{0}__TEXT", i + 1);
                AEWidget.Footage.FontFootage text = tablePlayer.FindTextLayerByPath(textPath);

                if (text == null) continue;

                if (GameModeUtil.IsSanma(mode))
                {
                    // In sanma, the outer rows (±rankDiff3Water) are blanked and get no frame.
                    if (i == 0 || i == 5)
                    {
                        text.Text = string.Empty;
                        continue;
                    }
                }

				text.Text = HighDaniEvent.WaterToString(rankDiffWater[i]);

                linePlayer[i] = DraveBex.AEItemCreator.CreateAEPlayar(FileSets.RESULT.GAUGE.CompList.EXP_WAKU_COLOR, AEScreens.User);
                linePlayer[i].wrapMode = AEU.WrapMode.ClampForever;
                linePlayer[i].priority = basePriority;
                linePlayer[i].Play();

                string snapLayer = string.Format("SDT_{0}EXP_WAKU_COLOR__POS", i + 1);
                DraveBex.AEFunctions.SnapToAELayer(snapPlayer, snapLayer, linePlayer[i]);

                string layer = "GRAY";
				if (rankDiffWater[i] > 0) layer = "RED";
				else if (rankDiffWater[i] < 0) layer = "BLUE";

                DraveBex.AEFunctions.SetVisibleLayer(linePlayer[i], layer, true);

            }
            // The win/lose text is set after all rows are built.
            this.setSoudatuAddGenText(tablePlayer, addGen);
        }

		public void SetSoudatuSPTitle(ResultRankType rank, int addGen, int priority)
		{
			// Replaces the table player, disposing any previous one. The new SDT_SP player is
			// paused, not snapped, and uses the stored basePriority; the frame players are left as
			// they were.
			if (tablePlayer != null)
			{
				tablePlayer.Dispose();
			}
			tablePlayer =
				DraveBex.AEItemCreator.CreateAEPlayar(
					DraveBex.FileSets.RESULT.GAUGE.CompList.SDT_SP,
						DraveBex.AEScreens.User);
			tablePlayer.wrapMode = AEU.WrapMode.ClampForever;
			tablePlayer.priority = basePriority + 1;
			tablePlayer.Pause();

			this.setSoudatuSPAddGenText(tablePlayer, rank, addGen);
		}

        /// <summary>
        /// レート1000未満10段テーブル設置
        /// </summary>
        public void SetDown10DanTable(int water, int convRatio, int addExp, DraveBex.AEPlayer snapPlayer, int priority)
        {
            this.snapPlayer = snapPlayer;

            // Integer arithmetic, for example addExp 2500, water 300, convRatio 1000:
            // 300*1000/10000 = 30, then (2500-30)/1000 = 2. A nonzero result selects
            // GEN_CHANGE_TABLE, and convRatio 0 would divide by zero.
            int gen = ((addExp - water * convRatio / 10000) / convRatio);

            FileManage.CompData tableCompData = FileSets.RESULT.GAUGE.CompList.EXP_CHANGE_TABLE;
            if (gen != 0)
            {
                tableCompData = FileSets.RESULT.GAUGE.CompList.GEN_CHANGE_TABLE;
            }

            tablePlayer = DraveBex.AEItemCreator.CreateAEPlayar(tableCompData, AEScreens.User);
            tablePlayer.wrapMode = AEU.WrapMode.ClampForever;
            tablePlayer.priority = priority + 1;
            tablePlayer.Play();

            DraveBex.AEFunctions.SnapToAELayer(snapPlayer, "GEN_4MA_EXPTABLE", tablePlayer);

            // テキストセット

            if (gen != 0)
            {
                // GEN__TEXT is read only from GEN_CHANGE_TABLE and is drawn with the minus score
                // font.
                AEWidget.Footage.FontFootage genText = tablePlayer.FindTextLayer("GEN__TEXT");
                genText.BitmapFont = MJM.Font.BitmapFont.SCORE_MINUS;
                genText.Text = gen.ToString();
            }
            
            AEWidget.Footage.FontFootage waterText = tablePlayer.FindTextLayer("WATER__TEXT");
            waterText.Text = HighDaniEvent.WaterToString(water);

            AEWidget.Footage.FontFootage expText = tablePlayer.FindTextLayer("EXP__TEXT");
            // Left empty until SetDown10DanTableAddExp fills it.
            expText.Text = string.Empty;

            AEWidget.Footage.FontFootage convRatioText = tablePlayer.FindTextLayer("CHANGE_RATIO__TEXT");
            convRatioText.BitmapFont = MJM.Font.BitmapFont.SCORE_NORMAL;
            convRatioText.Text = "x" + convRatio.ToString();
        }

        /// <summary>
        /// レート1000未満10段テーブルに加算経験値をセット
        /// </summary>
        public void SetDown10DanTableAddExp(int addExp)
        {
            // Needs the table from SetDown10DanTable. Zero and positive values get an ASCII "+",
            // so 0 shows as "+0".
            AEWidget.Footage.FontFootage expText = tablePlayer.FindTextLayer("EXP__TEXT");
            string expStr = addExp.ToString();

            if (addExp >= 0)
            {
                expStr = "+" + expStr;
            }

            expText.Text = expStr;
        }

        /// <summary>
        /// AEスナップ先に対してフラッシュ開始。
        /// </summary>
        public void Flash(ResultRankType rank)
        {
            // Needs a snap target from an earlier Set call. While a flash exists, further calls do
            // nothing; only Dispose clears it.
            if (this.snapPlayer == null) return;

            if (flashPlayer != null) return;

            flashPlayer = DraveBex.AEItemCreator.CreateAEPlayar(FileSets.RESULT.GAUGE.CompList.JUNNI_LIGHT, AEScreens.User);
            flashPlayer.wrapMode = AEU.WrapMode.Loop;
            flashPlayer.priority = basePriority + 2;
            flashPlayer.Play();

            string snapLayer = getRankSnapName(rank);
            DraveBex.AEFunctions.SnapToAELayer(snapPlayer, snapLayer, flashPlayer.gameObject.transform);
        }

        /// <summary>
        /// 指定の順位差表示にフラッシュ開始。
        /// </summary>
        public bool FlashRankDiff(int idx)
        {
            if (this.snapPlayer == null) return false;

            if (flashPlayer != null) return false;

            // Returns false without a snap target, while a flash exists, or for an idx outside 0
            // to 5. For example, idx 0 snaps to SDT_JUNNI_LIGHT01__POS.
            if (idx < 0 || idx >= rankDiffTableLine) { return false; }

            flashPlayer = DraveBex.AEItemCreator.CreateAEPlayar(FileSets.RESULT.GAUGE.CompList.JUNNI_LIGHT, AEScreens.User);
            flashPlayer.wrapMode = AEU.WrapMode.Loop;
            flashPlayer.priority = basePriority + 2;
            flashPlayer.Play();

            string snapLayer = string.Format("SDT_JUNNI_LIGHT0{0}__POS", idx + 1);
            DraveBex.AEFunctions.SnapToAELayer(snapPlayer, snapLayer, flashPlayer.gameObject.transform);

            return true;
        }

        /// <summary>
        /// テーブルの表示・非表示。
        /// </summary>
        public void Disp(bool dispFlag)
        {
            // Only the table and frames are toggled; a running flash stays as it is.
            if (tablePlayer != null) tablePlayer.videoActive = dispFlag;
            if(linePlayer != null)
            {
                for (int i = 0; i < linePlayer.Length; i++)
                {
                    if (linePlayer[i] != null) linePlayer[i].videoActive = dispFlag;
                }
            }
        }

        private string getRankSnapName(ResultRankType rank)
        {
            // For example, a rank value of 0 gives "GEN_1EXP_WAKU_COLOR__POS".
            return string.Format("GEN_{0}EXP_WAKU_COLOR__POS", (int)rank + 1);
        }
        
        /// <summary>
        /// A zero amount empties the text and leaves the layer's visibility untouched. Otherwise
        /// the text reads rank+1 followed by the amount, with a full-width plus sign and the plus
        /// colour for non-negative values.
        /// </summary>
        private void setSoudatuSPAddGenText(DraveBex.AEPlayer player, ResultRankType rank, int addGen)
        {
            AEWidget.Footage.FontFootage genText =
				player.FindTextLayer("SDT_GEN__TEXT");

			if (genText == null) return;

            if (addGen == 0)
			{
                genText.Text = string.Empty;
                return;
			}

            Color color = ColorDefines.ScoreMinus;

            string addGenStr = addGen.ToString();
            if (addGen >= 0)
            {
                addGenStr = "＋" + addGenStr;
                color = ColorDefines.ScorePlus;
            }

            string text = string.Format("{0}位：幻球{1}", ((int)rank + 1), addGenStr);

            genText.FontColor = color;
            genText.Text = text;
            genText.Layer.videoActive = true;
        }

        /// <summary>
        /// Same rules as setSoudatuSPAddGenText, but the amount is prefixed with WIN for a gain or
        /// LOSE for a loss instead of the rank.
        /// </summary>
        private void setSoudatuAddGenText(DraveBex.AEPlayer player, int addGen)
        {
            AEWidget.Footage.FontFootage genText =
                player.FindTextLayer("SDT_GEN__TEXT");

            if (genText == null) return;

            if (addGen == 0)
            {
                genText.Text = string.Empty;
                return;
            }

            Color color = ColorDefines.ScoreMinus;

            string addGenStr = addGen.ToString();
            string titleStr = "LOSE";
            if (addGen >= 0)
            {
                addGenStr = "＋" + addGenStr;
                color = ColorDefines.ScorePlus;
                titleStr = "WIN";
            }

            string text = string.Format("{0}：幻球{1}", titleStr, addGenStr);

            genText.FontColor = color;
            genText.Text = text;
            genText.Layer.videoActive = true;
        }

    }

    /// <summary>
    /// ゲージ状態を保持するちょっとしたクラス
    /// </summary>
    public class GaugeStatus
    {
        public int Exp;
        public int UpBorder;
        public int DownBorder;
        public GameMode Mode;
        public Type GaugeType;

        /// <summary>
        /// The constructor only copies its arguments into public mutable fields.
        /// </summary>
        public GaugeStatus(int exp, int upBorder, int downBorder, GameMode mode, Type type)
        {
            this.Exp = exp;
            this.UpBorder = upBorder;
            this.DownBorder = downBorder;
            this.Mode = mode;
            this.GaugeType = type;
        }

        public enum Type
        {
            Exp,
            Water
        }
    }
}
