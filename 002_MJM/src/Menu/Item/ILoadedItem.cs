using UnityEngine;
using MJM;
using MJM.Item;
namespace Menu.Item
{
    /// <summary>
    /// ロード済みのアイテムが継承するインターフェイス
    /// </summary>
    public interface ILoadedItem
    {
        /// <summary>
        /// ItemAttribute: アイテムの属性　購入/バインダーなどから取得できる
        /// </summary>
        HoldingAttribute ItemAttribute {get; }
        /// <summary>
        /// ItemType: アイテムの種別(変更禁止) 牌・カード・アイコンを識別する
        /// </summary>
        TreasureItemType ItemType { get; }
        /// <summary>
        /// PriceOnMedal : メダル交換所での値段
        /// </summary>
        MedalExchangeShopPrice PriceOnMedal { get; }
    }
}
