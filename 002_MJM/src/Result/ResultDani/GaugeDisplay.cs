/*
 * Drives an animated gauge built from parts of the RESULT.GAUGE file set: a main window player
 * plus requested parts such as the gauge body, arrow, mask, border flags, rainbow and bubbles.
 * Prepare creates the three font compositions and hands the part parameters to the controller,
 * Start requests the parts and shows the first state, and SetExp (or SetWater) is then called
 * repeatedly to move the gauge, update the value text and start the up or down flag action once a
 * border is reached. Renew reapplies a whole status, Restart reapplies a value and clears the
 * level state, and Dispose releases the fonts and then the controller. LvUp and LvDown stay set
 * until Restart.
 */
using AEU = DraveBex;
using AEW = AEWidget;
using AEF = DraveBex.AEFunctions;
using Sound;
using UnityEngine;
using MJM;
using MJM.Font;
using MJM.SequenceAuthController;

namespace Result.ResultDani
{
    internal class GaugeDisplay : System.IDisposable
    {
        /// <summary>
        /// Set by SetExp once the value reaches UpBorder and cleared only by Restart, so it stays
        /// true even if the value later drops back below the border.
        /// </summary>
        public bool LvUp { get; private set; }
        public bool LvDown { get; private set; }
        public DraveBex.AEPlayer AuthPlayer
        {
             get{ return this.authController.authPlayer; }
        }
        /// <summary>
        /// Returns the four-player gauge part, or the three-player one when that is absent;
        /// initDaniGuage requests only one of them, chosen by game mode, and before Start neither
        /// exists, so this returns null.
        /// </summary>
        public DraveBex.AEPlayer GauePlayer
        {
            get
            {
                AEU.AEPlayer player = this.authController.getAuthPartsPlayer( AEU.FileSets.RESULT.GAUGE.CompList._4MA_GAUGE_L, string.Empty );
                if ( player == null ) player = this.authController.getAuthPartsPlayer( AEU.FileSets.RESULT.GAUGE.CompList._3MA_GAUGE_L, string.Empty );
                return player;
            }
        }
        /// <summary>
        /// Created in Prepare and disposed in Dispose; this class never reads it otherwise.
        /// </summary>
        public AE.IComposition FontExpComp { get; private set; }

        /// <summary>
        /// Selects what setFlagStatus does with a flag part: freeze at its first frame, play, or
        /// destroy.
        /// </summary>
        private enum FlagStatus
        {
            Stop,
            Move,
            Clear,
        }

        /// <summary>
        /// Built fresh from the caller's values in the constructor and in Renew; SetExp writes the
        /// current value into Exp, and the borders are read from here by setDaniGuage.
        /// </summary>
        private GaugeStatus gaugeStatus;
        private AE.IComposition fontPlusComp;
        private AE.IComposition fontMinusComp;
        /// <summary>
        /// Records which sprite font the EXP__TEXT layer holds, true for the plus font, so
        /// setGaugeWaterExp builds a new SpriteFont only when the sign changes.
        /// </summary>
        private bool fontExpPlusFlag;
        /// <summary>
        /// Guard that lets only one level-up or level-down action start; it is cleared only by
        /// cancelLevelUpDownAct, reached through Restart.
        /// </summary>
        private bool levelUpDownAct;
        /// <summary>
        /// Seconds accumulated between counter sounds in SetExp; RequestGaugeUpSe resets it.
        /// </summary>
        private float countUpTimer;
        /// <summary>
        /// Interval in seconds for the counter sound, also used by calcAuthGaugeTime as the divisor
        /// in place of a zero border.
        /// </summary>
        private const float countSeVal = 0.1f;

        private enum Priority
        {
            Base,
            PartsStart,
        }
        private int basePriority;

