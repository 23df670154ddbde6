/*
 * Menu sequence step for the agari effect shop screen. OnEntry creates and initialises an
 * AgariEffectShopPageDisp and switches the player info window to shop mode; OnUpdate forwards to
 * the display, and OnExit tears it down and restores the default mode. Back sets next to the
 * previous sequence, which makes IsFinish true and hands that sequence back through
 * CreateNextSequence. The constructor is protected, so Create builds the page and wraps it in menu
 * decorators.
 */
using UnityEngine;
using MJM.Sequence;
using Menu.Item;
using MJM.OfficialInfo;
using MJM.Item;
using MJM.Network;

namespace Menu.Item
{
	/// <summary>
	/// ショップにおける効果選択画面のシーケンス
	/// </summary>
	public class AgariEffectShopPage : MJM.Sequence.BackableSequenceBase<MenuSequenceManager>
	{

		private ILocation itemLocation;
		private MJM.ItemCategory itemCategory;

		private AgariEffectShopPageDisp disp;

		private SequenceBase<MenuSequenceManager> next;
		private SequenceBase<MenuSequenceManager> prev;

		/// <summary>
		/// Initializes a new instance of the <see cref="Menu.Item.AgariEffectShopPage"/> class.
		/// </summary>
		/// <param name="itemLocation">アイテムの位置情報</param>
		/// <param name="itemCategory">アイテムカテゴリ</param>
		/// <param name="prev">Previous.</param>
		/// <param name="parent">Parent.</param>
		protected AgariEffectShopPage(
					ILocation itemLocation,
					MJM.ItemCategory itemCategory,
					SequenceBase<MenuSequenceManager> prev,
					MenuSequenceManager parent)
		: base(parent)
		{
			this.prev = prev;
			this.itemLocation = itemLocation;
			this.itemCategory = itemCategory;
		}

		/// <summary>
		/// 入ったときに呼ばれます。
		/// </summary>
		public override void OnEntry()
		{
			base.OnEntry();

			disp = new AgariEffectShopPageDisp();
			// Back is passed as the display's back-button callback, so pressing back ends this
			// step on the next IsFinish check.
			disp.OnInitPage(itemLocation, itemCategory, parent, this.Back);

			parent.playerInfoWindow.changeDispMode(PlayerInfoWindow.DispMode.FOR_SHOP_MENU);

		}

		public override void OnUpdate()
		{
			base.OnUpdate();

			if(disp != null)
			{
				disp.OnUpdate();
			}
		}

		public override void OnExit()
		{
			if(disp != null)
			{
				disp.OnExitPage();
			}

			// The display is torn down before the base exit runs and before the player info window
			// is reset.
			base.OnExit();

            parent.playerInfoWindow.changeDispMode(PlayerInfoWindow.DispMode.DEFAULT);

		}

		public override void OnGUI()
		{
			base.OnGUI();

		}

		/// <summary>
		/// 画面を抜けるかどうか
		/// </summary>
		public override bool IsFinish()
		{
			// next stays null until Back is called, so the screen stays open until then.
			return this.next != null;
		}

		/// <summary>
		/// 次のシーケンスを返す
		/// </summary>
		public override SequenceBase<MenuSequenceManager> CreateNextSequence()
		{
			return next;
		}

		public override SequenceBase<MenuSequenceManager> CreatePreviousSequence()
		{
			return prev;
		}

		/// <summary>
		/// 次のシーケンスを前の画面に
		/// </summary>
		public void Back()
		{
			this.next = this.CreatePreviousSequence();
		}

		/// <summary>
		/// アガリ演出ショップ画面
		/// </summary>
		public static SequenceBase<MenuSequenceManager> Create(
					ILocation itemLocation,
					MJM.ItemCategory itemCategory,
					SequenceBase<MenuSequenceManager> prev,
					MenuSequenceManager parent)
		{
			// Wraps the page in the official-info, shop tab, main menu button and file-list
			// decorators. The lambda rebuilds a fresh, fully wrapped page from the same arguments.
			return new OfficialInfoButtonDecorator<MenuSequenceManager>(
				new MenuItemTabDecorator<ShopMenu>(
					new MainMenuButtonDecorator(
						DLFileList.SequenceUtil<MenuSequenceManager>.CreateUpdatedAddonsDownloadDecorator_MyItem(
							new DLFileList.SequenceUtil<MenuSequenceManager>.RestartFileListObservationDecorator(
								// 画面の作成を渡して、どこから来ても戻れるように
								new AgariEffectShopPage(itemLocation, itemCategory, prev, parent)
								, parent)
							, prev, parent)
					, parent)
				, parent)
				, () => { return Create(itemLocation, itemCategory, prev, parent); }
			, parent);
		}
	}
}
