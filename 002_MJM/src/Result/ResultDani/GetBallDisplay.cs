/*
 * Shows a signed ball count as animated ball players, with the colour pack chosen from the dani
 * level. Two players are built together: getBall carries the main ball and the count text, and
 * addBall plays the extra appear, flow or loss animation on top of an existing ball. Callers queue
 * actions with a delay, Update counts the delays down and applies each due action to Num, and
 * SetGetBall sets a count directly and drops the queue. Change plays a flash and rebuilds both
 * players at its BALL_CHANGE marker, for example to switch colour.
 */
using AEU = DraveBex;
using AEW = AEWidget;
using AEF = DraveBex.AEFunctions;
using MJM;
using MJM.Font;
using System.Collections.Generic;
using Sound;
using UnityEngine;
namespace Result.ResultDani
{
    internal class GetBallDisplay : System.IDisposable
    {
        /// <summary>
        /// Current signed count; Update changes it by one per action, and SetGetBall replaces it.
        /// </summary>
        public int Num { get; private set; }

        public enum ActType
        {
            AddAdd,
            AddSub,
            SetSekibanAdd,
            SetSekibanSub,
        }

        private enum BallStatus
        {
            StopPlus,
            StopMinus,
            Appear,
            AddFlow,
            SubLost,
        }

        /// <summary>
        /// End time given to every ball player, which uses ClampForever wrapping.
        /// </summary>
        private const float stopFrame = 1.166f;

        // フレームカウントクラス
        private class ReqParam {
            public ActType ActionType;
            public float Delay;
            public ReqParam( ActType actionType, float delay = 0f )
            {
                this.ActionType = actionType;
                this.Delay = delay;
            }
        }
        List<ReqParam> requestParams;

        AEU.AEPlayer getBall;
        AEU.AEPlayer addBall;
        AEU.AEPlayer changeBall;
        bool fontInitFlag = false;

        /// <summary>
        /// Offsets added to the base priority: addBall gets +0, getBall +1 and the flash +2.
        /// </summary>
        private enum Priority
        {
            AddBall=0,
            GetBall=1,
            Flash=2,
        }
        private int bsePriority;

        /// <summary>
        /// Maps each colour to a ball pack; NON falls back to the blue pack, and a colour missing
        /// from this map makes the indexer in prepareBallAuth throw.
        /// </summary>
        Dictionary<DaniClassColor, AEU.FileManage.CompData> ballCompNames;
        /// <summary>
        /// Both players are built at once, blue when no dani data is passed, and stay hidden until
        /// a count or action is applied.
        /// </summary>
        public GetBallDisplay( int priority, DaniData dani = null )
        {
            this.requestParams = new List<ReqParam>();
            var dic = new Dictionary<DaniClassColor, AEU.FileManage.CompData>();
            dic.Add( DaniClassColor.NON, DraveBex.FileSets.RESULT.SEKIBAN.CompList.BALL_BLUE_PACK );
            dic.Add( DaniClassColor.BLUE, DraveBex.FileSets.RESULT.SEKIBAN.CompList.BALL_BLUE_PACK );
            dic.Add( DaniClassColor.RED, DraveBex.FileSets.RESULT.SEKIBAN.CompList.BALL_RED_PACK );
            dic.Add( DaniClassColor.PURPLE, DraveBex.FileSets.RESULT.SEKIBAN.CompList.BALL_PURPLE_PACK );
            dic.Add( DaniClassColor.GOLD, DraveBex.FileSets.RESULT.SEKIBAN.CompList.BALL_GOLD_PACK );
            this.ballCompNames = dic;
            this.bsePriority = priority;
            this.Num = 0;
            this.resetBallAuth( this.bsePriority, dani );
        }

