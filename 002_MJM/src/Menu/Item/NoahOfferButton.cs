/*
 * Offer button whose ICON layer shows REWARDS or REWARDS_OFF depending on GetOfferFlag, and which
 * is touchable only while that flag is set. The constructor forces the first redraw. Each OnUpdate
 * call polls the flag but redraws only when it differs from the cached isActive.
 */
namespace Menu.Item
{
	public class NoahOfferButton : AEWidget.LoopPushMarkerButton
	{
		public NoahOfferButton(AEAuthFileSet authFile, int priority, AEAuthScreenManager screen)
			: base(authFile, DraveBex.FileSets.MENU.ITEM.CompList.MYITEM_BUTTON, priority, screen) {
			this.isActive = false;
			MJM.Item.ItemDispUtil.setCapacityToMyItemButton(this, 0, 0);
			this.updateComp(true);
		}

		public void OnUpdate() {
			this.updateComp();
		}

		private void updateComp(bool isForceUpdate = false) {
			bool isActive = NoahUnity.Noah.Instance.GetOfferFlag();
			if (isForceUpdate || isActive != this.isActive) {
				this.isActive = isActive;
				MJM.Item.ItemDispUtil.selectSingleChildLayer(this.aePlayer.composition, this.PARENT_LAYER_NAME,
					(this.isActive ? this.ACTIVE_LAYER_NAME : this.DEACTIVE_LAYER_NAME));
				this.IsTouchable = this.isActive;
			}
		}

		private bool isActive = false;
		private readonly string PARENT_LAYER_NAME = "ICON";
		private readonly string ACTIVE_LAYER_NAME = "REWARDS";
		private readonly string DEACTIVE_LAYER_NAME = "REWARDS_OFF";
	}
}