        private MJM.SequenceAuthController.AuthController authController = new MJM.SequenceAuthController.AuthController();
        /// <summary>
        /// Main window part; Prepare adds basePriority to its priority in place, so each call to
        /// Prepare raises it again.
        /// </summary>
        private MJM.SequenceAuthController.AuthParam mainAuthParam = new MJM.SequenceAuthController.AuthParam(AEU.FileSets.RESULT.GAUGE.CompList.WINDOW_GAUGE, 0, AEU.WrapMode.ClampForever, true, false );
        /// <summary>
        /// Part parameters passed to setAuthParams in Prepare; RAINBOW, the three flags, AWA and
        /// WATER_MOV loop, and the rest clamp at their end.
        /// </summary>
        private MJM.SequenceAuthController.AuthParam[] partsAuthParams = new MJM.SequenceAuthController.AuthParam[]
        {
            new MJM.SequenceAuthController.AuthParam( AEU.FileSets.RESULT.GAUGE.CompList.RAINBOW,        AEU.WrapMode.Loop, false, false ),
            new MJM.SequenceAuthController.AuthParam( AEU.FileSets.RESULT.GAUGE.CompList.ARROW,          AEU.WrapMode.ClampForever, true, false ),
            new MJM.SequenceAuthController.AuthParam( AEU.FileSets.RESULT.GAUGE.CompList.FLAG_UP,        AEU.WrapMode.Loop, true, false ),
            new MJM.SequenceAuthController.AuthParam( AEU.FileSets.RESULT.GAUGE.CompList.FLAG_ZERO,      AEU.WrapMode.Loop, true, false ),
            new MJM.SequenceAuthController.AuthParam( AEU.FileSets.RESULT.GAUGE.CompList.FLAG_DOWN,      AEU.WrapMode.Loop, true, false ),
            new MJM.SequenceAuthController.AuthParam( AEU.FileSets.RESULT.GAUGE.CompList.EXP_WAKU_COLOR, AEU.WrapMode.ClampForever, false, false ),
            new MJM.SequenceAuthController.AuthParam( AEU.FileSets.RESULT.GAUGE.CompList.EXP_WAKU_COLOR, AEU.WrapMode.ClampForever, false, false ),
            new MJM.SequenceAuthController.AuthParam( AEU.FileSets.RESULT.GAUGE.CompList.EXP_WAKU_COLOR, AEU.WrapMode.ClampForever, false, false ),
            new MJM.SequenceAuthController.AuthParam( AEU.FileSets.RESULT.GAUGE.CompList.EXP_WAKU_COLOR, AEU.WrapMode.ClampForever, false, false ),
            new MJM.SequenceAuthController.AuthParam( AEU.FileSets.RESULT.GAUGE.CompList._4MA_GAUGE_L,   AEU.WrapMode.ClampForever, false, false ),
            new MJM.SequenceAuthController.AuthParam( AEU.FileSets.RESULT.GAUGE.CompList._3MA_GAUGE_L,   AEU.WrapMode.ClampForever, false, false ),
            new MJM.SequenceAuthController.AuthParam( AEU.FileSets.RESULT.GAUGE.CompList.AWA,            AEU.WrapMode.Loop, false, false ),
            new MJM.SequenceAuthController.AuthParam( AEU.FileSets.RESULT.GAUGE.CompList.GAUGE_MASK,     AEU.WrapMode.ClampForever, true, false ),
            new MJM.SequenceAuthController.AuthParam( AEU.FileSets.RESULT.GAUGE.CompList.WATER_MOV,      AEU.WrapMode.Loop, true, false ),
            new MJM.SequenceAuthController.AuthParam( AEU.FileSets.RESULT.GAUGE.CompList._4MA_DAI,       AEU.WrapMode.ClampForever, true, false ),
        };

        /// <summary>
        /// Copies the status into a new GaugeStatus; nothing is built here, since the parts need
        /// Prepare and Start.
        /// </summary>
        public GaugeDisplay( GaugeStatus status, int priority )
        {
            gaugeStatus  = new GaugeStatus( status.Exp, status.UpBorder, status.DownBorder, status.Mode, status.GaugeType );
            basePriority = priority;
        }

        public void Dispose()
        {
            if ( this.FontExpComp != null )
            {
                this.FontExpComp.Dispose();
                this.FontExpComp = null;
            }
            if ( fontPlusComp != null )
            {
                fontPlusComp.Dispose();
                fontPlusComp = null;
            }
            if ( fontMinusComp != null )
            {
                fontMinusComp.Dispose();
                fontMinusComp = null;
            }

            // The controller is disposed last, after the three font compositions it does not own.
            this.authController.Dispose();
        }