        public void Dispose()
        {
            // CancelGetBall destroys both ball players; the flash player is destroyed separately
            // below.
            this.CancelGetBall();
            this.requestParams.Clear();
            if ( this.changeBall != null )
            {
                AEU.AEItemCreator.DestroyAEPlayer( this.changeBall );
                this.changeBall = null;
            }
        }

        // Actionパーツ
        public void Update()
        {
            // Every queued action loses the same frame time; those at or below zero run in list
            // order, each updating the text from the new count, and are then removed together
            // after the loop.
            foreach ( var param in this.requestParams )
            {
                param.Delay -= Time.deltaTime;
                if ( param.Delay <= 0f )
                {
                    this.Num = this.ballAction( param.ActionType, this.Num );
                    this.setTextLayer( getBall, this.Num );
                }
            }

            this.requestParams.RemoveAll( (param) => ( param.Delay <= 0f ) );
        }

        // パーツ切り替え
        public void Change( DaniData dani, int num, float delay = 0f )
        {
            // A flash already in progress blocks a new one; changeBall is not cleared when its
            // marker fires, so later calls return here until CancelChange or Dispose.
            if ( this.changeBall != null ) return;
            // With no balls shown there is nothing to flash, so the players are rebuilt and the
            // count set at once.
            if ( this.Num == 0 )
            {
                this.CancelChange( dani, num );
                return;
            }

            this.changeBall = AEU.AEItemCreator.CreateAEPlayar( AEU.FileSets.RESULT.SEKIBAN.CompList.BALL_FLASH, AEU.AEScreens.User );
            this.changeBall.wrapMode = AEU.WrapMode.ClampForever;
            this.changeBall.priority = this.bsePriority + (int) Priority.Flash;

            // Seeking to minus the delay holds back the flash start until that much playback time
            // has passed.
            this.changeBall.Seek( -delay );
            this.changeBall.Play();
            if ( this.getBall != null )
            {
                AEU.AEFunctions.SnapToAELayer( this.getBall, "BALL_FLASH__POS", this.changeBall );
            }

            // At the BALL_CHANGE marker both players are rebuilt in the new colour, the count is
            // set without animation and a selection sound plays.
            this.changeBall.CompositionMarker += ( object sender, AE.IComposition comp, AE.Marker marker ) =>
            {
                if ( marker.comment == "BALL_CHANGE" )
                {
                    this.resetBallAuth( this.bsePriority, dani );
                    this.SetGetBall( num );
                    SoundManager.requestSystemSE( SoundDefines.SYS_SE_SELECT_OK, SoundManager.SourceCategory.SE_2D );
                }
            };
        }
        // パーツ切り替えキャンセル
        public void CancelChange( DaniData dani, int num )
        {
            if ( this.changeBall != null )
            {
                AEU.AEItemCreator.DestroyAEPlayer( changeBall );
                this.changeBall = null;
            }
            // Rebuilding without the flash gives the same end state as the marker handler, without
            // its sound.
            this.resetBallAuth( this.bsePriority, dani );
            this.SetGetBall( num );
        }

        // Actionパーツをキャンセルした状態で数をセットする
        public void SetGetBall( int num )
        {
            this.Num = num;

            // addBall is only used for action animations, so it is hidden whenever a count is set
            // directly.
            this.addBall.videoActive = false;

            // For zero getBall is hidden and the method returns before the queue is cleared below.
            if ( num == 0 )
            {
                this.getBall.videoActive = false;
                return;
            }
            else if ( num > 0 )
            {
                // A positive count shows the BALL layer alone; a negative one adds the BATSU layer
                // on top of it.
                this.setBallStatsu( this.getBall, BallStatus.StopPlus );
            }
            else if ( num < 0 )
            {
                this.setBallStatsu( this.getBall, BallStatus.StopMinus );
            }

            this.setTextLayer( this.getBall, num );

            // Any pending queued action is dropped, so only the count set here remains.
            this.requestParams.Clear();
        }

