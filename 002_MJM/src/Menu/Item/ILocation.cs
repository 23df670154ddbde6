using UnityEngine;
using MJM;
using MJM.Item;
namespace Menu.Item
{
    /// <summary>
    /// UIの位置情報を渡すインターフェイス
    /// ロード済みのアイテムが継承することを想定
    /// </summary>
    public interface ILocation{
        /// <summary>
        /// LocInMenu: 対象となるメニュー(牌・アイコンなどを含んだゲームオブジェクト)
        /// </summary>
        LocationInMenu LocInMenu { get; }
    }
}