        // Player作成
        public void Prepare()
        {
            // With the file set not loaded nothing is created, so the fonts stay null and the
            // controller gets no parameters.
            if ( !DraveBex.FileSets.RESULT.GAUGE.IsLoaded ) return;

            this.FontExpComp = AEU.FileSets.RESULT.GAUGE.FileSet.NewComposition( AEU.FileSets.RESULT.GAUGE.CompList.FONT_EXP );
            this.fontPlusComp = AEU.FileSets.RESULT.GAUGE.FileSet.NewComposition( AEU.FileSets.RESULT.GAUGE.CompList.FONT_GAUGE_PLUS );
            this.fontMinusComp = AEU.FileSets.RESULT.GAUGE.FileSet.NewComposition( AEU.FileSets.RESULT.GAUGE.CompList.FONT_GAUGE_MINUS );
            this.mainAuthParam.priority += this.basePriority;
            // Parts are given basePriority + 1 as their base, one above the base the main window
            // is offset by.
            this.authController.setAuthParams( AEU.FileSets.RESULT.GAUGE.FileSet, this.mainAuthParam, this.partsAuthParams, basePriority + 1, null, true, null );
        }

        public void Start()
        {
            // The order matters: initDaniGuage requests the gauge, arrow and mask that
            // setDaniGuage needs (it returns early without them), and initGaugeWaterExp needs the
            // gauge part plus the fonts made in Prepare.
            this.authController.Start();
            // The empty layer name is passed with true, which shows the window's layers before the
            // parts are placed.
            AEF.SetVisibleLayer( this.authController.authPlayer.composition, string.Empty, true );
            this.initDaniGuage( this.gaugeStatus.Mode );
            this.setDaniBorder( this.gaugeStatus.UpBorder, this.gaugeStatus.DownBorder );
            this.setDaniGuage( this.gaugeStatus.Exp );
            this.initGaugeWaterExp( this.gaugeStatus.Exp );
            GaugeDisplayUtil.SetTitle( this.GauePlayer, this.gaugeStatus.GaugeType );
        }

        public void Renew( GaugeStatus status )
        {
            // Parts are not rebuilt, so a change of Mode does not swap the three- or four-player
            // gauge chosen at Start; the text keeps its font unless the sign of Exp changes.
            this.gaugeStatus = new GaugeStatus( status.Exp, status.UpBorder, status.DownBorder, status.Mode, status.GaugeType );
            this.setDaniBorder( this.gaugeStatus.UpBorder, this.gaugeStatus.DownBorder );
            this.setDaniGuage( this.gaugeStatus.Exp );
            GaugeDisplayUtil.SetTitle( this.GauePlayer, this.gaugeStatus.GaugeType );
            this.setGaugeWaterExp( this.gaugeStatus.Exp );
        }

        public void Disp( bool dispFlag )
        {
            this.authController.Disp( dispFlag );
        }

        // Update
        public void SetExp( int exp )
        {
            // The gauge and text are updated before Exp is stored; setDaniGuage reads only the
            // borders from gaugeStatus and takes the value as an argument.
            this.setDaniGuage( exp );
            this.setGaugeWaterExp( exp );
            this.gaugeStatus.Exp = exp;
            // Border checks come first: at or above UpBorder starts the up action, at or below
            // DownBorder the down action, and both branches skip the counter sound. The up test
            // wins when a value meets both borders.
            if ( this.gaugeStatus.Exp >= this.gaugeStatus.UpBorder )
            {
                this.LvUp = true;
                this.requestLevelUpAct();
            }
            else if ( this.gaugeStatus.Exp <= this.gaugeStatus.DownBorder )
            {
                this.LvDown = true;
                this.requestLevelDownAct();
            }
            else if ( this.countUpTimer > countSeVal )
            {
                SoundManager.requestSceneSE( SoundDefines.RESULT_SE_DANI_GAUGE_COUNTER, SoundManager.SourceCategory.SE_2D );

                this.countUpTimer = 0f;
            }
            else
            {
                this.countUpTimer += Time.deltaTime;
            }
        }
        /// <summary>
        /// Passes the value straight to SetExp, so gauge position, text and border checks all use
        /// the same scaled number.
        /// </summary>
        public void SetWater( int waterx10000 )
        {
            this.SetExp( waterx10000 );
        }

        /// <summary>
        /// SetExp may set LvUp or LvDown and start an action, but both flags are cleared right
        /// after and the rainbow and flags are stopped, so a value past a border leaves no level
        /// state after Restart.
        /// </summary>
        public void Restart( int exp )
        {
            this.SetExp( exp );
            this.LvUp = false;
            this.LvDown = false;
            this.cancelLevelUpDownAct();
        }