        // Actionパーツ
        // 宣言一の増減
        public void AddGetBall( float delay = 0f )
        {
            // Queued actions run in Update after their delay; AddGetBall raises the count by one
            // and SubGetBall lowers it.
            this.requestParams.Add( new ReqParam( ActType.AddAdd, delay ) );
        }
        public void SubGetBall( float delay = 0f )
        {
            this.requestParams.Add( new ReqParam( ActType.AddSub, delay ) );
        }
        // 責任払い
        public void SetSekibanAdd( float delay = 0f )
        {
            // These step the count one toward zero: SetSekibanAdd from positive, SetSekibanSub
            // from negative.
            this.requestParams.Add( new ReqParam( ActType.SetSekibanAdd, delay ) );
        }
        public void SetSekibanSub( float delay = 0f )
        {
            this.requestParams.Add( new ReqParam( ActType.SetSekibanSub, delay ) );
        }

        public void CancelGetBall()
        {
            if ( this.getBall != null )
            {
                AEU.AEItemCreator.DestroyAEPlayer( this.getBall );
                this.getBall = null;
            }
            if ( this.addBall != null )
            {
                AEU.AEItemCreator.DestroyAEPlayer( this.addBall );
                this.addBall = null;
            }
        }

        // 責任払いパーツを仕込む
        private AEU.AEPlayer prepareBallAuth( int priority, DaniClassColor color = DaniClassColor.BLUE )
        {
            AEU.FileManage.CompData compName = this.ballCompNames[color];
            var ballPlayer = AEU.AEItemCreator.CreateAEPlayar( compName, AEU.AEScreens.User );
            ballPlayer.priority = priority;
            ballPlayer.wrapMode = AEU.WrapMode.ClampForever;
            ballPlayer.endTime = stopFrame;

            ballPlayer.Stop();
            ballPlayer.videoActive = false;

            return ballPlayer;
        }

        // 責任払いパーツを削除して取り直す
        private void resetBallAuth( int priority, DaniData dani )
        {
            var color = DaniClassColor.BLUE;
            if ( dani != null ) color = DaniData.GetDaniClassColor( dani.daniLevel );

            this.fontInitFlag = false;
            if ( this.addBall != null )
            {
                AEU.AEItemCreator.DestroyAEPlayer( this.addBall );
                this.addBall = null;
            }
            if ( this.getBall != null )
            {
                AEU.AEItemCreator.DestroyAEPlayer( this.getBall );
                this.getBall = null;
            }

            // getBall is given one priority step above addBall.
            this.getBall = this.prepareBallAuth( priority + (int) Priority.GetBall, color );
            this.addBall = this.prepareBallAuth( priority + (int) Priority.AddBall, color );
        }

        // 責任払いパーツのアクション
        private void setBallStatsu( AEU.AEPlayer player, BallStatus action )
        {
            // Picks the layer for the state, shows it, then restarts the player from time zero, so
            // each call replays the animation from its start.
            if ( player == null ) return;

            var layer = "";
            var layer2 = "";
            switch ( action )
            {
            case BallStatus.StopPlus:
                layer = "BALL";
                break;
            case BallStatus.StopMinus:
                layer = "BALL";
                layer2 = "BATSU";
                break;
            case BallStatus.Appear:
                layer = "APP";
                break;
            case BallStatus.AddFlow:
                layer = "DST";
                break;
            case BallStatus.SubLost:
                layer = "BRK";
                break;
            default:
                break;
            }
            // Each state shows its own layer; StopMinus also shows the BATSU layer, passed with
            // erase_other false so that the BALL layer stays shown under it.
            if ( layer != string.Empty )
            {
                AEU.AEFunctions.SetVisibleLayer( player.composition, layer, true );
            }
            if ( layer2 != string.Empty )
            {
                AEU.AEFunctions.SetVisibleLayer( player.composition, layer2, false );
            }

            player.videoActive = true;
            player.Seek( 0f );
            player.Play();
        }

