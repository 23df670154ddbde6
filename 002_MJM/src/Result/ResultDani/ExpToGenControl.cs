using UnityEngine;

namespace Result.ResultDani
{
	/// <summary>
	/// Converts the exp left at the change up into the upper dans into balls: each ball takes
	/// genToExpRatio exp out of the gauge. Start counts one ball; when it is taken IsPause is set
	/// until the next Start, and IsFinish once all balls are taken.
	/// </summary>
	public class ExpToGenControl
	{
		/// <summary>Seconds one ball's exp takes to drain from the gauge.</summary>
		private const float BallSec = 0.5f;

		private readonly int genToExpRatio;
		private readonly int genNum;
		private int convertedNum = 0;
		private float targetExp;
		private bool isCounting = false;

		public float Exp { get; private set; }
		public bool IsPause { get; private set; }
		public bool IsFinish { get; private set; }

		public ExpToGenControl(int startExp, int genToExpRatio, int genNum)
		{
			this.Exp = startExp;
			this.targetExp = startExp;
			this.genToExpRatio = genToExpRatio;
			this.genNum = genNum;
			this.IsPause = false;
			this.IsFinish = false;
		}

		/// <summary>
		/// Starts draining the next ball's exp.
		/// </summary>
		public void Start()
		{
			this.IsPause = false;
			if (this.convertedNum >= this.genNum)
			{
				this.isCounting = false;
				return;
			}
			this.targetExp = this.Exp - this.genToExpRatio;
			this.isCounting = true;
		}

		public void Update()
		{
			if (this.IsPause || this.IsFinish)
			{
				return;
			}
			if (!this.isCounting)
			{
				// Nothing left to drain: the last pause is also the finish.
				this.IsPause = true;
				this.IsFinish = true;
				return;
			}

			float step = this.genToExpRatio / BallSec * Time.deltaTime;
			this.Exp = Mathf.Max(this.Exp - step, this.targetExp);
			if (this.Exp <= this.targetExp)
			{
				this.Exp = this.targetExp;
				this.isCounting = false;
				this.convertedNum++;
				this.IsPause = true;
				this.IsFinish = this.convertedNum >= this.genNum;
			}
		}
	}
}
