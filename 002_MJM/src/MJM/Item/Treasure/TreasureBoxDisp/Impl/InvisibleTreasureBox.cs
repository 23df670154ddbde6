/*
 * Supplies a treasure box variant whose open sequence uses sound only. It hooks the base box's
 * sequence events to start a looping wait sound, to stop that sound when the treasure is shown or
 * the box is disposed, and to play a one-shot sound when the treasure appears. Its composition is
 * fixed, whatever box kind is passed.
 */
namespace MJM.Item.Treasure.TreasureBoxDisp.Impl {
	internal class InvisibleTreasureBox : TreasureBox {
		public InvisibleTreasureBox(TreasureBoxKind type, int priority, AEAuthScreenManager aeManager, bool _isAutoEnd = false) : base(type, priority, aeManager, _isAutoEnd) { }

		protected override void setSEs() {
			int seIdOpen = -1;
			int seIdWaitLoop = -1;

			BoxInAction += () => {
			};
			// The -1 check keeps repeated loop events from starting a second looping sound, and
			// the id from the first request is kept so later handlers can stop it.
			LoopAction += () => {
				if (seIdWaitLoop == -1)
				{
					seIdWaitLoop = SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_ITEM_WAIT_LOOP, SoundManager.SourceCategory.SE_2D, true, 0f, null);
				}
			};
			TreasureDispAction += () => {
				if (seIdWaitLoop != -1)
				{
					SoundManager.stopSE(seIdWaitLoop);
				}
			};
			TreasureDispAppeared += () => {
				SoundManager.requestSystemSE(Sound.SoundDefines.SYS_SE_TREASURE_ITEM, SoundManager.SourceCategory.SE_2D, false, 0f, null);
			};
			TreasureDispSkip += () => {
				if (seIdOpen != -1)
				{
					SoundManager.stopSE(seIdOpen);
				}
			};
			// Stopping the wait loop on disposal too means a box torn down before the treasure is
			// shown leaves no sound playing.
			onDispose += () => {
				if (seIdWaitLoop != -1)
				{
					SoundManager.stopSE(seIdWaitLoop);
				}
			};
		}

		/// <summary>
		/// The kind argument is ignored and the invisible box composition is returned every time.
		/// </summary>
		protected override DraveBex.FileManage.CompData getCompData(TreasureBoxKind kind) {
			return DraveBex.FileSets.TREASURE.TREASURE_BOX_EFFECT.CompList.BOX_INVISIBLE;
		}
	}
}
