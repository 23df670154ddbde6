/*
 * Plays the treasure-chance box animation in two forms. Both factories go through the private
 * constructor, which creates a paused window player and a paused box player one priority above it.
 * The constructor snaps the box onto the window's BOX__POS layer and limits it to the span of a
 * named marker: APP for the opening, DST for the result. CreateOpening starts the box after a
 * per-kind delay with a per-kind sound; CreateResult, when a reward is given, adds a looping
 * effect and chains a TreasureBoxDisp onto the end of the box animation. IsDone reads a completion
 * test installed by these steps, and Dispose releases every player.
 */
using AEU = DraveBex;
namespace MJM.Event.TreasureChance
{
    using MJM.Item;
    using MJM.Item.Treasure.TreasureBoxDisp;
    using Matching;
    using UnityEngine;
    using System.Collections;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// 演出表示
    /// </summary>
    internal class TreasureChanceDisplay : IDisposable
    {
        #region private

        private DraveBex.AEPlayer window;
        private DraveBex.AEPlayer winEffect;
        private DraveBex.AEPlayer box;
        private TreasureBoxDisp boxEffect;
        
        #endregion
        /// <summary>
        /// The constructor indexes this table directly, so a kind missing from it throws
        /// KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<TreasureBoxKind, DraveBex.FileManage.CompData> compDataList = new Dictionary<TreasureBoxKind, DraveBex.FileManage.CompData>()
        {
            { TreasureBoxKind.Wood, DraveBex.FileSets.GAME.TREASURE.CompList.BOX_WOOD },
            { TreasureBoxKind.Silver, DraveBex.FileSets.GAME.TREASURE.CompList.BOX_SILVER },
            { TreasureBoxKind.Gold, DraveBex.FileSets.GAME.TREASURE.CompList.BOX_GOLD },
            { TreasureBoxKind.Special, DraveBex.FileSets.GAME.TREASURE.CompList.BOX_NIJI }
        };
        /// <summary>
        /// 抽選までの秒数
        /// </summary>
        private static readonly Dictionary<TreasureBoxKind, Func<float>> lotteryDelaySec =
            new Dictionary<TreasureBoxKind, Func<float>>()
        {
            { TreasureBoxKind.Wood, () => 0.5f },
            { TreasureBoxKind.Silver, () => 0.5f },
            { TreasureBoxKind.Gold, () => UnityEngine.Random.Range( 0, 100 ) < 50 ? 0.5f : 2f },
            { TreasureBoxKind.Special, () => UnityEngine.Random.Range( 0, 100 ) < 50 ? 0.5f : 2f }
        };
        /// <summary>
        /// 宝箱kindに対して、宝箱抽選のSE
        /// </summary>
        private static readonly Dictionary<TreasureBoxKind, string> treasureSEList =
            new Dictionary<TreasureBoxKind, string>()
        {
            { TreasureBoxKind.Wood, Sound.SoundDefines.SYS_SE_CMN_STOP },
            { TreasureBoxKind.Silver, Sound.SoundDefines.SYS_SE_CMN_STOP },
            { TreasureBoxKind.Gold, Sound.SoundDefines.SYS_SE_EFFECT_PIKI },
            { TreasureBoxKind.Special, Sound.SoundDefines.SYS_SE_EFFECT_PIKI }
        };

        /// <summary>
        /// 完了条件
        /// </summary>
        private Func<bool> isDone = null;

        #region プロパティ

        /// <summary>
        /// 演出が終了しているか
        /// </summary>
        public bool IsDone
        {
            get
            {
                // False until a completion test has been installed, so an opening whose delay has
                // not yet elapsed is never reported done.
                return isDone == null ? false : isDone();
            }
        }

        #endregion

        #region 生成・破棄

        private TreasureChanceDisplay( TreasureBoxKind kind, string startMarkerName, int priority )
        {
            this.window = DraveBex.AEItemCreator.CreateAEPlayar
                ( DraveBex.FileSets.GAME.TREASURE.CompList.TRC_BASE, DraveBex.AEScreens.User );
            this.window.wrapMode = AEU.WrapMode.ClampForever;
            this.window.priority = priority;
            this.window.Pause();
            // The window's own EFF_1ST layer is hidden; CreateResult places a separate player at
            // that layer's position instead.
            DraveBex.AEFunctions.FindLayer(
                this.window, "EFF_1ST" ).videoActive = false;
            this.box = DraveBex.AEItemCreator.CreateAEPlayar( compDataList[ kind ], DraveBex.AEScreens.User );
            this.box.wrapMode = AEU.WrapMode.ClampForever;
            this.box.priority = priority + 1;
            // 位置を調整
            DraveBex.AEFunctions.SnapToAELayer( window, "BOX__POS", box );
            this.box.Pause();
            // Playback is limited to the span from the marker's time to its time plus its
            // duration, and currentTime is moved to the start so the box begins there.
            AE.Marker piki = this.box.composition.FindMarkerByComment( ( startMarkerName ) );
            this.box.startTime = this.box.currentTime = piki.time;
            this.box.endTime = piki.time + piki.duration;
        }

