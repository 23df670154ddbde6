/*
 * Requests avatar plate data for a set of users, optionally narrowed to one tournament, and turns
 * the pro_avatar_data_list response into AvatarInfo entries. The constructor builds the query from
 * the ids and the tournament id. Receive parses the body and invokes the stored callback once,
 * always with a non-null list.
 */
using MJM.Internal;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using Tournament;

namespace MJM.Network.UserCustomize
{
	/// <summary>
	/// <para>「公式大会（Pro専用）プロフ画像（アバター画像）のデータリスト取得」のリクエスト。</para>
	/// </summary>
	internal class RequestGetProAvatarDataV2: JSONTextHttpPost
	{
		/* ========== 定数の定義 ========== */
		
		
		
		
		
		/* ========== mynamespace.HogeHoge フィールド変数群 ========== */
		
		private ReceiveGetProAvatarDataV2Callback	receiver;
		
		/* ========== コンストラクタ群 ========== */
		
		/// <summary>
		/// <para>「公式大会（Pro専用）プロフ画像（アバター画像）のデータリスト取得」のリクエスト。</para>
		/// <param name="userIDs">複数指定したいユーザIDの列挙。nullだと空文字列で送信する。</param>
		/// <param name="tournamentID">指定した大会IDに該当するアバタープレートを取得したい場合に指定。</param>
		/// </summary>
		public RequestGetProAvatarDataV2(
			IEnumerable<int>	userIDs,
			int					tournamentID,
			ReceiveGetProAvatarDataV2Callback					receiveCallback )
			:	base(	"user_customize/getProAvatarDataV2",
						makeQuery( userIDs, tournamentID ) ) {
			this.receiver = receiveCallback;
		}
		
		/* ========== staticメソッド群 ========== */
		
		private static NameValueCollection makeQuery(
			IEnumerable<int>	userIDs,
			int					tournamentID )	{
			// A null id list is sent as an empty user_id_list. Otherwise ConcatWithDelimiter joins
			// the ids with commas.
			var query = new NameValueCollection {
				{     "ver"					, PrjConfig.AppVersion },
				{	  "user_id_list"		,		(userIDs != null )
												? 	userIDs.ConcatWithDelimiter(",")
												: 	string.Empty
				},
				{	  "tournament_id"		,		tournamentID.ToString() }
			};
			return query;
		}
		
		protected override void Receive<ResultType>(
			HttpStatusCode			statusCode,
			ResultType				result,
			string					message ) {
			
			// ・HTTPコードのチェックの実施
			// ・レスポンスJSONのパース

			bool isSuccessful = ( statusCode == HttpStatusCode.OK );
			// This stays null on any failure and is replaced by an empty list when the callback
			// runs.
			List<Tournament.AvatarPlateLoader.AvatarInfo> infos = null;
			if ( isSuccessful ) {
				try {
					var responseJSON = JSONUtil.ToJSONObject(result.ToString() );
					if ( responseJSON == null )	{
						isSuccessful = false;
					} else {
					
						// A missing list key leaves isSuccessful true and gives an empty result.
						var dataList = JSONUtil.NoExeption.GetArrayFromJSON( responseJSON, "pro_avatar_data_list" );
						if ( dataList != null )
						{
							// ArrayList.ToArray(typeof(Hashtable)) throws if an element is not a
							// Hashtable, and the catch below then marks the call as failed.
							Hashtable[] infos_old = dataList.ToArray( typeof( Hashtable ) ) as Hashtable[];
							// Every entry gets UserAccountType.Pro. An unreadable field in any
							// entry discards the whole list rather than only that entry, because
							// infos is assigned only after ToList completes.
							infos = infos_old.Select( table => 
								new Tournament.AvatarPlateLoader.AvatarInfo((int)JSONUtil.GetNumberFromJSON(table, "user_id")
								                                           ,	JSONUtil.GetStringFromJSON(table, "nickname")
								                                           ,	UserAccountType.Pro
								                                           ,	(DaniLevel)(int)JSONUtil.GetNumberFromJSON(table, "dani" )
								                                           ,	(uint)JSONUtil.GetNumberFromJSON(table, "equip_frame_id" )
								                                           ,	(uint)JSONUtil.GetNumberFromJSON(table, "equip_back_id" )
								                                           ,	(uint)JSONUtil.GetNumberFromJSON(table, "equip_surface_id" )
								                                           ,	(int)JSONUtil.GetNumberFromJSON(table, "tournament_id" ) ) )
									.ToList();
						}
					}
				} catch ( Exception ex ) {
					isSuccessful = false;
				}
			}
			this.receiver.Invoke(	isSuccessful, statusCode, infos ?? ( new List<Tournament.AvatarPlateLoader.AvatarInfo>() ) );
		}
	}
}
