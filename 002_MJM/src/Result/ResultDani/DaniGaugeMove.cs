using MJM;
using UnityEngine;

namespace Result.ResultDani
{
	/// <summary>
	/// Works out the dan gauge of one result, from the dan and exp before the match to those after
	/// it. The exp to add is poured into the gauge in segments: one per dan change (up to the
	/// promotion border or down to the demotion border, after which the new dan starts at 0) and a
	/// last one to the exp after the match. AddExp is the part not yet poured.
	/// </summary>
	public class DaniGaugeMove
	{
		/// <summary>Seconds one segment takes to count.</summary>
		private const float SegmentSec = 1.5f;
		/// <summary>Slowest count speed in exp per second, so short segments do not crawl.</summary>
		private const float MinCountSpeed = 30f;
		/// <summary>Seconds between two counter SE requests while counting.</summary>
		private const float SeInterval = 0.1f;

		public DaniData dani = new DaniData();
		public bool isUp = false;
		public bool isFinish = false;
		public DaniSkipStatus skipStatus = DaniSkipStatus.BEFORE;

		private DaniEvent daniEvent = null;
		private float restAddExp = 0f;
		private int restUpDown = 0;
		private float targetExp = 0f;
		private float countSpeed = MinCountSpeed;
		private float seTime = 0f;
		private bool isStarted = false;

		/// <summary>Exp shown in the gauge of the current dan.</summary>
		public float Exp { get; private set; }

		/// <summary>Exp still to be poured into the gauge.</summary>
		public int AddExp { get { return Mathf.RoundToInt(this.restAddExp); } }

		/// <summary>Set while counting when the counter SE is due; the caller clears it.</summary>
		public bool RequestSeFlag { get; set; }

		/// <summary>True when the count reached a border and the dan changes next.</summary>
		public bool IsUpDown { get; private set; }

		public void SetActData(DaniEvent daniEvent)
		{
			this.daniEvent = daniEvent;
			this.dani = new DaniData(daniEvent.beforeDani.daniLevel);
			this.Exp = daniEvent.beforeExp;
			this.restAddExp = daniEvent.addExp;
			this.restUpDown = (int)daniEvent.afterDani.daniLevel - (int)daniEvent.beforeDani.daniLevel;
			this.IsUpDown = false;
			this.isUp = false;
			this.isFinish = false;
			this.isStarted = false;
			this.RequestSeFlag = false;
			this.skipStatus = DaniSkipStatus.BEFORE;
		}

		/// <summary>
		/// Starts the next segment from the current dan and exp.
		/// </summary>
		public void StartCountUp()
		{
			this.isStarted = true;
			this.IsUpDown = false;
			this.isFinish = false;
			this.RequestSeFlag = false;
			this.seTime = 0f;

			if (this.restUpDown > 0)
			{
				this.targetExp = this.promotion(this.dani);
			}
			else if (this.restUpDown < 0)
			{
				this.targetExp = -this.demotion(this.dani);
			}
			else
			{
				this.targetExp = this.daniEvent.afterExp;
			}
			this.countSpeed = Mathf.Max(Mathf.Abs(this.targetExp - this.Exp) / SegmentSec, MinCountSpeed);
		}

		/// <summary>
		/// Moves the exp toward the end of the segment by one frame. Returns true when the shown
		/// values changed.
		/// </summary>
		public bool CountUp()
		{
			if (!this.isStarted || this.IsUpDown || this.isFinish)
			{
				return false;
			}

			float before = this.Exp;
			float step = this.countSpeed * Time.deltaTime;
			if (this.Exp < this.targetExp)
			{
				this.Exp = Mathf.Min(this.Exp + step, this.targetExp);
			}
			else if (this.Exp > this.targetExp)
			{
				this.Exp = Mathf.Max(this.Exp - step, this.targetExp);
			}
			this.pour(this.Exp - before);

			this.seTime += Time.deltaTime;
			if (this.seTime >= SeInterval)
			{
				this.seTime -= SeInterval;
				this.RequestSeFlag = true;
			}

			if (this.Exp == this.targetExp)
			{
				if (this.restUpDown != 0)
				{
					this.IsUpDown = true;
					this.isUp = this.restUpDown > 0;
				}
				else
				{
					this.isFinish = true;
					this.restAddExp = 0f;
				}
				return true;
			}
			return this.Exp != before;
		}

