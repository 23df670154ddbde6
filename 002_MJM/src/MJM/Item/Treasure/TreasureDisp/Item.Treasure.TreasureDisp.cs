/*
 * Defines the view contract for a treasure item widget, covering readiness, touchability, equip
 * state, wait and push events, name, and a medal price tag. It also declares the EquipStates and
 * PriceTagState values that this contract uses.
 */
using System;
using AEWidget;
using UnityEngine;

namespace MJM.Item.Treasure.TreasureDisp
{
    /// <summary>
    /// アイテムの状態
    /// 
    /// NONE           --- 初期状態
    /// DISABLE           --- アイテムを付けられない
    /// CURRENT     --- 付けている
    /// FITTING        --- アイテムをセレクトしている場合
    /// NOT_DOWNLOADED_YET  --- ダウンロードされていない
    /// </summary>
    public enum EquipStates
    {
        NONE,
        DISABLE,
        CURRENT,
        FITTING,
        NOT_DOWNLOADED_YET,
    }

    /// <summary>
    /// Combines IDisposable with AEWidget.IAEWidget, so an implementer is a widget that its holder
    /// must dispose.
    /// </summary>
    public interface ITreasureDisp : IDisposable, AEWidget.IAEWidget
    {
        bool IsReady { get; }

        bool IsTouchable { get; set; }

        // 初期状態か
        bool IsDefaultItem { get; }

        /// <summary>
        /// Settable, so callers move the item between the EquipStates values directly.
        /// </summary>
        EquipStates EquipState { get; set; }

        // イベント
        EventHandlerObject OnWaitEnded { get; }

        EventHandlerObject OnPush { get; }
        EventHandlerObject OnPushAnimEnded { get; }

        void SetItemName(string name);

        /// <summary>
        /// Takes a PriceTagState together with the medal kind and count to show.
        /// </summary>
        void SetPriceInMedal(PriceTagState priceTagState, MedalKind medalKind, int count);
    }


    /// <summary>
    /// The values are implicitly 0, 1 and 2 in declaration order.
    /// </summary>
    public enum PriceTagState
    {
        /// <summary>非表示</summary>
        INVISIBLE,

        /// <summary>アイテムに値段設定されている</summary>
        NORMAL,

        /// <summary>アイテムに設定されている値段よりも見積額が小さい</summary>
        NOTENOUGH,
    }
}
