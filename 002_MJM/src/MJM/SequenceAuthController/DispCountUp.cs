/*
 * Steps a displayed integer from a start value to an end value. An Init overload computes a signed
 * step and calls StartCountUp. The caller then calls CountUp every frame; each call applies as
 * many steps as the time since the last call allows, stops exactly on the end value, and returns
 * whether the number changed. EndCountUp jumps straight to the end value. Steps are spaced
 * CountFrame/30 seconds apart, so the default of 1 gives 30 steps per second.
 */
using UnityEngine;

namespace MJM.SequenceAuthController
{
    /// <summary>
    /// クレジットのカウントアップ表示用の共通クラス。
    /// </summary>
    public class DispCountUp
    {
        /// <summary>
        /// 現在のカウントを取得。
        /// </summary>
        public int Num { get; private set; }

        /// <summary>
        /// 1処理の加算値を取得・設定。
        /// </summary>
        public int AddNum { get; set; }

        /// <summary>
        /// 再描画が必要かどうかを取得。
        /// </summary>
        public bool CountReflesh { get; private set; }

        /// <summary>
        /// 終了したかどうかを取得。
        /// </summary>
        public bool IsFinish { get; private set; }

        /// <summary>
        /// 1処理あたりのフレーム数を取得・設定。
        /// </summary>
        public float CountFrame { get; set; }

        private int beforeNum;
        private int afterNum;
        /// <summary>
        /// A value of -1 means no step has been applied yet; the first CountUp applies one step and
        /// anchors the schedule at the current time.
        /// </summary>
        private float nextCountTime = -1.0f;


        public DispCountUp()
        {
            Num = 0;
            AddNum = 0;
            CountFrame = 1F;
            CountReflesh = false;
            IsFinish = false;
        }

        /// <summary>
        /// カウントアップ開始の初期化処理
        /// </summary>
        /// <param name="beforeNum">開始値</param>
        /// <param name="afterNum">終了値</param>
        /// <param name="countTime">カウントアップ時間</param>
        public void InitCountUp(int beforeNum, int afterNum, float countTime, int addNumMin)
        {
            this.beforeNum = beforeNum;
            this.afterNum = afterNum;

            int sub = this.afterNum - this.beforeNum;
            if (sub == 0)
            {
                this.AddNum = 0;
            }
            else
            {
                // The step is sized for about countTime seconds at 30 steps per second. For
                // example, 0 to 1000 over 2 seconds gives 1000/60 ≈ 16.7, rounded to 17. For 0 to
                // 10 over 2 seconds the result rounds to 0, and addNumMin then raises it.
                this.AddNum = (int)Mathf.Round(Mathf.Abs(sub) / (countTime * 30));
                // 0だとカウントアップしないため最低値をセットしておく
                if (this.AddNum < addNumMin)
                {
                    this.AddNum = addNumMin;
                }
                // 減算の場合は-に変換する
                if (sub < 0)
                {
                    // For example, 1000 down to 0 over 2 seconds gives a step of -17.
                    this.AddNum *= -1;
                }
            }
            this.StartCountUp();
        }

        /// <summary>
        /// カウントアップ開始の初期化処理
        /// </summary>
        /// <param name="beforeNum">開始値</param>
        /// <param name="afterNum">終了値</param>
        /// <param name="addNum">1処理の加算値</param>
        public void InitCountUp(int beforeNum, int afterNum, int addNum)
        {
            this.beforeNum = beforeNum;
            this.afterNum = afterNum;

            int sub = this.afterNum - this.beforeNum;
            // addNum is treated as a size; the direction comes from the values, so 50 to 20 with
            // addNum 5 gives -5.
            if (sub > 0)
            {
                this.AddNum = addNum;
            }
            else if (sub < 0)
            {
                this.AddNum = -addNum;
            } 
            else
            {
                this.AddNum = 0;
            }

            this.StartCountUp();
        }

        /// <summary>
        /// カウントアップ開始。
        /// </summary>
        public void StartCountUp()
        {
            // Also used to restart a count without recomputing the step; the first CountUp
            // afterwards steps at once.
            this.Num = this.beforeNum;
            this.CountReflesh = true;
            this.nextCountTime = -1.0f;
        }

        /// <summary>
        /// カウントアップ終了。
        /// </summary>
        public void EndCountUp()
        {
            this.Num = this.afterNum;
            this.AddNum = 0;
            CountReflesh = true;
        }

        /// <summary>
        /// カウントアップ。
        /// </summary>
        public bool CountUp()
        {
            this.IsFinish = false;
            // Both flags are reset on every call, so CountReflesh reports only changes made by
            // this call.
            this.CountReflesh = false;

            // カウントアップ値が0なら終了。
            if (this.AddNum == 0)
            {
                this.IsFinish = true;
                // With a zero step Num is left as it is, and this returns false.
                return this.CountReflesh;
            }

            float currTime = Time.time;
            // This is the catch-up loop. The first call applies exactly one step. After that, with
            // CountFrame 1, a gap of 0.1 s between calls applies about three steps, and two calls
            // in the same frame apply none.
            while (this.nextCountTime < currTime)
            {
                // 終了条件のチェック。
                bool isFinish = false;
                if (this.AddNum > 0)
                {
                    // For example, Num 990, step 17 and end 1000: 1007 would pass the end, so Num
                    // becomes exactly 1000 and the count finishes.
                    isFinish = this.afterNum <= this.Num + this.AddNum;
                }
                else if (this.AddNum < 0)
                {
                    isFinish = this.afterNum >= this.Num + this.AddNum;
                }
                if (isFinish)
                {
                    this.Num = this.afterNum;
                    this.AddNum = 0;
                    this.IsFinish = true;
                }
                else
                {
                    this.Num += this.AddNum;
                }
                this.CountReflesh = true;

                if (this.nextCountTime < 0.0f)
                {
                    this.nextCountTime = currTime;
                }
                else
                {
                    // Advancing from the previous slot rather than from the current time keeps the
                    // average rate steady when frames run late.
                    this.nextCountTime += this.CountFrame / 30.0f;
                }
            }

            return this.CountReflesh;
        }
    }
}