        /// <summary>
        /// Handle of the gauge up or down sound; -1 means none is held.
        /// </summary>
        private int seIDGauge = -1;
        public void RequestGaugeUpSe()
        {
            this.seIDGauge = SoundManager.requestSceneSE( SoundDefines.RESULT_SE_DANI_GAUGE_UP, SoundManager.SourceCategory.SE_2D, true );
            // Resetting the counter timer makes the counter sound in SetExp wait a full interval
            // after the gauge-up sound starts.
            this.countUpTimer = 0f;
        }
        public void RequestGaugeDownSe()
        {
            this.seIDGauge = SoundManager.requestSceneSE( SoundDefines.RESULT_SE_DANI_GAUGE_DOWN, SoundManager.SourceCategory.SE_2D, true );
        }
        public void CancelGaugeSe()
        {
            // Stops the held sound if any and always returns the handle to -1, so a second call
            // does nothing.
            if ( this.seIDGauge != -1 )
            {
                SoundManager.stopSE( this.seIDGauge );
            }
            this.seIDGauge = -1;
        }

        /// <summary>
        /// Adds the offset to the main player's current local position, so repeated calls
        /// accumulate; before the controller has a player it does nothing.
        /// </summary>
        public void SetOffset( float x, float y )
        {
            if ( authController.authPlayer == null ) return;

            float cx = x;
            float cy = y;
            var oldPos = authController.authPlayer.transform.localPosition;
            oldPos.x += cx;
            oldPos.y += cy;
            authController.authPlayer.transform.localPosition = oldPos;
        }

        private void initDaniGuage( GameMode mode )
        {
            AEU.AEPlayer gagePlayer;
            // GameModeUtil.IsSanma selects the three-player gauge, otherwise the four-player one;
            // GauePlayer and the text methods then find whichever was requested.
            if ( GameModeUtil.IsSanma( mode ) )
            {
                gagePlayer = this.authController.requestAuthParts( AEU.FileSets.RESULT.GAUGE.CompList._3MA_GAUGE_L, string.Empty, SnapMode.None );
            }
            else
            {
                gagePlayer = this.authController.requestAuthParts( AEU.FileSets.RESULT.GAUGE.CompList._4MA_GAUGE_L, string.Empty, SnapMode.None );
            }
            var layer = AEF.FindLayer( gagePlayer, "EXP2GEN_EFF" );
            // The EXP2GEN_EFF layer of the gauge starts hidden.
            layer.videoActive = false;

            // フラッグ降ろす
            this.authController.requestAuthParts( "FLAG_ZERO", string.Empty, SnapMode.None );

            // ゲージの上の矢印
            this.authController.requestAuthParts( "ARROW", string.Empty, SnapMode.None );

            // ゲージマスク
            this.authController.requestAuthParts( "GAUGE_MASK", string.Empty, SnapMode.None );

            AEU.AEPlayer daiPlayer = this.authController.requestAuthParts( AEU.FileSets.RESULT.GAUGE.CompList._4MA_DAI, string.Empty, SnapMode.None );

            // On the _4MA_DAI part, which is requested in both modes, only the "niji" layer is
            // made visible.
            AEF.SetVisibleLayer( daiPlayer.composition, "niji", true );

            AEU.AEPlayer awaPlayer = this.authController.requestAuthParts( "AWA", string.Empty, SnapMode.None );
            // The bubble part is snapped permanently to the AWA__POS layer of the main window, so
            // it follows that layer.
            AEF.SnapToAELayerPermanent( this.authController.authPlayer, "AWA__POS", awaPlayer, false );
        }

        // 段位ゲージ
        private void setDaniGuage( int exp )
        {
            AEU.AEPlayer playerMask  = this.authController.getAuthPartsPlayer( "GAUGE_MASK", string.Empty );
            AEU.AEPlayer playerArrow = this.authController.getAuthPartsPlayer( "ARROW", string.Empty );
            // Before Start these parts do not exist and the method returns without moving
            // anything.
            if ( ( playerMask == null ) || ( playerArrow == null ) || ( this.authController.authPlayer == null ) ) return;

            // The mask, arrow and main window are all seeked to the same time and paused, so the
            // three stay frozen together at the gauge position.
            float frame = this.calcAuthGaugeTime( this.gaugeStatus.UpBorder, this.gaugeStatus.DownBorder, exp );
            playerMask.Seek( frame );
            playerMask.Pause();
            playerArrow.Seek( frame );
            playerArrow.Pause();
            this.authController.authPlayer.Seek( frame );
            this.authController.authPlayer.Pause();
        }

