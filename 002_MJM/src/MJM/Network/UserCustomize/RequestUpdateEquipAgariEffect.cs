/*
 * Sends a new equipped agari effect item id and passes the server's verdict and message to the
 * callback.
 */
using MJM.Internal;
using System;
using System.Net;

namespace MJM.Network.UserCustomize
{
	/// <summary>
	/// <para>「装備エフェクト更新」のリクエスト。</para>
	/// </summary>
	internal class RequestUpdateEquipAgariEffect: JSONTextHttpPost
	{
		/* ========== 定数の定義 ========== */
		
		
		
		
		
		/* ========== myaccountspace.HogeHoge フィールド変数群 ========== */
		
		private ReceiveUpdateEquipAgariEffectCallback	receiver;

		/// <summary>
		/// item_id is sent as its decimal string, together with the app version.
		/// </summary>
		public RequestUpdateEquipAgariEffect(int item_id, ReceiveUpdateEquipAgariEffectCallback receiveCallback)
			: base("user_customize/updateEquipAgariEffect", new System.Collections.Specialized.NameValueCollection {
						{ "ver", PrjConfig.AppVersion },
						{ "item_id", item_id.ToString() }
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
			
			// isSuccessful covers the transport and the parsing, while isUpdateSuccessful carries
			// the server's own is_success. When the response is unusable, both are reported as
			// false.
			bool	isUpdateSuccessful = false;
			string	updateMessage      = null;
			
			if ( isSuccessful ) {
				try {
					var responseJSON = JSONUtil.ToJSONObject(result.ToString() );
					if ( responseJSON == null )	{
						isSuccessful = false;
					} else {
						isUpdateSuccessful = JSONUtil.GetBooleanFromJSON(responseJSON, "is_success" );
						// If reading msg raises an exception, isSuccessful becomes false while
						// isUpdateSuccessful keeps the value just read, so callers should check
						// isSuccessful first.
						updateMessage      = JSONUtil.GetStringFromJSON(responseJSON, "msg" );
					}
				} catch ( Exception ex ) {
					isSuccessful = false;
				}
			}
			this.receiver.Invoke(	isSuccessful, statusCode, isUpdateSuccessful, updateMessage );
		}
	}
}
