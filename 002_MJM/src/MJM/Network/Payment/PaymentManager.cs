/*
 * Declares the in-app purchase result codes, the age-verification result, and the callbacks for
 * the product-ID list, a purchase registration, the purchase feature's open status and age
 * verification.
 */
using System.Net;
using MJM.Network;
  using System.Security.Cryptography;
using MJM.InAppPurchase;

namespace MJM.Network.Payment
{
    /// <summary>
    /// Unknown is 0, OK 1, OK_EXIST 2 and NG 3; OK_EXIST reports a duplicate registration yet keeps
    /// the OK_ prefix.
    /// </summary>
    public enum PurchaseStatusCode
    {
        Unknown,    //< 不明
        OK, //< 正常
        OK_EXIST,   //< 重複登録
        NG, //< 引き落とし失敗
    }

    /// プロダクトID取得デリゲート
    public delegate void ReceiveProductListCallback(
        bool success,   //成功フラグ
        HttpStatusCode statusCode,                                    //HTTPステータスコード
        ProductID[] products
        //取得結果代入される配列

    );

    /// 入金登録取得レスポンスデリゲート
    public delegate void ReceivePurchaseCallback(
        bool success,   //成功フラグ
        HttpStatusCode statusCode,   //HTTPステータスコード
        PurchaseStatusCode purchaseStatusCode,    //実行結果
        int giveGold,                               //引き落としたゴールド数
        int totalGold       //合計ゴールド数

    );

    /// 購入機能ステータス取得レスポンスデリゲート
    public delegate void ReceiveStatusCallback(
        bool success,   //成功フラグ
        HttpStatusCode statusCode,   //HTTPステータスコード
        bool isOpen,    //アプリ内購入機能が開かれているか
        CampaignStatus campaignStatus   //購入キャンペーンステータス
    );

    /// <summary>
    /// UNREGISTERED takes value 0 here, so an unset value reads as unregistered, not as OK, which
    /// is 2.
    /// </summary>
    public enum AgeVerificationResponseCode
    {
        /// 年齢未登録
        UNREGISTERED,
        /// 金額超過
        OVER_LIMIT,
        /// 問題なし
        OK
    };

    /// 年齢認証デリゲート
    internal delegate void ReceiveAgeVerificationCallback(
        bool success,
        HttpStatusCode statusCode,
        AgeVerificationResponseCode res,
        string message);

}
