/*
 * Plays the rewards from a DaniBonusData one after another as a chain of steps run by the sequence
 * manager. The constructor flattens every reward into a queue. A decide step peeks at the next
 * entry and picks a telop step for the first reward or when the reward type changes, or goes
 * straight to a reward step when the type repeats. The telop step waits for the telop's START
 * marker, and the reward step dequeues one entry and waits until its display or a rest timer ends.
 * Both lead back to the decide step until the queue is empty, and then the end step disposes
 * whatever effects remain.
 */
using System.Collections;
using System.Collections.Generic;
using MJM.SequenceAuthController;
using Result.ResultDaniBonus;
using Result.ResultDaniBonus.Effect;

namespace Result
{
    /// <summary>
    /// 段位ボーナス演出クラス
    /// </summary>
    public class DaniBonsuEffectDisp : SequenceAuthController
    {
        // シーケンス
        private enum DaniBonusSequence
        {
            /// <summary>
            /// Each Entry method stores one of these values in sequence, and onSkip reads it back
            /// to decide what a skip does.
            /// </summary>
            DECIDE_NEXT_EFFECT = 1,
            SHOW_TELOP,
            SHOW_REWARD,
            END_SEQUENCE,
        }
        
        /// <summary>
        /// 定数
        /// </summary>
        // 透明報酬の待ち時間
        private const float WAIT_INVSIBLE_TBOX_SEC = 10.0f;

        // 演出インスタンス
        private TelopEffect _telopEffect = null;
        /// <summary>
        /// At most one telop and one reward effect exist at a time, because each Request method
        /// disposes the previous instance before creating a new one.
        /// </summary>
        private RewardEffect _rewardEffect = null;
        
        // 段位ボーナスのキュー
        private Queue<DaniBonusRewardData> _daniBonusRewardDataQuene = 
            new Queue<DaniBonusRewardData>();
        
        // 優先度
        private int _priority = 0;
        
        // 報酬ステータス
        private bool _startReward = false;
        /// <summary>
        /// Dani type of the reward most recently chosen in ExitNextEffectControl. It stays null
        /// until the first choice, which forces a telop before the first reward; while it is null,
        /// RequestTelop fails.
        /// </summary>
        private DaniBonusDefines.DaniType? _currentRewardDaniType = null;
        
        
        /// <summary>
        /// Pairs one reward with the bonus parameters it came from, so the decide step can read a
        /// queued reward's dani type through param.type.
        /// </summary>
        public class DaniBonusRewardData
        {
            // 報酬情報
            public readonly DaniBonusData.BonusParam param = null;
            public readonly DaniBonusData.Reward reward = null;
            
            public DaniBonusRewardData(DaniBonusData.BonusParam in_param, DaniBonusData.Reward in_reward)
            {
                param = in_param;
                reward = in_reward;
            }
        } 

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DaniBonsuEffectDisp(DaniBonusData in_daniBonusData, int in_priority, bool in_skipEnable) : base(in_skipEnable)
        {
            _priority = in_priority;
            
            // データを段位ボーナスのキューにいれる
            foreach (var daniBonus in in_daniBonusData.daniBonusList)
            {
                // Rewards keep list order, each paired with its bonus's param. For example, two
                // bonuses holding two rewards and one reward give three queue entries, and the
                // first two share one param.
                foreach (var reward in daniBonus.rewardList)
                {
                    _daniBonusRewardDataQuene.Enqueue(
                        new DaniBonusRewardData(daniBonus.bonusParam, reward)
                    );
                }
            }
        }

        public override void Dispose()
        {
            // Disposes both effects and empties the queue, so no further reward can be dequeued.
            base.Dispose();
            this.DisposeTelop();
            this.DisposeReward();
            _daniBonusRewardDataQuene.Clear();
        }

        public override void OnEntry()
        {
            base.OnEntry();
            
            // The first step is the decide step; its update returns true at once, and the choice
            // of telop, reward or end is made in ExitNextEffectControl.
            manager.SetNext(
                this.EntryNextEffectControl,
                this.UpdateNextEffectControl,
                this.ExitNextEffectControl
            );
        }

        public override void OnUpdate()
        {
            base.onUpdateSequenceManager();
        }

