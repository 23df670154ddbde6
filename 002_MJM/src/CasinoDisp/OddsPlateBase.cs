/*
 * Manages a paused base composition and a set of odds-line effects snapped to its numbered anchor
 * layers. CreateOddsLines builds the lines, each rewound and paused so it stays still until
 * BeginLitOdds plays it. SetOddsLineText fills a line's two text layers, and EndLitOddsAll rewinds
 * and pauses every line again. Lines are addressed by zero-based index in creation order. Dispose
 * removes the lines before the base player.
 */
using System.Collections.Generic;
using UnityEngine;
using DraveBex;
using CasinoSound;
using AEPlayer = DraveBex.AEPlayer;
using AEScreens = DraveBex.AEScreens;
using AEItemCreator = DraveBex.AEItemCreator;
using AEU = DraveBex;

namespace CasinoDisp
{
    public class OddsPlateBase : System.IDisposable
    {
        public OddsPlateBase(string base_comp_name, AEAuthFileSet fileAssets,
                             int priority, AEScreens screen)
        {
            this.m_file_assets = fileAssets;
            this.m_manager = DraveBex.Impl.GetAEManager(screen);

            AEPlayer player = AEItemCreator.CreateAEPlayar(base_comp_name, fileAssets, this.m_manager);
            player.priority = priority;
            // The base is created paused, and no member of this class plays it.
            player.wrapMode = AEU.WrapMode.ClampForever;
            player.Pause();

            this.BasePlayer = player;
        }

        #region プロパティ

        public AEPlayer BasePlayer { get; private set; }

        #endregion
        
        /// <summary>
        /// Appends nb_lines lines and keeps any existing ones. Anchor names are one-based and two
        /// digits wide, so for nb_lines 3 the indices 0, 1 and 2 snap to ODDS_EFFECT01__POS, 02 and
        /// 03. A value of zero or less creates nothing.
        /// </summary>
        public void CreateOddsLines(int nb_lines)
        {
            for (int i = 0; i < nb_lines; ++i)
            {
                int index = i + 1;

                var odds_line = AEItemCreator.CreateAEPlayar("ODDS_EFFECT", this.m_file_assets, this.m_manager);

                // Always one above the base priority, whatever priority the constructor received.
                odds_line.priority = this.BasePlayer.priority + 1;

                // Loop playback is set by the LOOP marker, and the line is then rewound and paused
                // until BeginLitOdds.
                AEFunctions.SetLoopPlayByMarker(odds_line, "LOOP");
                odds_line.Seek(0.0f);
                odds_line.Pause();

                AEFunctions.SnapToAELayerPermanent(this.BasePlayer, string.Format("ODDS_EFFECT{0:00}__POS", index), odds_line, false);

                odds_line.anchorPoint = new Vector3(odds_line.contentSize.x * 0.5f, odds_line.contentSize.y * 0.5f, 0.0f);

                this.m_odds_effects.Add(odds_line);
            }
        }

        /// <summary>
        /// id is the zero-based creation index, and an id outside the list throws
        /// ArgumentOutOfRangeException. The R and Y text layers get the same text and horizontal
        /// scale, and either one may be absent.
        /// </summary>
        public void SetOddsLineText(int id, string dispStr, float textScale)
        {
            AEPlayer odds_line = this.m_odds_effects[id];

            var footageR = odds_line.FindTextLayerByPath("SB_ODDS_R__TEXT");
            if (footageR != null)
            {
                footageR.Text = dispStr;
                footageR.Layer.scaleX = textScale;
            }

            var footageY = odds_line.FindTextLayerByPath("SB_ODDS_Y__TEXT");
            if (footageY != null)
            {
                footageY.Text = dispStr;
                footageY.Layer.scaleX = textScale;
            }
        }

        /// <summary>
        /// Clears the list so CreateOddsLines can build a fresh set; null entries are skipped.
        /// </summary>
        public void DisposeOddsLines()
        {
            foreach (AEPlayer odds_line in this.m_odds_effects)
            {
                if (odds_line != null)
                {
                    odds_line.Dispose();
                }
            }
            this.m_odds_effects.Clear();
        }

        public void BeginLitOdds(int id)
        {
            this.m_odds_effects[id].Play();
        }

        /// <summary>
        /// Rewinds and pauses every line, returning each to the state CreateOddsLines left it in.
        /// </summary>
        public void EndLitOddsAll()
        {
            foreach (AEPlayer odds_line in this.m_odds_effects)
            {
                if (odds_line != null)
                {
                    odds_line.Seek(0.0f);
                    odds_line.Pause();
                }
            }
        }

        public void Dispose()
        {
            this.DisposeOddsLines();

            this.disposeBase();
        }

        private void disposeBase()
        {
            if (this.BasePlayer != null)
            {
                this.BasePlayer.Dispose();
                this.BasePlayer = null;
            }
        }

        private AEAuthScreenManager m_manager = null;
        private AEAuthFileSet m_file_assets = null;

        private List<AEPlayer> m_odds_effects = new List<AEPlayer>();
    }
}
