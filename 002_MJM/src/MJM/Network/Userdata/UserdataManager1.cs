using System;
using System.Security.Cryptography;
using System.Net;
using UnityEngine;
namespace MJM.Network.Userdata
{
    //=========================================================
    /// <summary>
    /// おしらせ取得レスポンスデリゲート
    /// </summary>
    public delegate void ReceiveGetNewsCallback(
        bool success,       //成功フラグ
        HttpStatusCode statusCode,                        //HTTPステータスコード
        string message,     //取得したブラウザに表示させる内容、htmlコンテンツかこれがないときはNULL
        TimeSpan requestSpan //apiサーバーからのResponse取得時の時刻補正用同期ズレ時刻
    );

    //=========================================================
    /// <summary>
    /// 通知受信(cp/countMail)取得レスポンスデリゲート
    /// </summary>
    public delegate void ReceiveCountMailCallback(
        bool success,       //成功フラグ
        HttpStatusCode statusCode,                        //HTTPステータスコード
        int count   //未読メール数
    );
}
