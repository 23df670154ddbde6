/*
 * Runs the KouHaipai presentation by building the spark, the tile row and a step-up sound player
 * for the given shanten. PlayEffect starts both animations plus a CoroutineBeh coroutine that
 * waits until neither is playing, then stops them and calls the callback with isCancel false.
 * Disposing during a running play stops everything and calls the callback with isCancel true.
 * After disposal, PlayEffect and RequestStepUpSE only log errors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DraveBex;
using MJM;
using Config;
using Sound;

using Game.Console.Impl;
using Game.Console.Impl.Effect;
using Game.Console.Impl.Sound;

namespace Game.Console
{
	public class KouHaipaiEffect:IDisposable
	{
        /// <summary>
        /// These integer values double as column indices into RatioSetting's table, so they must
        /// stay 0 to 3 in this order.
        /// </summary>
        public enum KouHaipaiCondition : int
        {
            Tenpai = 0,

            Shanten_1 = 1,

            Shanten_2 = 2,

            Other = 3,
        }

        public delegate void OnFinishedEffect(bool isCancel);

        private OnFinishedEffect _onFinished = null;

        /// <summary>
        /// Non-null only while a play is being watched; it gates both starting a new watcher and
        /// running the end handling.
        /// </summary>
        IEnumerator _effFinishCheckTask = null;

        Spack _effSpack = null;

        GoodPaiSet _effGoodPaiSet = null;

        StepUpSEPlayer _stepUpSEPlayer = null;

        public KouHaipaiEffect(int shanten)
        {
            this.isDisposed = false;

            this._effSpack = new Spack();
            this._effGoodPaiSet = new GoodPaiSet();
            this._stepUpSEPlayer = new StepUpSEPlayer(shanten);
        }

        public bool isDisposed { get; private set; }

        public static bool CheckKouHaipaiRatio(int shanten)
        {
            return RatioSetting.CheckKouHaipaiRatio(shanten);
        }

        public void Dispose()
        {
            if(!this.isDisposed){
                // Ends any running play as cancelled, so a pending callback fires once with true
                // before the effects are released.
                this.EndTask_CheckFinishEffect(true);

                if (this._effSpack != null){
                    this._effSpack.Dispose();
                    this._effSpack = null;
                }
                if(this._effGoodPaiSet != null){
                    this._effGoodPaiSet.Dispose();
                    this._effGoodPaiSet = null;
                }
                this._stepUpSEPlayer = null;

                this.isDisposed = true;
            }
        }

        public void PlayEffect(OnFinishedEffect onFinished = null){
            if (this.isDisposed){
                LogWriter.WriteLogError("KouHaipaiEffect is disposed");
                return;
            }
            if(this._effSpack == null || this._effGoodPaiSet == null){
                LogWriter.WriteLogError("effect is null");
                return;
            }

            // A second call while playing replaces the callback, and the earlier callback is never
            // called. The existing watcher keeps running rather than a second one being started.
            this._onFinished = onFinished;

            this._effSpack.Play();
            this._effGoodPaiSet.Play();

            //  アニメーション終了確認タスク開始
            this.StartTask_CheckFinishEffect();

            LogWriter.WriteLog("好配牌演出　再生");
        }

        public void RequestStepUpSE()
        {
            if (this.isDisposed){
                LogWriter.WriteLogError("KouHaipaiEffect is disposed");
                return;
            }
            if (this._stepUpSEPlayer == null){
                LogWriter.WriteLogError("STEP_UP se player is null");
                return;
            }

            this._stepUpSEPlayer.Request();
        }

        private IEnumerator CheckFinishEffect()
        {
            //  Sparkの再生が終了するまで待機
            while (this._effSpack.isPlaying || this._effGoodPaiSet.isPlaying)
            {
                // Polls at the end of each frame until the spark and every tile part have stopped.
                yield return new WaitForEndOfFrame();
            }

            this.EndTask_CheckFinishEffect(false);

            yield break;
        }

        private void StartTask_CheckFinishEffect()
        {
            if (this._effFinishCheckTask == null)
            {
                this._effFinishCheckTask = this.CheckFinishEffect();

                CoroutineBeh.StartCoroutine(this._effFinishCheckTask);   // アニメーション終了確認タスク開始
            }
        }

        private void EndTask_CheckFinishEffect(bool isCancel)
        {
            // Does nothing when no play is being watched, so the callback runs at most once per
            // play.
            if (this._effFinishCheckTask != null)
            {
                CoroutineBeh.StopCoroutine(this._effFinishCheckTask);      // アニメーション終了確認タスク終了
                this._effFinishCheckTask = null;

                //  全てのエフェクトを停止
                if (this._effSpack != null)
                {
                    this._effSpack.Stop();
                }
                if (this._effGoodPaiSet != null)
                {
                    this._effGoodPaiSet.Stop();
                }

                //  コールバック呼出し
                if (this._onFinished != null)
                {
                    // The field is cleared before the call, so a callback that re-enters this
                    // object cannot fire it again.
                    OnFinishedEffect onFinished = this._onFinished;
                    this._onFinished = null;
                    onFinished(isCancel);
                }

                LogWriter.WriteLog("好配牌演出　再生終了");
            }
        }
	}
}
