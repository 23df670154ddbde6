/*
 * Shows a list of rewards one after another and holds one TreasureBoxDisp at a time. Update is
 * polled: once the current display reports its end, the index advances. The current display is
 * then either replaced by the next reward's display or, after the last reward, kept alive with the
 * end flag set until Dispose. Box kinds and optional locations are read at the same index as the
 * rewards, so those arrays need at least as many entries.
 */
namespace MJM.Item.Treasure.TreasureBoxDisp {
	internal class TreasureBoxDispManager {
		private ITreasureData[] reward;
		private ItemLocationType[] location;
		private int rewardNum;
		private int nowDispRewardNum;
		private TreasureBoxDisp treasure;
		private TreasureBoxKind[] boxKinds;
		private bool isDispEnd;
		private int basePriority;
		private bool isAutoEnd;

		/// <summary>
		/// The first reward's display is built at once, so the reward array must not be empty.
		/// </summary>
		public TreasureBoxDispManager(int _pri, TreasureBoxKind[] _boxKinds, ITreasureData[] _reward, bool _isAutoEnd = false, ItemLocationType[] _location = null) {
			this.reward = _reward;
			this.boxKinds = _boxKinds;
			this.location = _location;
			this.rewardNum = reward.Length;
			this.nowDispRewardNum = 0;
			this.isDispEnd = false;
			this.basePriority = _pri;
			this.isAutoEnd = _isAutoEnd;
			this.MakeTreasureBox();
		}

		private void MakeTreasureBox() {
			ItemLocationType tmpItemLocationType = ItemLocationType.None;
			if (location != null) {
				tmpItemLocationType = location[nowDispRewardNum];
			}
			treasure = new TreasureBoxDisp(boxKinds[nowDispRewardNum], reward[nowDispRewardNum], basePriority, isAutoEnd, tmpItemLocationType);
		}

		public void Update() {
			if (treasure.IsDispEnd() == false) {
				return;
			} else {
				// With three rewards the index goes to 1, then 2, then 3; at 3 the flag is set and
				// no new display is made.
				nowDispRewardNum++;
				if (nowDispRewardNum == this.rewardNum) {
					this.isDispEnd = true;
					return;
				} else {
					treasure.Dispose();
					this.MakeTreasureBox();

				}
			}
		}

		public void Dispose() {
			if (treasure == null) return;
			treasure.Dispose();
			treasure = null;
		}

		public bool IsEnd() {
			return this.isDispEnd;
		}

		public void Skip() {
			if (treasure == null) return;
			// Skip requests are dropped until the box reports that it is ready to open.
			if (treasure.IsOpenReady == false) return;
			this.treasure.Skip();
		}
	}
}
