/*
 * Holds per-item load state for the item list pages. LoadedItemInfo and LoadedCardInfo both
 * implement ILoadedItem, for customize items and cards. ListLoaderBase keeps the loaded entries in
 * index order and fetches textures for customize items. It also caches the last list order request
 * so callers can tell when a reload would repeat it. requestLoadCustomizeItemTexture checks the
 * item first. It then builds a character avatar at once or asks LocalItemDB for the model, whose
 * callback fills the textures through setLoadedItemTexture before OnItemLoaded fires. OnDispose
 * marks the loader shut down, so later requests are rejected and late callbacks store no textures.
 */
using UnityEngine;
using MJM;
using MJM.Item;

namespace Menu.Item
{
	/// カスタマイズアイテム向けのローダー.
	public class LoadedItemInfo : ILoadedItem
	{
		private HoldingAttribute m_attribute;
		// メダルでの購入を行った際の価格.
		private MedalExchangeShopPrice m_price_on_medal;
		public ItemHeader m_header;
		// キャラ種別.
		public MJM.CharacterType m_chara_type;
		// 表示すべきアイテムのテクスチャ配列.
		// 読み込みが終わっていない場合はnull.
		public Texture2D[] m_item_textures;
		// 表示すべきアイテムのサンプル画像
		public Texture2D m_sample_texture;
		// 画像の読み込みが行われているか.
		public bool m_is_texture_loading;

		/// <summary>
		/// The default price argument is a default-valued MedalExchangeShopPrice struct.
		/// </summary>
		public LoadedItemInfo(ItemHeader in_header, HoldingAttribute in_attr, MedalExchangeShopPrice in_price_on_medal = new MedalExchangeShopPrice())
		{
			m_header = in_header;
			m_attribute = in_attr;
			m_price_on_medal = in_price_on_medal;
			// Street is only a starting value; requestLoadCustomizeItemTexture overwrites it
			// before loading.
			m_chara_type = CharacterType.Street;
			m_is_texture_loading = false;
			m_item_textures = null;
			m_sample_texture = null;
		}

		/// アイテム固有の保持情報を返す
		public HoldingAttribute ItemAttribute {
			get {
				return m_attribute;
			}
		}

		/// アイテム種別を返す
		public TreasureItemType ItemType {
			get {
				return TreasureItemType.CustomizeItem;
			}
		}

		/// メダルでの価格情報を返す.
		public MedalExchangeShopPrice PriceOnMedal {
			get {
				return m_price_on_medal;
			}
		}

		/// リスナハンドラ
		public event LoadedItemEventHandler OnItemLoaded;

		/// アイテムがロードされたのでイベントを発行する.
		public void ExecOnItemLoadedEvent() {
			// The event is raised only when a listener is attached.
			if (OnItemLoaded != null) {
				OnItemLoaded.Invoke();
			}
		}
	}//endof LoadedItemInfo{}

	/// トレジャーカード向けのローダー.
	public class LoadedCardInfo : ILoadedItem
	{
		private HoldingAttribute m_attribute;
		public MJM.CardItem.CardItemHeader m_header;

		public bool IsEquip; // バインダー（サーバー）が持つ装着状況
		public readonly bool IsUsed; // 現在のバインダーがカードを装着しているか

		/// カード用のロード済み情報を作る
		/// @param in_header カード本体
		/// @param in_attr 記録されたアイテム属性
		public LoadedCardInfo(MJM.CardItem.CardItemHeader in_header, HoldingAttribute in_attr)
		{
			m_header = in_header;
			m_attribute = in_attr;
			// A card built from its header alone counts as neither equipped nor used.
			IsEquip = false;
			IsUsed = false;
		}

		public LoadedCardInfo(MJM.CardItem.CardBinderCardItem in_card, HoldingAttribute in_attr)
		{
			m_header = in_card.CardItem;
			m_attribute = in_attr;
			IsEquip = in_card.IsEquip;
			IsUsed = in_card.IsUsed;
		}