        protected override void onSkip(System.Object sender)
        {
            // Skips are ignored once the sequence is finished or while the manager still waits for
            // its first update.
            if ( base.IsFinish || manager.Wait1stUpdate() )
            {
                return;
            }

            switch ((DaniBonusSequence)sequence)
            {
                case DaniBonusSequence.SHOW_TELOP:
                    if (_telopEffect == null)
                    {
                        return;
                    }
                    // Skipping the telop moves straight to the reward step without waiting for the
                    // START marker. The telop instance itself stays until the next RequestTelop,
                    // the end step or Dispose.
                    this.ExitDaniBonusTelop();
                    break;
                case DaniBonusSequence.SHOW_REWARD:
                    if (_rewardEffect == null)
                    {
                        return;
                    }
                    _rewardEffect.Skip();
                    // Setting endTime to -1 makes IsFinishedReward stop consulting the rest timer,
                    // so an invisible reward's wait is dropped and completion depends on the
                    // effect's isEnd alone.
                    manager.endTime = -1.0f;
                    break;
            }
        }

        protected override void debugDisp()
        {
                base.debugDisp();
        }


        /// <summary>
        /// 報酬が存在するか
        /// </summary>
        private bool ExistReward()
        {
            // Returns false both for a missing queue and for an empty one.
            return (_daniBonusRewardDataQuene != null) ? (_daniBonusRewardDataQuene.Count > 0) : false;
        }

        /// <summary>
        /// 報酬を見終わったか
        /// </summary>
        private bool IsFinishedReward()
        {
            if (_rewardEffect == null)
            {
                return true;
            }
            
            // A rest timer started by RequestReward for an invisible reward takes precedence over
            // the effect's own end flag; an endTime of -1 is treated as no timer.
            if (manager.endTime != -1.0f)
            {
                return manager.IsFinishRestTime();
            }
            
            return _rewardEffect.isEnd;
        }

        /// <summary>
        /// 次のタイプを確定させる
        /// </summary>
        /// <returns></returns>
        private DaniBonusDefines.DaniType? NextRewardDaniType()
        {
            if (!this.ExistReward())
            {
                return null;
            }

            // Only peeks; the entry stays queued until RequestReward dequeues it in the reward
            // step.
            var reward = _daniBonusRewardDataQuene.Peek();
            return reward.param.type;
        }
        
        private DaniBonusDefines.RewardType GetRewardTypeByDaniType(DaniBonusDefines.DaniType in_daniType)
        {
            switch (in_daniType)
            {
                // W1DAN maps to its own reward type, while 3MA, 4MA and any other value share
                // DANI_BONUS, so moving between 3MA and 4MA rewards shows no new telop.
                case DaniBonusDefines.DaniType.DANI_W1DAN:
                    return DaniBonusDefines.RewardType.W1DAN_BONUS;
                case DaniBonusDefines.DaniType.DANI_3MA:
                case DaniBonusDefines.DaniType.DANI_4MA:
                default:
                    return DaniBonusDefines.RewardType.DANI_BONUS;
            }
        }

        private bool RequestTelop()
        {
            if (_currentRewardDaniType == null)
            {
                return false;
            }

            this.DisposeTelop();
            
            var rawwardType = this.GetRewardTypeByDaniType(_currentRewardDaniType.Value);
            // The telop is chosen by reward type, not dani type, and reports its START marker back
            // through OnTelopEvent.
            _telopEffect = new TelopEffect(rawwardType, _priority, this.OnTelopEvent);
            return true;
        }

        private void DisposeTelop()
        {
            if (_telopEffect == null)
            {
                return;
            }
            
            _telopEffect.Dispose();
            _telopEffect = null;
        }

        private void OnTelopEvent(TelopEffect.TelopEventType in_eventType)
        {
            switch (in_eventType)
            {
                case TelopEffect.TelopEventType.StartRewardEffect:
                    // Lets UpdateDaniBonusTelop return true, which ends the telop step.
                    _startReward = true;
                    break;
            }
        }
        
        private bool RequestReward()
        {
            if (!this.ExistReward())
            {
                return false;
            }
            
            this.DisposeReward();

            // Dequeuing here is what advances the queue; ExitNextEffectControl only peeks at it.
            var rewardData = _daniBonusRewardDataQuene.Dequeue();

            // 透明報酬なら10秒たったら終わる
            if (!rewardData.reward.showTreasureBox)
            {
                // A reward without a visible treasure box gets a fixed rest timer of
                // WAIT_INVSIBLE_TBOX_SEC, which IsFinishedReward then checks instead of the
                // effect.
                manager.StartRestTime(WAIT_INVSIBLE_TBOX_SEC);
            }
            
            // Created with a priority value one higher than the telop's and with auto end set to
            // true.
            _rewardEffect = new RewardEffect(rewardData.reward, _priority + 1, true);
            return true;
        }