        // 経験値
        private void initGaugeWaterExp( int exp )
        {
            AEU.AEPlayer gaugePlayer = this.authController.getAuthPartsPlayer( AEU.FileSets.RESULT.GAUGE.CompList._4MA_GAUGE_L, string.Empty );
            if ( gaugePlayer == null ) gaugePlayer = this.authController.getAuthPartsPlayer( AEU.FileSets.RESULT.GAUGE.CompList._3MA_GAUGE_L, string.Empty );

            var expFootage = gaugePlayer.FindTextLayer( "EXP__TEXT" );
            // Zero counts as plus; this sets the font without checking the flag, because no font
            // has been assigned yet.
            if ( exp >= 0 )
            {
                expFootage.SpriteFont = new AEW.SpriteFont( this.fontPlusComp );
                this.fontExpPlusFlag = true;
            }
            else
            {
                expFootage.SpriteFont = new AEW.SpriteFont( this.fontMinusComp );
                this.fontExpPlusFlag = false;
            }
            this.setGaugeWaterExp( exp );
        }

        private void setGaugeWaterExp( int exp )
        {
            AEU.AEPlayer gaugePlayer = this.authController.getAuthPartsPlayer( AEU.FileSets.RESULT.GAUGE.CompList._4MA_GAUGE_L, string.Empty );
            if ( gaugePlayer == null ) gaugePlayer = this.authController.getAuthPartsPlayer( AEU.FileSets.RESULT.GAUGE.CompList._3MA_GAUGE_L, string.Empty );

            var expFootage = gaugePlayer.FindTextLayer( "EXP__TEXT" );
            if ( exp >= 0 )
            {
                // The font is replaced only when the sign differs from the recorded one, so
                // repeated calls with the same sign keep the existing SpriteFont.
                if ( !this.fontExpPlusFlag ) expFootage.SpriteFont = new AEW.SpriteFont( this.fontPlusComp );
                this.fontExpPlusFlag = true;
            }
            else
            {
                if ( this.fontExpPlusFlag ) expFootage.SpriteFont = new AEW.SpriteFont( this.fontMinusComp );
                this.fontExpPlusFlag = false;
            }
            // Water values are formatted by HighDaniEvent.WaterToString; other types show a signed
            // integer.
            if ( gaugeStatus.GaugeType == GaugeStatus.Type.Water )
            {
                expFootage.Text = HighDaniEvent.WaterToString( exp );
            }
            else
            {
                var str = exp.ToString();
                // Non-negative values get a plus sign, so 0 shows as "+0" and 25 as "+25", while
                // -25 already carries its minus from ToString.
                if ( exp >= 0 ) str = "+" + str;
                expFootage.Text = str;
                expFootage.Layer.scaleX = 1.4f;
                expFootage.Layer.scaleY = 1.2f;
            }
        }

        private const int minExp = 500;
        private const int maxExp = 1000;
        /// <summary>
        /// Maps a value to a player time: 0 gives frame 500, reaching up adds 500 more, and the
        /// result is clamped to 0..1000 frames before dividing by 30. Example: up 1000, exp 500
        /// gives 500 + 500 / 1000 * 500 = 750 frames, returned as 25. Any value beyond the up
        /// border clamps to 1000, returned as about 33.3.
        /// </summary>
        private float calcAuthGaugeTime( int up, int down, float exp )
        {
            float expFrame = minExp;
            float upVal = up;
            float downVal = down;
            // A zero border is replaced by 0.1 to avoid dividing by zero, which pushes any
            // non-zero value of that sign straight to a clamped end.
            if ( up == 0 ) upVal = countSeVal;
            if ( down == 0 ) downVal = countSeVal;

            if ( exp >= 0 )
            {
                expFrame = minExp + exp / upVal * minExp;
            }
            else
            {
                // Negative values use the down border with the sign flipped: exp -300 with down
                // -300 gives 500 - 1 * 500 = 0 frames.
                expFrame = minExp - exp / downVal * minExp;
            }
            if ( expFrame > maxExp ) expFrame = maxExp;
            if ( expFrame < 0 ) expFrame = 0;

            return expFrame / 30f;
        }

