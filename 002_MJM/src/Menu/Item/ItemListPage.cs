/*
 * Shows the item list for one category inside the menu and finishes when the user goes back.
 * OnEntry records the category in the global sequence recorder and sets up ItemListPageDisp with
 * the location, owned item info, player info window and Back as its callback; OnUpdate forwards to
 * the display and OnExit closes it. Back stores the previous sequence as next, which makes
 * IsFinish true and CreateNextSequence return it.
 */
using MJM;
using MJM.Sequence;
using MJM.OfficialInfo;

namespace Menu.Item {
	/// <summary>
	/// アイテムリストページ
	/// </summary>
	internal class ItemListPage : BackableSequenceBase<MenuSequenceManager> {
		private ILocation itemLocation;
		private ItemCategory itemCategory;
		private MyItemInfo myItemInfo;
		private ItemListPageDisp disp = null;
		private SequenceBase<MenuSequenceManager> next;
		private SequenceBase<MenuSequenceManager> prev;

		protected ItemListPage(ILocation iLocation, ItemCategory itemCategory, 
		                       SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent) : base (parent) {
			this.prev = prev;
			this.itemLocation = iLocation;
			this.itemCategory = itemCategory;
			// Owned item info is captured from the parent when the page is constructed, not on
			// entry.
			this.myItemInfo = this.parent.myItemInfo;
		}

		// 初期化
		public override void OnEntry() {
			base.OnEntry();
			global::Global.GlobalSequenceRecorder.write(this.itemCategory.ToString());
			this.disp = new ItemListPageDisp();
			this.disp.OnInitPage(this.itemLocation, this.myItemInfo, this.parent.playerInfoWindow, this.itemCategory, this.Back);
		}

		// 更新
		public override void OnUpdate() {
			base.OnUpdate();

			// The display exists only after OnEntry, so updates before that are skipped.
			if (this.disp != null) {
				this.disp.OnUpdate();
			}
		}

		// 退場
		public override void OnExit() {
			if (this.disp != null) {
				this.disp.OnExitPage();
			}

			base.OnExit();
		}

		// 描画
		public override void OnGUI() {
			base.OnGUI();
		}

		/// <summary>
		/// 戻る
		/// </summary>
		public void Back() {
			// If no previous sequence was given, next stays null and the page does not finish.
			this.next = CreatePreviousSequence();
		}

		/// <summary>
		/// 次へどいく
		/// </summary>
		/// <returns>結果</returns>
		public override SequenceBase<MenuSequenceManager> CreateNextSequence() { return this.next; }

		/// <summary>
		/// 完了しているか
		/// </summary>
		/// <returns>完了しているか</returns>
		public override bool IsFinish() { return this.next != null; }

		/// <summary>
		/// 戻る
		/// </summary>
		/// <returns>結果</returns>
		public override SequenceBase<MenuSequenceManager> CreatePreviousSequence() { return this.prev; }

		// 生成
		public static SequenceBase<MenuSequenceManager> Create(ILocation iLocation, ItemCategory itemCategory, SequenceBase<MenuSequenceManager> prev,
		                                                       MenuSequenceManager parent) {
			// The item tab decorator is typed with MyItemMenu, and the official info lambda
			// rebuilds this page from the same arguments.
			return new OfficialInfoButtonDecorator<MenuSequenceManager>(
				new MenuItemTabDecorator<MyItemMenu>(
					new MainMenuButtonDecorator(
						new ItemListPage(iLocation, itemCategory, prev, parent),
						parent),
					parent),
				() => { return Create(iLocation, itemCategory, prev, parent); },
				parent
			);
		}
	}
	//-------------------------------------------------------------------------------------
	//-------------------------------------------------------------------------------------
	//-------------------------------------------------------------------------------------
}