        // Update
        private int ballAction( ActType action, int nowNum )
        {
            // Applies one action and returns the new count. Example: from 0, AddAdd shows getBall
            // appearing and returns 1; a second AddAdd plays the appear on addBall instead and
            // returns 2.
            switch ( action )
            {
            case ActType.AddAdd:
                if ( nowNum == 0 )
                {
                    this.setBallStatsu( this.getBall, BallStatus.Appear );
                }
                else
                {
                    this.setBallStatsu( this.addBall, BallStatus.Appear );
                }
                this.requestFlowSe();
                nowNum++;
                break;

            case ActType.AddSub:
                // Each subtraction shows the crossed-out ball on getBall; from 0 this returns -1
                // and the text becomes "-1".
                this.setBallStatsu( this.getBall, BallStatus.StopMinus );
                this.requestFlowSe();
                nowNum--;
                break;

            case ActType.SetSekibanAdd:
                // At 1 the last ball flows away on getBall; above that addBall plays the flow.
                // Unlike the other actions this one plays no sound.
                if ( nowNum == 1 )
                {
                    this.setBallStatsu( this.getBall, BallStatus.AddFlow );
                }
                else
                {
                    this.setBallStatsu( this.addBall, BallStatus.AddFlow );
                }
                nowNum--;
                break;

            case ActType.SetSekibanSub:
                // At -1 getBall plays the loss; below that addBall does, and the count moves back
                // up by one.
                if ( nowNum == -1 )
                {
                    this.setBallStatsu( this.getBall, BallStatus.SubLost );
                }
                else
                {
                    this.setBallStatsu( this.addBall, BallStatus.SubLost );
                }
                SoundManager.requestSceneSE( SoundDefines.RESUTL_SE_SEKIBAN_MES_GET2, SoundManager.SourceCategory.SE_2D );
                nowNum++;
                break;

            default:
                break;
            }
            return nowNum;
        }

        /// <summary>
        /// The delay is passed to the sound request; every call here leaves it at zero.
        /// </summary>
        private void requestFlowSe( float delay = 0f )
        {
            SoundManager.requestSceneSE( SoundDefines.RESUTL_SE_SEKIBAN_BALL_FLOW, SoundManager.SourceCategory.SE_2D, false, delay );
        }

        /// <summary>
        /// Chooses the plus or minus score font from the sign, with zero counting as plus.
        /// </summary>
        private void setBitmapFont( AEU.AEPlayer player, int num )
        {
            AEU.AEFunctions.SetVisibleLayer( player.composition, "BALL_COUNT", false );
            var footage = player.FindTextLayerByPath( "BALL_COUNT/COUNT__TEXT" );
            if ( footage != null )
            {
                if ( num >= 0 ) footage.BitmapFont = BitmapFont.SCORE_PLUS;
                else                footage.BitmapFont = BitmapFont.SCORE_MINUS;
            }
        }

        private void setTextLayer( AEU.AEPlayer player, int num )
        {
            // For zero the text is left as it was, since SetGetBall hides getBall instead.
            if ( num == 0 ) return;

            AEU.AEFunctions.SetVisibleLayer( player.composition, "BALL_COUNT", false );
            var footage = player.FindTextLayerByPath( "BALL_COUNT/COUNT__TEXT" );
            // The font is chosen only by the first count after a rebuild: a text first set at +1
            // keeps the plus font even when a later update shows -1, until resetBallAuth clears
            // the flag.
            if ( !this.fontInitFlag )
            {
                setBitmapFont( player, num );
                this.fontInitFlag = true;
            }

            var str = string.Empty;
            // Positive counts get a leading plus, as in "+3"; negative counts keep the minus from
            // ToString, as in "-2".
            if ( num > 0 )
            {
                str = "+" + num.ToString();
            }
            else if ( num < 0 )
            {
                str = num.ToString();
            }

            footage.Text = str;
        }
    }
}
