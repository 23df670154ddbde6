/*
 * Declares the result code and the failure reason of a medal-exchange purchase, and the callbacks
 * for the exchange product list, the shop list, a shop icon's bytes and the purchase itself. The
 * product-list callback returns an exchange token, and the failure reason TOKEN_DIFFER refers to
 * that token. A purchase reports its outcome in two values: BuyResponseCode says whether it
 * succeeded and BuyErrorReason says why not. It also returns bronze, silver and gold medal counts
 * from both before and after the purchase.
 */
using System.Net;
using MJM;
  using System.Security.Cryptography;
using MJM.Item;

namespace MJM.Network.MedalExchange
{
    //=========================================================
    /// <summary>
    /// アイテム購入実行結果ステータス
    /// </summary>
    public enum BuyResponseCode
    {
        /// <summary>
        /// Value 0 and the default, so an unset result is neither SUCCESS (1) nor ERROR (2).
        /// </summary>
        Unknown,
        SUCCESS,     //購入処理成功
        /// <summary>
        /// ERROR gives no cause; the cause arrives separately in BuyErrorReason, whose own zero
        /// value is also Unknown.
        /// </summary>
        ERROR,       //購入処理失敗
    }

    //=========================================================
    ///　アイテム購入時の失敗理由
    public enum BuyErrorReason
    {
        /// 不明
        Unknown,
        /// 容量オーバー
        OVER_CAPACITY,
        /// メダルが足りない
        MEDAL_NOT_ENOUGH,
        /// 交換トークンが違う
        TOKEN_DIFFER,
    }

    //=========================================================
    /// <summary>
    /// メダル交換リストリクエストデリゲート
    /// </summary>
    public delegate void ReceiveIndexCallback(
        bool success,   //成功フラグ
        HttpStatusCode statusCode,                         //HTTPステータスコード
        int totalProductCount, //メダル交換プロダクト件数
        MedalExchangeShopProduct[] products,   //メダル交換プロダクト配列
        string exchangeToken        //メダル交換トークン
    );

    //=========================================================
    /// <summary>
    /// ショップデータ取得デリゲート
    /// </summary>
    public delegate void ReceiveShopCallback(
        bool success,   //成功フラグ
        HttpStatusCode statusCode,   //HTTPステータスコード
        ShopData[] shopList
    );

    //=========================================================
    /// <summary>
    /// ショップ画像取得レスポンスデリゲート
    /// </summary>
    public delegate void ReceiveGetShopIconCallback(
        bool success,
        HttpStatusCode statusCode,
        byte[] imageData);

    //=========================================================
    /// <summary>
    /// アイテム購入実行結果コールバック
    /// </summary>
    public delegate void ReceiveBuyItemCallback(
        bool success,                //成功フラグ
        HttpStatusCode statusCode,   //HTTPステータスコード
        BuyResponseCode responseCode,   //アイテム購入レスポンスコード
        BuyErrorReason errorReason,     //購入失敗理由
        ITreasureData[] buyItem,        //購入したアイテム(成功時のみ)
        int beforeBronzeMedal,           //購入前のブロンズメダル
        int beforeSilverMedal,           //購入前のシルバーメダル
        int beforeGoldMedal,             //購入前のゴールドメダル
        int afterBronzeMedal,            //購入後のブロンズメダル
        int afterSilverMedal,            //購入後のシルバーメダル
        int afterGoldMedal   //購入後のゴールドメダル
    );
}