		/// アイテム固有の保持情報を返す
		public HoldingAttribute ItemAttribute {
			get {
				return m_attribute;
			}
		}

		/// アイテム種別を返す
		public TreasureItemType ItemType {
			get {
				return TreasureItemType.Card;
			}
		}

		/// メダルでの価格情報を返す.
		/// カードは入手できないので、常に0.
		public MedalExchangeShopPrice PriceOnMedal {
			get {
				// Every read returns a new price of 0, 0, 0.
				return new MedalExchangeShopPrice(0, 0, 0);
			}
		}
	} // end LoadedCardInfo{}

	/// 各アイテムページ共通で使用されるベースローダ
	/// 各アイテムページではこのオブジェクトを継承して使用する.
	public class ListLoaderBase
	{
		protected MyItemInfo m_my_item_info;
		private ILocation m_location_interface;
		private bool m_is_shutdowned;

		// 現リストの最後取得コマンドの保持情報.
		protected LastOrder m_last_order = new LastOrder();

		// ロード済みアイテムテーブル.
		private System.Collections.Generic.List<ILoadedItem> m_loaded_item_list = new System.Collections.Generic.List<ILoadedItem>();

		/// コンストラクタ.
		public ListLoaderBase(MyItemInfo in_my_item_info, ILocation in_location_interface)
		{
			m_my_item_info = in_my_item_info;
			m_location_interface = in_location_interface;
		}

		/// Location Interfaceを返す.
		public ILocation LocationInterface
		{
			get { return m_location_interface; }
		}

		/// ロード済みアイテムを追加する。
		protected void addLoadedItem(ILoadedItem in_item)
		{
			m_loaded_item_list.Add(in_item);
		}

		/// ロード済みアイテムを返す.
		/// @param 何番目か
		public ILoadedItem getLoadedItem(int in_id)
		{
			// Any index outside 0..Count-1 yields null instead of throwing.
			if (m_loaded_item_list == null || in_id < 0 || in_id >= m_loaded_item_list.Count) {
				return null;
			}

			return m_loaded_item_list[in_id];
		}

		/// ロード済みアイテムリストを返す.
		public System.Collections.Generic.List<ILoadedItem> getLoadedItemList()
		{
			if (m_loaded_item_list == null) {
				return null;
			}
			return m_loaded_item_list;
		}

		/// ロード済みアイテムを返す.
		/// @param 何番目か
		public LoadedItemInfo getLoadedItemInfo(int in_id)
		{
			ILoadedItem item = getLoadedItem(in_id);
			if (item == null) {
				return null;
			}

			// Yields null when the entry at this index is a card rather than a customize item.
			return item as LoadedItemInfo;
		}

		/// ロード済みカードアイテムを返す.
		/// @param in_id 何番目か
		public LoadedCardInfo getLoadedCardInfo(int in_id)
		{
			ILoadedItem item = getLoadedItem(in_id);
			if (item == null) {
				return null;
			}

			return item as LoadedCardInfo;
		}

		/// 順リストの読み込みなどを始める時に呼び出す.
		public void initForLoadItems()
		{
			m_loaded_item_list.Clear();
		}
		public delegate void OnFinishLoadCallback(System.Collections.Generic.List<ILoadedItem> in_loaded_item_info );

		public void initForReceiveHeader()
		{
		}

