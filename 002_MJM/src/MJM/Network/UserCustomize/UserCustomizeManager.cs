/*
 * Declares result codes for card and item operations (discard, equip, release, conversion to
 * medals, move, sell). It also declares the callbacks that return these codes or the requested
 * items, cards, locations, equipment settings or pro-avatar data. Every callback begins with a
 * success flag and the HTTP status. Operation callbacks then add their result code, and the sell
 * and medal-conversion callbacks add the balances after the change. The four item result enums
 * share one list of location and item error codes, while the card enums are short and differ.
 */
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Net;
using MJM;
using MJM.Item;
using MJM.CardItem;

namespace MJM.Network.UserCustomize
{
    #region パブリック列挙

    /// 【カード破棄レスポンスコード】
    public enum DiscardCardResponseCode
    {
        /// <summary>
        /// Unknown is 0 and SUCCESS is 1; this enum has no failure member, so a refused discard can
        /// only surface through the callback's success flag or HTTP status.
        /// </summary>
        Unknown,
        SUCCESS,
    }
    /// 【アイテム破棄レスポンスコード】
    public enum DiscardItemResponseCode
    {
        /// <summary>
        /// Value 0; from here to E_SRC_IS_CARDBINDER this enum matches ItemToMedalResponseCode,
        /// MoveItemResponseCode and SellItemResponseCode name for name and value for value, 0 to 9.
        /// </summary>
        Unknown,
        SUCCESS,
        /// <summary>
        /// E_LOCATION_NOT_FOUND is 2 in all four item enums; codes 2 to 4 concern the storage place
        /// itself.
        /// </summary>
        E_LOCATION_NOT_FOUND,       // ストレージ置き場UUIDが見つからない
        E_LOCATION_IS_READONLY,     // ストレージ置き場が読み取り専用
        E_DST_LOCATION_FULL,        // ストレージ置き場に空きがない
        /// <summary>
        /// E_SAME_SRC_AND_DST is 5 in each of the four item enums.
        /// </summary>
        E_SAME_SRC_AND_DST,         //そもそも同じあるいは大本のUUIDが渡された
        /// <summary>
        /// E_ITEM_NOT_FOUND is 6 and E_NOT_SUPPORTED is 7 in each of the four item enums.
        /// </summary>
        E_ITEM_NOT_FOUND,           // アイテムが見つからない
        E_NOT_SUPPORTED,            // アイテム置き場が未実装
        E_LOCATION_INCOMPATIBLE,       //アイテムをストレージ置き場に入れようとした
        /// <summary>
        /// E_SRC_IS_CARDBINDER, 9, is the last shared code; adding a member here but not to the
        /// other three ends the value-for-value match.
        /// </summary>
        E_SRC_IS_CARDBINDER            //カードバインダーUUID
    }
    /// 【カード装着レスポンスコード】
    public enum EquipCardResponseCode
    {
        /// <summary>
        /// As with the discard-card code, there are only Unknown 0 and SUCCESS 1, with no failure
        /// member.
        /// </summary>
        Unknown,
        SUCCESS
    }
    /// 【アイテムをメダルに変換レスポンスコード】
    public enum ItemToMedalResponseCode
    {
        /// <summary>
        /// Carries the same ten values as DiscardItemResponseCode; its callback returns this code
        /// together with the bronze, silver and gold medal counts after conversion.
        /// </summary>
        Unknown,
        SUCCESS,
        E_LOCATION_NOT_FOUND,       // ストレージ置き場UUIDが見つからない
        E_LOCATION_IS_READONLY,     // ストレージ置き場が読み取り専用
        E_DST_LOCATION_FULL,        // ストレージ置き場に空きがない
        E_SAME_SRC_AND_DST,         //そもそも同じあるいは大本のUUIDが渡された
        E_ITEM_NOT_FOUND,           // アイテムが見つからない
        E_NOT_SUPPORTED,            // アイテム置き場が未実装
        E_LOCATION_INCOMPATIBLE,       //アイテムをストレージ置き場に入れようとした
        E_SRC_IS_CARDBINDER         //カードバインダーUUID
    }
    /// 【レスポンスコード】
    public enum MoveItemResponseCode
    {
        /// <summary>
        /// Carries the same ten values again, Unknown 0 through E_SRC_IS_CARDBINDER 9.
        /// </summary>
        Unknown,
        SUCCESS,
        E_LOCATION_NOT_FOUND,       // ストレージ置き場UUIDが見つからない
        E_LOCATION_IS_READONLY,     // ストレージ置き場が読み取り専用
        /// <summary>
        /// E_DST_LOCATION_FULL is 4; for a move it refers to the place the item was being sent to.
        /// </summary>
        E_DST_LOCATION_FULL,        // ストレージ置き場に空きがない
        E_SAME_SRC_AND_DST,         //そもそも同じあるいは大本のUUIDが渡された
        E_ITEM_NOT_FOUND,           // アイテムが見つからない
        E_NOT_SUPPORTED,            // アイテム置き場が未実装
        E_LOCATION_INCOMPATIBLE,       //アイテムをストレージ置き場に入れようとした
        E_SRC_IS_CARDBINDER         // カードバインダーは使用できない
    }
    /// 【カードリリースレスポンスコード】
    public enum ReleaseCardResponseCode
    {
        /// <summary>
        /// Unknown is 0, SUCCESS 1, E_EXIST_USED 2 and E_CARD_UNEQUIPPED 3. These values do not
        /// match the item enums: 2 is E_EXIST_USED here but E_LOCATION_NOT_FOUND there.
        /// </summary>
        Unknown,
        SUCCESS,
        /// <summary>
        /// The card-items callback returns an existUsed flag, a condition of the same name.
        /// </summary>
        E_EXIST_USED,       // まだ装着中のアイテムが残っている
        E_CARD_UNEQUIPPED,      // まだ装着していないIDが渡された
    }
    /// 【アイテム売却レスポンスコード】
    public enum SellItemResponseCode
    {
        /// <summary>
        /// Carries the same ten values as the other item enums; its callback also returns the chip
        /// and gold counts after the sale.
        /// </summary>
        Unknown,
        SUCCESS,
        E_LOCATION_NOT_FOUND,       // ストレージ置き場UUIDが見つからない
        E_LOCATION_IS_READONLY,     // ストレージ置き場が読み取り専用
        E_DST_LOCATION_FULL,        // ストレージ置き場に空きがない
        E_SAME_SRC_AND_DST,         //そもそも同じあるいは大本のUUIDが渡された
        E_ITEM_NOT_FOUND,           // アイテムが見つからない
        E_NOT_SUPPORTED,            // アイテム置き場が未実装
        E_LOCATION_INCOMPATIBLE,       //アイテムをストレージ置き場に入れようとした
        /// <summary>
        /// E_SRC_IS_CARDBINDER is 9, as in the other three item enums.
        /// </summary>
        E_SRC_IS_CARDBINDER     //カードバインダーUUID
    }

