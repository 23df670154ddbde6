/*
 * Uploads an avatar image together with the ids and unique ids of every equipped item and a SHA-1
 * digest of the image bytes. makeQuery builds the form fields from the CharacterAvatar and
 * EquipItemUID values, and the base class receives the raw image separately. Receive reports the
 * server's is_success as isUseAvatar.
 */
using MJM.Internal;
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace MJM.Network.Userdata
{
	/// <summary>「アバター画像アップロード」のリクエスト。</summary>
	internal class RequestUploadAvatar: BinaryUploadHttpPost
	{
		/* ========== 定数の定義 ========== */
		
		
		
		
		
		/* ========== myaccountspace.HogeHoge フィールド変数群 ========== */
		
		private ReceiveUploadAvatarCallback	receiver;
		
		/* ========== コンストラクタ群 ========== */
		
		/// <summary>「アバター画像アップロード」のリクエスト。</summary>
		public RequestUploadAvatar(
			CharacterAvatar		characterAvatar,
			EquipItemUID		equipItemUID,
			byte[]				imageData,
			ReceiveUploadAvatarCallback					receiveCallback )
			:	base(	"userdata/uploadAvatar",
						makeQuery( characterAvatar, equipItemUID, imageData ),
						imageData ) {
			this.receiver = receiveCallback;
		}
		
		/* ========== プロパティ群 ========== */
		
		/* ========== インスタンスメソッド群　デリゲート・コールバックメソッド群 ========== */
		
		/* ========== myaccountspace.HogeHogeメソッド群　publicセクション ========== */
		
		protected override void Receive<ResultType>(
			HttpStatusCode			statusCode,
			ResultType				receive,
			string					message ) {
			
			// ここでレシーバ呼び出し
			
			bool isSuccessful = ( statusCode == HttpStatusCode.OK );
			// This is reported as false when the status is not OK, the body is not JSON or parsing
			// throws.
			bool isUseAvatar = false;
			if( isSuccessful ) {
				try {
					var responseJSON = JSONUtil.ToJSONObject( receive.ToString() );
					
					if( responseJSON == null ) {
						isSuccessful = false;
					} else {
						// is_success is the only field read from the response.
						isUseAvatar = JSONUtil.GetBooleanFromJSON( responseJSON, "is_success" );
					}
				} catch {
					// Any failure here, including a null receive, ends up as isSuccessful false.
					isSuccessful = false;
				}
			}
			this.receiver.Invoke(	isSuccessful, statusCode, isUseAvatar );
		}
		
		/* ========== static メソッド群 ========== */
		
		private static NameValueCollection makeQuery(
			CharacterAvatar		characterAvatar,
			EquipItemUID		equipItemUID,
			byte[]				imageData )	{
			
			// With no image, the hash is sent as an empty string.
			string hash_str = string.Empty;
			if ( imageData != null ) {
				byte[] hash;
				using ( var sha1 = new SHA1CryptoServiceProvider() ) {
					hash = sha1.ComputeHash( imageData );
				}
				
				// Each hash byte becomes two lowercase hex digits, so the 20-byte SHA-1 digest is
				// sent as 40 characters. The x2 format keeps leading zeros, so 0x0A becomes 0a and
				// not a.
				var str = new StringBuilder( hash.Length );
				foreach ( var digit in hash ) {
					str.Append( digit.ToString( "x2" ) );	// x2が肝
				}
				hash_str = str.ToString();
			}
			
			// chara_id sends the numeric value of the avatar type, not its name. Each *_id field
			// pairs with the matching *_uid field taken from equipItemUID.
			var query = new NameValueCollection {
				{ "ver"				, PrjConfig.AppVersion },
				{ "chara_id"		, ( (int)characterAvatar.Type ).ToString() },
				{ "frame_id"		, ( characterAvatar.FrameItemID ).ToString() },
				{ "back_id"			, ( characterAvatar.BGItemID ).ToString() },
				{ "head_id"			, ( characterAvatar.HeadItemID ).ToString() },
				{ "acce_id"			, ( characterAvatar.AcceItemID ).ToString() },
				{ "face_id"			, ( characterAvatar.FaceItemID ).ToString() },
				{ "deco_id"			, ( characterAvatar.DecoItemID ).ToString() },
				{ "outer_id"		, ( characterAvatar.OuterItemID ).ToString() },
				{ "inner_id"		, ( characterAvatar.InnerItemID ).ToString() },
				{ "surface_id"		, ( characterAvatar.SurfaceItemID ).ToString() },
				{ "character_item_id",( characterAvatar.CharacterItemID ).ToString() },
				{ "voice_item_id",( characterAvatar.VoiceItemID ).ToString() },
				
				{ "frame_uid"		, ( equipItemUID.FrameUID ).ToString() },
				{ "back_uid"		, ( equipItemUID.BGUID ).ToString() },
				{ "head_uid"		, ( equipItemUID.HeadUID ).ToString() },
				{ "acce_uid"		, ( equipItemUID.AcceUID ).ToString() },
				{ "face_uid"		, ( equipItemUID.FaceUID ).ToString() },
				{ "deco_uid"		, ( equipItemUID.DecoUID ).ToString() },
				{ "outer_uid"		, ( equipItemUID.OuterUID ).ToString() },
				{ "inner_uid"		, ( equipItemUID.InnerUID ).ToString() },
				{ "surface_uid"		, ( equipItemUID.SurfaceUID ).ToString() },
				{ "character_item_uid",( equipItemUID.CharacterItemUID ).ToString() },
				{ "voice_item_uid",( equipItemUID.VoiceItemUID ).ToString() },
				
				{ "image_hash"		, hash_str }
			};
			
			return query;
		}
	}
}
