/*
 * Asks the server for the equipped agari effect and reports its item_id through the callback, or 0
 * when the request or the parsing fails.
 */
using MJM.Internal;
using System;
using System.Net;

namespace MJM.Network.UserCustomize
{
	/// <summary>
	/// <para>「装備エフェクト取得」のリクエスト。</para>
	/// </summary>
	internal class RequestGetUserEquipAgariEffect: JSONTextHttpPost
	{
		/* ========== 定数の定義 ========== */
		
		
		
		
		
		/* ========== myaccountspace.HogeHoge フィールド変数群 ========== */
		
		private ReceiveGetUserEquipAgariEffectCallback	receiver;

		/// <summary>
		/// Only the app version is sent.
		/// </summary>
		public RequestGetUserEquipAgariEffect(ReceiveGetUserEquipAgariEffectCallback receiveCallback)
			: base("user_customize/getUserEquipAgariEffect", new System.Collections.Specialized.NameValueCollection {
						{ "ver", PrjConfig.AppVersion }
					})
		{
			receiver = receiveCallback;
		}
		
		/* ========== コンストラクタ群 ========== */
		
		/* ========== プロパティ群 ========== */
		
		/* ========== インスタンスメソッド群　デリゲート・コールバックメソッド群 ========== */
		
		/* ========== myaccountspace.HogeHogeメソッド群　publicセクション ========== */
		
		protected override void Receive<ResultType>(
			HttpStatusCode			statusCode,
			ResultType				result,
			string					message ) {
			// ・レスポンスJSONのパース

			bool isSuccessful = ( statusCode == HttpStatusCode.OK );
			// This default is reported when the status is not OK, the body is not JSON, or parsing
			// throws before item_id is assigned.
			int equipEffectAgari = 0;
			if ( isSuccessful ) {
				try {
					var responseJSON = JSONUtil.ToJSONObject(result.ToString() );
					if ( responseJSON == null )	{
						isSuccessful = false;
					} else {
						// item_id is read from the top level of the response.
						equipEffectAgari = (int)JSONUtil.GetNumberFromJSON(responseJSON, "item_id" );
					}
				} catch ( Exception ex ) {
					isSuccessful = false;
				}
			}
			// The callback runs once per Receive, on success and on failure.
			this.receiver.Invoke(	isSuccessful, statusCode, equipEffectAgari );
		}
	}
}