        private void DisposeReward()
        {
            if (_rewardEffect == null)
            {
                return;
            }
            
            _rewardEffect.Dispose();
            _rewardEffect = null;
        }
        
        private void EntryNextEffectControl()
        {
            sequence = (int)DaniBonusSequence.DECIDE_NEXT_EFFECT;
        }
        
        private bool UpdateNextEffectControl()
        {
            return true;
        }
        
        private bool ExitNextEffectControl()
        {
            // 次のタイプ確定
            var nextDaniType = this.NextRewardDaniType();
            
            // 報酬を全部見終わった
            if (nextDaniType == null)
            {
                // エンドシーケンスに行く
                manager.SetNext(
                    this.EntryEndSequence,
                    this.UpdateEndSequence,
                    this.ExitEndSequence
                );
                
                // リターン
                return false;
            }
            else
            {
                // 今回の報酬が初回報酬だったら
                if (_currentRewardDaniType == null)
                {
                    // ダニボーナスのテロップ演出へ
                    manager.SetNext(
                        this.EntryDaniBonusTelop,
                        this.UpdateDaniBonusTelop,
                        this.ExitDaniBonusTelop
                    );
                }
                else
                {
                    // 前回と今回の報酬が一緒だったらリワード演出に、異なっていたらダニテロップに
                    var beforeRewardType = this.GetRewardTypeByDaniType(_currentRewardDaniType.Value);
                    // Example: after a 3MA reward, a queued 4MA reward maps to the same DANI_BONUS
                    // type and goes straight to the reward step, while a W1DAN reward maps to
                    // W1DAN_BONUS and gets a new telop first.
                    var currentRewardType = this.GetRewardTypeByDaniType(nextDaniType.Value);
                    if (beforeRewardType == currentRewardType)
                    {
                        manager.SetNext(
                            this.EntryDaniBonusReward,
                            this.UpdateDaniBonusReward,
                            this.ExitDaniBonusReward
                        );
                    }
                    else
                    {
                        manager.SetNext(
                            this.EntryDaniBonusTelop,
                            this.UpdateDaniBonusTelop,
                            this.ExitDaniBonusTelop
                        );
                    }
                }
            }
            
            // 現在の報酬更新
            _currentRewardDaniType = nextDaniType;
            // _currentRewardDaniType has just been replaced by the peeked type, so the next
            // decision compares against this reward. The end path returned earlier and leaves it
            // unchanged.
            return false;
        }
        
        private void EntryDaniBonusTelop()
        {
            sequence = (int)DaniBonusSequence.SHOW_TELOP;
            
            // Cleared before the telop is created, so a START flag left from an earlier telop
            // cannot end this step at once.
            _startReward = false;

            var success = this.RequestTelop();
            if (!success)
            {
                // With no current type there is no telop to show, so the step hands over to the
                // reward step straight away.
                this.ExitDaniBonusTelop();
            }
        }
        private bool UpdateDaniBonusTelop()
        {
            return _startReward;
        }
        private bool ExitDaniBonusTelop()
        {
            // A telop step is always followed by a reward step.
            manager.SetNext(
                EntryDaniBonusReward,
                UpdateDaniBonusReward,
                ExitDaniBonusReward
            );
            return false;
        }
        private void EntryDaniBonusReward()
        {
            sequence = (int)DaniBonusSequence.SHOW_REWARD;
            
            var success = this.RequestReward();
            if (!success)
            {
                // If the queue is already empty, no effect is created and control returns to the
                // decide step, which then moves on to the end step.
                this.ExitDaniBonusReward();
            }
        }
        private bool UpdateDaniBonusReward()
        {
            return this.IsFinishedReward();
        }
        private bool ExitDaniBonusReward()
        {
            // The reward effect is disposed as soon as its step ends, while the telop is left in
            // place.
            this.DisposeReward();
            
            manager.SetNext(
                this.EntryNextEffectControl,
                this.UpdateNextEffectControl,
                this.ExitNextEffectControl
            );
            return false;
        }

        private void EntryEndSequence()
        {
            sequence = (int)DaniBonusSequence.END_SEQUENCE;
            // Releases the telop kept from the last telop step along with any remaining reward.
            this.DisposeTelop();
            this.DisposeReward();
        }

        private bool UpdateEndSequence()
        {
            return true;
        }

        private bool ExitEndSequence()
        {
            return true;
        }
    }
} // namespace Result
