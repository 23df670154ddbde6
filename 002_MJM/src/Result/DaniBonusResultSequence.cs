/*
 * Runs the dani bonus effect as one step of the result queue. On entry it builds a
 * DaniBonsuEffectDisp from the bonus data and sets the avatar of the first ranked player. It then
 * forwards update, exit and GUI calls to that display and finishes when the display does.
 */
using UnityEngine;
using MJM;
using MJM.Sequence;
using MJM.Network.Playdata;
using MJM.SequenceAuthController;

namespace Result
{
	//段位到達ボーナス
	class DaniBonusResultSequence : SequenceBase<ResultSequenceManager>
	{
		SequenceAuthController resultDaniBonusDisplay;
		bool isForceExit = false;

		public DaniBonusResultSequence(ResultSequenceManager parent) : base(parent)
		{

		}

		public override SequenceBase<ResultSequenceManager> CreateNextSequence()
		{
			// The next step is simply the head of the manager's queue, so the order is set where
			// the queue is built.
			return parent.sequenceQueue.Dequeue();
		}

		public override bool IsFinish()
		{
			if (isForceExit) return true;
			return resultDaniBonusDisplay.IsFinish;
		}

		public override void OnEntry()
		{
			base.OnEntry();

			// With null data or an empty bonus list the display is never created, so IsFinish
			// returns true at once and the null checks below skip all forwarding.
			if(parent.resultParam.daniBonusData == null || parent.resultParam.daniBonusData.daniBonusList.Count < 1)
			{
				isForceExit = true;
				return;
			}

			resultDaniBonusDisplay = new DaniBonsuEffectDisp(parent.resultParam.daniBonusData,
				3, true);
			resultDaniBonusDisplay.OnEntry();

			RankPlayer player = parent.resultParam.ClientParamAccessor.rankPlayers[0];
			parent.avatarManager.SetPlayerAvatar(player.rank, player.score,
				1, DaniLevel.NULL);
		}

		public override void OnUpdate()
		{
			base.OnUpdate();

			if (resultDaniBonusDisplay == null) return;
			resultDaniBonusDisplay.OnUpdate();
		}

		public override void OnExit()
		{
			base.OnExit();

			if (resultDaniBonusDisplay == null) return;
			resultDaniBonusDisplay.OnExit();
		}

		public override void OnGUI()
		{
			base.OnGUI();

			if (resultDaniBonusDisplay == null) return;
			resultDaniBonusDisplay.OnGUI();
		}
	}
}