		/// <summary>
		/// Changes the dan at a reached border and starts the new dan at 0 exp. Returns 1 for a
		/// promotion, -1 for a demotion and 0 when no border was reached.
		/// </summary>
		public int DaniUpDown()
		{
			if (!this.IsUpDown)
			{
				return 0;
			}
			this.IsUpDown = false;
			this.Exp = 0f;
			if (this.isUp)
			{
				this.dani.DaniUp();
				this.restUpDown--;
				return 1;
			}
			this.dani.DaniDown();
			this.restUpDown++;
			return -1;
		}

		/// <summary>
		/// Keeps skipStatus in step with the count: BEFORE while a dan change other than the last
		/// is ahead, LAST_DANI_ACT from the last change on, LAST once the count is done.
		/// </summary>
		public void UpdateSkipStatus()
		{
			if (!this.isStarted || this.daniEvent == null)
			{
				return;
			}
			if (this.daniEvent.noChangeExp)
			{
				this.skipStatus = DaniSkipStatus.NO_CHANGE_EXP;
				return;
			}
			if (this.skipStatus >= DaniSkipStatus.LAST)
			{
				return;
			}
			if (this.isFinish)
			{
				this.skipStatus = DaniSkipStatus.LAST;
			}
			else if (this.restUpDown == 0)
			{
				this.skipStatus = DaniSkipStatus.LAST_DANI_ACT;
			}
			else
			{
				this.skipStatus = DaniSkipStatus.BEFORE;
			}
		}

		/// <summary>
		/// Skips ahead: to the border of the last dan change when one is still ahead, else to the
		/// result after the match, and from there to the end.
		/// </summary>
		public void SetActSkip()
		{
			if (!this.isStarted || this.daniEvent == null)
			{
				return;
			}
			switch (this.skipStatus)
			{
				case DaniSkipStatus.BEFORE:
				case DaniSkipStatus.LAST_DANI_ACT:
					if (this.restUpDown != 0)
					{
						this.jumpToLastDaniAct();
						this.skipStatus = DaniSkipStatus.LAST_DANI_ACT;
					}
					else
					{
						this.jumpToLast();
						// A change up into the upper dans still has its conversion stage to play,
						// which the caller starts from END.
						if (DaniData.GetDaniType(this.daniEvent.afterDani.daniLevel) == DaniType.UPPER
							&& DaniData.GetDaniType(this.daniEvent.beforeDani.daniLevel) != DaniType.UPPER)
						{
							this.skipStatus = DaniSkipStatus.END;
						}
						else
						{
							this.skipStatus = DaniSkipStatus.LAST;
						}
					}
					break;
				case DaniSkipStatus.LAST:
					this.skipStatus = DaniSkipStatus.END;
					break;
				default:
					break;
			}
		}

		private void jumpToLastDaniAct()
		{
			int direction = this.restUpDown > 0 ? 1 : -1;
			this.dani = new DaniData((DaniLevel)((int)this.daniEvent.afterDani.daniLevel - direction));
			this.Exp = direction > 0 ? this.promotion(this.dani) : -this.demotion(this.dani);
			this.restUpDown = direction;
			this.restAddExp = this.daniEvent.afterExp;
			this.clampRest();
			this.IsUpDown = true;
			this.isUp = direction > 0;
			this.isFinish = false;
		}

		private void jumpToLast()
		{
			this.dani = new DaniData(this.daniEvent.afterDani.daniLevel);
			this.Exp = this.daniEvent.afterExp;
			this.restUpDown = 0;
			this.restAddExp = 0f;
			this.IsUpDown = false;
			this.isFinish = true;
		}

		private void pour(float moved)
		{
			this.restAddExp -= moved;
			this.clampRest();
		}

		/// <summary>
		/// The rest keeps the sign of the exp added by the match and never passes 0.
		/// </summary>
		private void clampRest()
		{
			if (this.daniEvent.addExp >= 0)
			{
				this.restAddExp = Mathf.Max(this.restAddExp, 0f);
			}
			else
			{
				this.restAddExp = Mathf.Min(this.restAddExp, 0f);
			}
		}

		private int promotion(DaniData dani)
		{
			return this.daniEvent.daniList[(int)dani.daniLevel].promotion;
		}

		private int demotion(DaniData dani)
		{
			return this.daniEvent.daniList[(int)dani.daniLevel].demotion;
		}
	}
}