        /// <summary>
        /// Stop both creates each flag if it is missing and freezes it at time zero, then its text
        /// layer gets the border value.
        /// </summary>
        private void setDaniBorder( int upBorder, int downBorder )
        {
            AEU.AEPlayer flagUpPlayer = null;
            flagUpPlayer = this.setFlagStatus( "FLAG_UP", FlagStatus.Stop );
            var upText = flagUpPlayer.FindTextLayer( "UP_LEVEL__TEXT" );
            if ( gaugeStatus.GaugeType == GaugeStatus.Type.Water )
            {
                // Water borders use a smaller text scale, 0.75 by 0.8; the other branch sets the
                // scale back to 1 each time, since Renew can change the type.
                upText.Layer.scaleX = 0.75f;
                upText.Layer.scaleY = 0.8f;
                upText.Text = HighDaniEvent.WaterToString( upBorder );
            }
            else
            {
                upText.Layer.scaleX = 1.0f;
                upText.Layer.scaleY = 1.0f;
                // The up border is shown with a leading plus, while the down border below is shown
                // as plain ToString output.
                upText.Text = "+" + upBorder.ToString();
            }

            AEU.AEPlayer flagDownPlayer = null;
            flagDownPlayer = this.setFlagStatus( "FLAG_DOWN", FlagStatus.Stop );
            var downText = flagDownPlayer.FindTextLayer( "DOWN_LEVEL__TEXT" );
            if ( gaugeStatus.GaugeType == GaugeStatus.Type.Water )
            {
                downText.Layer.scaleX = 0.75f;
                downText.Layer.scaleY = 0.8f;
                downText.Text = HighDaniEvent.WaterToString( downBorder );
            }
            else
            {
                downText.Layer.scaleX = 1.0f;
                downText.Layer.scaleY = 1.0f;
                downText.Text = downBorder.ToString();
            }
        }

        // 段位ゲージ上のフラッグのアクション、及び取得
        private AEU.AEPlayer setFlagStatus( string name, FlagStatus flagStat )
        {
            AEU.AEPlayer player = null;
            player = this.authController.getAuthPartsPlayer( name, string.Empty );

            switch ( flagStat )
            {
            case FlagStatus.Stop:
                if ( player == null ) player =  this.authController.requestAuthParts( name, string.Empty, SnapMode.None );
                // Stop always seeks to time zero before pausing, so a flag that was moving returns
                // to its first frame.
                player.Seek( 0f );
                player.Pause();
                break;
            case FlagStatus.Move:
                if ( player == null ) player =  this.authController.requestAuthParts( name, string.Empty, SnapMode.None );
                // Move calls Play without seeking, so a flag continues from its current time.
                player.Play();
                break;
            case FlagStatus.Clear:
            default:
                this.authController.destroyAuthParts( name, string.Empty );
                player = null;
                break;
            }

            return player;
        }

        // 昇級パーツ作成
        private void requestLevelUpAct()
        {
            // Only the first border crossing starts an action; later calls return here until
            // cancelLevelUpDownAct clears the guard.
            if ( this.levelUpDownAct ) return;

            // The up action adds the looping rainbow part, plays the up flag and the gauge-full
            // sound; the down action below only plays the down flag.
            this.authController.requestAuthParts( DraveBex.FileSets.RESULT.GAUGE.CompList.RAINBOW, string.Empty, SnapMode.None );
            this.setFlagStatus( "FLAG_UP", FlagStatus.Move );
            this.levelUpDownAct = true;
            SoundManager.requestSceneSE( SoundDefines.RESULT_SE_DANI_GAUGE_FULL, SoundManager.SourceCategory.SE_2D );
        }

        // 降級フラッグ作成
        private void requestLevelDownAct()
        {
            if ( this.levelUpDownAct ) return;

            this.setFlagStatus( "FLAG_DOWN", FlagStatus.Move );
            this.levelUpDownAct = true;
        }

        // 昇級降級キャンセル
        private void cancelLevelUpDownAct()
        {
            // Removes the rainbow, freezes both flags at frame zero and clears the guard, so the
            // next border crossing can start an action again.
            this.authController.destroyAuthParts( DraveBex.FileSets.RESULT.GAUGE.CompList.RAINBOW, string.Empty );
            this.setFlagStatus( "FLAG_UP", FlagStatus.Stop );
            this.setFlagStatus( "FLAG_DOWN", FlagStatus.Stop );
            this.levelUpDownAct = false;
        }

    }
}