    #endregion


    #region パブリックデリゲート
    //=========================================================
    public delegate void ReceiveGetDefaultItemsCallback(
        bool success,   //成功フラグ
        HttpStatusCode statusCode,
        ItemHeader[] headers);


    //=========================================================
    public delegate void ReceiveGetEquipItemsCallback(
        bool success,   //成功フラグ
        HttpStatusCode statusCode,
        CharacterType characterType,
        ItemHeader[] headers);


    //=========================================================
    public delegate void ReceiveDiscardCardCallback(
        bool success,   //成功フラグ
        HttpStatusCode statusCode,
        DiscardCardResponseCode discardCardResponseCode);


    //=========================================================
    public delegate void ReceiveDiscardItemCallback(
        bool success,   //成功フラグ
        HttpStatusCode statusCode,
        DiscardItemResponseCode responseCode);


    //=========================================================
    public delegate void ReceiveEquipCardCallback(
        bool success,   //成功フラグ
        HttpStatusCode statusCode,
        EquipCardResponseCode equipCardResponseCode);


    //=========================================================
    public delegate void ReceiveGetCardItemsCallback(
        bool success,   //成功フラグ
        HttpStatusCode statusCode,
        CardBinderCardItem[] itemList,
        bool existUsed,
        int totalCount);


    //=========================================================
    public delegate void ReceiveGetItemLocationsCallback(
        bool success,   //成功フラグ
        HttpStatusCode statusCode,
        ItemLocation[] locations);


    //=========================================================
    public delegate void ReceiveGetLocationItemsCallback(
        bool success,   //成功フラグ
        HttpStatusCode statusCode, 
        int totalItemCount,
        ITreasureData[] treasureDatas);


    //=========================================================
    public delegate void ReceiveGetUserEquipPaiColorCallback(
        bool success,   //成功フラグ
        HttpStatusCode statusCode,
        int item_id);


    //=========================================================
    public delegate void ReceiveItemToMedalCallback(
        bool success,   //成功フラグ
        HttpStatusCode statusCode,
        ItemToMedalResponseCode responseCode,
        int afterMedalBronze,
        int afterMedalSilver,
        int afterMedalGold);


    //=========================================================
    public delegate void ReceiveMoveItemCallback(
        bool success,   //成功フラグ
        HttpStatusCode statusCode,
        MoveItemResponseCode responseCode);


    //=========================================================
    public delegate void ReceiveReleaseCardCallback(
        bool success,   //成功フラグ
        HttpStatusCode statusCode,
        ReleaseCardResponseCode releaseCardResponseCode);


    //=========================================================
    public delegate void ReceiveSellItemCallback(
        bool success,   //成功フラグ
        HttpStatusCode statusCode,
        SellItemResponseCode responseCode,
        int afterChip,
        int afterGold);


    //=========================================================
    public delegate void ReceiveGetProAvatarDataV2Callback(
        bool success,
        HttpStatusCode statusCode,
        List<Tournament.AvatarPlateLoader.AvatarInfo> proDataList
        );


    //=========================================================
    public delegate void ReceiveUpdateEquipAgariEffectCallback(
        bool success,   //成功フラグ
        HttpStatusCode statusCode,
        bool isEquipUpdated,
        string message);


    //=========================================================
    public delegate void ReceiveUpdateEquipBgmCallback(
        bool success,   //成功フラグ
        HttpStatusCode statusCode,
        string responseMessage);

    //=========================================================
    public delegate void ReceiveUpdateEquipBgmListCallback(
        bool success,   //成功フラグ
        HttpStatusCode statusCode,
        string responseMessage);


    //=========================================================
    public delegate void ReceiveUpdateEquipPaiColorCallback(
        bool success,   //成功フラグ
        HttpStatusCode statusCode,
        bool isEquipUpdated,
        string message);


    //=========================================================
    public delegate void ReceiveGetUserEquipBgmCallback(
        bool success,   //成功フラグ
        HttpStatusCode statusCode,
        Sound.BgmSetList[] setlist);


    //=========================================================
    public delegate void ReceiveGetUserEquipAgariEffectCallback(
        bool success,   //成功フラグ
        HttpStatusCode statusCode,
        int item_id);


    //=========================================================
    public delegate void ReceiveGetItemHeaderCallback(
        bool success,   //成功フラグ
        HttpStatusCode statusCode,
        ItemHeader? header);   //取得したアイテムヘッダ(成功時のみ)
    #endregion
}
