/*
 * States whose item it is; MY_ITEM is 0, so it is the default for an unset value.
 */
namespace Menu.Item
{
    /// <summary>
    /// アイテムの所属状態
    /// 自分のアイテムか、メダル交換所のアイテムか、ショップのアイテムか
    /// </summary>
    public enum HoldingAttribute
    {
        MY_ITEM,
        MEDAL_EXCHANGE_ARTICLE,
        SHOP_ARTICLE
    }
}