        /// <summary>
        /// 引き直しの演出
        /// </summary>
        public static TreasureChanceDisplay CreateOpening( TreasureBoxKind kind, MatchingAEManager.Priority priority )
        {
            TreasureChanceDisplay disp = new TreasureChanceDisplay( kind, "APP", ( int ) priority );
            // The delay is drawn once, here. The closure checks box because Dispose may have
            // released it before the delay ends.
            CoroutineBeh.StartCoroutine( delay( lotteryDelaySec[ kind ].Invoke(), () =>
                {
                    if ( disp.box != null )
                    {
                        // 宝箱演出再生
                        disp.box.Play();
                        // 宝箱演出SE再生
                        SoundManager.requestSystemSE( treasureSEList[ kind ] );
                        // 宝箱演出の終了を待つ
                        disp.isDone = () => disp.box.playState != AEU.PlayState.Playing;
                    }
                } ) );

            return disp;
        }
        
        /// <summary>
        /// 結果を示す演出を作成
        /// </summary>
        /// <param name="kind"></param>
        /// <param name="reward"></param>
        /// <param name="priority"></param>
        /// <returns></returns>
        public static TreasureChanceDisplay CreateResult( TreasureBoxKind kind, RewardData reward, int priority )
        {
            TreasureChanceDisplay disp = new TreasureChanceDisplay( kind, "DST", priority );

            if (reward != null)
            {
                // The win effect loops two priorities above the window, on the EFF_1ST layer
                // position hidden in the constructor.
                disp.winEffect = DraveBex.AEItemCreator.CreateAEPlayar("EFF_1ST",DraveBex.FileSets.GAME.TREASURE.FileSet,DraveBex.AEScreens.User);
                disp.winEffect.wrapMode = AEU.WrapMode.Loop;
                disp.winEffect.priority = priority + 2;
                disp.winEffect.videoActive = true;
                DraveBex.AEFunctions.SnapToAELayer(disp.window, disp.window.composition.FindLayerByName("EFF_1ST"), disp.winEffect);
                disp.winEffect.Play();
                // 箱演出が終わったら
                disp.box.PlayEnd += ( sender ) =>
                {
                    // 宝箱OPを詳細表示
                    disp.boxEffect = new TreasureBoxDisp( kind, reward.Treasure, priority + 2, true, reward.Location.LocationType );
                    // IsDone stays false until the box fires PlayEnd and the detailed box display
                    // then reports that it has ended.
                    disp.isDone = () => disp.boxEffect.IsDispEnd();
                };
            }
            else
            {
                // IsDoneにすぐ入るように
                disp.isDone = () => true;
            }

            return disp;
        }

        /// <summary>
        /// Acts only on a result display that has a reward. It plays the box once through its DST
        /// span, so that the PlayEnd handler can start the detailed display, and it stops and hides
        /// the win effect. The expected order is CreateResult, then this, then polling IsDone.
        /// </summary>
        public void PlayReceiveRewardEffect()
        {
            if (this.winEffect != null)
            {
                this.box.wrapMode = AEU.WrapMode.Once;
                this.box.Play();
                this.winEffect.Stop();
                this.winEffect.videoActive = false;
            }
        }

        /// <summary>
        /// 解放
        /// </summary>
        public void Dispose()
        {
            // The detailed display is released first, then the players; each field is set to null,
            // so a second Dispose does nothing.
            if ( boxEffect != null )
            {
                boxEffect.Dispose();
                boxEffect = null;
            }

            if ( box != null )
            {
                box.Dispose();
                box = null;
            }

            if ( winEffect != null )
            {
                winEffect.Dispose();
                winEffect = null;
            }
            if (window != null)
            {
                window.Dispose();
                window = null;
            }
        }

        #endregion

        #region public

        /// <summary>
        /// 即時完了
        /// </summary>
        public void Skip()
        {
            // Only the detailed box display can be skipped; before PlayEnd has created it, this
            // does nothing.
            if (boxEffect != null)
            {
                boxEffect.Skip();
            }
        }

        #endregion

        #region コルーチン

        /// <summary>
        /// Runs action after sec seconds of scaled game time on the CoroutineBeh coroutine host.
        /// </summary>
        private static IEnumerator delay( float sec, Action action )
        {
            yield return new WaitForSeconds( sec );
            action.Invoke();
        }

        #endregion
    }
}
