/*
 * Four category-selection pages for the item menu. Each page can only be built through its static
 * Create, which wraps a private instance in a main-menu button decorator, a menu tab decorator and
 * an official-info button decorator. The official-info decorator gets a lambda that calls Create
 * again with the same arguments, so it can rebuild an identical page. When a category is chosen,
 * createSequence opens the next page: the item list page for my items and garage, and the shop
 * articles page for shop and medal exchange. That next page gets a newly built copy of this page
 * as the page to return to.
 */
using MJM;
using MJM.OfficialInfo;
using MJM.Sequence;

namespace Menu.Item
{
	class MyItemSelectCategoryPage : SelectCategoryPageBase
	{
		/// <summary>
		/// Kept so createSequence can pass the same previous sequence to the rebuilt copy of this
		/// page; the base constructor also receives it.
		/// </summary>
		private SequenceBase<MenuSequenceManager> prev;

		/// <summary>
		/// Private, so instances come only from Create, with every decorator applied.
		/// </summary>
		private MyItemSelectCategoryPage(ILocation itemLocation, SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent)
			: base(itemLocation, prev, parent)
		{
			this.prev = prev;
		}

		public static SequenceBase<MenuSequenceManager> Create(ILocation itemLocation, SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent)
		{
			// Innermost to outermost: the page, the main-menu button, the item tab, then the
			// official-info button, whose lambda recreates the whole wrapped stack from the same
			// three arguments.
			return new OfficialInfoButtonDecorator<MenuSequenceManager>(
				new MenuItemTabDecorator<MyItemMenu>(new MainMenuButtonDecorator(new MyItemSelectCategoryPage(itemLocation, prev, parent), parent), parent),
				() => { return Create(itemLocation, prev, parent); }, parent);
		}

		protected override SequenceBase<MenuSequenceManager> createSequence(ItemCategory category)
		{
			// A fresh Create call, not this instance, becomes the list page's previous sequence,
			// so going back yields a newly built, fully decorated category page.
			return ItemListPage.Create(itemLocation, category, Create(itemLocation, prev, parent), parent);
		}
	}

	class GarageSelectCategoryPage : SelectCategoryPageBase
	{
		private SequenceBase<MenuSequenceManager> prev;

		private GarageSelectCategoryPage(ILocation itemLocation, SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent)
			: base(itemLocation, prev, parent)
		{
			this.prev = prev;
		}

		public static SequenceBase<MenuSequenceManager> Create(ILocation itemLocation, SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent)
		{
			return new OfficialInfoButtonDecorator<MenuSequenceManager>(
				new MenuItemTabDecorator<MyItemMenu>(new MainMenuButtonDecorator(new GarageSelectCategoryPage(itemLocation, prev, parent), parent), parent),
				() => { return Create(itemLocation, prev, parent); }, parent);
		}

		protected override SequenceBase<MenuSequenceManager> createSequence(ItemCategory category)
		{
			return ItemListPage.Create(itemLocation, category, Create(itemLocation, prev, parent), parent);
		}
	}

	class ShopSelectCategoryPage : SelectCategoryPageBase
	{
		private SequenceBase<MenuSequenceManager> prev;

		private ShopSelectCategoryPage(ILocation itemLocation, SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent)
			: base(itemLocation, prev, parent)
		{
			this.prev = prev;
		}

		public static SequenceBase<MenuSequenceManager> Create(ILocation itemLocation, SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent)
		{
			return new OfficialInfoButtonDecorator<MenuSequenceManager>(
				new MenuItemTabDecorator<MyItemMenu>(new MainMenuButtonDecorator(new ShopSelectCategoryPage(itemLocation, prev, parent), parent), parent),
				() => { return Create(itemLocation, prev, parent); }, parent);
		}

		protected override SequenceBase<MenuSequenceManager> createSequence(ItemCategory category)
		{
			// Shop categories lead to the articles page rather than the item list page.
			return ShopArticlesPage.Create(itemLocation, category, Create(itemLocation, prev, parent), parent);
		}
	}

	class MedalExchangeSelectCategoryPage : SelectCategoryPageBase
	{
		private SequenceBase<MenuSequenceManager> prev;

		private MedalExchangeSelectCategoryPage(ILocation itemLocation, SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent)
			: base(itemLocation, prev, parent)
		{
			this.prev = prev;
		}

		public static SequenceBase<MenuSequenceManager> Create(ILocation itemLocation, SequenceBase<MenuSequenceManager> prev, MenuSequenceManager parent)
		{
			// Of the four pages, only this one types its tab decorator on ShopMenu rather than
			// MyItemMenu.
			return new OfficialInfoButtonDecorator<MenuSequenceManager>(
				new MenuItemTabDecorator<ShopMenu>(new MainMenuButtonDecorator(new MedalExchangeSelectCategoryPage(itemLocation, prev, parent), parent), parent),
				() => { return Create(itemLocation, prev, parent); }, parent);
		}

		protected override SequenceBase<MenuSequenceManager> createSequence(ItemCategory category)
		{
			return ShopArticlesPage.Create(itemLocation, category, Create(itemLocation, prev, parent), parent);
		}
	}
}
