/*
 * Drives the animated display of a 3x3 bingo card through a single AuthController, turning
 * CardItemBingo data into composition parts, layer visibility and sound effects. The constructor
 * builds the part list, shifted by basePriority, and registers it. Start then draws the card base,
 * the nine cells and the eight lines. A renew cycle runs StartRenewAction, then repeated
 * UpdateRenewAction polls, then EndRenewAction. StartRenewAction schedules staggered cell-fill,
 * line and perfect effects by threading an accumulated delay through helper calls, and
 * EndRenewAction clears those transient parts and redraws the card in its in-game state. CardParam
 * is swapped on each renew, and getMasuSeFlag and perfectFlag keep sounds and the perfect effect
 * from repeating.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using AEU = DraveBex;
using MJM.SequenceAuthController;
using MJM.Item;

namespace MJM.CardItem
{
    public class CardItemDisplayBingo : ICardItemDisplay, ICardItemDisplayBingo, IDisposable
    {
        /// <summary>
        /// Offset added to every Priority value so this card's parts sort above or below other
        /// displays that use a different base.
        /// </summary>
        private int basePriority;
        /// <summary>
        /// When true, the effect parts (GET_*, GETLINE* and the per-cell GET_MASU) are never
        /// registered, so only the static card is available.
        /// </summary>
        private bool isNoAct;

        /// <summary>
        /// Number of bingo lines; it bounds line indexes, the bingoLineToAuthLine lookup and the
        /// TreasureBoxes and NowBingoFlag accesses.
        /// </summary>
        const int bingoLineMax = 8;
        /// <summary>
        /// Cell count of the 3x3 grid walked by the h and w loops; it sizes getMasuSeFlag, which is
        /// indexed through ConvHWToIndex.
        /// </summary>
        const int bingoCellMax = 9;

        AuthController authController = new AuthController();
        /// <summary>
        /// Main part registered with the controller, built in makeBingoCardAuthParam from
        /// BLOCK_POSITION at basePriority.
        /// </summary>
        AuthParam mainAuthParam;
        /// <summary>
        /// Accumulates the static parts, the optional effect parts and the per-cell parts before
        /// being passed to setAuthParams as an array.
        /// </summary>
        List<AuthParam> partsAuthParams = new List<AuthParam>();

        /// <summary>
        /// Static card parts; their priorities are relative to Priority and are shifted in place by
        /// basePriority when makeBingoCardAuthParam runs.
        /// </summary>
        AuthParam[] bingoPartsAuthParams = new AuthParam[]
        {
            new AuthParam( DraveBex.FileSets.CARD.BINGO.CompList.LINE01, (int)Priority.Line1, AEU.WrapMode.Once, false, false ),
            new AuthParam( DraveBex.FileSets.CARD.BINGO.CompList.LINE02, (int)Priority.Line2, AEU.WrapMode.Once, false, false ),
            new AuthParam( DraveBex.FileSets.CARD.BINGO.CompList.LINE03, (int)Priority.Line3, AEU.WrapMode.Once, false, false ),
            new AuthParam( DraveBex.FileSets.CARD.BINGO.CompList.LINE04, (int)Priority.Line4, AEU.WrapMode.Once, false, false ),
            new AuthParam( DraveBex.FileSets.CARD.BINGO.CompList.LINE05, (int)Priority.Line5, AEU.WrapMode.Once, false, false ),
            new AuthParam( DraveBex.FileSets.CARD.BINGO.CompList.LINE06, (int)Priority.Line6, AEU.WrapMode.Once, false, false ),
            new AuthParam( DraveBex.FileSets.CARD.BINGO.CompList.LINE07, (int)Priority.Line7, AEU.WrapMode.Once, false, false ),
            new AuthParam( DraveBex.FileSets.CARD.BINGO.CompList.LINE08, (int)Priority.Line8, AEU.WrapMode.Once, false, false ),
            new AuthParam( DraveBex.FileSets.CARD.BINGO.CompList.CARD_HAI_GOLD,   (int)Priority.Base, AEU.WrapMode.Loop, false, false ),
            new AuthParam( DraveBex.FileSets.CARD.BINGO.CompList.CARD_HAI_SILVER, (int)Priority.Base, AEU.WrapMode.Loop, false, false ),
            new AuthParam( DraveBex.FileSets.CARD.BINGO.CompList.CARD_HAI_NORMAL, (int)Priority.Base, AEU.WrapMode.Loop, false, false ),
            new AuthParam( DraveBex.FileSets.CARD.BINGO.CompList.CARD_YAKU_GOLD,  (int)Priority.Base, AEU.WrapMode.Loop, false, false ),
            new AuthParam( DraveBex.FileSets.CARD.BINGO.CompList.CARD_YAKU_SILVER,(int)Priority.Base, AEU.WrapMode.Loop, false, false ),
            new AuthParam( DraveBex.FileSets.CARD.BINGO.CompList.CARD_YAKU_NORMAL,(int)Priority.Base, AEU.WrapMode.Loop, false, false ),
            new AuthParam( DraveBex.FileSets.CARD.BINGO.CompList.LAYOUT_GAME,     (int)Priority.Base, AEU.WrapMode.Loop, false, false ),
            new AuthParam( DraveBex.FileSets.CARD.BINGO.CompList.LAYOUT_RESULT,   (int)Priority.Base, AEU.WrapMode.Loop, false, false ),
            new AuthParam( DraveBex.FileSets.CARD.BINGO.CompList.LAYOUT_JUJU,   (int)Priority.Base, AEU.WrapMode.Loop, false, false ),
        };

        /// <summary>
        /// Effect parts, registered only when isNoAct is false. The GETLINE entries loop, while
        /// their _SUB variants use ClampForever and are the ones given an endTime in
        /// requestNowBingoLineGame.
        /// </summary>
        AuthParam[] bingoActPartsAuthParams = new AuthParam[]
        {
            new AuthParam( DraveBex.FileSets.CARD.BINGO.CompList.GET_PERFECT,     (int)Priority.GetTreasure, AEU.WrapMode.Loop, false, false ),
            new AuthParam( DraveBex.FileSets.CARD.BINGO.CompList.GET_SPBOX,       (int)Priority.GetTreasure, AEU.WrapMode.Loop, false, false ),
            new AuthParam( DraveBex.FileSets.CARD.BINGO.CompList.GET_GOLDBOX,     (int)Priority.GetTreasure, AEU.WrapMode.Loop, false, false ),
            new AuthParam( DraveBex.FileSets.CARD.BINGO.CompList.GET_SILVERBOX,   (int)Priority.GetTreasure, AEU.WrapMode.Loop, false, false ),
            new AuthParam( DraveBex.FileSets.CARD.BINGO.CompList.GET_WOODBOX,     (int)Priority.GetTreasure, AEU.WrapMode.Loop, false, false ),
            new AuthParam( DraveBex.FileSets.CARD.BINGO.CompList.GETLINE01,       (int)Priority.GetLine1, AEU.WrapMode.Loop, false, false ),
            new AuthParam( DraveBex.FileSets.CARD.BINGO.CompList.GETLINE02,       (int)Priority.GetLine2, AEU.WrapMode.Loop, false, false ),
            new AuthParam( DraveBex.FileSets.CARD.BINGO.CompList.GETLINE03,       (int)Priority.GetLine3, AEU.WrapMode.Loop, false, false ),
            new AuthParam( DraveBex.FileSets.CARD.BINGO.CompList.GETLINE04,       (int)Priority.GetLine4, AEU.WrapMode.Loop, false, false ),
            new AuthParam( DraveBex.FileSets.CARD.BINGO.CompList.GETLINE05,       (int)Priority.GetLine5, AEU.WrapMode.Loop, false, false ),
            new AuthParam( DraveBex.FileSets.CARD.BINGO.CompList.GETLINE06,       (int)Priority.GetLine6, AEU.WrapMode.Loop, false, false ),
            new AuthParam( DraveBex.FileSets.CARD.BINGO.CompList.GETLINE07,       (int)Priority.GetLine7, AEU.WrapMode.Loop, false, false ),
            new AuthParam( DraveBex.FileSets.CARD.BINGO.CompList.GETLINE08,       (int)Priority.GetLine8, AEU.WrapMode.Loop, false, false ),
            new AuthParam( DraveBex.FileSets.CARD.BINGO.CompList.GETLINE01_SUB,   (int)Priority.GetLine1, AEU.WrapMode.ClampForever, false, false ),
            new AuthParam( DraveBex.FileSets.CARD.BINGO.CompList.GETLINE02_SUB,   (int)Priority.GetLine2, AEU.WrapMode.ClampForever, false, false ),
            new AuthParam( DraveBex.FileSets.CARD.BINGO.CompList.GETLINE03_SUB,   (int)Priority.GetLine3, AEU.WrapMode.ClampForever, false, false ),
            new AuthParam( DraveBex.FileSets.CARD.BINGO.CompList.GETLINE04_SUB,   (int)Priority.GetLine4, AEU.WrapMode.ClampForever, false, false ),
            new AuthParam( DraveBex.FileSets.CARD.BINGO.CompList.GETLINE05_SUB,   (int)Priority.GetLine5, AEU.WrapMode.ClampForever, false, false ),
            new AuthParam( DraveBex.FileSets.CARD.BINGO.CompList.GETLINE06_SUB,   (int)Priority.GetLine6, AEU.WrapMode.ClampForever, false, false ),
            new AuthParam( DraveBex.FileSets.CARD.BINGO.CompList.GETLINE07_SUB,   (int)Priority.GetLine7, AEU.WrapMode.ClampForever, false, false ),
            new AuthParam( DraveBex.FileSets.CARD.BINGO.CompList.GETLINE08_SUB,   (int)Priority.GetLine8, AEU.WrapMode.ClampForever, false, false ),
        };

        /// <summary>
        /// Indexed by (int)Rarity for AgariHai cards; index 0 yields an empty name, so no base is
        /// requested, and indexes 1 and 2 share the normal base.
        /// </summary>
        string[] bingoHaiBaseNames = new string[]
        {
            string.Empty,
            DraveBex.FileSets.CARD.BINGO.CompList.CARD_HAI_NORMAL,
            DraveBex.FileSets.CARD.BINGO.CompList.CARD_HAI_NORMAL,
            DraveBex.FileSets.CARD.BINGO.CompList.CARD_HAI_SILVER,
            DraveBex.FileSets.CARD.BINGO.CompList.CARD_HAI_GOLD,
        };

        /// <summary>
        /// Same rarity lookup as bingoHaiBaseNames, used for Yaku cards.
        /// </summary>
        string[] bingoYakuBaseNames = new string[]
        {
            string.Empty,
            DraveBex.FileSets.CARD.BINGO.CompList.CARD_YAKU_NORMAL,
            DraveBex.FileSets.CARD.BINGO.CompList.CARD_YAKU_NORMAL,
            DraveBex.FileSets.CARD.BINGO.CompList.CARD_YAKU_SILVER,
            DraveBex.FileSets.CARD.BINGO.CompList.CARD_YAKU_GOLD,
        };

        /// <summary>
        /// Layer names indexed by (int)TreasureBoxKind; the empty entry at 0 is skipped by
        /// setBingoTreasureBox, and setLine passes it straight to SetVisibleLayer.
        /// </summary>
        string[] bingoBoxNames = new string[]
        {
            string.Empty,
            "WOODBOX",
            "SILVERBOX",
            "GOLDBOX",
            "SPBOX",
        };



        /// <summary>
        /// Result text compositions indexed by (int)TreasureBoxKind, in the same order as
        /// bingoBoxNames, for example kind 3 picks GET_GOLDBOX.
        /// </summary>
        string[] getTextNames = new string[]
        {
            string.Empty,
            DraveBex.FileSets.CARD.BINGO.CompList.GET_WOODBOX,
            DraveBex.FileSets.CARD.BINGO.CompList.GET_SILVERBOX,
            DraveBex.FileSets.CARD.BINGO.CompList.GET_GOLDBOX,
            DraveBex.FileSets.CARD.BINGO.CompList.GET_SPBOX,
        };

        /// <summary>
        /// Set once a cell's panel sound has played, so the LOOP marker firing again, or a replayed
        /// fill effect, does not repeat the sound. It is cleared on construction and on each
        /// StartRenewAction.
        /// </summary>
        bool[] getMasuSeFlag = new bool[bingoCellMax];
        /// <summary>
        /// Nothing in this class clears this flag, so the renew path requests the perfect effect at
        /// most once per instance.
        /// </summary>
        bool perfectFlag = false;

        /// <summary>
        /// Passed to setAuthParams as its last argument, alongside the registered parts.
        /// </summary>
        readonly string[] notConnectAuthParts = new string[]
        {
            DraveBex.FileSets.CARD.BINGO.CompList.LAYOUT_GAME,
            DraveBex.FileSets.CARD.BINGO.CompList.LAYOUT_RESULT,
        };

        /// <summary>
        /// Maps a logical line index to the 0-based number in the composition names. For example,
        /// lineNo 3 maps to 5, giving "LINE06", "GETLINE06" and "GETLINE06_SUB", and lineNo 7 maps
        /// to 0, giving "LINE01".
        /// </summary>
        int[] bingoLineToAuthLine = new int[]
        {
            1,
            2,
            3,
            5,
            6,
            7,
            4,
            0,
        };

        #region 時間
        /// <summary>
        /// Delay before the result text and the telop sound, applied as the text player's negative
        /// seek and as the sound delay.
        /// </summary>
        const float telopDelaySec           = 0.8333333f;
        const float perfectDelayOffsetSec   = 0.1f;     //ラインそろえるの開始から０．１秒位経ってから通知

        // 次へを表示してから実際に次へを表示させる時間
        const float bingoRenewActStartSec   = 1.0f;

        /// <summary>
        /// End time given to each _SUB line player, capping how far its ClampForever animation
        /// runs.
        /// </summary>
        const float bingoNowActSec          = 0.7f;
        /// <summary>
        /// Stagger added after each NowBingoKyoku line, so successive line effects start this far
        /// apart.
        /// </summary>
        const float bingoNowDelaySec        = 0.13333334f;
        /// <summary>
        /// Stagger added after each cell fill effect in setGetMasu. For example, two Kyoku cells
        /// starting at 1.0 take the seeks -1.0 and -1.2 and return 1.4.
        /// </summary>
        const float getMasuDelaySec         = 0.2f;
        #endregion 時間

        #region ストップウオッチ
        /// <summary>
        /// Times the body of Start under the label "CardBingo OnEntry".
        /// </summary>
        MJM.SequenceAuthController.DebugTimeRecord  debugRecord = new MJM.SequenceAuthController.DebugTimeRecord();
        #endregion

        #region プロパティ
        /// <summary>
        /// Card data being shown; it is replaced by StartRenewAction and EndRenewAction only when
        /// the new header has the same Type.
        /// </summary>
        public CardItemHeader CardParam
        {
            get;
            set;
        }

        public int GetBasePriority
        {
            get
            {
                return basePriority;
            }
        }

        /// <summary>
        /// Highest priority this card uses, because GetTreasure is the largest Priority value; with
        /// basePriority 100 it returns 120.
        /// </summary>
        public int GetMaxPriority
        {
            get
            {
                return basePriority + (int)Priority.GetTreasure;
            }
        }

        public DraveBex.AEPlayer GetPlayer
        {
            get
            {
                return authController.authPlayer;
            }
        }

        /// <summary>
        /// Needs a non-null header whose Type is Bingo and which is actually a CardItemBingo; most
        /// public members return early when this is false.
        /// </summary>
        public bool IsVaild
        {
            get
            {
                if( CardParam == null ) { return false; }

                if( CardParam.Type != CardType.Bingo ) { return false; }
                if( CardParam as CardItemBingo == null ) { return false; }

                return true;
            }
        }

        /// <summary>
        /// Null whenever IsVaild is false, so callers check IsVaild first before dereferencing it.
        /// </summary>
        CardItemBingo bingoParam
        {
            get
            {
                if( IsVaild == false )  { return null; }

                return CardParam as CardItemBingo;
            }
        }
        #endregion プロパティ

        #region コンストラクタ
        /// <summary>
        /// Flags are cleared before initCardAuth; when the header is invalid, initCardAuth returns
        /// without registering any parts.
        /// </summary>
        public CardItemDisplayBingo( CardItemHeader cardParam, int basePriority, global::AEAuthScreenManager screenManager = null, bool isNoAct = false )
        {
            CardParam           = cardParam;
            this.basePriority   = basePriority;
            this.isNoAct        = isNoAct;

            clearGetMasuSeFlag();

            initCardAuth( screenManager );
        }
        #endregion コンストラクタ

        #region デストラクタ
        /// <summary>
        /// Releases the controller and the players it owns; the instance is not used afterwards.
        /// </summary>
        public void Dispose()
        {
            authController.Dispose();
        }
        #endregion

        #region ICardItemDisplay
        /// <summary>
        /// Starts the controller before snapping and drawing, because snapLayout and
        /// requestBingoStart both ask it for players.
        /// </summary>
        public void Start( CardPosition position = CardPosition.None )
        {
            if( IsVaild == false )  { return; }

            debugRecord.StartRecord( "CardBingo OnEntry", -1 );

            authController.Start();
            snapLayout( position, authController.authPlayer, "BINGO__POS" );

            requestBingoStart( bingoParam );

            debugRecord.EndRecord( "CardBingo OnEntry" );
        }
        
        /// <summary>
        /// Snaps the info display's player, rather than this card's, onto the layout's "INFO__POS"
        /// layer.
        /// </summary>
        public void SnapInfo( ICardItemInfo cardInfo, CardPosition position = CardPosition.None )
        {
            if( IsVaild == false ) { return; }

            snapLayout( position, cardInfo.GetPlayer, "INFO__POS" );
        }

        /// <summary>
        /// Not gated by IsVaild; it forwards the flag straight to the controller.
        /// </summary>
        public void Disp( bool dispFlag )
        {
            authController.Disp( dispFlag );
        }

        // 次へアニメーションへ差し替え
        public void StartRenewAction( CardItemHeader renewParam )
        {
            // The header type must match the current one, otherwise the renew is ignored and
            // CardParam is left unchanged.
            if( IsVaild == false )  { return; }
            if( CardParam.Type != renewParam.Type ) { return; }

            CardParam = renewParam;
            // Resets the panel-sound flags so every cell can play its sound again during this
            // renew cycle.
            clearGetMasuSeFlag();

            startRenewActionBingo( bingoParam );
        }

        /// <summary>
        /// Polled while a renew is in progress; it acts only once the cell fill effects exist and
        /// have all stopped playing.
        /// </summary>
        public void UpdateRenewAction()
        {
            if( IsVaild == false )  { return; }

            updateRenewActionBingo( bingoParam );
        }

        /// <summary>
        /// Replaces CardParam without clearing the panel-sound flags, then tears down the effects
        /// and redraws the card in its in-game state.
        /// </summary>
        public void EndRenewAction( CardItemHeader renewParam )
        {
            if( IsVaild == false )  { return; }
            if( CardParam.Type != renewParam.Type ) { return; }

            CardParam = renewParam;
            endRenewActionBingo( bingoParam );
        }

        /// <summary>
        /// Runs the full renew start with the new header, then hides the whole display.
        /// </summary>
        public void Resume( CardItemHeader cardParam )
        {
            StartRenewAction( cardParam );
            Disp( false );
        }

        #endregion ICardItemDisplay

        #region ICardItemDisplayBingo
        /// <summary>
        /// Acts only for an in-range line whose NowBingoFlag is set. It plays the line's result
        /// effect, then redraws the line in Bingo status with its treasure box.
        /// </summary>
        public void SetNowBingoLineResult( int lineNo )
        {
            if( IsVaild == false )      { return; }
            if( lineNo < 0 ) { return; }
            if( lineNo >= bingoLineMax ) { return; }

            bool nowBingoFlag = bingoParam.NowBingoFlag[ lineNo ];
            if( nowBingoFlag == false ) { return; }

            requestNowBingoLineResult( lineNo, bingoParam );
            setLine( lineNo, LineStatus.Bingo, bingoParam.TreasureBoxes[ lineNo ] );
        }

        /// <summary>
        /// Destroys the GETLINE and GETLINE_SUB parts for all eight lines, and the GET_MASU parts
        /// for all nine cells.
        /// </summary>
        public void ResetNowBingoLine()
        {
            if( IsVaild == false ) { return; }

            for( int i = 0; i < bingoLineMax; i++ )
            {
                int authLine = bingoLineToAuthLine[ i ];

                string compName         = "GETLINE0" + ( authLine + 1 );
                string compNameNowBingo = "GETLINE0" + ( authLine + 1 ) + "_SUB";

                authController.destroyAuthParts( compName, string.Empty );
                authController.destroyAuthParts( compNameNowBingo, string.Empty );
            }

            resetGetMasuAll();
        }

        /// <summary>
        /// Returns Unknown for an invalid card or an out-of-range line; otherwise it returns the
        /// card's treasure box entry for that line.
        /// </summary>
        public TreasureBoxKind GetTreasureBoxKind( int lineNo )
        {
            if( IsVaild == false ) { return TreasureBoxKind.Unknown; }
            if( lineNo < 0 ) { return TreasureBoxKind.Unknown; }
            if( lineNo >= bingoLineMax ) { return TreasureBoxKind.Unknown; }

            return bingoParam.TreasureBoxes[ lineNo ];
        }

        /// <summary>
        /// The negative seek and the sound delay share the same value, so the animation and the
        /// sound are offset together.
        /// </summary>
        public void RequestPerfect( float delay = 0f, bool seFlag = true )
        {
            if( IsVaild == false ) { return; }

            DraveBex.AEPlayer player = authController.requestAuthParts( DraveBex.FileSets.CARD.BINGO.CompList.GET_PERFECT, string.Empty, SnapMode.None );
            player.Seek( -delay );

            if( seFlag == true )
            {
                SoundManager.requestSystemSE( Sound.SoundDefines.SYS_SE_BINGO_PERFECT, SoundManager.SourceCategory.SE_2D, false, delay, null );
            }
        }

        /// <summary>
        /// Returns true when the card is invalid, when no perfect player exists, or when its state
        /// is anything other than Playing.
        /// </summary>
        public bool IsPerfectEnd()
        {
            if( IsVaild == false ) { return true; }

            DraveBex.AEPlayer player = authController.getAuthPartsPlayer( DraveBex.FileSets.CARD.BINGO.CompList.GET_PERFECT, string.Empty );
            if( player == null )    { return true; }

            if( player.playState != AEU.PlayState.Playing )
            {
                return true;
            }

            return false;
        }

        public void CancelPerfect()
        {
            if( IsVaild == false ) { return; }

            authController.destroyAuthParts( DraveBex.FileSets.CARD.BINGO.CompList.GET_PERFECT, string.Empty );
        }

        /// <summary>
        /// Public counterpart of the snap done in Start, without requesting the card contents; it
        /// has no IsVaild check.
        /// </summary>
        public void SnapLayout( CardPosition position = CardPosition.None )
        {
            snapLayout( position, authController.authPlayer, "BINGO__POS" );
        }
        #endregion　ICardItemDisplayBingo

        #region プライベートメソッド
        // 初期化
        void initCardAuth( global::AEAuthScreenManager screenManager )
        {
            // Building the parameters and registering them happen once here; later part requests
            // rely on this registration.
            if( IsVaild == false )  { return; }

            makeBingoCardAuthParam( bingoParam );
            // The main composition is given basePriority + 1, while the main AuthParam itself is
            // built with basePriority.
            authController.setAuthParams( DraveBex.FileSets.CARD.BINGO.FileSet,
                                           mainAuthParam, partsAuthParams.ToArray(),
                                           basePriority + 1, screenManager,
                                           true,
                                           notConnectAuthParts );
        }

        // 現在達成途中の役のアニメーションリクエスト
        float setNowBingoLineGame( int lineNo, float delay )
        {
            // Returns the incoming delay unchanged for a non-bingo card or a bad line, so callers'
            // staggering carries on uninterrupted.
            CardItemBingo bingoCard = CardParam as CardItemBingo;
            if( bingoCard == null ) { return delay; }

            if( lineNo < 0 ) { return delay; }
            if( lineNo >= bingoLineMax ) { return delay; }

            requestNowBingoLineGame( lineNo, bingoCard, delay );

            // For example, an incoming delay of 1.4 returns about 1.5333 for the next line.
            return delay + bingoNowDelaySec;
        }

        void requestNowBingoLineGame( int lineNo, CardItemBingo bingoCard, float delay )
        {
            // The _SUB player is reused when it already exists, and requested otherwise.
            int authLine = bingoLineToAuthLine[ lineNo ];

            string nowBingoCompName = "GETLINE0" + ( authLine + 1 ) + "_SUB";
            DraveBex.AEPlayer nowBingoGetPlayer = authController.getAuthPartsPlayer( nowBingoCompName, string.Empty );

            if( nowBingoGetPlayer == null )
            {
                nowBingoGetPlayer = authController.requestAuthParts( nowBingoCompName, string.Empty, SnapMode.None );
            }

            if( nowBingoGetPlayer == null ) { return; }

            nowBingoGetPlayer.endTime = bingoNowActSec;
            nowBingoGetPlayer.Seek( -delay );
            // Priority follows the composition line number; with basePriority 100 and authLine 5
            // this gives 116, the same value as GetLine6.
            nowBingoGetPlayer.priority = basePriority + (int)Priority.GetLine1 + authLine;

            // When the LOOP marker fires, the line switches to the in-game highlight. Until then
            // it is drawn in Non status, set just after Play.
            nowBingoGetPlayer.CompositionMarker += ( sender, comp, marker ) =>
            {
                if( marker.comment == "LOOP" )
                {
                    setLine( lineNo, LineStatus.NowBingoGame, bingoCard.TreasureBoxes[ lineNo ] );
                }
            };

            nowBingoGetPlayer.Play();
            setLine( lineNo, LineStatus.Non, bingoCard.TreasureBoxes[ lineNo ] );

            TreasureBoxKind treasureKind = bingoCard.TreasureBoxes[ lineNo ];
            // Shows only the matching treasure box layer inside the _SUB composition.
            setBingoTreasureBox( lineNo, treasureKind, nowBingoGetPlayer, bingoCard );

            // The line sound uses the same delay as the seek, so it fires when the animation
            // starts.
            SoundManager.requestSystemSE( Sound.SoundDefines.SYS_SE_BINGO_LINE, SoundManager.SourceCategory.SE_2D, false, delay, null );
        }

        void requestNowBingoLineResult( int lineNo, CardItemBingo bingoCard )
        {
            // Plays the looping GETLINE composition for the line, then the result text chosen by
            // treasure kind.
            int authLine = bingoLineToAuthLine[ lineNo ];

            string compName = "GETLINE0" + ( authLine + 1 );
            DraveBex.AEPlayer getPlayer = authController.getAuthPartsPlayer( compName, string.Empty );

            if( getPlayer == null )
            {
                getPlayer = authController.requestAuthParts( compName, string.Empty, SnapMode.None );
            }

            if( getPlayer == null ) { return; }

            TreasureBoxKind treasureKind = bingoCard.TreasureBoxes[ lineNo ];
            setBingoTreasureBox( lineNo, treasureKind, getPlayer, bingoCard );

            // The text composition is picked by treasure kind, for example kind 1 picks
            // GET_WOODBOX.
            string textCompName = getTextNames[ (int)treasureKind ];

            // getPlayer is reused here for the text part, which is delayed by telopDelaySec.
            getPlayer = authController.requestAuthParts( textCompName, string.Empty, SnapMode.None );
            getPlayer.Seek( -telopDelaySec );

            // The line sound plays at once, and the telop sound follows after telopDelaySec,
            // matching the text delay.
            SoundManager.requestSystemSE( Sound.SoundDefines.SYS_SE_BINGO_LINE, SoundManager.SourceCategory.SE_2D, false, 0f, null );
            SoundManager.requestSystemSE( Sound.SoundDefines.SYS_SE_BINGO_TELOP, SoundManager.SourceCategory.SE_2D, false, telopDelaySec, null );
        }

        void setBingoTreasureBox( int lineNo, TreasureBoxKind boxKind, DraveBex.AEPlayer player, CardItemBingo bingoCard )
        {
            // Walks the box layers 1 to 4 and shows only the one whose index equals boxKind,
            // hiding the rest; a kind of 0 hides all four.
            for( int i = 0; i < bingoBoxNames.Length; i++ )
            {
                string boxName = bingoBoxNames[ i ];
                if( boxName == string.Empty )   { continue; }

                bool dispFlag = false;

                if( i == (int)boxKind )
                {
                    dispFlag = true;
                }

                AE.ILayer layer = DraveBex.AEFunctions.FindLayerByPath( player.composition, boxName );
                authController.setVisibleLayer( layer, dispFlag );
            }
        }

        // データ取得
        void makeBingoCardAuthParam( CardItemBingo bingoCard )
        {
            // Must run only once per instance, because the loops below raise each shared
            // AuthParam's priority in place by basePriority.
            mainAuthParam = new AuthParam( DraveBex.FileSets.CARD.BINGO.CompList.BLOCK_POSITION, string.Empty, basePriority );

            foreach( AuthParam param in bingoPartsAuthParams )
            {
                param.priority += basePriority;
                partsAuthParams.Add( param );
            }

            if( isNoAct == false )  // 再開した後の次へでは演出抜き
            {
                foreach( AuthParam actParam in bingoActPartsAuthParams )
                {
                    actParam.priority += basePriority;
                    partsAuthParams.Add( actParam );
                }
            }

            // Registers per-cell parts for the nine cells. AgariHai cards get one tile part named
            // from the cell's data, and every card type gets a GET_MASU part unless isNoAct is
            // set.
            for( int h = 0; h < 3; h++ )
            {
                for( int w = 0; w < 3; w++ )
                {
                    // ベースの牌
                    switch( bingoCard.BingoType )
                    {
                    case BingoType.AgariHai:
                        {
                            // 配置してあるカードの牌の絵柄の名前を取得
                            string boxNumName = getAgariHaiBoxName( bingoCard.GetData( h, w ) );

                            // 牌の絵柄の作成
                            var boxNumParam = new AuthParam( boxNumName, basePriority + (int)Priority.Box, AEU.WrapMode.Loop, false, true );
                            partsAuthParams.Add( boxNumParam );
                        }
                        break;
                    case BingoType.Yaku:
                        break;
                    default:
                        break;
                    }

                    if( isNoAct == false )  // 再開した後の次へでは演出抜き
                    {
                        // 達成インジケータ
                        var masu1Param = new AuthParam( DraveBex.FileSets.CARD.BINGO.CompList.GET_MASU, basePriority + (int)Priority.GetMasu, AEU.WrapMode.Loop, false, true );
                        partsAuthParams.Add( masu1Param );
                    }
                }
            }
        }

        // 「ビンゴカードゲーム開始時」
        void requestBingoStart( CardItemBingo bingoCard, bool inGameFlag = false )
        {
            // カード背景をリクエスト
            requestBingoBaseAuth( bingoCard );

            // 牌をセット
            for( int h = 0; h < 3; h++ )
            {
                for( int w = 0; w < 3; w++ )
                {
                    // A cell whose now-status is Game is drawn filled even when GetIsFill reports
                    // it empty.
                    bool isFill = bingoCard.GetIsFill( h, w );
                    FillNowStatus flillNow = bingoCard.GetIsFillNow( h, w );
                    if( flillNow == FillNowStatus.Game )
                    {
                        isFill = true;
                    }

                    // Note the argument order: setBingoBox takes w before h.
                    setBingoBox( w, h, isFill, bingoCard );
                }
            }

            // ライン
            for( int i = 0; i < bingoLineMax; i++ )
            {
                // Each line gets its status and its treasure box from the card data.
                LineStatus lineStatus = bingoCard.GetBingoLineStatus( i );

                if( inGameFlag == true )
                {
                    lineStatus = bingoCard.GetBingoLineStatusGame( i, true );
                }

                setLine( i, lineStatus, bingoCard.TreasureBoxes[ i ] );
            }
        }

        /// <summary>
        /// Requests the base matching BingoType and Rarity only if it is not already playing; other
        /// card types and rarity 0 request nothing.
        /// </summary>
        void requestBingoBaseAuth( CardItemBingo bingoCard )
        {
            string baseName = string.Empty;
            switch( bingoCard.BingoType )
            {
            case BingoType.AgariHai:
                {
                    baseName = bingoHaiBaseNames[ (int)bingoCard.Rarity ];
                }
                break;
            case BingoType.Yaku:
                {
                    baseName = bingoYakuBaseNames[ (int)bingoCard.Rarity ];
                }
                break;
            default:
                break;
            }

            if( baseName != string.Empty )
            {
                if( authController.getAuthPartsPlayer( baseName, string.Empty ) == null )
                {
                    authController.requestAuthParts( baseName, string.Empty, SnapMode.None );
                }
            }
        }

        /// <summary>
        /// Places the cell's tile part under its position composition; for example, h 0 and w 2
        /// give "BLK_1_3__POS". The tile name comes from getAgariHaiBoxName whatever the BingoType.
        /// </summary>
        void setBingoBox( int w, int h, bool isFill, CardItemBingo bingoCard )
        {
            string posCompName = string.Format( "BLK_{0}_{1}__POS", h + 1, w + 1 );
            int data = bingoCard.GetData( h, w );
            string boxNumName = getAgariHaiBoxName( data );

            DraveBex.AEPlayer  player = authController.getAuthPartsPlayer( boxNumName, posCompName );
            if( player == null )
            {
                player = authController.requestAuthParts( boxNumName, posCompName, SnapMode.None );
            }
            if( player == null ) { return; }

            // A cell with data 2000 gets no on/off layer change; any other cell shows "on" when
            // filled and "off" otherwise.
            if( data != 2000 )
            {
                string showCatName = "off";
                if( isFill == true )
                {
                    showCatName = "on";
                }

                DraveBex.AEFunctions.SetVisibleLayer( player, showCatName, true );
            }
        }

        /// <summary>
        /// Only cells whose now-status is Kyoku get a fill effect. Other cells return the delay
        /// unchanged, while each played cell adds getMasuDelaySec to it.
        /// </summary>
        float setGetMasu( int w, int h, CardItemBingo bingoCard, float delay )
        {
            int index = bingoCard.ConvHWToIndex( h, w );

            string posCompName = string.Format( "BLK_{0}_{1}__POS", h + 1, w + 1 );
            FillNowStatus flillNow = bingoCard.GetIsFillNow( h, w );

            if( flillNow != FillNowStatus.Kyoku ) { return delay; }

            DraveBex.AEPlayer player = authController.getAuthPartsPlayer( DraveBex.FileSets.CARD.BINGO.CompList.GET_MASU, posCompName );
            if( player == null )
            {
                player = authController.requestAuthParts( DraveBex.FileSets.CARD.BINGO.CompList.GET_MASU, posCompName, SnapMode.None );
            }

            player.Seek( -delay );

            // At the LOOP marker the cell is redrawn as filled, and the panel sound plays only the
            // first time for that cell index.
            player.CompositionMarker += ( sender, comp, marker ) =>
            {
                if( marker.comment == "LOOP" )
                {
                    setBingoBox( w, h, true, bingoCard);

                    if( getMasuSeFlag[ index ] == false )
                    {
                        SoundManager.requestSystemSE( Sound.SoundDefines.SYS_SE_BINGO_PANEL, SoundManager.SourceCategory.SE_2D, false, 0f, null );
                        getMasuSeFlag[ index ] = true;
                    }
                }
            };

            player.Play();

            return delay + getMasuDelaySec;
        }

        /// <summary>
        /// Destroys the fill effect under all nine position compositions.
        /// </summary>
        void resetGetMasuAll()
        {
            for( int h = 0; h < 3; h++ )
            {
                for( int w = 0; w < 3; w++ )
                {
                    string posCompName = string.Format( "BLK_{0}_{1}__POS", h + 1, w + 1 );
                    authController.destroyAuthParts( DraveBex.FileSets.CARD.BINGO.CompList.GET_MASU, posCompName );
                }
            }
        }

        /// <summary>
        /// Uses the existing "LINE0n" player or requests one, then sets layer visibility from the
        /// status. It returns null only if no player could be obtained.
        /// </summary>
        AEU.AEPlayer setLine( int lineNo, LineStatus lineStatus, TreasureBoxKind boxKind )
        {
            int authLine = bingoLineToAuthLine[ lineNo ];

            string compName = "LINE0" + ( authLine + 1 );
            DraveBex.AEPlayer linePlayer = authController.getAuthPartsPlayer( compName, string.Empty );

            if( linePlayer == null )
            {
                linePlayer = authController.requestAuthParts( compName, string.Empty, SnapMode.None );
            }

            if( linePlayer == null ) { return null; }

            // Visibility is set with an empty layer name first, before the status-specific layers
            // below.
            DraveBex.AEFunctions.SetVisibleLayer( linePlayer, string.Empty, true );

            // ライン線
            switch( lineStatus )
            {
            // Non and any status not listed below share the GRAY layer.
            case LineStatus.Non:
            default:
                {
                    DraveBex.AEFunctions.SetVisibleLayer( linePlayer, "GRAY", false );
                    break;
                }
            case LineStatus.Reach:
                {
                    DraveBex.AEFunctions.SetVisibleLayer( linePlayer, "YELLOW", false );
                    DraveBex.AEFunctions.SetVisibleLayer( linePlayer, "REACH",  false );
                    break;
                }
            case LineStatus.Bingo:
                {
                    DraveBex.AEFunctions.SetVisibleLayer( linePlayer, "RED",   false );
                    DraveBex.AEFunctions.SetVisibleLayer( linePlayer, "BINGO", false );
                    break;
                }
            case LineStatus.NowBingoGame:
                {
                    DraveBex.AEFunctions.SetVisibleLayer( linePlayer, "RAINBOW", false );
                    DraveBex.AEFunctions.SetVisibleLayer( linePlayer, "BINGO_ANIME", false );
                    break;
                }
            case LineStatus.NowBingoKyoku:
                {
                    DraveBex.AEFunctions.SetVisibleLayer( linePlayer, "GRAY", false );
                    break;
                }
            }

            // 宝箱
            if( lineStatus != LineStatus.Bingo
                && lineStatus != LineStatus.NowBingoKyoku )
            {
                string boxName = bingoBoxNames[ (int)boxKind ];
                DraveBex.AEFunctions.SetVisibleLayer( linePlayer, boxName, false );
            }

            return linePlayer;
        }

        // 手牌での牌の絵柄の名前を取得
        string getAgariHaiBoxName( int boxData )
        {
            // Maps cell data to a tile layer name. 2000 gives "MASU_STAR", values of 1000 or more
            // are reduced by 1000 and only the results 5, 25 and 15 get a name (others give an
            // empty string), and lower values go through PaiNumToString.
            if( boxData == 2000 ) { return "MASU_STAR"; }

            if( boxData >= 1000 )
            {
                string boxName = string.Empty;

                boxData -= 1000;
                if( boxData == 5 ) { boxName = "PN_MAN_5R"; }
                if( boxData == 25 ) { boxName = "PN_PIN_5R"; }
                if( boxData == 15 ) { boxName = "PN_SOU_5R"; }

                return boxName;
            }

            return PaiData.PaiNumToString( (PaiNum)boxData );
        }
        #region 次へ

        /// <summary>
        /// Builds one running delay, starting at bingoRenewActStartSec. With two Kyoku cells and
        /// one NowBingoKyoku line it goes 1.0, then 1.4, then about 1.5333, and the perfect effect
        /// is requested at about 1.6333.
        /// </summary>
        void startRenewActionBingo( CardItemBingo bingoCard )
        {
            // 達成済みの演出を行うため少し時間が必要　ここはオフセット
            float delay = bingoRenewActStartSec;

            delay = startGetMasuAction( bingoCard, delay );

            // 残りの現在役達成中演出
            for( int i = 0; i < bingoLineMax; i++ )
            {
                LineStatus lineStatus = bingoCard.GetBingoLineStatusGame( i, true );
                if( lineStatus == LineStatus.NowBingoKyoku )
                {
                    delay = setNowBingoLineGame( i, delay );
                }
            }

            // パーフェクト達成時はパーフェクト演出をする
            if( bingoCard.IsPerfectNow == true
                && perfectFlag == false )
            {
                RequestPerfect( delay + perfectDelayOffsetSec, true );
                perfectFlag = true;
            }
        }

        /// <summary>
        /// Scans the cells in row order, h then w, so the stagger follows that order; it returns
        /// the delay after the last Kyoku cell.
        /// </summary>
        float startGetMasuAction( CardItemBingo bingoCard, float delay )
        {
            // 達成したときに出る黄色いエフェクト
            for( int h = 0; h < 3; h++ )
            {
                for( int w = 0; w < 3; w++ )
                {
                    FillNowStatus flillNow = bingoCard.GetIsFillNow( h, w );
                    if( flillNow == FillNowStatus.Kyoku )
                    {
                        delay = setGetMasu( w, h, bingoCard, delay );
                    }
                }
            }

            return delay;
        }

        /// <summary>
        /// Counts the existing cell fill players and how many of them are still Playing.
        /// </summary>
        void updateRenewActionBingo( CardItemBingo bingoCard )
        {
            int playerCount = 0;
            int playingCount = 0;

            // 達成したときに出る黄色いエフェクト
            for( int h = 0; h < 3; h++ )
            {
                for( int w = 0; w < 3; w++ )
                {
                    string posCompName = string.Format( "BLK_{0}_{1}__POS", h + 1, w + 1 );
                    DraveBex.AEPlayer player = authController.getAuthPartsPlayer( DraveBex.FileSets.CARD.BINGO.CompList.GET_MASU, posCompName );
                    if( player == null )
                    {
                        continue;
                    }

                    playerCount++;

                    if( player.playState == AEU.PlayState.Playing )
                    {
                        playingCount++;
                    }
                }
            }

            // 達成したときに出る黄色いエフェクトが存在していて、全て終わっていた場合は次の演出開始
            if( playerCount > 0 && playingCount == 0 )
            {
                startGetMasuAction( bingoCard, bingoRenewActStartSec );

                for( int i = 0; i < bingoLineMax; i++ )
                {
                    LineStatus lineStatus = bingoCard.GetBingoLineStatusGame( i, true );
                    if( lineStatus != LineStatus.NowBingoKyoku )
                    {
                        setLine( i, lineStatus, bingoCard.TreasureBoxes[ i ] );
                    }
                }
            }
        }

        void endRenewActionBingo( CardItemBingo bingoCard )
        {
            // The transient effects must be destroyed before redrawing, so only the in-game state
            // is left on the card.
            ResetNowBingoLine();

            requestBingoStart( bingoCard, true );
        }

        void clearGetMasuSeFlag()
        {
            for( int i = 0; i < getMasuSeFlag.Length; i++ )
            {
                getMasuSeFlag[ i ] = false;
            }
        }
        #endregion 次へ
        #region リザルト
        /// <summary>
        /// None does nothing, Result uses LAYOUT_RESULT, Score uses LAYOUT_JUJU, and any other
        /// position uses LAYOUT_GAME. The layout part exists only long enough to snap the player
        /// onto posLayer, and is then destroyed.
        /// </summary>
        void snapLayout( CardPosition position, DraveBex.AEPlayer player, string posLayer )
        {
            if( position == CardPosition.None ) { return; }

            string compName = DraveBex.FileSets.CARD.BINGO.CompList.LAYOUT_GAME;
            if( position == CardPosition.Result )
            {
                compName = DraveBex.FileSets.CARD.BINGO.CompList.LAYOUT_RESULT;
            }
            else if( position == CardPosition.Score )
            {
                compName = DraveBex.FileSets.CARD.BINGO.CompList.LAYOUT_JUJU;
            }

            DraveBex.AEPlayer getPlayer = authController.getAuthPartsPlayer( compName, string.Empty );
            if( getPlayer == null )
            {
                getPlayer = authController.requestAuthParts( compName, string.Empty, SnapMode.None );
            }

            if( getPlayer == null ) { return; }

            authController.snapToAELayer( player, getPlayer, posLayer );
            authController.destroyAuthParts( compName, string.Empty );
        }
        #endregion リザルト
        #endregion プライベートメソッド

        #region 定数
        /// <summary>
        /// Priorities relative to basePriority: the lines sit above the base, the tiles above the
        /// lines, the line effects above the tiles, and the treasure text at the top, 20. Base
        /// shares the value 1 with PartsStart.
        /// </summary>
        private enum Priority : int
        {
            Main = 0,
            PartsStart = 1,
            Base = 1,
            Line1 = 2,
            Line2 = 3,
            Line3 = 4,
            Line4 = 5,
            Line5 = 6,
            Line6 = 7,
            Line7 = 8,
            Line8 = 9,
            Box = 10,
            GetLine1 = 11,
            GetLine2 = 12,
            GetLine3 = 13,
            GetLine4 = 14,
            GetLine5 = 15,
            GetLine6 = 16,
            GetLine7 = 17,
            GetLine8 = 18,
            GetMasu = 19,
            GetTreasure = 20,
        }
        #endregion 定数
    }
}