		// ディレクトリ上のアイテムのテクスチャを要求
		public bool requestLoadCustomizeItemTexture(LoadedItemInfo in_item_info, CharacterType in_prior_chara_type)
		{
			// Error conditions are collected first. A non-customize item returns false without
			// raising OnItemLoaded, while a customize item with an error raises it and then
			// returns false.
			LoadedItemInfo item_info = in_item_info;
			bool is_err = false;
			if (IsShutDowned) {
				is_err = true;
			}

			ItemHeader item_header = item_info.m_header;
			// アイテム未取得？ 無ければスキップ.
			if (item_header.ID == 0u) {
				is_err = true;
			}

			// Items with no ID, a negative category, or the Voice, BGM, PaiColor or AgariEffect
			// categories are treated as errors.
			if (item_header.Category < 0) {
				is_err = true;
			}

			if (item_header.Category == ItemCategory.Voice) {
				is_err = true;
			}

			if (item_header.Category == ItemCategory.BGM) {
				is_err = true;
			}

			if (item_header.Category == ItemCategory.PaiColor) {
				is_err = true;
			}

			if (item_header.Category == ItemCategory.AgariEffect) {
				is_err = true;
			}

			if (item_info.ItemType != TreasureItemType.CustomizeItem) {
				return false;
			}

			// エラーがあったら例外記述に移動
			if (is_err) {
				item_info.ExecOnItemLoadedEvent();
				return false;
			}

			if (item_header.Category == ItemCategory.Character) {
				// キャラカテゴリの場合.
				CharacterType chara_type = item_header.CharacterType;
				item_info.m_chara_type = chara_type;

				// A non-Special character gets its default avatar built at once as both the sample
				// and the only texture. When there is no default info for it, the method returns
				// false without raising the event. Special characters fall through to the model
				// request.
				if (chara_type != CharacterType.Special) {
					if (m_my_item_info.getMyDefaultCharaInfo(chara_type) == null) {
						return false;
					}

					item_info.m_sample_texture = m_my_item_info.createDefaultAvatarImage(chara_type);
					item_info.m_is_texture_loading = false;
					item_info.m_item_textures = new Texture2D[1];
					item_info.m_item_textures[0] = item_info.m_sample_texture;
					m_my_item_info.entryCreatedTexture(item_info.m_sample_texture);

					item_info.ExecOnItemLoadedEvent();

					return true;
				}
			} else {
				// キャラカテゴリほか
				CharacterType chara_type = in_prior_chara_type;

				// 指定キャラ毎のを取る.
				if (!item_header.CanEquip(chara_type)) {
					foreach (CharacterType type in System.Enum.GetValues(typeof(CharacterType))) {
						if (item_header.CanEquip(type)) {
							chara_type = type;
							break;
						}
					} // endof foreach(){}
				}

				item_info.m_chara_type = chara_type;
			}

			// 3Dモデル読み込みリクエストを発行
			item_info.m_is_texture_loading = true;
			item_info.m_item_textures = null;
			item_info.m_sample_texture = null;
			ItemDispUtil.addNowLoadingEffect();
			LocalItemDB.Request(item_info.m_chara_type, item_info.m_header, ( type, header, tarFile ) => {
				setLoadedItemTexture(item_info, type, header, tarFile);
				item_info.ExecOnItemLoadedEvent();
			});
			
			return true;
		}

		/// カスタマイズアイテムのロードが完了した際のコールバック
		private void setLoadedItemTexture(LoadedItemInfo linfo, CharacterType type, ItemHeader header, Prj.Tar.TarFile tarFile)
		{
			// The loading effect is decremented on every callback, matching the add in
			// requestLoadCustomizeItemTexture.
			ItemDispUtil.decNowLoadingEffect();

			// After shutdown only the loading flag is cleared; no textures are created or
			// registered.
			if (IsShutDowned) {
				linfo.m_is_texture_loading = false;
				return;
			}

			ItemHeader item_header = linfo.m_header;

			// 3Dモデルからテクスチャを抽出する
			if (tarFile != null) {
				linfo.m_item_textures = ItemDispUtil.createTexturesFromTarFile(tarFile);
				m_my_item_info.entryCreatedTextureArray(linfo.m_item_textures);
			}

			linfo.m_sample_texture = m_my_item_info.createItemSampleImage(type, item_header.Category, linfo.m_item_textures);
			// Created textures are handed to m_my_item_info through entryCreatedTexture and
			// entryCreatedTextureArray.
			m_my_item_info.entryCreatedTexture(linfo.m_sample_texture);
			linfo.m_is_texture_loading = false;
		}


