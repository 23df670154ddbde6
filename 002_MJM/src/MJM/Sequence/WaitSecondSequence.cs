/*
 * A sequence that finishes a given number of seconds after entry. OnEntry starts a WaitForSeconds
 * coroutine on the manager, and the coroutine sets isFinish when the wait ends. CreateNextSequence
 * is left to subclasses.
 */
using UnityEngine;
using System.Collections;

namespace MJM.Sequence
{
    /// <summary>
    /// 待機シーケンス
    /// </summary>
    /// <remarks>
    /// 生成主に制御を渡してしまうので、このシーケンスから戻ってくるときはIsFinishが誤爆する。
    /// 次に行うシーケンスを修飾してうまく使う。
    /// </remarks>    
    /// <typeparam name="T">生成主のシーケンスマネージャーの型。</typeparam>
    public abstract class WaitSecondSequence<T> : SequenceBase<T> where T : SequenceManager<T> {
        private float waitSec;
        private bool isFinish;

        public WaitSecondSequence(float sec, T parent)
            : base(parent) {
            this.waitSec = sec;
        }
        public override void OnEntry(){
            base.OnEntry();
            // The wait belongs to the manager, so if the manager's coroutines stop, isFinish never
            // becomes true.
            this.parent.StartCoroutine(WaitSec());
        }
        public override bool IsFinish() {
            return this.isFinish;
        }
        private IEnumerator WaitSec(){
            // WaitForSeconds counts scaled game time, so a time scale of zero holds the sequence
            // here.
            yield return new WaitForSeconds(this.waitSec);
            this.isFinish = true;
        }
    }
}