		//------------------------------------------------------------------.
		// ロード順リストキャッシュ処理.

		/// ロード順替えリストの再構成キャッシュをクリアします.
		/// アイテム取得時や外部の他ページからキャッシュクリアを要求された場合などに呼ぶことを想定しています.
		protected void clearLastOrder()
		{
			// Each cache helper does nothing, or returns false, when the cache object is null.
			if (m_last_order == null) {
				return;
			}

			m_last_order.clear();
		}

		/// ロード順替えリストの再構成キャッシュを設定します.
		protected void setLastOrder( int in_top_id )
		{
			if (m_last_order == null) {
				return;
			}

			m_last_order.setOrder(in_top_id);
		}

		/// ロード順替えリストの再構成キャッシュを設定します.
		protected void setLastOrder(int in_top_id, ItemSort in_sort)
		{
			if (m_last_order == null) {
				return;
			}

			m_last_order.setOrder(in_top_id, in_sort);
		}

		/// 前回の指示と今回の指示が同一かどうかを返します.
		/// 新規取得やソート指示が変わっていない場合は対象になります.
		public bool isSameAsLastOrder(int in_top_id)
		{
			if (m_last_order == null) {
				return false;
			}

			return m_last_order.isSameOrder(in_top_id);
		}

		/// 前回の指示と今回の指示が同一かどうかを返します.
		/// 新規取得やソート指示が変わっていない場合は対象になります.
		public bool isSameAsLastOrder(int in_top_id, ItemSort in_sort)
		{
			if (m_last_order == null) {
				return false;
			}

			return m_last_order.isSameOrder(in_top_id, in_sort);
		}

		/// 終了処理済みかどうかを返す
		public bool IsShutDowned
		{
			get {
				return m_is_shutdowned;
			}
		}

		/// オブジェクト終了処理
		public void OnDispose()
		{
			// The list is cleared but kept, so getLoadedItem returns null for every index
			// afterwards.
			m_is_shutdowned = true;
			m_loaded_item_list.Clear();
		}

		//------------------------------------------------------------------.
		// ロード要求順保持用パラメータセット

		/// 順リスト要求キャッシュクラス.
		protected class LastOrder
		{
			// ソート要求の最上端ID.
			// defaultソートの場合はIDソート.
			public int m_top_id;

			// ソートの情報.
			public ItemSort m_sort_type;

			//-----------------------------------------------.
			// パブリックメソッド

			public LastOrder()
			{
				clear();
			}

			public void clear()
			{
				// After clear the top ID is -1 with the default sort, so isSameOrder(-1) matches
				// until a real order is set.
				m_top_id = -1;
				m_sort_type = ItemSort.Default;
			}

			public void setOrder(int in_top_id)
			{
				m_top_id = in_top_id;
			}

			public void setOrder(int in_top_id, ItemSort in_sort)
			{
				m_top_id = in_top_id;
				m_sort_type = in_sort;
			}

			/// <summary>
			/// Compares only the top ID and ignores the sort.
			/// </summary>
			public bool isSameOrder(int in_top_id)
			{
				if (m_top_id != in_top_id) {
					return false;
				}
				return true;
			}

			/// <summary>
			/// Two sorts match when Key, Order and PriorityEquip are all equal.
			/// </summary>
			public bool isSameOrder(int in_top_id, ItemSort in_sort)
			{
				if (m_top_id != in_top_id) {
					return false;
				}
				if (m_sort_type.Key != in_sort.Key) {
					return false;
				}
				if (m_sort_type.Order != in_sort.Order) {
					return false;
				}
				if (m_sort_type.PriorityEquip != in_sort.PriorityEquip) {
					return false;
				}
				return true;
			}
		} // endof LastOrder{}
	} // endof ListLoaderBase{}
}
